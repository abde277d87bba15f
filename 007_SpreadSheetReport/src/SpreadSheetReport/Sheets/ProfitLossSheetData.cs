/*
 * Assembles the profit and loss data for one sheet from a ComputedData: five account groups, date
 * headers with their intervals, previous-year lines and the categories before the period. All of
 * it is computed in the constructor. The CoreDataModel it uses is disposed when the constructor
 * ends, and the members only return the stored results.
 */
using System.Collections.Generic;
using DataAccessDB;
using FlexCel.Core;
using SpreadSheetReport.Options;
using SpreadSheetReport.Beans;
using System.Runtime.CompilerServices;
using System;
using System.Runtime;
using CuttingEdge.Conditions;
using System.Linq;
using System.Linq.Expressions;
using Devart.Data.Linq;
using A;


namespace SpreadSheetReport.Sheets
{
	public class ProfitLossSheetData : GRZ
	{
		private ProfitLossGroup firstGroup;

		private ProfitLossGroup secondGroup;

		private ProfitLossGroup thirdGroup;

		private ProfitLossGroup fourthGroup;

		private ProfitLossGroup closingGroup;

		private DateHeaders dateHeaders;

		private List<DateRange> intervals;

		private ProfitLossLinePreviousYear previousYear;

		public List<BeanCategoryTotal> CategoriesBeforePeriodList;

		/// <summary>
		/// Builds a new list on every call, in the fixed order first, second, third, fourth,
		/// closing.
		/// </summary>
		public IEnumerable<ProfitLossGroup> LB()
		{
			List<ProfitLossGroup> list = new List<ProfitLossGroup>();
			list.Add(firstGroup);
			list.Add(secondGroup);
			list.Add(thirdGroup);
			list.Add(fourthGroup);
			list.Add(closingGroup);
			return list;
		}

		public DateHeaders AB => dateHeaders;

		public List<DateRange> MZ => intervals;

		public ProfitLossLinePreviousYear BZ => previousYear;

		public List<BeanCategoryTotal> ZZ => CategoriesBeforePeriodList;

		public ProfitLossSheetData(ComputedData computedData)
		{
			using CoreDataModel coreDataModel = new CoreDataModel();
			// Single throws if no client, or more than one, has the ComputedData's ClientId.
			var client = (from x in coreDataModel.Clients
				where x.Id == computedData.ClientId
				select x).Single();
			var composer = new BalanceSheetComposer(computedData);
			ChartValues profitLossLine = composer.Create();
			// Built from the chart values before YB and NB are called on that same object.
			previousYear = new ProfitLossLinePreviousYear(profitLossLine);
			profitLossLine.YB();
			profitLossLine.NB();
			var createProfitLossGroup = new CreateProfitLossGroup(coreDataModel, profitLossLine, computedData);
			firstGroup = createProfitLossGroup.CreateAccount(ResourceNumbers.GetInt32(2168));
			secondGroup = createProfitLossGroup.CreateAccount(ResourceNumbers.GetInt32(2172));
			thirdGroup = createProfitLossGroup.CreateAccount(ResourceNumbers.GetInt32(2176));
			fourthGroup = createProfitLossGroup.CreateAccount(ResourceNumbers.GetInt32(2180));
			closingGroup = createProfitLossGroup.CreateAccount(ResourceNumbers.GetInt32(2184));
			// The closing group always gains the P&L account and previous-year adjustment rows. A
			// period-difference row is added as well only for a consolidated client whose data
			// needs FX conversion.
			if (closingGroup != null)
			{
				closingGroup.AddTableRow(previousYear.PandLAccount);
				closingGroup.AddTableRow(previousYear.PreviousYearAdjustment);
				if (client.IsConsolidatedClient())
				{
					if (coreDataModel.ConsolidatedClientNeedsFxConversion(computedData.ClientId))
					{
						closingGroup.AddTableRow(previousYear.GetCurePeriodDiff());
					}
				}
			}
			// MakeHeader fills intervals through its out parameter, and MZ later exposes that
			// list.
			dateHeaders = new CreateDateHeader(computedData).MakeHeader(ResourceNumbers.GetInt32(2188), out intervals);
			CategoriesBeforePeriodList = profitLossLine.CategoriesBeforePeriodList;
		}
	}
}
