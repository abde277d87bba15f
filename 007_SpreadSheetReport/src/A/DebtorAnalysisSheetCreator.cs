/*
 * Builds the debtor analysis workbook from two tables: the full debtors table and a
 * top-ten-and-others table derived from it. Each table gets its own DebtorsCalculationService
 * loaded with that table. Its BuildBeans is registered in the registry's handlers under the
 * table's name before RRZ produces the workbook bytes. DateTo is passed as a short date string,
 * which follows the current culture, and RRZ's BandOrganizer is handed back through the out
 * parameter.
 */
using DataAccessDB;
using FlexCel.LiveTable;
using SpreadSheetReport.Beans;
using SpreadSheetReport;

namespace A
{
	public class DebtorAnalysisSheetCreator : AnalysisSheetCreator
	{
		public CoreDataModel DbContext
		{
			get
			{
				return this.dbContext;
			}
		}

		public DebtorAnalysisSheetCreator(CoreDataModel dbContext, DebtorAnalysis debtorAnalysis)
		{
			this.dbContext = dbContext;
			this.debtorAnalysis = debtorAnalysis;
		}

		public override byte[] CreateSheet(SheetBandRegistry context, out BandOrganizer bandOrganizer)
		{
			CreateDebtorData createDebtorData = new CreateDebtorData(this.debtorAnalysis, this.DbContext);
			IDebtorsTable debtorsTable = createDebtorData.CreateDataBean();
			IDebtorsTable topTenTable = createDebtorData.MandateTopTenAndOthers(debtorsTable);
			DebtorsCalculationService debtorsService = new DebtorsCalculationService();
            debtorsService.LoadDebtors(debtorsTable);
            context.CurrentHandlers.Register<NRZ>(debtorsTable.TableName, new CalculationService.TableCalculation<NRZ>(debtorsService.BuildBeans));
            DebtorsCalculationService topTenService = new DebtorsCalculationService();
            topTenService.LoadDebtors(topTenTable);
            context.CurrentHandlers.Register<NRZ>(topTenTable.TableName, new CalculationService.TableCalculation<NRZ>(topTenService.BuildBeans));
			RRZ rrz = new RRZ(IPZ.DebtorAnalysis);
			byte[] result = rrz.WB(debtorsTable, topTenTable, this.debtorAnalysis.DateTo.ToShortDateString());
			bandOrganizer = rrz.BandOrganizer;
			return result;
		}

		private readonly CoreDataModel dbContext;

		private DebtorAnalysis debtorAnalysis;
	}
}
