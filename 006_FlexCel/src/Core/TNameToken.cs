/*
 * Tokens for defined names, external names, what-if data tables, table objects, and memory areas,
 * plus the TAttrToken base. A name token evaluates the formula stored for its name through
 * DoEvaluate. It keeps a per-instance depth counter so that a name reached again while it is still
 * being calculated stops once FlexCelConfig.MaxLambdaRecursion is passed. The data-table token
 * reevaluates a table cell under a cloned TCalcState that carries the row and column input cells
 * and their values. The memory tokens store the position of the next token and otherwise pass
 * evaluation through.
 */
using FlexCel.Axml;
using FlexCel.Core;

namespace FlexCel.Core
{
	#region TNameToken
	/// <summary>
	/// Represents a reference to a name.
	/// </summary>
	internal class TNameToken: TBaseParsedToken
	{

		#region Variables
		/// <summary>
		/// Index of the defined name; Same compares it together with FId.
		/// </summary>
		internal int NameIndex;

		/// <summary>
		/// Token id; SetId can change it in place and returns the same object rather than a new
		/// token.
		/// </summary>
		private Ptg FId;

		/// <summary>
		/// Depth of evaluations of this token instance that are still running; it is raised on
		/// entry to Evaluate or EvaluateRef and lowered in finally, so an exception cannot leave it
		/// raised.
		/// </summary>
		private int Recalculating;
		#endregion

		#region Constructors

		internal TNameToken(Ptg aId, int aNameIndex):base(1)
		{
			FId = aId;
			NameIndex = aNameIndex;
		}

		#endregion

		#region Public Methods
		internal override Ptg GetId {get {return FId;} }

		internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
		{
			FId = aId;
			return this;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Records the name as unsupported on wi, then returns #NAME?.
		/// </summary>
		protected object DoError(TWorkbookInfo wi, TUnsupportedFormulaErrorType ErrorType, string ExternalName)
		{
			wi.AddUnsupported(ErrorType, ExternalName);
			return TFlxFormulaErrorValue.ErrName;
		}

		/// <summary>
		/// Calls a user-defined function with the active lambda parameter values converted using
		/// the Dates1904 setting. With no parameters it returns #N/A.
		/// </summary>
		protected object CalcUDF(string FunctionName, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (CalcState.LambdaParameters.Count == 0) return TFlxFormulaErrorValue.ErrNA;

			object[] parameters = CalcState.LambdaParameters.GetValuesForUdf(wi.Dates1904);
			int oldActiveSheet = wi.Xls.ActiveSheet;

			try
			{
				// The calc state is pushed for the duration of the call and popped in finally, so
				// that evaluation inside the function uses this state and the stack stays balanced
				// if it throws.
				wi.Xls.PushCalcState(CalcState, CalcStack);
				try
				{
					// The cell passed to the function is the current row and column plus
					// AbsoluteOfs and the workbook offsets; the raw result goes through
					// ConvertToAllowedResult before it is returned.
					return ConvertToAllowedResult(wi.Xls, CalcState, CalcStack,
						wi.Xls.EvaluateUserDefinedFunction(FunctionName, new TUdfEventArgs(wi.Xls, wi.SheetIndexBase1, wi.Row + AbsoluteOfs.Row + wi.RowOfs, wi.Col + AbsoluteOfs.Col + wi.ColOfs), parameters), wi.Dates1904);
				}
				finally
				{
					wi.Xls.PopCalcState();
				}
			}
			finally
			{
				// Restored in finally because the function may switch the active sheet while it
				// runs.
				wi.Xls.ActiveSheet = oldActiveSheet;
			}
		}

		private static ExcelFile FindXls(ExcelFile xls, TXls3DRange NameRange)
		{
			// An empty FileName means the range is in this workbook; otherwise the supporting file
			// with that name is returned.
			if (string.IsNullOrEmpty(NameRange.FileName)) return xls;
			return xls.GetSupportingFile(NameRange.FileName);
		}

		#endregion

		#region InstanceMethods
		internal override bool IsUDF(TWorkbookInfo wi)
		{
			// Only the Lambda flag from the name data is used; the token list and the other out
			// values are discarded.
			TParsedTokenList ptgs = wi.Xls.GetNamedRangeData(NameIndex, out string FunctionName, out bool Lambda, out bool hasArrayPrefix);
			return Lambda;
		}
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The check comes before the increment, so evaluation goes one level past
			// MaxLambdaRecursion before it is recorded as unsupported and #N/A is returned.
			if (Recalculating > FlexCelConfig.MaxLambdaRecursion)
			{
				wi.AddUnsupported(TUnsupportedFormulaErrorType.RecursiveParameterCalculation, string.Empty);
				return TFlxFormulaErrorValue.ErrNA;
			}

			Recalculating++;
			try
			{
				// If DoEvaluate reports an array prefix, its err output is the result; otherwise
				// the name's whole token list is evaluated with the caller's aggregate.
				bool hasArrayPrefix = DoEvaluate(FTokenList, wi, f, out object err, out TParsedTokenList ptgs, CalcState, CalcStack);

				if (hasArrayPrefix)
				{
					return err;
				}

				return ptgs.EvaluateAll(wi, f, CalcState, CalcStack);
			}
			finally
			{
				Recalculating--;
			}
		}

		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{

			if (Recalculating > FlexCelConfig.MaxLambdaRecursion)
			{
				wi.AddUnsupported(TUnsupportedFormulaErrorType.RecursiveParameterCalculation, string.Empty);
				return TFlxFormulaErrorValue.ErrNA;
			}

			Recalculating++;
			try
			{
				// Same guarded flow as Evaluate, but for references: TErr2Aggregate stands in for
				// the aggregate and the list is evaluated with EvaluateAllRef.
				bool hasArrayPrefix = DoEvaluate(FTokenList, wi, TErr2Aggregate.Instance, out object err, out TParsedTokenList ptgs, CalcState, CalcStack);

				if (hasArrayPrefix)
				{
					return err;
				}

				return ptgs.EvaluateAllRef(wi, CalcState, CalcStack);
			}
			finally
			{
				Recalculating--;
			}
		}
		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TNameToken aToken = aBaseParsedToken as TNameToken;
			if (aToken == null) return false;
			// Tokens match only when both the name index and the id are equal.
			if (aToken.NameIndex != NameIndex || aToken.FId != FId) return false;
			return true;
		}

