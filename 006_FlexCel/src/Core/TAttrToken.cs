/*
 * Formula tokens that mostly pass evaluation through rather than compute a value. Every
 * TIgnoreInCalcToken subclass (parentheses, Exp, and all Attr tokens) hands Evaluate, EvaluateRef
 * and Flush to the next token on the shared TParsedTokenList, so the result is whatever that
 * operand produces. Tokens with no per-use state (TParenToken, TAttrVolatileToken, TAttrSumToken)
 * keep one static Instance, and TParenToken, TAttrVolatileToken and TAttrSpaceToken return
 * themselves from Clone. Same overrides first call the base check, then compare their own fields,
 * so two tokens match only when both type and payload agree.
 */
using FlexCel.Axml;
using FlexCel.Core;


namespace FlexCel.Core
{
	#region TUserDefinedToken
	/// <summary>
	/// This is a function token that also has a name. It is used for UDFs.
	/// </summary>
	internal sealed class TUserDefinedToken: TBaseFunctionToken
	{

		#region Constructors

		internal TUserDefinedToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:base(ArgCount, aId, aFuncData)
		{}

		#endregion

		#region Public Methods

		/// <summary>
		/// Value evaluation: passes the caller's aggregate through and false as the final flag of
		/// InternalEvaluate.
		/// </summary>
		override internal object Evaluate (TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return InternalEvaluate(FTokenList, wi, f, CalcState, CalcStack, false);
		}

		/// <summary>
		/// Reference evaluation has no caller aggregate, so it supplies TErr2Aggregate.Instance and
		/// sets the final flag to true.
		/// </summary>
		override internal object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			return InternalEvaluate(FTokenList, wi, TErr2Aggregate.Instance, CalcState, CalcStack, true);
		}

