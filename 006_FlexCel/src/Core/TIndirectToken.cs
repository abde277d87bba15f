/*
 * Resolves a reference written as text into cell addresses and evaluates it. Evaluate takes the
 * value from EvaluateRef and returns arrays unchanged. Anything else goes to CalcOneIndirect,
 * which splits it into two corners and runs the aggregate f over them in the corners' workbook.
 * EvaluateOneRef first reads text as an A1 or R1C1 address. Failing that, FindNamedRangeOrTable
 * strips an optional file and sheet prefix with SplitSheet, looks up a named range, and last tries
 * a table reference through GetTable and ParseTableArgs. Failures come back as
 * TFlxFormulaErrorValue results or null.
 */
using System;

namespace FlexCel.Core
{
	#region TIndirectToken
	internal partial class TIndirectToken: TBaseFunctionToken
	{

		#region Constructor
		internal TIndirectToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object ret = EvaluateRef(FTokenList, wi, CalcState, CalcStack);
			object[,] arr = ret as object[,];
			if (arr != null) return arr;

			return CalcOneIndirect(wi, f, CalcState, CalcStack, ret);
		}

		/// <summary>
		/// Helper method for INDIRECT that calculates a range.
		/// </summary>
		public static object CalcOneIndirect(TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, object Ref)
		{
			TAddress v1 = null;
			TAddress v2 = null;

			// ErrNA is the success signal here; any other value, including the ErrRef default, is
			// returned as the formula's result.
			TFlxFormulaErrorValue err = GetRange(Ref, out v1, out v2, TFlxFormulaErrorValue.ErrRef);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			TWorkbookInfo wi1 = wi.ShallowClone();
			wi1.SetXls(v1.Xls);

			// Corners that lie in two different workbooks give #REF!.
			if (v1.Xls != v2.Xls) return TFlxFormulaErrorValue.ErrRef;

			return f.Agg(wi1, v1.BookName, v1.Sheet, v2.Sheet, v1.Row, v1.Col, v2.Row, v2.Col, CalcState, CalcStack);
		}

		/// <summary>
		/// Splits text at its last sheet separator. A prefix naming a sheet of xls sets LocalIndex
		/// to that sheet and LocalName to true. A prefix naming a supporting file replaces xls with
		/// that file, sets LocalIndex to 0 and LocalName to false. A prefix matching neither
		/// returns false. With no separator, or one at position 0, the whole text is the name and
		/// LocalIndex keeps its incoming value.
		/// </summary>
		private static bool SplitSheet(ref ExcelFile xls, string SheetPlusName, ref int LocalIndex, out string OnlyName, out bool LocalName)
		{
			OnlyName = null;
			
			int pos = SheetPlusName.LastIndexOf(TBaseFormulaParser.fts(TFormulaToken.fmSheetSep), StringComparison.Ordinal);
			if(pos > 0)
			{
				LocalName = true;
				string sheet = SheetPlusName.Substring(0, pos);
				LocalIndex = xls.GetSheetIndex(sheet, false);
				if (LocalIndex < 0) 
				{
					ExcelFile sf = xls.GetSupportingFile(sheet); //sf can be null.
					if (sf != null) 
					{
						xls = sf;
						LocalIndex = 0;
						LocalName = false;
						OnlyName = SheetPlusName.Substring(pos + 1);
						return true;
					}
					else return false;
				}
				OnlyName = SheetPlusName.Substring(pos + 1);
				return true;
			}
			else
			{
				LocalName = false;
				OnlyName = SheetPlusName;
				return true;
			}
		}

		private static object FindNamedRangeOrTable(TWorkbookInfo wi, out ExcelFile LocalXls, string s)
		{
			LocalXls = wi.Xls;

			string fileName, table;
			TCellAddressHelper.SplitFileName(s, out fileName, out table);
			if (fileName != null)
			{
				LocalXls = wi.Xls.GetSupportingFile(fileName);
			}
			if (LocalXls == null) return null;

			int LocalIndex = wi.SheetIndexBase1;
			string TableOrRange;
			bool LocalName;
			if (!SplitSheet(ref LocalXls, table, ref LocalIndex, out TableOrRange, out LocalName))
				return null;

			object ntable = LocalXls.GetNamedRange(TableOrRange, -1, LocalIndex);
			// Only unqualified names, and names in a supporting file, fall back to sheet index 0;
			// a name qualified with a sheet of this workbook must exist on that sheet.
			if (ntable == null && !LocalName) ntable = LocalXls.GetNamedRange(TableOrRange, -1, 0);
			if (ntable == null)
			{
				return GetTable(wi, LocalXls, TableOrRange, s);
			}
			return ntable;
		}