		#endregion
	}
	#endregion

	#region TNameXToken
	/// <summary>
	/// Name reference through an external sheet index, which can be read and written through the
	/// ExternSheet property.
	/// </summary>
	internal class TNameXToken: TNameToken
	{
		#region Variables
		internal int FExternSheet;

		#endregion

		#region Constructors

		internal TNameXToken(Ptg aId, int aExternSheet, int aNameIndex):base(aId, aNameIndex)
		{
			FExternSheet = aExternSheet;
		}

		#endregion

		#region Instance Methods
		internal override bool IsUDF(TWorkbookInfo wi)
		{
			// The lookup also uses FExternSheet; only the Lambda flag is used.
			wi.Xls.GetNamedRangeData(FExternSheet, NameIndex, out string FunctionName, out string fileName, out int sheet, out bool Lambda, out bool hasArrayPrefix);
			return Lambda;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TNameXToken aToken = aBaseParsedToken as TNameXToken;
			if (aToken == null) return false;
			if (aToken.FExternSheet != FExternSheet) return false;
			return true;
		}

		internal override int ExternSheet
		{
			get { return FExternSheet;}
			set { FExternSheet = value; }
		}
		#endregion
	}

	#endregion

	#region TTableToken
	/// <summary>
	/// Cell inside a what-if data table; Row and Col are zero-based and locate the table entry.
	/// </summary>
	internal class TTableToken: TBaseParsedToken
	{
		#region Variables
		internal int Row;
		internal int Col;
		#endregion

		#region Constructors

		internal TTableToken(int aRow, int aCol):base(1)
		{
			Row = aRow;
			Col = aCol;
		}

		#endregion

		#region Public Methods
		internal override Ptg GetId
		{ get { return Ptg.Table2;}
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TTableToken aToken = aBaseParsedToken as TTableToken;
			if (aToken == null) return false;
			if (aToken.Row != Row || aToken.Col != Col) return false;
			return true;
		}

		#endregion

		#region InstanceMethods

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The state is cloned so that the what-if overrides apply only to this evaluation and
			// not to the caller's state.
			TCalcState NewState = CalcState.Clone();
			NewState.WhatIfRow = wi.Row + 1;
			NewState.WhatIfCol = wi.Col + 1;
			NewState.WhatIfSheet = wi.SheetIndexBase1;
			if (wi.Xls == null) return TFlxFormulaErrorValue.ErrNA;
			TCellAddress rowCell, colCell;
            // Row and Col are zero-based, so one is added to each before the lookup; without a
            // table, or without a workbook, the result is #N/A.
            var range = wi.Xls.GetWhatIfTable(wi.SheetIndexBase1, Row + 1, Col + 1, out rowCell, out colCell);
			if (range == null) return TFlxFormulaErrorValue.ErrNA;

			if (rowCell != null)
			{
				NewState.TableRowCell.Sheet = wi.SheetIndexBase1;
				NewState.TableRowCell.Row = rowCell.Row;
				NewState.TableRowCell.Col = rowCell.Col;
			}
			else
			{
				// When there is no row input cell, the stored address is reset to zero.
				NewState.TableRowCell.Sheet = 0;
				NewState.TableRowCell.Row = 0;
				NewState.TableRowCell.Col = 0;
			}

			if (colCell != null)
			{
				NewState.TableColCell.Sheet = wi.SheetIndexBase1;
				NewState.TableColCell.Row = colCell.Row;
				NewState.TableColCell.Col = colCell.Col;
			}
			else
			{
				NewState.TableColCell.Sheet = 0;
				NewState.TableColCell.Row = 0;
				NewState.TableColCell.Col = 0;
			}

			// TRow and TCol are the row above and the column left of the table range. A table
			// whose top row is 1 has no row above it and gives #N/A.
			if (range.Top <= 1) return TFlxFormulaErrorValue.ErrNA;
			int TRow = range.Top - 1;
			int TCol = range.Left - 1;

			int VRow, VCol;
			// Without a row input cell, the column to evaluate is the current one shifted by
			// WhatIfWorkOfs. Otherwise it is the formula column TCol, and the row input value is
			// read from row TRow of the current column.
			if (NewState.TableRowCell.IsEmpty())
			{
				VCol = wi.Col + WhatIfWorkOfs.Col;
				NewState.TableRowValue = null;
			}
			else
			{
                VCol = TCol;
				NewState.TableRowValue = wi.Xls.GetCellValueAndRecalc(wi.SheetIndexBase1, TRow, wi.Col + WhatIfWorkOfs.Col, true, CalcState, CalcStack);
			}

			// Built like the column choice: without a column input cell, the row is the current
			// one; otherwise it is TRow, and the value is read from column TCol of the current
			// row.
			if (NewState.TableColCell.IsEmpty())
			{
				VRow = wi.Row + WhatIfWorkOfs.Row;
				NewState.TableColValue = null;
			}
			else
			{
                VRow = TRow;
				NewState.TableColValue = wi.Xls.GetCellValueAndRecalc(wi.SheetIndexBase1, wi.Row + WhatIfWorkOfs.Row, TCol, true, CalcState, CalcStack);
			}
			// The cell at (VRow, VCol) is recalculated under NewState so that it uses the
			// substituted inputs. For example, with Top = 5, Left = 3 and both inputs set, the
			// cell is (4, 2).
			return wi.Xls.GetCellValueAndRecalc(wi.SheetIndexBase1, VRow, VCol, false, NewState, CalcStack);

		}

		#endregion

	}
	#endregion

	#region TAttrToken
	/// <summary>
	/// Every attribute token reports Ptg.Attr and, through TIgnoreInCalcToken, passes evaluation to
	/// its operand.
	/// </summary>
	internal abstract class TAttrToken: TIgnoreInCalcToken
    {
        internal TAttrToken(int ArgCount)
			:base(ArgCount)
		{
		}

		internal override Ptg GetId {get {return Ptg.Attr;}}
	}
	#endregion

	#region TTableObjToken
	internal class TTableObjToken: TBaseParsedToken
	{
		#region Variables
		internal int Row;
		internal int Col;
		#endregion

		#region Constructors

		internal TTableObjToken(int aRow, int aCol):base(1)
		{
			Row = aRow;
			Col = aCol;
		}

		#endregion

		#region Public Methods
		internal override Ptg GetId
		{ get { return Ptg.TableObject;}
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TTableObjToken aToken = aBaseParsedToken as TTableObjToken;
			if (aToken == null) return false;
			if (aToken.Row != Row || aToken.Col != Col) return false;
			return true;
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Evaluation always returns #N/A.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return TFlxFormulaErrorValue.ErrNA;
		}
		#endregion
	}
	#endregion

	#region TMemToken

	#region TSimpleMemToken
	internal class TSimpleMemToken: TIgnoreInCalcToken
	{

		#region Variables
		/// <summary>
		/// Id of this token; SetId changes it in place.
		/// </summary>
		private Ptg FId;

		/// <summary>
		/// The full position (including preceding tokens) of the next token to be evaluated (possibily 0 if no next token).
		/// </summary>
		internal int PositionOfNextPtg;
		#endregion

		#region Constructors

		internal TSimpleMemToken(Ptg aId, int aPositionOfNextPtg)
			:base(1)
		{
			FId = aId;
			PositionOfNextPtg = aPositionOfNextPtg;
		}

		#endregion

		#region Public Methods
		internal override Ptg GetId {get {return FId;} }

		internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
		{
			FId = aId;
			return this;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TSimpleMemToken aToken = aBaseParsedToken as TSimpleMemToken;
			if (aToken == null) return false;
			// Both the id and the next-token position must match.
			if (aToken.FId != FId || PositionOfNextPtg != aToken.PositionOfNextPtg) return false;
			return true;
		}

        #endregion
    }
    #endregion

    #region TMemAreaToken
    /// <summary>
    /// Memory token carrying a list of rectangular ranges in Data.
    /// </summary>
    internal class TMemAreaToken : TSimpleMemToken
    {

        #region Variables
        internal TRefRange[] Data;
		#endregion

		#region Constructors

		internal TMemAreaToken(Ptg aId, TRefRange[] aData, int aPositionOfNextPtg)
			:base(aId, aPositionOfNextPtg)
		{
			Data = aData;
		}

		#endregion

		#region Public Methods

		internal override TBaseParsedToken Clone()
		{
			// Data is copied into a new array, so the clone's ranges can change without touching
			// the original; because TRefRange is a struct, copying the array copies every bound.
			TMemAreaToken tm = (TMemAreaToken)MemberwiseClone();
			tm.Data = (TRefRange[])Data.Clone();
			return tm;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TMemAreaToken aToken = aBaseParsedToken as TMemAreaToken;
			if (aToken == null) return false;
			// After the base checks, only the number of ranges is compared, not their bounds.
			if (aToken.Data.Length != Data.Length) return false;
			return true;
		}
		#endregion
	}
	#endregion

	#region TMemErrToken
	internal class TMemErrToken: TSimpleMemToken
	{

		#region Variables
		/// <summary>
		/// Error value held by the token; Same compares it after the base fields.
		/// </summary>
		internal TFlxFormulaErrorValue ErrorValue;
		#endregion

		#region Constructors

		internal TMemErrToken(Ptg aId, TFlxFormulaErrorValue aErrorValue, int aPositionOfNextPtg)
			:base(aId, aPositionOfNextPtg)
		{
			ErrorValue = aErrorValue;
		}

		#endregion

		#region Public Methods

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TMemErrToken aToken = aBaseParsedToken as TMemErrToken;
			if (aToken == null) return false;
			if (aToken.ErrorValue != ErrorValue) return false;
			return true;
		}
		#endregion
	}
	#endregion

	#endregion

}
