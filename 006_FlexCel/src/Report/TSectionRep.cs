/*
 * Turns parsed report tags into values that can be evaluated: user functions, aggregates and
 * delimited lists over a band's records, lookups of one record and column, arrays, and if / ifs
 * choices. Each static Create splits the tag parameters with TCellParser and builds child cell
 * values or TRPNExpression objects. EvaluateInternal later runs them against the current cell
 * position and writes the outcome into the TValueAndXF it is given. TSectionList moves the band's
 * shared data source through all its records. The Dispose overrides pass disposal on to the child
 * cell values they hold.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using FlexCel.Core;
using System.Windows.Forms;
using FlexCel.Report;

namespace FlexCel.Report
{
		/// <summary>
		/// A user defined function.
		/// </summary>
		internal class TSectionUserFunction: TOneSectionValue
		{
			/// <summary>
			/// Marked as borrowed. Dispose below disposes only the entries of FParams, never this
			/// function.
			/// </summary>
			[Borrower]
			internal TFlexCelUserFunction FFunction;
			/// <summary>
			/// One parsed value per tag parameter, in tag order. Each one is evaluated again on
			/// every call to EvaluateInternal.
			/// </summary>
			internal TOneCellValue[] FParams;

			internal TSectionUserFunction(String aTagText, TOneCellValue aParent, TFlexCelUserFunction aFunction, TOneCellValue[] aParams, int aStartFont)
				:base(aTagText, TValueType.TRPNEvaluate, aStartFont)
			{
				// Throws before any field is set, so a section without a function is never built.
				if (aFunction == null) FlxMessages.ThrowException(FlxErr.ErrInternal);

				FFunction = aFunction;
				FParams = aParams;
			}


			/// <summary>
			/// XF is not reset between parameters. Each TryConvert call starts from the XF that the
			/// previous parameter left, and GetCellValue receives that value.
			/// </summary>
			internal static TSectionUserFunction Create(ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr, TFlexCelUserFunction aFunction, TOneCellValue aParent, TRichString TagText, TRichString TagParams, int aStartFont)
			{
				List<TRichString> parList = new List<TRichString>();

				int XF = 0;
				TCellParser.ParseParams(TagText, TagParams, parList);
				TOneCellValue[] parValue = new TOneCellValue[parList.Count];
				for (int j = 0; j < parValue.Length; j++)
					parValue[j] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, parList[j], ref XF), Workbook, Stack, XF, CurrentBand, fr);


				return new TSectionUserFunction(TagText.ToString(), aParent, aFunction, parValue, aStartFont);
			}


			protected override void Dispose(bool disposing)
			{
				try
				{
                    if (disposing)
                    {


                        // Entries can be null and are skipped.
                        foreach (TOneCellValue param in FParams)
                            if (param != null) param.Dispose();

                    }
				}
				finally
				{
					base.Dispose(disposing);
				}
			}


			/// <summary>
			/// All parameters are evaluated first into object values, in order. The function then
			/// runs once on that array.
			/// </summary>
			protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{
				object[] evaluatedParams = new object[FParams.Length];
				
				// A single scratch holder is reused for every parameter, so the caller's val is
				// not overwritten while parameters are evaluated.
				TValueAndXF valv = new TValueAndXF();

				for (int i = 0; i < evaluatedParams.Length; i++)
				{
					// Clearing first keeps one parameter's value from showing up as the next
					// one's. The column-expansion fields are copied in again after the clear.
					valv.Clear();
					valv.FullDataSetColumnCount = val.FullDataSetColumnCount;
					valv.FullDataSetColumnIndex = val.FullDataSetColumnIndex;
					valv.DebugStack = val.DebugStack;
					FParams[i].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, valv);
					evaluatedParams[i] = valv.Value;
					// Only a parameter that spans more than one data set column sends its column
					// count and index back to the caller. For example, a parameter reporting 3
					// columns sets val.FullDataSetColumnCount to 3. If several parameters report,
					// the last one wins.
					if (valv.FullDataSetColumnCount > 1)
					{
						val.FullDataSetColumnCount = valv.FullDataSetColumnCount;
						val.FullDataSetColumnIndex = valv.FullDataSetColumnIndex;
					}
				}
				val.Value = FFunction.Evaluate(evaluatedParams);
				val.Action = ValueType;
			}
		}


		/// <summary>
		/// Gets adding for adding from a detail.
		/// </summary>
		internal abstract class TSectionAggDataSet: TOneSectionValue
		{
			/// <summary>
			/// Column index in the band's data source. When an Expression is used, Create stores
			/// MaxColumnCount + 1 here instead of a real column.
			/// </summary>
			protected int DataSetColumn;
			[Borrower]
			protected TBand FBand;
			protected TRPNExpression Expression;
			protected TRPNExpression Filter;
			protected String FilterString;

			protected TSectionAggDataSet(String aTagText, TOneCellValue aParent, TBand aBand, int aDataSetColumn, TRPNExpression aExpression, TRPNExpression aFilter, String aFilterString, TValueType aValueType)
				:base(aTagText, aValueType, 0)
			{
				DataSetColumn = aDataSetColumn;
				FBand = aBand;
				Expression = aExpression;
				Filter = aFilter;
				FilterString = aFilterString;
			}

			/// <summary>
			/// A non-null Expression takes precedence. Otherwise the column value is read from the
			/// data source's current record.
			/// </summary>
			protected object GetValue(TFlexCelDataSource ds, int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{
				if (Expression != null)
				{
					return Expression.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);
				}
				else
				{
					int ind = GetColIndex(val);
					return ds.GetValue(ind);
				}
			}


			/// <summary>
			/// Adds the expansion offset only to non-negative columns. For example, column 2 with
			/// FullDataSetColumnIndex 3 gives 5, while -1 stays -1.
			/// </summary>
			protected int GetColIndex(TValueAndXF val)
			{
				int ind = DataSetColumn < 0 ? DataSetColumn : DataSetColumn
					+ val.FullDataSetColumnIndex;

				return ind;
			}


			/// <summary>
			/// Returns true when the current record should be skipped. With no filter, every record
			/// is kept.
			/// </summary>
			protected bool FilterRecord(TFlexCelDataSource ds, int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{ 
				if (Filter == null) return false;

				object ret = Filter.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);
				Boolean retBool;
				// A filter that evaluates to true keeps the record, so the result is negated. A
				// result that cannot be converted to a boolean raises ErrFilterInKeyRetVal with
				// the filter text.
				if (TBaseParsedToken.ExtToBool(ret, out retBool))
					return !retBool;

				FlxMessages.ThrowException(FlxErr.ErrFilterInKeyRetVal, FilterString);
				return false;
			}
		}


		/// <summary>
		/// Gets aggregation for adding data (sum, average...) from a detail.
		/// </summary>
		internal class TSectionAggregate: TSectionAggDataSet
		{
			private readonly TAggregateType AggregateType;
			private Object CachedValue;
			private Boolean HasCachedValue;
			/// <summary>
			/// Taken from Workbook.OptionsDates1904 when the section is created.
			/// </summary>
			private readonly Boolean Dates1904;


			private TSectionAggregate(String aTagText, TOneCellValue aParent, TBand aBand, int aDataSetColumn, TRPNExpression aExpression, TRPNExpression aFilter, String aFilterString, TAggregateType aAggregateType, TValueType aValueType, Boolean aDates1904)
				:base(aTagText, aParent, aBand, aDataSetColumn, aExpression, aFilter, aFilterString, aValueType)
			{
				AggregateType = aAggregateType;
				Dates1904 = aDates1904;
			}


			/// <summary>
			/// Parameters go into fixed slots indexed by the TReportSectionDataSet constants. The
			/// aggregate name is resolved before the band is looked up, so an invalid name fails
			/// first. An expression or filter is built only when its text is not blank after
			/// trimming.
			/// </summary>
			internal static TOneSectionValue Create(ExcelFile Workbook, TStackData Stack, int XF1, TOneCellValue aParent, TRichString aTagText, TRichString aTagParams, TBand aCurrentBand, FlexCelReport fr)
			{
				TRichString[] p = new TRichString[TReportSectionDataSet.MaxParams + 1]; //Function, DbName, FilterString, filter];

				TCellParser.ParseParams(aTagText, aTagParams, p, true);

				TAggregateType aggType = GetAggType(FlxConvert.ToString(p[TReportSectionDataSet.AggFunction]));
				String DbName;
				String ColName;
				TRichString Table;
				TSectionDataSet.ParseDbName(p[TReportSectionDataSet.DbName], out DbName, out ColName, out Table, p[TReportSectionDataSet.TableName] != null);

				TBand band = fr.GetBand(aCurrentBand, DbName, (string)aTagText);

				TRPNExpression expression = null;
				if (p[TReportSectionDataSet.Expression] != null && p[TReportSectionDataSet.Expression].ToString().Trim().Length > 0)
				{
					expression = new TRPNExpression(p[TReportSectionDataSet.Expression].ToString(), Workbook, band, fr, Stack);
				}

				TRPNExpression filter = null;
				if (p[TReportSectionDataSet.Filter] != null && p[TReportSectionDataSet.Filter].ToString().Trim().Length > 0)
				{
					filter = new TRPNExpression(p[TReportSectionDataSet.Filter].ToString(), Workbook, band, fr, Stack);
				}

				// Placeholder column used when an expression supplies the values. Only without an
				// expression is the column looked up by name in the band's data source.
				int col = Workbook.MaxColumnCount+1;

				if (expression == null) 
					col = band.DataSource.GetColumn(ColName);

				return new TSectionAggregate(Convert.ToString(aTagText, CultureInfo.CurrentCulture), aParent, band, col, expression, filter, FlxConvert.ToString(p[TReportSectionDataSet.FilterString]), aggType, TValueType.Aggregation, Workbook.OptionsDates1904);
			}


			/// <summary>
			/// Comparison ignores case. Any other text, including null, raises ErrInvalidAggregate.
			/// </summary>
			private static TAggregateType GetAggType(String s)
			{
				if (String.Equals(s, ReportTag.StrAggSum, StringComparison.OrdinalIgnoreCase)) return TAggregateType.Sum;
				if (String.Equals(s, ReportTag.StrAggAvg, StringComparison.OrdinalIgnoreCase)) return TAggregateType.Avg;
				if (String.Equals(s, ReportTag.StrAggMax, StringComparison.OrdinalIgnoreCase)) return TAggregateType.Max;
				if (String.Equals(s, ReportTag.StrAggMin, StringComparison.OrdinalIgnoreCase)) return TAggregateType.Min;
				if (String.Equals(s, ReportTag.StrAggCount, StringComparison.OrdinalIgnoreCase)) return TAggregateType.Count;
				FlxMessages.ThrowException(FlxErr.ErrInvalidAggregate, FlxConvert.ToString(s));
				return default(TAggregateType);
			}


			private Boolean IsValueCached()
			{
				if (HasCachedValue == true)
				{
					return true;
				}

				return false;
			}

			private void CacheValue(object value)
			{
				CachedValue = value;
				HasCachedValue = true;
			}
		}


		/// <summary>
		/// Gets a string from all the rows on the detail.
		/// </summary>
		internal class TSectionList: TSectionAggDataSet
		{
			/// <summary>
			/// Text placed between values. Create sets it to String.Empty when no delimiter
			/// parameter is given.
			/// </summary>
			private readonly String Delim;
		
			private TSectionList(String aTagText, TOneCellValue aParent, TBand aBand, int aDataSetColumn, TRPNExpression aExpression, TRPNExpression aFilter, String aFilterString, String aDelim, TValueType aValueType)
				:base(aTagText, aParent, aBand, aDataSetColumn, aExpression, aFilter, aFilterString, aValueType)
			{
				Delim = aDelim;
			}
            
		
			internal static TOneSectionValue Create(ExcelFile Workbook, TStackData Stack, int XF1, TOneCellValue aParent, TRichString aTagText, TRichString aTagParams, TBand aCurrentBand, FlexCelReport fr)
			{
				TRichString[] p = new TRichString[TReportSectionList.MaxParams + 1]; //Function, DbName, FilterString, filter];

				TCellParser.ParseParams(aTagText, aTagParams, p, true);

				String DbName;
				String ColName;
				TRichString Table;
				TSectionDataSet.ParseDbName(p[TReportSectionList.DbName], out DbName, out ColName, out Table, p[TReportSectionList.TableName] != null);

                // The delimiter is unquoted and converted with the invariant culture, so its text
                // does not depend on the current culture.
                String Delim = p[TReportSectionList.Delim] == null? String.Empty: Convert.ToString(TCellParser.UnQuote(p[TReportSectionList.Delim]), CultureInfo.InvariantCulture);

				TBand band = fr.GetBand(aCurrentBand, DbName, (string)aTagText);

				TRPNExpression expression = null;
				if (p[TReportSectionList.Expression] != null && p[TReportSectionList.Expression].ToString().Trim().Length  > 0)
				{
					expression = new TRPNExpression(p[TReportSectionList.Expression].ToString(), Workbook, band, fr, Stack);
				}

				TRPNExpression filter = null;
				if (p[TReportSectionList.Filter] != null && p[TReportSectionList.Filter].ToString().Trim().Length > 0)
				{
					filter = new TRPNExpression(p[TReportSectionList.Filter].ToString(), Workbook, band, fr, Stack);
				}

				int col = Workbook.MaxColumnCount + 1;
				if (expression == null)
					col = band.DataSource.GetColumn(ColName);

				return new TSectionList(Convert.ToString(aTagText, CultureInfo.CurrentCulture), aParent, band, col, expression, filter, FlxConvert.ToString(p[TReportSectionList.FilterString]), Delim, TValueType.List);
			}


            /// <summary>
            /// Walks every record of the band's data source from First to Eof. The data source is
            /// shared with the band, so when this returns it is left at Eof. Anyone who reads
            /// FBand.DataSource afterwards sees that position.
            /// </summary>
            protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
            {
                val.Action = ValueType;

                TFlexCelDataSource ds = FBand.DataSource;
                ds.MoveMasterRecord();
                ds.First();

                StringBuilder sb = new StringBuilder();

                bool first = true;

                while (!ds.Eof())
                {
                    // Next runs in finally so that the continue statements still advance. Without
                    // it, a skipped record would be read forever.
                    try
                    {
                        if (FilterRecord(ds, RowAbs, ColAbs, RowOfs, ColOfs, val)) continue;

                        object v = GetValue(ds, RowAbs, ColAbs, RowOfs, ColOfs, val);
                        // Null and DBNull values add neither text nor a delimiter.
                        if (PlatformSpecific.IsDBNull(v) || v == null) continue;

                        // A delimiter goes in only before the second and later values written. For
                        // example, values "a", null and "b" with delimiter ", " give "a, b".
                        if (!first && Delim != null) sb.Append(Delim);
                        sb.Append(v.ToString());
                        first = false;
                    }
                    finally
                    {
                        ds.Next();
                    }
                }
                val.Value = sb.ToString();
            }

	}


		/// <summary>
		/// Reads a single value from a band's data source at a record and column given by
		/// expressions. An optional default is returned for positions out of range.
		/// </summary>
		internal class TSectionDbValue: TOneSectionValue
		{
			[Borrower]
			protected TBand FBand;
			protected TRPNExpression DataSetColumn;
			/// <summary>
			/// When null, the data source's current Position is used as the record.
			/// </summary>
			protected TRPNExpression DataSetRow;
			readonly TRichString DefaultValue;


			//The actual parsing and creating of the expressions is made by the cell parser.
			//this is just storing all _the info.
			protected TSectionDbValue(String aTagText, TOneCellValue aParent, TBand aBand, TRPNExpression aDataSetRow, TRPNExpression aDataSetColumn, TRichString aDefaultValue, TValueType aValueType)
				:base(aTagText, aValueType, 0)
			{
				FBand = aBand;
				DataSetColumn = aDataSetColumn;
				DataSetRow = aDataSetRow;
				DefaultValue = aDefaultValue;
			}

			protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{
				val.Action = ValueType;

				TFlexCelDataSource ds = FBand.DataSource;

				// The record must evaluate to a Double, otherwise ErrInvalidRecordNumber is
				// raised. Convert.ToInt32 rounds to the nearest even integer, so 2.5 becomes
				// record 2.
				object rec = DataSetRow == null? (double) FBand.DataSource.Position: DataSetRow.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);
				if (!(rec is Double))
					FlxMessages.ThrowException(FlxErr.ErrInvalidRecordNumber, FlxConvert.ToString(rec));

				int Record = Convert.ToInt32(rec, CultureInfo.CurrentCulture);

				int Col = -1;

				// DataSetColumn must not be null. A numeric result is used as a column index.
				// Anything else is converted to text and looked up as a column name.
				object col = DataSetColumn.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);

				if (col is Double)
					Col = Convert.ToInt32(col, CultureInfo.CurrentCulture);
				else
					Col = ds.GetColumn(FlxConvert.ToString(col));

				// Out of range positions return DefaultValue only when one is given; otherwise the
				// lookup continues with the original indexes. Col equal to ColumnCount is
				// treated as out of range.
				if (Record < 0 || Record >= ds.RecordCount || Col < 0 ||  Col >= ds.ColumnCount)
				{
					if (DefaultValue != null)
					{
						val.Value = DefaultValue;
						return;
					}
				}

				val.Value = ds.GetValueForRow(Record, Col);
			}
		}


		/// <summary>
		/// A cell with more than one value.
		/// </summary>
		internal class TSectionArray: TOneSectionValue
		{

			/// <summary>
			/// Child values, one per tag parameter, in tag order.
			/// </summary>
			internal TOneCellValue[] Values;

			internal TSectionArray(String aTagText, TOneCellValue aParent, TOneCellValue[] aValues)
				:base(aTagText, TValueType.Array, 0)
			{
				Values = aValues;
			}


			internal static TSectionArray Create(ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr, TOneCellValue aParent, TRichString TagText, TRichString TagParams)
			{
				List<TRichString> parList = new List<TRichString>();

				int XF = 0;
				TCellParser.ParseParams(TagText, TagParams, parList);
				TOneCellValue[] parValue = new TOneCellValue[parList.Count];
				for (int j = 0; j < parValue.Length; j++)
					parValue[j] = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, parList[j], ref XF), Workbook, Stack, XF, CurrentBand, fr);


				return new TSectionArray(TagText.ToString(), aParent, parValue);
			}


			/// <summary>
			/// Each element is evaluated into a scratch holder that is cleared first. Only
			/// DebugStack is passed down: FullDataSetColumnCount and FullDataSetColumnIndex are
			/// neither copied to elements nor sent back to val.
			/// </summary>
			protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{
				object[] evaluatedParams = new object[Values.Length];

				TValueAndXF valv = new TValueAndXF();

				for (int i = 0; i < evaluatedParams.Length; i++)
				{
					valv.Clear();
					valv.DebugStack = val.DebugStack;
					Values[i].Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, valv);
					evaluatedParams[i] = valv.Value;
				}

				// The result is an object array in the same order as Values.
				val.Value = evaluatedParams;
				val.Action = ValueType;
			}
		}

		/// <summary>
		/// Implements an if...then...else for a  cell.
		/// </summary>
		internal class TSectionIf: TOneSectionValue
		{
			/// <summary>
			/// Label recorded on the debug stack together with the branch that was chosen.
			/// </summary>
			readonly String ConditionText;
			readonly TRPNExpression IfCondition;
			readonly TOneCellValue IfTrue;
			readonly TOneCellValue IfFalse;

            internal TSectionIf(String aTagText, TOneCellValue aParent, String aConditionText, TRPNExpression Section1, TOneCellValue Section2, TOneCellValue Section3)
                : base(aTagText, TValueType.IfCondition, 0)
			{
				IfCondition = Section1;
				IfTrue = Section2;
				IfFalse = Section3;
				ConditionText = aConditionText;
			}

			protected override void Dispose(bool disposing)
			{
				try
				{
                    if (disposing)
                    {

                        
                        if (IfTrue != null) IfTrue.Dispose();
                        if (IfFalse != null) IfFalse.Dispose();

                    }
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			
			/// <summary>
			/// The condition is evaluated once, inside Resolve. The chosen branch then evaluates
			/// into the same val, so its value and action replace whatever the base call wrote.
			/// </summary>
			protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
			{
                base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);

                TOneCellValue other = Resolve(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);
                if (val.DebugStack != null)
                {
                    // Records true when the true branch was taken, and false otherwise.
                    TDebugItem dbgItem = val.DebugStack.Add(ConditionText, other == IfTrue);
                }
                other.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
			}

			/// <summary>
			/// Returns IfTrue when the condition holds, otherwise IfFalse.
			/// </summary>
			internal override TOneCellValue Resolve(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TDebugStack aDebugStack, int FullDataSetColumnIndex)
			{
				if ( IfCondition.IsTrue(RowAbs, ColAbs, RowOfs, ColOfs, aDebugStack, FullDataSetColumnIndex))
					return IfTrue;

				return IfFalse;
			}
		}

		/// <summary>
		/// Implements an if...then...else for a  cell.
		/// </summary>
		internal class TSectionIfs: TOneSectionValue
		{
            /// <summary>
            /// Condition and result pairs in tag order. The first condition that holds picks the
            /// result.
            /// </summary>
            readonly TExpressionAndResult[] ExpressionPairs;

            internal TSectionIfs(String aTagText, TOneCellValue aParent, TExpressionAndResult[] aExpressionPairs)
                : base(aTagText, TValueType.IfCondition, 0)
			{
				ExpressionPairs= aExpressionPairs;
			}

			internal static TSectionIfs Create(ExcelFile Workbook, TStackData Stack, int XF, TBand CurrentBand, FlexCelReport fr, TOneCellValue aParent, TRichString TagText, TRichString TagParams)
			{
				List<TRichString> parList = new List<TRichString>();

				TCellParser.ParseParams(TagText, TagParams, parList);

                // At least one pair is required, and the parameter count must be even. For
                // example, four parameters give two pairs, while three raise ErrInvalidIfs.
                if (parList.Count < 2)
                    FlxMessages.ThrowException(FlxErr.ErrInvalidIfs, TagText.ToString());

                if (parList.Count % 2 != 0)
                    FlxMessages.ThrowException(FlxErr.ErrInvalidIfs, TagText.ToString());

                TExpressionAndResult[] ep = new TExpressionAndResult[parList.Count/2];
                for (int i = 0; i < ep.Length; i++)
                {
                    // Fields are set in place on the array slots, which needs TExpressionAndResult
                    // to be a value type.
                    ep[i].ConditionText = parList[i * 2].ToString();
                    ep[i].IfCondition = new TRPNExpression(parList[i * 2].ToString(), Workbook, CurrentBand, fr, Stack);
                    // Each result starts from the XF passed in, so a format found while converting
                    // one result does not carry into the next.
                    int resultXF = XF;
                    ep[i].IfTrue = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, parList[i * 2 + 1], ref resultXF), Workbook, Stack, resultXF, CurrentBand, fr);
                }


				return new TSectionIfs(TagText.ToString(), aParent, ep);
			}

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing)
                    {
                        if (ExpressionPairs != null)
                        {
                            foreach (TExpressionAndResult pair in ExpressionPairs)
                            {
                                if (pair.IfTrue != null) pair.IfTrue.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }

            /// <summary>
            /// When no condition holds, the cell gets #N/A. For example, with conditions that are
            /// false and false, val.Value becomes ErrNA after the base call.
            /// </summary>
            protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
            {
                base.EvaluateInternal(RowAbs, ColAbs, RowOfs, ColOfs, val);

                TOneCellValue other = Resolve(RowAbs, ColAbs, RowOfs, ColOfs, val.DebugStack, val.FullDataSetColumnIndex);
                if (other == null)
                {
                    val.Value = TFlxFormulaErrorValue.ErrNA;
                    return;
                }

                other.Evaluate(RowAbs, ColAbs, RowOfs, ColOfs, val);
            }


            /// <summary>
            /// Conditions are tested in order and testing stops at the first true one. Only that
            /// condition is recorded on the debug stack; conditions that fail add nothing. A null
            /// return means none held.
            /// </summary>
            internal override TOneCellValue Resolve(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TDebugStack aDebugStack, int FullDataSetColumnIndex)
			{
                for (int i = 0; i < ExpressionPairs.Length; i++)
                {
                    if (ExpressionPairs[i].IfCondition.IsTrue(RowAbs, ColAbs, RowOfs, ColOfs, aDebugStack, FullDataSetColumnIndex))
                    {
                        if (aDebugStack != null)
                        {
                            TDebugItem dbgItem = aDebugStack.Add(ExpressionPairs[i].ConditionText, true);
                        }
                        return ExpressionPairs[i].IfTrue;
                    }
                }
                return null;
			}
		}
}
