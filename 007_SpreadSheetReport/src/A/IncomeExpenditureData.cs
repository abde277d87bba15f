/*
 * Gathers the inputs for the income and expenditure rows and returns the rows with their report
 * info. Category values come from ChartValueGetter using the ledger options' end-year filter. UPZ
 * runs with ZO, and its EG is wrapped as ProfitLossSheetData, whose BZ supplies the previous-year
 * values.
 */
using System;
using DataAccessDB;
using SpreadSheetReport.Sheets;

namespace A
{

	public class IncomeExpenditureData
	{


		public static Tuple<System.Collections.Generic.List<TU>, IncomeExpenditureRowBuilder.ReportInfo> Build(CoreDataModel dbContext, Client client, ChartValueBo settings, DateTime dateFrom,
			DateTime dateTo, PeriodicityEnum interval, VL ledgerOptions, bool useUnposted)
		{
			ChartValueGetter getter = new ChartValueGetter(dbContext, client, settings);

			var categoryData = getter.GetValues(dateFrom, dateTo, interval, ledgerOptions.EndYearLedgerFilter, useUnposted);
            UPZ upz = new UPZ(dbContext, client.Id, settings.OB(), dateFrom, dateTo, interval, ledgerOptions, true, useUnposted);
			upz.ZO();
			ProfitLossSheetData profitLossData = new ProfitLossSheetData(upz.EG);
			IncomeExpenditureRowBuilder rowBuilder = new IncomeExpenditureRowBuilder(categoryData, profitLossData, client, settings, profitLossData.BZ, dateFrom, dateTo, interval, useUnposted);
			return rowBuilder.BuildRows();
		}
	}
}
