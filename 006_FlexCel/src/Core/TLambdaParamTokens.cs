/*
 * Tokens for the parameters of a lambda formula. A parameter reference looks up its value by name
 * in CalcState.LambdaParameters each time it is evaluated, while a captured reference carries a
 * value fixed when it was built. Both turn that value into a result through the shared helpers
 * CalcParamValue and CalcParamRef, which expand 3D ranges and leave other values as they are. A
 * definition token marks the declared name and evaluates to the name string itself. All reference
 * tokens report Ptg.NameX and compare by parameter name in Same.
 */
using FlexCel.Axml;
using FlexCel.Core;

namespace FlexCel.Core
{
    #region TBaseLambdaParamReferenceToken
    internal abstract class TBaseLambdaParamReferenceToken : TBaseParsedToken
    {
        #region Variables
        /// <summary>
        /// Name the parameter is bound under; it is compared in Same and prefixed when written to
        /// xlsx.
        /// </summary>
        protected readonly string ParamName;
        #endregion

        #region Constructors
        internal TBaseLambdaParamReferenceToken(string aParamName) : base(0)
        {
            ParamName = aParamName;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A TXls3DRange value is reduced through the aggregate f over its sheets, rows and
        /// columns; any other value, such as a number or text, comes back as-is.
        /// </summary>
        protected static object CalcParamValue(TWorkbookInfo wi, TBaseAggregate f,
            TCalcState CalcState, TCalcStack CalcStack, object ParamValue)
        {
            TXls3DRange range = ParamValue as TXls3DRange;
            if (range != null)
            {
                // The workbook info is shallow-cloned only for ranges in another file, because
                // SetXls would otherwise repoint the caller's wi; a supporting file that cannot be
                // found yields #REF!.
                TWorkbookInfo wb = string.IsNullOrEmpty(range.FileName) ? wi : wi.ShallowClone();
                if (!string.IsNullOrEmpty(range.FileName))
                {
                    var xls2 = wi.Xls.GetSupportingFile(range.FileName);
                    if (xls2 == null) return TFlxFormulaErrorValue.ErrRef;
                    wb.SetXls(xls2);
                }
                return f.Agg(wb, range.FileName, range.Sheet1, range.Sheet2, range.Top, range.Left, range.Bottom, range.Right, CalcState, CalcStack);
            }
            else return ParamValue;
        }
        /// <summary>
        /// Turns a range value into a two-element TAddress array: the first corner from Sheet1, Top
        /// and Left, the second from Sheet2, Bottom and Right. The external file is handled as in
        /// CalcParamValue.
        /// </summary>
        protected static object CalcParamRef(TWorkbookInfo wi, object ParamValue)
        {
            TXls3DRange range = ParamValue as TXls3DRange;
            if (range != null)
            {
                TWorkbookInfo wb = string.IsNullOrEmpty(range.FileName) ? wi : wi.ShallowClone();
                if (!string.IsNullOrEmpty(range.FileName))
                {
                    var xls2 = wi.Xls.GetSupportingFile(range.FileName);
                    if (xls2 == null) return TFlxFormulaErrorValue.ErrRef;
                    wb.SetXls(xls2);
                }
                return new TAddress[] { new TAddress(wb.Xls, null, range.Sheet1, range.Top, range.Left), new TAddress(wb.Xls, null, range.Sheet2, range.Bottom, range.Right) };
            }
            // A value that is already an address array or address list is rejected with #VALUE!
            // instead of being passed on as a reference.
            if (ParamValue is TAddress[] || ParamValue is TAddressList) return TFlxFormulaErrorValue.ErrValue;
            return ParamValue;
        }

        #endregion

        #region Public Methods
        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (!base.Same(aBaseParsedToken)) return false;
            TBaseLambdaParamReferenceToken aToken = aBaseParsedToken as TBaseLambdaParamReferenceToken;
            if (aToken == null) return false;
            // Names are compared with ==, which is ordinal and case-sensitive.
            return aToken.ParamName == ParamName;
        }

        internal override Ptg GetId { get { return Ptg.NameX; } }
        public string GetParameterName(bool WritingXlsx)
        {
            // In xlsx output the name carries the FlxConvert.ExternalRef prefix; otherwise the
            // bare name is returned.
            if (WritingXlsx) { return FlxConvert.ExternalRef + ParamName; }
            return ParamName;
        }
        #endregion
    }
    #endregion

    #region TLambdaParamReferenceToken
    /// <summary>
    /// Represents a reference to a lambda parameter.
    /// </summary>
    internal sealed class TLambdaParamReferenceToken : TBaseLambdaParamReferenceToken
    {
        #region Constructors
        internal TLambdaParamReferenceToken(string aParamName) : base(aParamName)
        {
        }
        #endregion