		/// <summary>
		/// Evaluates a structured reference in localXls with a fresh calc state and stack. Errors
		/// pass through, and only a two-corner result is kept, as an unnamed TXlsNamedRange on the
		/// first corner's sheet; any other result gives null.
		/// </summary>
		private static object GetTable(TWorkbookInfo wi, ExcelFile localXls, string fullTable, string text)
		{
			if (String.IsNullOrEmpty(text))
				return null;
			string tableName, tableArgs;
			ParseTableArgs(fullTable, out tableName, out tableArgs);
			if(!localXls.HasTable(tableName)) return null;

			TStructRefToken t = new TStructRefToken(localXls, 0, tableName, tableArgs, text, 0, false);
			TWorkbookInfo wi1 = wi.ShallowClone();
			wi1.SetXls(localXls);
			object ret = t.EvaluateRef(null, wi1, new TCalcState(), new TCalcStack());
			if (ret is TFlxFormulaErrorValue) return ret;
			TAddress[] a = ret as TAddress[];
			if (a != null && a.Length == 2)
			{
				return new TXlsNamedRange("", 0, a[0].Sheet, a[0].Row, a[0].Col, a[1].Row, a[1].Col, 1);
			}
			return null;
		}

		/// <summary>
		/// The name ends at the first opening table bracket, and the arguments run from just after
		/// it to the end of the string; with no bracket the arguments are empty.
		/// </summary>
		private static void ParseTableArgs(string fullTable, out string tableName, out string tableArgs)
		{
			int tableArgsPos = fullTable.IndexOf(TFormulaMessages.TokenChar(TFormulaToken.fmTableBracketBegin));
      if (tableArgsPos < 0)
			{
				tableName = fullTable;
				tableArgs = "";
			}
			else
			{
				tableName = fullTable.Substring(0, tableArgsPos);
        tableArgs = fullTable.Substring(tableArgsPos + 1, fullTable.Length - tableArgsPos - 1);
			}
		}

		private static object EvaluateOneRef(TWorkbookInfo wi, bool IsA1, object v1)
		{
			if (v1 is TFlxFormulaErrorValue) return v1;

      //be careful with constants
      v1 = ConvertToAllowedObject(v1, wi.Dates1904);
			try
			{
				string s = FlxConvert.ToString(v1);
				
				int row, rowto, col, colto, sheet, sheetto;
				ExcelFile localXls;
				string s1;
				// Relative R1C1 parts resolve against the formula's cell as a 1-based position
				// plus offsets: Row 4 with RowOfs 0 gives base row 5.
				if (!TCellAddressHelper.TryParseAddress(wi.Xls, s, wi.SheetIndexBase1, out localXls, out s1,
					out sheet, out sheetto, out row, out col, out rowto, out colto,
					IsA1 ? TReferenceStyle.A1 : TReferenceStyle.R1C1, wi.Row + 1 + wi.RowOfs, wi.Col + 1 + wi.ColOfs))
				{
					object lObj = FindNamedRangeOrTable(wi, out localXls, s);
					if (lObj is TFlxFormulaErrorValue) return lObj;

					TXlsNamedRange lRange = lObj as TXlsNamedRange;
					// Names without a positive SheetIndex, and lookups that find nothing, give
					// #REF!.
					if (lRange != null && lRange.SheetIndex > 0)
					{
						sheet = lRange.SheetIndex;
						sheetto = lRange.SheetIndex;
						row = lRange.Top;
						col = lRange.Left;
						rowto = lRange.Bottom;
						colto = lRange.Right;
					}
					else return TFlxFormulaErrorValue.ErrRef;
				}

				if (!CheckCell(sheet, row, col)) return TFlxFormulaErrorValue.ErrRef;
				if (!CheckCell(sheetto, rowto, colto)) return TFlxFormulaErrorValue.ErrRef;
				
				TAddress t1 = new TAddress(localXls, sheet, row, col);
				// A single cell comes back as a bare TAddress rather than a pair.
				if (sheet == sheetto && row == rowto && col == colto) return t1;

				TAddress t2 = new TAddress(localXls, sheetto, rowto, colto);

				return new TAddress[] {t1, t2};
			}
			catch (Exception)
			{
			}

			return TFlxFormulaErrorValue.ErrRef;
		}
		#endregion
		
	}

	#endregion
}
