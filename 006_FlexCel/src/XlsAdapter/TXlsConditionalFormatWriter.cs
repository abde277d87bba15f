/*
 * Writes conditional formats to the xls stream, or measures them when DataStream is null. Each
 * format becomes one or more CONDFMT or CONDFMT12 records followed by its ranges and its CF or
 * CF12 rule records. Rules sent as plain CF records, at most three per record, are remembered in
 * TPendingCFEx objects. Their CFEx records are written only after every format has been written.
 * TotalSize runs the same path with no stream, so both paths must count the same bytes.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal static class TXlsConditionalFormatWriter
	{
		#region Methods
		internal static int SaveToStream(TConditionalFormatDXFList ConditionalFormats, IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange)
		{
			int ret = 0;
			List<TPendingCFEx> pendingCFExList = new List<TPendingCFEx>(); //needs to be stored on a different array, because Excel 2003 doesn't follow the specs and expects CFEx records to happen AFTER all CondFmt and CF records.
			int nID = 1; //Visible cond formats have ID = 0, so we skip them.
			for (int i = 0; i < ConditionalFormats.Count; i++)
			{
				// Only the measuring path returns a nonzero size.
				ret += SaveToStream(ConditionalFormats[i], ref nID, DataStream, SaveData, CellRange, pendingCFExList);
			}

			for (int i = 0; i < pendingCFExList.Count; i++)
			{
				ret += SaveCFExToStream(pendingCFExList[i], DataStream, SaveData);
			}

			return ret;
		}

		/// <summary>
		/// Decides between CONDFMT and CONDFMT12 for one format, and writes it once per range
		/// record that repeatCount needs. Id is the record id given to the first of these records.
		/// </summary>
		private static int SaveToStream(TConditionalFormatDXF CondFmt, ref int Id, IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange, List<TPendingCFEx> PendingCFExList)
		{
			if (CondFmt.Rules == null || CondFmt.Rules.Length == 0) return 0;
			// With a CellRange, only the ranges CountRangeRecords counts for it are written. A
			// count of zero saves nothing for this format.
			int rangesInRecords = CellRange == null? CondFmt.Ranges.Count: CondFmt.Ranges.CountRangeRecords(CellRange);
			if (rangesInRecords == 0) return 0;
			// Number of header records needed to hold the ranges; each one carries a full copy of
			// the rules.
			int repeatCount = CondFmt.Ranges.RepeatCountR(rangesInRecords);

			// If any rule needs CF12, the whole format is written as CONDFMT12, with every rule as
			// CF12.
			bool needsCondFmt12 = CalcNeedsCondFmt12(SaveData.Globals.DXF, CondFmt.Rules, CondFmt.Ranges);

			ushort recId = (ushort)(needsCondFmt12? Xlr.CONDFMT12: Xlr.CONDFMT);
			// The CondFmt12 header adds two 16-bit fields plus another range copy, as
			// written in WriteCondFmt.
			int constSize =  12 + TExcelRange.Length;
			if (needsCondFmt12) constSize += 4 + TExcelRange.Length;

			if (DataStream == null)
			{
				//Calculating size
				int size = 26;
				if (needsCondFmt12) size += 14 + TExcelRange.Length;
				size += 12 + TExcelRange.Length; 

				TPendingCFEx pendingCFEx = null;
				// The rule bytes are counted once here and then multiplied by repeatCount below,
				// together with the header.
				if (needsCondFmt12) size +=SaveToStream12(CondFmt.Rules, CondFmt.Ranges, DataStream, SaveData);
				else size += SaveToStream8(CondFmt.Rules, CondFmt.Ranges, DataStream, SaveData, out pendingCFEx);

				// Each extra record gets its own clone with id Id+i, which matches the ids the
				// writing path gives to its repeats.
				UpdatePendingCFEx(CondFmt, Id, PendingCFExList, pendingCFEx);

				for (int i = 1; i < repeatCount; i++)
				{
					if (pendingCFEx != null)
						UpdatePendingCFEx(CondFmt, Id + i, PendingCFExList, pendingCFEx.Clone());
				}

				size += 4;
				size *= repeatCount;
				// Range bytes are added once for all records, not per record. For example, with 2
				// records and 5 ranges, the per-record part counts twice and 5 range copies are
				// added.
				size += TExcelRange.Length * rangesInRecords;
				return size;
			}
			else
			{
				// For plain CONDFMT this counts only the rules that can be CF records, capped at
				// 3. That matches what SaveToStream8CFs writes.
				int CFCount = CountRules(SaveData.Globals.DXF, CondFmt.Rules, CondFmt.Ranges, needsCondFmt12);

				for (int i = 0; i < repeatCount; i++)
				{
					// The checked cast throws an OverflowException if one record would exceed
					// 65535 bytes.
					ushort recSize = checked((ushort)CondFmt.Ranges.RecordSizeR(i, rangesInRecords, constSize));
					WriteCondFmt(CondFmt, Id, DataStream, needsCondFmt12, recId, CFCount, recSize);

					if (CellRange == null) CondFmt.Ranges.SaveToStreamR(DataStream, SaveData, i);
					else CondFmt.Ranges.SaveRangeToStreamR(DataStream, SaveData, i, rangesInRecords, CellRange);

					TPendingCFEx pendingCFEx = null;
					if (needsCondFmt12) SaveToStream12(CondFmt.Rules, CondFmt.Ranges, DataStream, SaveData);
					else  SaveToStream8(CondFmt.Rules, CondFmt.Ranges, DataStream, SaveData, out pendingCFEx);

					UpdatePendingCFEx(CondFmt, Id, PendingCFExList, pendingCFEx);

					Id+= 1; //CondFmt12 values are always stored with .Id<<2
				}
				return 0;
			}
		}

		/// <summary>
		/// Adds the pending entry only when some rule was written as plain CF, and stamps it with
		/// the format and record id.
		/// </summary>
		private static void UpdatePendingCFEx(TConditionalFormatDXF CondFmt, int Id, List<TPendingCFEx> PendingCFExList, TPendingCFEx PendingCFEx)
		{
			if (PendingCFEx != null)
			{
				PendingCFEx.nID = Id;
				PendingCFEx.CF = CondFmt;
				PendingCFExList.Add(PendingCFEx);
			}
		}

		private static void WriteCondFmt(TConditionalFormatDXF CondFmt, int Id, IDataStream DataStream, bool NeedsCondFmt12, ushort RecId, int CFCount, ushort RecSize)
		{
			DataStream.WriteHeader(RecId, RecSize);
			if (NeedsCondFmt12)
			{
				DataStream.Write16((ushort)0); //Unused
				DataStream.Write16((ushort)1); 
				DataStream.Write(CondFmt.AllRange.Data(false), TExcelRange.Length);
			}

			DataStream.Write16(checked((ushort)CFCount));
			// The id is written shifted left by two; for example, Id 3 is stored as 12.
			DataStream.Write16(checked((ushort)(Id << 2))); //Refers to CF12 record id id if needsCondFmt12 != 0
			DataStream.Write(CondFmt.AllRange.Data(false), TExcelRange.Length);
		}

		private static int SaveToStream8(TConditionalFormatRuleDXF[] rules, TRangeValuesList ranges, IDataStream DataStream, TSaveData SaveData, out TPendingCFEx PendingCFEx)
		{
			//Excel doesn't rally check the order of cfs as it should, and we alrareday save in the right order, but to make sure,
			//we sort the array before we save it.
			//The search order for rules in the specs isn't clear to me, but it seems that Excel 2010 searches the rules
			//first by type and then by position.

			TConditionalFormatRuleDXF[] sortedRules = new TConditionalFormatRuleDXF[rules.Length];
			// Sorting a copy leaves the order of the format's own Rules array unchanged.
			Array.Copy(rules, sortedRules, rules.Length);
			Array.Sort(sortedRules);
			return SaveToStream8CFs(ranges, DataStream, SaveData, sortedRules, out PendingCFEx);			

		}

		private static int SaveToStream8CFs(TRangeValuesList ranges, IDataStream DataStream, TSaveData SaveData, TConditionalFormatRuleDXF[] SortedRules, out TPendingCFEx PendingCFEx)
		{
			PendingCFEx = null;
			int ret = 0;
			int ruleCount = 0;
			for (int i = 0; i < SortedRules.Length; i++)
			{
				// Rules needing CF12 are left out here. They get no slot, so SaveCFExToStream
				// later writes them as a CFEx record with an embedded CF12.
				if (CalcNeedsCondFmt12(SaveData.Globals.DXF, SortedRules[i], ranges)) continue;

				int size;
				byte[] data = TCFRecord.ToBiff8(SaveData.Globals.FunctionCache, SaveData.Globals.DXF, SortedRules[i], ranges, SaveData.Globals.Names, SaveData.Palette, SaveData.Palette == null, out size);
				// A rule that produces no bytes takes no slot.
				if (size == 0) continue;

				// Once three rules are written, the loop stops. Any later rules stay outside the
				// slots and are therefore emitted through CFEx with CF12.
				if (ruleCount >= 3)
				{
					return ret;
				}

				if (PendingCFEx == null) PendingCFEx = new TPendingCFEx();
				PendingCFEx.SetRule(ruleCount, SortedRules[i]);
				// Each CF record counts its data size plus two more bytes.
				ret += 2 + size;
				if (DataStream != null)
				{
					DataStream.WriteHeader((ushort)Xlr.CF, checked((ushort)data.Length));
					DataStream.Write(data, data.Length);
				}
				ruleCount++;
			}
			return ret;
		}


		private static int SaveToStream12(TConditionalFormatRuleDXF[] rules, TRangeValuesList ranges, IDataStream DataStream, TSaveData SaveData)
		{
			int ret = 0;
			for (int i = 0; i < rules.Length; i++)
			{
				int size = SaveOneCF12Rule(rules[i], ranges, DataStream, SaveData);
				// Each CF12 record counts its data size plus four more bytes.
				ret += 4 + size;
			}
			return ret;
		}

		private static int SaveOneCF12Rule(TConditionalFormatRuleDXF rule, TRangeValuesList ranges, IDataStream DataStream, TSaveData SaveData)
		{
			int size;
			byte[] data = TCF12Record.ToBiff8(SaveData.Globals.FunctionCache, SaveData.Globals.DXF, rule, ranges, SaveData.Globals.Names, SaveData.Palette, SaveData.Palette == null, out size);
			if (DataStream != null)
			{
				DataStream.WriteHeader((ushort)Xlr.CF12, checked((ushort)data.Length));
				DataStream.Write(data, data.Length);
			}
			return size;
		}

		private static int CountRules(TDXFRecordList DXFs, TConditionalFormatRuleDXF[] rules, TRangeValuesList ranges, bool NeedsCondFmt12)
		{
			if (NeedsCondFmt12) return rules.Length;
			
			int ret = 0;
			for (int i = 0; i < rules.Length; i++)
			{
				if (!CalcNeedsCondFmt12(DXFs, rules[i], ranges)) ret++;
				// Matches the three-rule cap in SaveToStream8CFs.
				if (ret >= 3) return 3;
			}
			return ret;
		}

		private static bool CalcNeedsCondFmt12(TDXFRecordList DXFs, TConditionalFormatRuleDXF[] rules, TRangeValuesList ranges)
		{
			for (int i = 0; i < rules.Length; i++)
			{
				if (CalcNeedsCondFmt12(DXFs, rules[i], ranges)) return true;
			}
			return false;
		}

		private static bool CalcNeedsCondFmt12(TDXFRecordList DXFs, TConditionalFormatRuleDXF CfRule, TRangeValuesList ranges)
		{
			switch (CfRule.Kind)
			{
				//Excel 2007 supports only numeric blocks on 8 version. Anything else needs FRTs. Also some numeric blocks will need FRTs
				case TConditionalFormatKind.AboveOrBelowAverage:
				case TConditionalFormatKind.AboveAverage:
				case TConditionalFormatKind.BelowAverage:
					return true;

				case TConditionalFormatKind.AboveAverageEqual:
				case TConditionalFormatKind.BelowAverageEqual:
					// AboveAverageEqual and BelowAverageEqual need CF12 only with a single range;
					// otherwise the numeric block test decides.
					if (ranges.Count == 1) return true;
					break;
			}

			if (CfRule.HasNumericBlock(DXFs)) return true;
			return false;
		}

		private static int SaveCFExToStream(TPendingCFEx PCFEx, IDataStream DataStream, TSaveData SaveData)
		{
			int ret = 0;
			TConditionalFormatDXF CF = PCFEx.CF;
			// Every rule of the format gets a CFEx record. Rules held in a slot refer to it by
			// position, and the others carry a full CF12 rule.
			for (int i = 0; i < CF.Rules.Length; i++)
			{
				int cfPos = PCFEx.CFPos(CF.Rules[i]);
				bool needsBiff12 = cfPos < 0;
				ret += SaveCFExToStream(CF.Rules[i], CF.AllRange, CF.Ranges, DataStream, SaveData, needsBiff12, PCFEx.nID, cfPos);
			}
			return ret;
		}

		private static int SaveCFExToStream(TConditionalFormatRuleDXF Rule, TExcelRange AllRange, TRangeValuesList Ranges, IDataStream DataStream, TSaveData SaveData, bool NeedsBiff12, int nID, int CFPos)
		{
			int size;
			byte[] data = TCFExRecord.ToBiff8(SaveData.Palette, SaveData.Globals.DXF, Rule, AllRange, DataStream == null, NeedsBiff12, nID, CFPos, out size);
			if (DataStream != null)
			{
				DataStream.WriteHeader((ushort)Xlr.CFEx, checked((ushort)data.Length));
				DataStream.Write(data, data.Length);			
			}
			// A fixed 22 bytes per CFEx record. An embedded CF12 adds its own size plus 4.
			size += 22;
			if (NeedsBiff12)
			{
				size += SaveOneCF12Rule(Rule, Ranges, DataStream, SaveData);
				size += 4;
			}
			return size;
		}
		#endregion

		/// <summary>
		/// Measures with a TSaveData that has no palette, so the Palette == null flag passed to the
		/// ToBiff8 calls is true here.
		/// </summary>
		internal static long TotalSize(TConditionalFormatDXFList ConditionalFormats, TXlsCellRange CellRange, TWorkbookGlobals Globals)
		{
			return SaveToStream(ConditionalFormats, null, new TSaveData(null, null, Globals, TXlsBiffVersion.Biff8, TExcelFileErrorActions.None), CellRange);
		}

	}
}
