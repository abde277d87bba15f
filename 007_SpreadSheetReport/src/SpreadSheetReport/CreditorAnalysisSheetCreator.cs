using SpreadSheetReport.Beans;
using SpreadSheetReport.FlexCelRenderer;
using DataAccessDB;
using BeldeTro;
using BeldeTro.DatabaseManager;
using FlexCel.LiveTable;
using A;

namespace SpreadSheetReport
{
    /// <summary>
    /// Builds the creditor-analysis workbook from two tables and returns it as bytes.
    /// </summary>
    public class CreditorAnalysisSheetCreator : AnalysisSheetCreator
    {
        private readonly CoreDataModel dbContext;
        private CreditorAnalysis creditorAnalysis;

        public CreditorAnalysisSheetCreator(CoreDataModel dbContext, CreditorAnalysis creditorAnalysis)
        {
            this.dbContext = dbContext;
            this.creditorAnalysis = creditorAnalysis;
        }

        public CoreDataModel DbContext
        {
            get
            {
                return dbContext; 
            }
        }

        public override byte[] CreateSheet(SheetBandRegistry sheetContext, out BandOrganizer bandOrganizer)
        {
            CreateCreditorData creditorData = new CreateCreditorData(this.creditorAnalysis, this.DbContext);
            IDebtorsTable creditorsTable = creditorData.GetData();
            // The second table is derived from the first, so GetData must run before CreateTopFifteen.
            IDebtorsTable topFifteenTable = creditorData.CreateTopFifteen(creditorsTable);

            DebtorsCalculationService processor = new DebtorsCalculationService();
            // Each table has its own DebtorsCalculationService. Handlers are registered under the table name, so the two
            // names must differ.
            processor.LoadDebtors(creditorsTable);

            // The handlers go into the sheet context's current handler set. SheetBandRegistry.AddSheet later binds
            // that set to a sheet.
            sheetContext.CurrentHandlers.Register<NRZ>(creditorsTable.TableName, processor.BuildBeans);

            DebtorsCalculationService processor2 = new DebtorsCalculationService();

            processor2.LoadDebtors(topFifteenTable);
            sheetContext.CurrentHandlers.Register<NRZ>(topFifteenTable.TableName, processor2.BuildBeans);

            RRZ renderer = new RRZ(IPZ.J);
            byte[] ReturnValue = renderer.WB(creditorsTable, topFifteenTable, this.creditorAnalysis.DateTo.ToShortDateString());
            // The band organizer is only available after WB has rendered.
            bandOrganizer = renderer.BandOrganizer;
            return ReturnValue;
        }
    }
}