        #region Public Methods
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // The found flag from FindParamValue is not checked; whatever value the out parameter
            // holds is handed to CalcParamValue.
            CalcState.LambdaParameters.FindParamValue(ParamName, out var ParamValue);

            return CalcParamValue(wi, f, CalcState, CalcStack, ParamValue);
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            // As in Evaluate, the lookup result is not tested before ParamValue is used to build
            // the reference.
            bool found = CalcState.LambdaParameters.FindParamValue(ParamName, out var ParamValue);

            return CalcParamRef(wi, ParamValue);
        }

        /// <summary>
        /// Both the extended id and the base id report name Ptgs, matching GetId.
        /// </summary>
        internal override Ptg GetIdEx { get { return Ptg.NameX; } }
        internal override Ptg GetBaseId { get { return Ptg.Name; } }

        /// <summary>
        /// Returns a new token with the same name; the value is looked up again at each evaluation,
        /// so the copy needs no other state.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return new TLambdaParamReferenceToken(ParamName);
        }


        #endregion
    }
    #endregion

    #region TLambdaParamCapturedToken
    /// <summary>
    /// Represents a reference to a captured lambda parameter that is part of another lambda.
    /// </summary>
    internal sealed class TLambdaParamRefCapturedToken : TBaseLambdaParamReferenceToken
    {
        #region Variables
        /// <summary>
        /// Value captured when the token was built; it is used instead of a lookup in CalcState.
        /// </summary>
        readonly object/*TFormulaValue*/ ParamValue;
        #endregion

        #region Constructors
        internal TLambdaParamRefCapturedToken(string aParamName, object aParamValue) : base(aParamName)
        {
            ParamValue = aParamValue;
        }
        #endregion

        #region Public Methods
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            return CalcParamValue(wi, f, CalcState, CalcStack, ParamValue);
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            return CalcParamRef(wi, ParamValue);
        }

        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (!base.Same(aBaseParsedToken)) return false;
            TLambdaParamRefCapturedToken aToken = aBaseParsedToken as TLambdaParamRefCapturedToken;
            if (aToken == null) return false;
            // Compares the captured values with == on object, which checks reference identity
            // rather than content for boxed values.
            return aToken.ParamValue == ParamValue;
        }

        internal override Ptg GetIdEx { get { return Ptg.NameX; } }
        internal override Ptg GetBaseId { get { return Ptg.Name; } }

        internal override TBaseParsedToken Clone()
        {
            // The copy shares the same captured value object.
            return new TLambdaParamRefCapturedToken(ParamName, ParamValue);
        }
        #endregion
    }
    #endregion

    #region TLambdaParamDefinitionToken
    /// <summary>
    /// Declares one lambda parameter and whether it is optional. It reports Ptg.Str for all three
    /// ids and evaluates to its own name.
    /// </summary>
    internal sealed class TLambdaParamDefinitionToken : TBaseParsedToken
    {
        #region  Variables
        readonly string FParamName;
        readonly bool FIsOptional;
        #endregion

        #region Constructors
        internal TLambdaParamDefinitionToken(string aParamName, bool aIsOptional) : base(1)
        {
            FParamName = aParamName;
            FIsOptional = aIsOptional;
        }
        #endregion

        #region Properties
        internal string ParamName { get { return FParamName; } }
        internal bool IsOptional { get { return FIsOptional; } }
        #endregion

        #region Public Methods

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // Returns the parameter name instead of any computed value.
            return FParamName;
        }

        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (!base.Same(aBaseParsedToken)) return false;
            TLambdaParamDefinitionToken aToken = aBaseParsedToken as TLambdaParamDefinitionToken;
            if (aToken == null) return false;
            // Two definitions match only when both the name and the optional flag agree.
            return aToken.ParamName == ParamName && aToken.IsOptional == IsOptional;
        }

        internal override Ptg GetId { get { return Ptg.Str; } }
        internal override Ptg GetIdEx { get { return Ptg.Str; } }
        internal override Ptg GetBaseId { get { return Ptg.Str; } }

        internal override TBaseParsedToken Clone()
        {
            return new TLambdaParamDefinitionToken(ParamName, IsOptional);
        }

        /// <summary>
        /// Outside xlsx, an optional name is bracketed only when OutputOptional is set: an optional
        /// "x" gives "[x]", and otherwise gives "x". In xlsx both cases get the
        /// FlxConvert.ExternalRef prefix.
        /// </summary>
        public string GetParameterName(bool WritingXlsx, bool OutputOptional)
        {
            if (WritingXlsx)
            {
                if (IsOptional) return FlxConvert.ExternalRef + ParamName;
                return FlxConvert.ExternalRef + ParamName;
            }
            if (IsOptional && OutputOptional) return "[" + ParamName + "]";
            return ParamName;
        }
        #endregion

    }
    #endregion
}
