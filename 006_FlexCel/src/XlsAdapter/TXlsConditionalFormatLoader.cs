/*
 * Builds conditional formats while a sheet's records are read. StartNewCondFmt opens a format with
 * an empty rule list and maps its nID to that list. AddCF and AddCF12 append rules to the latest
 * list, while AddCFEx updates a rule's DXF by position and may defer records whose nID is not
 * known yet. EndAllCondFmt must run last: it replays deferred records, moves each rule list into
 * its format and remaps DXF ids from the local list into the workbook list.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TXlsConditionalFormatLoader
	{
		#region Variables
		private readonly TConditionalFormatDXFList ConditionalFormats;
		/// <summary>
		/// EndAllCondFmt pairs Rules[i] with ConditionalFormats[i] by index, so StartNewCondFmt
		/// grows both together.
		/// </summary>
		private readonly List<List<TConditionalFormatRuleDXF>> Rules;
		/// <summary>
		/// Local DXF list that rule DxfId values index while loading; EndAllCondFmt translates
		/// those indexes.
		/// </summary>
		private readonly TDXFRecordList DXFList;
		/// <summary>
		/// A repeated nID overwrites the earlier mapping, so later CFEx records reach only the
		/// newest list.
		/// </summary>
		private readonly Dictionary<int, List<TConditionalFormatRuleDXF>> CFMap;
		/// <summary>
		/// Set by a CFEx record flagged IsCF12 and consumed by the next AddCF12 call, so that CF12
		/// rule joins the list of the format the CFEx named.
		/// </summary>
		private List<TConditionalFormatRuleDXF> LastCFExID;
		/// <summary>
		/// Created only when the first CFEx with an unknown nID arrives.
		/// </summary>
		private List<TCFExRecord> PendingCFEx;
		private readonly TWorkbookGlobals Globals;
		#endregion

		#region Constructor
		public TXlsConditionalFormatLoader(TConditionalFormatDXFList aConditionalFormats, TWorkbookGlobals aGlobals)
		{
			ConditionalFormats = aConditionalFormats;
			DXFList = new TDXFRecordList();
			CFMap = new Dictionary<int, List<TConditionalFormatRuleDXF>>();
			Rules = new List<List<TConditionalFormatRuleDXF>>();
			Globals = aGlobals;
		}
		#endregion

		#region Methods
		internal void StartNewCondFmt(TCondFmtRecord CondFmt)
		{
			EndCondFmt();

			ConditionalFormats.Add(new TConditionalFormatDXF(true, null, CondFmt.GetRanges()));
			Rules.Add(new List<TConditionalFormatRuleDXF>());
			CFMap[CondFmt.NID] = Rules[Rules.Count-1];
		}

		internal void EndCondFmt()
		{

		}

		internal void EndAllCondFmt(TFormatRecordList FormatList, TDXFRecordList WorkbookDFXs)
		{
			EndCondFmt();

			//Pending CondFmt are those CondFmt calls that refer to a CondFmt12 ID but the CondFmt12 id was not found when 
			//TCFExRecord was processed. This happens because LO didn't Follow the specs and writes the records in
			//Sheet, CFEX1 , CFEX2, CFEXn, CF12ID1, CF12ID2 CF12IDn
			if (PendingCFEx != null)
			{
				for (int i = 0; i < PendingCFEx.Count; i++)
					AddCFEx(PendingCFEx[i], false, FormatList);
			}

			for (int i = 0; i < ConditionalFormats.Count; i ++)
			{
				ConditionalFormats[i].Rules = Rules[i].ToArray();
				for (int j = 0; j < ConditionalFormats[i].Rules.Length; j++)
				{
					int id = ConditionalFormats[i].Rules[j].DxfId;
					// Ids outside the local list, such as -1, stay as they are. Other ids become
					// the index in the workbook list, reusing an equal entry; for example, local
					// id 2 whose DXF already sits at workbook index 7 becomes 7.
					if (id >= 0 && id < DXFList.Count)
						ConditionalFormats[i].Rules[j].DxfId = WorkbookDFXs.AddIfNotExists(DXFList[id], out bool added);
				}
			}
		}

		internal void AddCF(TCFRecord cf, TNameRecordList Names, TFunctionCache FunctionCache, TFormatRecordList FormatList)
		{
			// A CF record seen before any CondFmt has no list and is ignored.
			if (Rules.Count > 0)
				Rules[Rules.Count - 1].Add(cf.GetConditionalRule(DXFList, FormatList, Names, FunctionCache));
		}

		internal void AddCF12(TCF12Record rec, TNameRecordList Names, TFunctionCache FunctionCache, TFormatRecordList FormatList)
		{
			List<TConditionalFormatRuleDXF> lastRules = null;
			if (LastCFExID != null)
			{
				lastRules = LastCFExID;
				LastCFExID = null;
			}
			else
			{
				if (Rules.Count > 0)
					lastRules = Rules[Rules.Count - 1];
			}
			TConditionalFormatRuleDXF rule = rec.GetConditionalRule(DXFList, FormatList, Names, FunctionCache, Globals.References);
			// A null rule from the record is not added.
			if (lastRules != null && rule != null) lastRules.Add(rule);
		}

		internal void AddCFEx(TCFExRecord rec, bool CanDelayLoad, TFormatRecordList FormatList)
		{
			List<TConditionalFormatRuleDXF> rules;
			if (!CFMap.TryGetValue(rec.NID, out rules))
			{
				if (CanDelayLoad)
				{
					if (PendingCFEx == null) PendingCFEx = new List<TCFExRecord>();
					PendingCFEx.Add(rec);
				}
				return;
			}
			// LastCFExID is set before the position check, so even an out-of-range CFEx redirects
			// the next CF12.
			if (rec.IsCF12) LastCFExID = rules;

			int cfPos = rec.CFPos;
			// Positions outside the list are ignored.
			if (cfPos < 0 || cfPos >= rules.Count)
				return;
			rec.UpdateDXF(rules[cfPos], DXFList, FormatList);
		}

		#endregion
	}
}
