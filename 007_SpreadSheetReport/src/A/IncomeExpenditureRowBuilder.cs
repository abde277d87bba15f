/*
 * Turns per-period category values and profit-and-loss groups into one TU row per period, and
 * bundles company, period, book type names and settings into ReportInfo. BuildRows walks the
 * periods from QL.J, using each period's index into the category columns, group column totals and
 * previous-year list. Brought-forward figures come from SL and RF, loaded once before the loop.
 * Non-consolidated clients also get a monthly budget derived from GetAverageBalance over the "[no
 * subtype" categories; consolidated clients get zeros there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using SpreadSheetReport.Beans;
using SpreadSheetReport.Sheets;

namespace A
{

	public class IncomeExpenditureRowBuilder
	{
		public struct ReportInfo
		{
			public readonly string Company;

			public readonly DateRange Period;

			public readonly Dictionary<BX, string> BookTypes;

			public readonly ChartValueBo Settings;

			public readonly PeriodicityEnum Interval;

			private readonly bool useUnposted;

			public bool UseUnposted
			{
				get
				{
					return this.useUnposted;
				}
			}

			public ReportInfo(string company, DateRange period, Dictionary<BX, string> bookTypes, ChartValueBo settings, PeriodicityEnum interval, bool useUnposted)
			{
				this.Company = company;
				this.Period = period;
				this.BookTypes = bookTypes;
				this.Settings = settings;
				this.Interval = interval;
				this.useUnposted = useUnposted;
			}
		}


		private readonly ProfitLossSheetData profitLossData;


		private readonly Client client;


		private readonly ChartValueBo settings;


		private readonly DateTime dateFrom;


		private readonly DateTime dateTo;


		private readonly PeriodicityEnum interval;


		private readonly List<decimal> previousYearValues;


		private readonly ChartValues categoryData;


		private readonly bool useUnposted;
		public IncomeExpenditureRowBuilder(ChartValues categoryData, ProfitLossSheetData profitLossData, Client client, ChartValueBo settings, ProfitLossLinePreviousYear previousYear, DateTime dateFrom, DateTime dateTo, PeriodicityEnum interval, bool useUnposted)
		{
			this.categoryData = categoryData;
			this.client = client;
			this.settings = settings;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.interval = interval;
			// Null previous-year values become zero, and BuildRows reads this list by period
			// index, so it needs at least one entry per period.
			this.previousYearValues = previousYear.PandLAccount.Data.Select((decimal? value) => value.GetValueOrDefault()).ToList();
			this.profitLossData = profitLossData;
			this.useUnposted = useUnposted;
		}

		public Tuple<List<TU>, ReportInfo> BuildRows()
		{
			bool isConsolidated = client.IsConsolidatedClient();

			var profitLossCategories = new List<TU>();
			// Groups are read at fixed positions 0 and 3 to 7, so the list needs at least eight
			// entries. A null entry at those positions yields zero or an empty category list
			// rather than an exception.
			var profitLossGroupList = profitLossData.LB().ToList();
			List<DateRange> source = QL.J(dateFrom, dateTo, interval);
			HX bookTypes = settings.KB();
            var firstGroup = profitLossGroupList[0];
            // StartsWith without a comparison argument matches using the current culture.
            List<IBeanData<decimal?>> noSubtypeCategories = firstGroup == null
				? new List<IBeanData<decimal?>>()
				: firstGroup.BeanData.Where((IBeanData<decimal?> data) => data.CategoryName.StartsWith("[no subtype")).Select((IBeanData<decimal?> data) => data).ToList();

			var tuple = LoadBroughtForwardAccounts();
			SL BsBalanceAccountAccounts = tuple.Item1;
			RF PandLAccountAccounts = tuple.Item2;
			// Steps one period at a time. Each row uses the period at i, and i is also the
			// index into the category and previous-year data.
			for (var i = 0; i < source.Count(); i++)
			{
				DateRange period = source.ElementAt(i);
				decimal firstColumn = categoryData.GetInterval(i, 0).Balance.RpD();
				decimal secondColumn = categoryData.GetInterval(i, 1).Balance;
				decimal thirdColumn = categoryData.GetInterval(i, 2).Balance;
				decimal fourthColumn = categoryData.GetInterval(i, 3).Balance;
				decimal currentYearBF = default;
				decimal lastYearBF = default;
				decimal monthlyBudget = default;

				if (!isConsolidated)
				{
					currentYearBF = BsBalanceAccountAccounts.ZB(period.DateTo);
					lastYearBF = PandLAccountAccounts.ZB(period.DateTo);
					// A zero second column gives a zero budget, since decimal division by zero
					// throws. Otherwise the budget is days × average balance ÷ second column.
					// Adding one millisecond lets an end time of 23:59:59.999 count its last day,
					// so such a 30-day period gives 30. With an average of 1,500 and a second
					// column of 9,000, the budget is 30 × 1,500 ÷ 9,000 = 5.
					monthlyBudget = secondColumn == decimal.Zero
                        ? decimal.Zero
						: decimal.Divide(decimal.Multiply(Convert.ToDecimal((period.DateTo.AddMilliseconds(1.0) - period.DateFrom).Days), GetAverageBalance(noSubtypeCategories, i)), secondColumn);
				}
				decimal totalDepartmentalCostOfSales = profitLossGroupList[3]?.ColumnTotal(i) ?? decimal.Zero;
				decimal totalAdministrationExpenses = profitLossGroupList[4]?.ColumnTotal(i) ?? decimal.Zero;
				var departmentalCostsGroup = profitLossGroupList[5];
				decimal departmentalCosts = departmentalCostsGroup == null ? decimal.Zero : departmentalCostsGroup.ColumnTotal(i).RpD();
				var administrativeCostsGroup = profitLossGroupList[6];
				decimal administrativeCosts = administrativeCostsGroup == null ? decimal.Zero : administrativeCostsGroup.ColumnTotal(i).RpD();
				var fundRaisingGroup = profitLossGroupList[7];
				decimal fundRaising = fundRaisingGroup == null ? decimal.Zero : fundRaisingGroup.ColumnTotal(i).RpD();
				decimal otherItemsOfRevenueAndExpense = previousYearValues[i].RpD();
				profitLossCategories.Add(new TU(source.ElementAt(i), firstColumn, secondColumn, thirdColumn, fourthColumn, currentYearBF, lastYearBF, monthlyBudget, totalDepartmentalCostOfSales, totalAdministrationExpenses, departmentalCosts, administrativeCosts, fundRaising, otherItemsOfRevenueAndExpense));
			}
			return new Tuple<List<TU>, ReportInfo>(profitLossCategories, new ReportInfo(client.Company, new DateRange(dateFrom, dateTo), GP.O(bookTypes), settings, interval, useUnposted));
		}

		/// <summary>
		/// SL and RF are built from the values LoadClientAndModel returns rather than the client
		/// field, over the builder's full date range. BB is called on each before use.
		/// </summary>
		private System.ValueTuple<SL, RF> LoadBroughtForwardAccounts()
		{
			var valueTuple = AppState.AppSession.Instance.LoadClientAndModel();
			SL balanceAccounts = new SL(valueTuple.Item1, valueTuple.Item2.Id, dateFrom, dateTo);
			balanceAccounts.BB();
			RF pandLAccountAccounts = new RF(valueTuple.Item1, valueTuple.Item2.Id, dateFrom, dateTo);
			pandLAccountAccounts.BB();
			return new System.ValueTuple<SL, RF>(balanceAccounts, pandLAccountAccounts);
		}

		/// <summary>
		/// Returns zero when categories is null or the first group is null. For period 0, the
		/// previous balance sums CumulativeBalance of matching lines in the ZZ group whose KB is 1;
		/// SingleOrDefault throws if several groups have KB 1. Later periods use the previous
		/// period's sum instead, and both sums go through DOy and then ReF with 2.
		/// </summary>
		private decimal GetAverageBalance(List<IBeanData<decimal?>> categories, int periodIndex)
		{
			decimal result = default(decimal);
			var profitLossGroup = profitLossData.LB().ToList()[0];
			if (categories == null || profitLossGroup == null)
			{
				return result;
			}
			decimal previousBalance = default(decimal);
			if (periodIndex == 0)
			{
				BeanCategoryTotal singleOrDefault = profitLossData.ZZ.SingleOrDefault((BeanCategoryTotal group) => group.KB == 1);
				if (singleOrDefault != null)
				{
					foreach (var item in categories)
					{
                        List<ChartValueLine> list = singleOrDefault.GetLines().Where((ChartValueLine node) => node.Name == item.CategoryName).ToList();
						if (list.Any())
						{
							previousBalance = previousBalance.DOy(list.Sum((ChartValueLine node) => node.CumulativeBalance.GetValueOrDefault()));
						}
					}
				}
			}
			else
			{
				previousBalance = SumForPeriod(categories, periodIndex - 1, profitLossGroup);
			}
			result = SumForPeriod(categories, periodIndex, profitLossGroup);
            return (result.DOy(previousBalance)).ReF(2m);
		}

		/// <summary>
		/// Each category name pulls every BeanData entry with that exact name, treating null values
		/// as zero. A name listed twice is counted twice, and names with no match add nothing.
		/// </summary>
		private static decimal SumForPeriod(List<IBeanData<decimal?>> categories, int periodIndex, ProfitLossGroup group)
		{
			decimal result = default(decimal);
			foreach (var item in categories)
			{
				List<IBeanData<decimal?>> list = group.BeanData.Where((IBeanData<decimal?> data) => data.CategoryName == item.CategoryName).ToList();
				if (list.Any())
				{
					result = result.DOy(list.Sum((IBeanData<decimal?> data) => data.GetValue(periodIndex).GetValueOrDefault()));
				}
			}
			return result;
		}
	}
}