		#endregion
	}
	#endregion

	#region TIgnoreInCalcToken
	/// <summary>
	/// Base for tokens that have no effect on the computed result; they only mark structure or
	/// formatting in the stored formula.
	/// </summary>
	internal abstract class TIgnoreInCalcToken : TBaseParsedToken
	{
		protected TIgnoreInCalcToken(int ArgCount)
			:base(ArgCount)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Evaluation continues at the next token on the list with the same aggregate and
			// state, so a parenthesis around 1+2 yields the 3 from the addition below it.
			return FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
		}

		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			return FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
		}

		/// <summary>
		/// Flushing takes the next token off the list with LightPop and lets it flush itself, so
		/// skipping this token also skips the operand it wraps.
		/// </summary>
		internal override bool Flush(TParsedTokenList FTokenList)
		{
			return FTokenList.LightPop().Flush(FTokenList);
		}
	}
	#endregion

	#region TParenToken
	internal class TParenToken: TIgnoreInCalcToken
	{
		private TParenToken()
			:base(0)
		{
		}

		#region Public Methods
		/// <summary>
		/// One shared instance serves every parenthesis; Clone returns it because the token holds
		/// no data that a copy could change.
		/// </summary>
		internal static readonly TParenToken Instance = new TParenToken();
		internal override Ptg GetId{get {return Ptg.Paren;}}
		internal override TBaseParsedToken Clone()
		{
			return this;
		}

		#endregion
	}
	#endregion

	#region TExp
	internal class TExp_Token: TIgnoreInCalcToken
	{
		#region Variables
		/// <summary>
		/// Row and Col are stored as given and are compared by Same; no evaluation code here reads
		/// them.
		/// </summary>
		internal int Row;
		internal int Col;
		#endregion

		#region Constructors

		internal TExp_Token(int aRow, int aCol):base(0)
		{
			Row = aRow;
			Col = aCol;
		}

		#endregion

		#region Public Methods
		internal override Ptg GetId{get {return Ptg.Exp;}}
		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TExp_Token aToken = aBaseParsedToken as TExp_Token;
			if (aToken == null) return false;
			if (aToken.Row != Row || aToken.Col != Col) return false;
			return true;
		}

		#endregion
	}
	#endregion

	#region TRefRange
	/// <summary>
	/// Value type, so assigning it already copies all four bounds; Clone gives the same copy
	/// through MemberwiseClone.
	/// </summary>
	internal struct TRefRange
	{
		internal int FirstRow;
		internal int FirstCol;
		internal int LastRow;
		internal int LastCol;

		internal TRefRange Clone()
		{
			return (TRefRange)MemberwiseClone();
		}
	}
	#endregion

	#region TAttrVolatileToken
	internal sealed class TAttrVolatileToken: TAttrToken
	{
		/// <summary>
		/// Built with AttrConst.SemiVolatileArgCount as its argument count; private so that only
		/// the shared Instance exists.
		/// </summary>
		private TAttrVolatileToken():base(AttrConst.SemiVolatileArgCount)
		{}

		internal static readonly TAttrVolatileToken Instance = new TAttrVolatileToken();

		internal override TBaseParsedToken Clone()
		{
			return this;
		}
	}
	#endregion

	#region TAttrSpaceToken
	/// <summary>
	/// All fields are readonly, so sharing one object between token lists cannot leak changes, and
	/// Clone returns this.
	/// </summary>
	internal class TAttrSpaceToken: TAttrToken
	{
		internal readonly bool Volatile;
		internal readonly FormulaAttr SpaceType;
		internal readonly int SpaceCount;
		internal TAttrSpaceToken(FormulaAttr aSpaceType, int aSpaceCount, bool aVolatile)
			:base(AttrConst.SpaceControl)
		{
			SpaceType = aSpaceType;
			SpaceCount = aSpaceCount;
			Volatile = aVolatile;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TAttrSpaceToken aToken = aBaseParsedToken as TAttrSpaceToken;
			if (aToken == null) return false;
			// All three fields must match; for example two space tokens with equal type and count
			// still differ when only one is volatile.
			if (aToken.Volatile != Volatile || aToken.SpaceCount != SpaceCount || aToken.SpaceType != SpaceType) return false;
			return true;
		}

		internal override TBaseParsedToken Clone()
		{
			return this;
		}

	}
	#endregion

	#region TAttrGotoToken

	#region TAttrGotoToken
	/// <summary>
	/// Jump marker: PositionOfNextPtg is set only at construction and is the only field Same
	/// compares. Clone is not overridden here.
	/// </summary>
	internal class TAttrGotoToken: TAttrToken
	{
		#region Variables
		/// <summary>
		/// The full position (including preceding tokens) of the next token to be evaluated (possibily 0 if no next token).
		/// </summary>
		internal int PositionOfNextPtg;
		#endregion

		internal TAttrGotoToken(int aPositionOfNextPtg)
			:base(AttrConst.GoTo)
		{
			PositionOfNextPtg = aPositionOfNextPtg;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TAttrGotoToken aToken = aBaseParsedToken as TAttrGotoToken;
			if (aToken == null) return false;
			if (aToken.PositionOfNextPtg != PositionOfNextPtg) return false;
			return true;
		}
	}
	#endregion

	#region TAttrOptToken
	/// <summary>
	/// Adds no fields, so it takes its storage and Same comparison from TAttrGotoToken.
	/// </summary>
	internal class TAttrOptIfToken: TAttrGotoToken
	{
		internal TAttrOptIfToken(int aPositionOfNextPtg)
			:base(aPositionOfNextPtg)
		{
		}
	}
	#endregion
	#endregion

	#region TAttrOptChooseToken
	/// <summary>
	/// Holds one jump position per entry in PositionOfNextPtg; this array is the only field Same
	/// compares.
	/// </summary>
	internal class TAttrOptChooseToken: TAttrToken
	{
		#region Variables
		/// <summary>
		/// The full position (including preceding tokens) of the next token to be evaluated (possibily 0 if no next token).
		/// </summary>
		internal int[] PositionOfNextPtg;
		#endregion

		internal TAttrOptChooseToken(int[] aPositionOfNextPtg)
			:base(AttrConst.Choose)
		{
			PositionOfNextPtg = aPositionOfNextPtg;
		}

		internal override bool Same(TBaseParsedToken aBaseParsedToken)
		{
			if (!base.Same (aBaseParsedToken)) return false;
			TAttrOptChooseToken aToken = aBaseParsedToken as TAttrOptChooseToken;
			if (aToken == null) return false;
			// Null arrays equal only null arrays; otherwise lengths and then every element must
			// match, so {3, 7} against {3, 8} fails at index 1.
			if (aToken.PositionOfNextPtg == null) return PositionOfNextPtg == null;
			if (PositionOfNextPtg == null) return false;
			if (PositionOfNextPtg.Length != aToken.PositionOfNextPtg.Length) return false;
			for (int i = 0; i < PositionOfNextPtg.Length; i++)
				if (PositionOfNextPtg[i] != aToken.PositionOfNextPtg[i])
					return false;
			return true;
		}
	}
	#endregion

	#region TAttrSumToken
	/// <summary>
	/// This token is used for the sum(x) cell function, not all the sums in the sheet (that are tFuncSum instead).
	/// We need to keep it so we can round trip files.
	/// </summary>
	internal class TAttrSumToken: TSumToken
	{
		/// <summary>
		/// Sum attribute built with AttrConst.Sum, Ptg.FuncSum and the SUM function data, so it
		/// evaluates through TSumToken like an ordinary sum.
		/// </summary>
		private TAttrSumToken():base(AttrConst.Sum, Ptg.FuncSum, new TFunctionParams(TXlsFunction.GetData(FunctionName.SUM), null))
		{}

		internal static readonly TAttrSumToken Instance = new TAttrSumToken();


		/// <summary>
		/// The requested id is ignored and the shared instance comes back unchanged, so this token
		/// never turns into another Ptg.
		/// </summary>
		internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
		{
			return this;
		}
	}
	#endregion
}
