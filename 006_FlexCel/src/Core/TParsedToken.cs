/*
 * Formula tokens for a parsed-formula evaluator: range and union operators that combine cell
 * addresses, a placeholder for unsupported tokens, and a family of function tokens. Function
 * tokens read their arguments by calling back into TParsedTokenList, so each Evaluate consumes its
 * operands from the list in argument order. TBaseFunctionToken shares instances through a
 * TFunctionCache keyed by function index, token id and argument count, so one token object can sit
 * in many formulas. The one-argument, n-argument and string tokens apply a scalar Calc to array
 * arguments element by element, turning exceptions into #VALUE! or #NUM!. TRangeParsedToken folds
 * many arguments into a TAverageValue sum and count, which the average and geometric mean tokens
 * turn into their results.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Core
{
    #region TRangeToken
    /// <summary>
    /// Range operator token that merges its operands into one rectangle; it exists as a single
    /// shared instance, which the private constructor enforces.
    /// </summary>
    internal class TRangeToken: TBaseRefOpToken
    {
        private TRangeToken()
        {
        }

        internal static readonly TRangeToken Instance = new TRangeToken();

		#region Properties
        internal override Ptg GetId
        {
            get
            {
                return Ptg.Range3d;
            }
        }
		#endregion



        /// <summary>
        /// Folds every address pair of both operands into the first pair of adr1 through
        /// ExpandRanges: first adr1 from its second entry on, then all of adr2. The result is the
        /// smallest rectangle covering them all. Once ExpandRanges returns null, its own null check
        /// keeps returning null, so one pair on another sheet or book makes the whole result null.
        /// </summary>
        protected override object ManageRange(TAddressList adr1, TAddressList adr2)
        {
            TAddress[] r0 = adr1[0];

            for (int i = 1; i < adr1.Count; i++)
            {
                r0 = ExpandRanges(r0, adr1[i]);
            }

            for (int i = 0; i < adr2.Count; i++)
            {
                r0 = ExpandRanges(r0, adr2[i]);
            }

            return r0;
        }

        /// <summary>
        /// Returns the bounding rectangle of two address pairs as a new two-element array, top-left
        /// first. The corners of each input may be in any order, since the minimum and maximum are
        /// taken over all four corners. Example: (row 2, col 5)-(row 4, col 3) with (row 10, col
        /// 1)-(row 1, col 1) gives (1,1)-(10,5). Null is returned for a null input or when the
        /// corners do not share one sheet and one book name.
        /// </summary>
        protected static TAddress[] ExpandRanges(TAddress[] c1, TAddress[] c2)
        {
			if (c1 == null || c2 == null) return null;
            if (c1[0].Sheet != c1[1].Sheet) return null;
            if (c2[0].Sheet != c1[0].Sheet) return null;
            if (c1[0].Sheet != c2[0].Sheet) return null;
            if (c1[0].BookName != c1[1].BookName) return null;
            if (c2[0].BookName != c1[0].BookName) return null;
            if (c1[0].BookName != c2[0].BookName) return null;

            // The result takes its workbook, book name and sheet from the first corner of c1,
            // which the checks above have matched against the other corner of c1 and the first
            // corner of c2.
            TAddress[] r0 = new TAddress[2];
            r0[0] = new TAddress(c1[0].Xls, c1[0].BookName, c1[0].Sheet, Math.Min(Math.Min(c1[0].Row, c1[1].Row), Math.Min(c2[0].Row, c2[1].Row)), Math.Min(Math.Min(c1[0].Col, c1[1].Col), Math.Min(c2[0].Col, c2[1].Col)));
            r0[1] = new TAddress(c1[0].Xls, c1[0].BookName, c1[0].Sheet, Math.Max(Math.Max(c1[0].Row, c1[1].Row), Math.Max(c2[0].Row, c2[1].Row)), Math.Max(Math.Max(c1[0].Col, c1[1].Col), Math.Max(c2[0].Col, c2[1].Col)));

            TAddress[] r = r0;
            if (r[0].Col > r[1].Col || r[0].Row > r[1].Row) return null;
            return r;
        }
    }
    #endregion

    #region TUnionToken
    /// <summary>
    /// Union operator token, kept as one shared instance, that takes two operands from the token
    /// list.
    /// </summary>
    internal class TUnionToken: TStaticToken
    {
        private TUnionToken(): base(1){}

        internal static readonly TUnionToken Instance = new TUnionToken();

        internal override Ptg GetId
        {
            get
            {
                return Ptg.Union;
            }
        }

        /// <summary>
        /// Evaluates the next two tokens as values, in order, and returns the first error met; an
        /// error in the first means the second is never evaluated. Otherwise the aggregate f
        /// combines both, using the workbook's 1904 date setting.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object v1 = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
            if (v1 is TFlxFormulaErrorValue) return v1;
            object v2 = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
            if (v2 is TFlxFormulaErrorValue) return v2;
            
            return f.AggValues(v1, v2, wi.Dates1904);
        }

        /// <summary>
        /// Reference form, in which both operands must resolve to address lists. GetRangeOrArray
        /// signals success with ErrNA, so any other value is an error and is returned at once. The
        /// second list's areas are appended to the first with Add, and the first list is returned
        /// as the union.
        /// </summary>
        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            TAddressList r1;
            object[,] srr1;
            TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out r1, out srr1, true);
            if (err != TFlxFormulaErrorValue.ErrNA) return err;

            TAddressList r2;
            err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out r2, out srr1, true);
            if (err != TFlxFormulaErrorValue.ErrNA) return err;

            r1.Add(r2);
            return r1;
        }
    }
    #endregion

    #region TUnsupportedToken
    /// <summary>
    /// Stands in for a token id the evaluator cannot compute; it keeps the id so the token can
    /// still be compared and report its id.
    /// </summary>
    internal sealed class TUnsupportedToken: TBaseParsedToken
    {
        private Ptg FId;

        internal TUnsupportedToken(int ArgCount, Ptg aId): base(ArgCount)
        {
            FId = aId;
        }

        internal override Ptg GetId
        {
            get
            {
                return FId;
            }
        }

        /// <summary>
        /// Unlike function tokens, this changes the id on this instance and returns the instance
        /// itself.
        /// </summary>
        internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
        {
            FId = aId;
            return this;
        }

        /// <summary>
        /// Records the unsupported token on the workbook info with an empty name and yields #VALUE!
        /// without reading any operand from the token list.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            wi.AddUnsupported(TUnsupportedFormulaErrorType.Token, string.Empty);
            return TFlxFormulaErrorValue.ErrValue;
        }

        /// <summary>
        /// Equal only when the base comparison holds and both the argument count and the stored id
        /// match.
        /// </summary>
        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            if (!base.Same(aBaseParsedToken)) return false;
            TUnsupportedToken tp = aBaseParsedToken as TUnsupportedToken;
            return (tp.FArgCount == FArgCount &&
                    tp.FId == FId);
        }

    }
    #endregion

    #region TFunctionParams
    /// <summary>
    /// Carries the function description and an optional cache into a function token constructor; a
    /// null FunctionCache means the new token is not registered anywhere.
    /// </summary>
    internal struct TFunctionParams
    {
        internal TFunctionCache FunctionCache;
        internal TCellFunctionData FuncData;

        internal TFunctionParams(TCellFunctionData aFuncData, TFunctionCache aFunctionCache)
        {
            FuncData = aFuncData;
            FunctionCache = aFunctionCache;
        }
    }
    #endregion

    #region TBaseFunctionToken
    /// <summary>
    /// Base for built-in function tokens. Instances are shared: Clone returns the same object and
    /// SetId hands out cached tokens, so a field set on one token is seen by every formula holding
    /// it.
    /// </summary>
    internal abstract class TBaseFunctionToken: TBaseParsedToken
    {
        private Ptg FId;
		[Borrower]
        protected TCellFunctionData FuncData;

        /// <summary>
        /// Registers the new token in the cache under the function index, id and argument count, so
        /// a later SetId for the same key returns this object instead of making a copy.
        /// </summary>
        protected TBaseFunctionToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount)
        {
            FId = aId; 
            FuncData = aFuncData.FuncData;
            if (aFuncData.FunctionCache != null) aFuncData.FunctionCache.Add(aFuncData.FuncData.Index, aId, ArgCount, this);
        }

        
        internal override Ptg GetId
        {
            get
            {
                return FId;
            }
        }

        /// <summary>
        /// Changes the id of this very object; since Clone returns the same instance, every holder
        /// of it sees the new id.
        /// </summary>
        internal override void ChangeReturnType(Ptg aId)
        {
            FId = aId;
        }

        /// <summary>
        /// Returns a token for the same function with another id. The same id returns this.
        /// Otherwise a cached token for the same index, id and argument count is reused, and
        /// failing that a copy is made with the new id and cached. FunctionCache is used here
        /// without a null check, so it must be given.
        /// </summary>
        internal override TBaseParsedToken SetId(Ptg aId, TFunctionCache FunctionCache)
        {
            if (aId == FId) return this;

            TBaseFunctionToken tb;
            if (FunctionCache.TryGetValue(FuncData.Index, aId, FArgCount, out tb)) return tb;

            // MemberwiseClone makes a shallow copy, so the new token shares FuncData with this
            // one.
            tb = (TBaseFunctionToken)MemberwiseClone();
            tb.FId = aId;
            FunctionCache.Add(FuncData.Index, aId, FArgCount, tb);
            return tb;
        }

        /// <summary>
        /// Function tokens are shared rather than copied.
        /// </summary>
        internal override TBaseParsedToken Clone()
        {
            return this;
        }


		#region Privates
        internal TCellFunctionData GetFunctionData()
        {
            return FuncData;
        }
		#endregion

        #region Ovverides
        /// <summary>
        /// Equal when the other token is a function token with the same id, argument count and
        /// FuncData; any other token type compares false.
        /// </summary>
        internal override bool Same(TBaseParsedToken aBaseParsedToken)
        {
            TBaseFunctionToken tb = aBaseParsedToken as TBaseFunctionToken;
            if (tb == null) return false;

            if ((tb.FId != FId || tb.FArgCount!=FArgCount || tb.FuncData != FuncData)) return false;

            return true;
        }

		#endregion
	}
    #endregion

    #region TOneDoubleArgToken
    /// <summary>
    /// Base for functions of one numeric argument; subclasses supply Calc for a single double.
    /// </summary>
    internal abstract class TOneDoubleArgToken: TBaseFunctionToken
    {
        protected abstract object Calc(double x, bool Dates1904);

        protected TOneDoubleArgToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData){}

        /// <summary>
        /// GetDoubleArgument reads the operand: a non-null result is returned at once, a scalar
        /// lands in Val, and an array comes back in arr. For an array, Calc runs on each element
        /// and the results form an array of the same shape. The scalar path has no exception
        /// handling here, so exceptions from Calc reach the caller.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Val = 0;
            object[,] arr;
            object res = GetDoubleArgument(FTokenList, wi, CalcState, CalcStack, ref Val, out arr);
            if (res != null) return res;

            if (arr != null) //Calculate array
            {
                object[,] rarr = new object[arr.GetLength(0), arr.GetLength(1)];
                for (int i = 0; i < rarr.GetLength(0); i++)
                    for (int j = 0; j < rarr.GetLength(1); j++)
                    {
                        // GetDoubleItem receives rarr by reference along with the element; when it
                        // returns false, Calc is not called for that element.
                        if (!GetDoubleItem(ref rarr, ref arr, i, j, out Val, wi.Dates1904)) continue;

                        // Exceptions become per-element errors, so one bad element does not stop
                        // the rest. FlexCel, format and out-of-range exceptions give #VALUE!;
                        // overflow and other arithmetic exceptions give #NUM!. OverflowException
                        // derives from ArithmeticException, so its catch has to come first.
                        try
                        {
                            rarr[i, j] = Calc(Val, wi.Dates1904);
                        }
                        catch (FlexCelException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                        catch (FormatException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                        catch (System.OverflowException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
                        }
                        catch (ArithmeticException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                    }
                return TBaseParsedToken.UnPack(rarr);
            }

            return Calc(Val, wi.Dates1904);
        }
    }
    #endregion

    #region TNDoubleArgToken
    /// <summary>
    /// Base for functions of a fixed number of numeric arguments; all of them are read as doubles
    /// before Calc sees them together.
    /// </summary>
    internal abstract class TNDoubleArgToken : TBaseFunctionToken
    {
        protected abstract object Calc(double[] x, bool Dates1904);

        protected TNDoubleArgToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)	: base(aArgCount, aId, aFuncData){}


        /// <summary>
        /// Reads FArgCount arguments in order and returns the first non-null result from
        /// GetDoubleArgument as soon as it appears. If no argument is an array, Calc gets the
        /// scalars once. Otherwise the arrays are brought to a common size, and Calc runs once per
        /// element with each argument's item for that position.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double[] Val = new double[FArgCount];
            object[][,] arr = new object[FArgCount][,];
            // Subclasses can preset values here; GetDoubleArgument then receives each slot by
            // reference.
            InitializeValues(ref Val);

            bool HasArray = false;
            for (int i = 0; i < FArgCount; i++)
            {
                object res = GetDoubleArgument(FTokenList, wi, CalcState, CalcStack, ref Val[i], out arr[i]);
                if (res != null) return res;
                if (arr[i] != null) HasArray = true;
            }

            if (HasArray) //Calculate array
            {
                // The result size starts at one by one and is grown by SetupArray.
                int SizeX = 1;
                int SizeY = 1;
                // Each argument is set up with the next one, wrapping to the first, in two passes,
                // and SetupArray grows SizeX and SizeY.
                for (int pass = 0; pass < 2 && FArgCount > 1; pass++)
                for (int i = 0; i < FArgCount; i++)
                {
                    SetupArray(ref arr[i], ref arr[(i + 1) % FArgCount], Val[i], Val[(i + 1) % FArgCount], ref SizeX, ref SizeY);
                }
                object[,] rarr = new object[SizeX, SizeY];
                for (int i = 0; i < rarr.GetLength(0); i++)
                    for (int j = 0; j < rarr.GetLength(1); j++)
                    {
                        // An element is skipped as soon as any argument's item cannot be read as a
                        // double; GetDoubleItem receives rarr by reference for that element.
                        bool Invalid = false;
                        for (int k = 0; k < FArgCount; k++)
                            if (!GetDoubleItem(ref rarr, ref arr[k], i, j, out Val[k], wi.Dates1904))
                            {Invalid = true; break;}

                        if (Invalid)
                            continue;

                        // Same exception mapping as in the one-argument token: #VALUE! for
                        // FlexCel, format and out-of-range exceptions, #NUM! for arithmetic ones.
                        try
                        {
                            rarr[i, j] = Calc(Val, wi.Dates1904);
                        }
                        catch (FlexCelException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                        catch (FormatException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                        catch (System.OverflowException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
                        }
                        catch (ArithmeticException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                    }
                return TBaseParsedToken.UnPack(rarr);
            }

            return Calc(Val, wi.Dates1904);
        }

        /// <summary>
        /// Hook run before any argument is read; by default every slot stays at zero.
        /// </summary>
        protected virtual void InitializeValues(ref double[] d)
        {
        }
    }
    #endregion
    #region TOneStringArgToken
  
    /// <summary>
    /// Base for functions of one text argument. It handles arrays the same way as the numeric
    /// version, using GetStringArgument and GetStringItem in place of the double helpers.
    /// </summary>
    internal abstract class TOneStringArgToken: TBaseFunctionToken
    {
        protected abstract object Calc(string s, bool Dates1904);

        protected TOneStringArgToken(Ptg aId, TFunctionParams aFuncData)	: base(1, aId, aFuncData){}

        /// <summary>
        /// The scalar path calls Calc without a try block, so its exceptions go to the caller. In
        /// the array path, each element's exception becomes #VALUE! or #NUM!.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            string s = String.Empty;
            object[,] arr;
            object res = GetStringArgument(FTokenList, wi, CalcState, CalcStack, ref s, out arr);
            if (res != null) return res;

            if (arr != null) //Calculate array
            {
                object[,] rarr = new object[arr.GetLength(0), arr.GetLength(1)];
                for (int i = 0; i < rarr.GetLength(0); i++)
                    for (int j = 0; j < rarr.GetLength(1); j++)
                    {
                        if (!GetStringItem(ref rarr, ref arr, i, j, out s)) continue;
                        
                        try
                        {
                            rarr[i, j] = Calc(s, wi.Dates1904);
                        }
                        catch (FlexCelException)
                        {
                            rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                        catch (FormatException)
                        {
							rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
						catch (System.OverflowException)
						{
							rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
						}
                        catch (ArithmeticException)
                        {
							rarr[i, j] = TFlxFormulaErrorValue.ErrNum;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
							rarr[i, j] = TFlxFormulaErrorValue.ErrValue;
                        }
                    }
                return TBaseParsedToken.UnPack(rarr);
            }

            return Calc(s, wi.Dates1904);
        }
    }
    #endregion

    #region TUnsupportedFunction
    /// <summary>
    /// Function token for a function that has no evaluation here.
    /// </summary>
    internal sealed class TUnsupportedFunction : TBaseFunctionToken
    {
        internal TUnsupportedFunction(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData){}

        /// <summary>
        /// Reports the function under its name, or "?" when FuncData has none, and returns #VALUE!
        /// without consuming any argument.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
			string Str = (FuncData.Name != null? FuncData.Name: "?");
            wi.AddUnsupported(TUnsupportedFormulaErrorType.Function, Str);
            return TFlxFormulaErrorValue.ErrValue;
        }
    }
    #endregion

    #region TRangeParsedToken
    internal abstract class TRangeParsedToken : TBaseFunctionToken
    {
        /// <summary>
        /// The fold in EvaluateAvg2St starts at this argument index, so it evaluates FArgCount
        /// minus FStartArg tokens.
        /// </summary>
        protected int FStartArg;
        protected bool CountAnything; //If this is problematic, use N() SUM considers non numbers only if they come from named formulas.
        protected bool IgnoreMissingArg; //For functions that work with any number of args, missing args are ignored.
        internal TRangeParsedToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, int StartArg, bool aCountAnything, bool aIgnoreMissingArg)
            : base(ArgCount, aId, aFuncData)
        {
            FStartArg = StartArg;
            CountAnything = aCountAnything;
            IgnoreMissingArg = aIgnoreMissingArg;
        }

        #region Privates
        /// <summary>
        /// Applies one array argument to the per-element results. The first array sets ResultArray
        /// and FirstArray to its shape, with every element starting at Result and First. A later
        /// array resizes both through Resize, where a length-1 dimension broadcasts by copying
        /// index 0. Example: results of 1 by 3 and an argument of 4 by 1 give 4 by 3, each row a
        /// copy of the old one. Each element of arr1 is resolved through
        /// TIndirectToken.CalcOneIndirect before EvaluateArray folds it in.
        /// </summary>
        private void CalcArray(TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool First, double Result, ref object[,] ResultArray, ref bool[,] FirstArray, object v1, object[,] arr1)
        {
			object[,] arrV1;

            if (ResultArray == null)
            {
				ResultArray = new object[arr1.GetLength(0), arr1.GetLength(1)];
				FirstArray = new bool[arr1.GetLength(0), arr1.GetLength(1)];
                for (int i = 0; i < ResultArray.GetLength(0); i++)
                    for (int j = 0; j < ResultArray.GetLength(1); j++)
                    {
                        FirstArray[i,j] = First;
                        ResultArray[i, j] = Result;
                    }
            }
            else
            {
                // A result array with no matching flag array is reported as a formula parse error.
                if (FirstArray == null) FlxMessages.ThrowException(FlxErr.ErrParsingFormula);
                int SizeX1 = ResultArray.GetLength(0);
                int SizeY1 = ResultArray.GetLength(1);
                int SizeX2 = arr1.GetLength(0);
                int SizeY2 = arr1.GetLength(1);

                int MaxSizeX = Resize(SizeX1, SizeX2);
                int MaxSizeY = Resize(SizeY1, SizeY2);

                if (MaxSizeX != SizeX1 || MaxSizeY != SizeY1)
                {

                    // FirstArray is rebuilt only when a dimension grows, while ResultArray below
                    // is rebuilt on any change. When a size shrinks, the flags keep their larger
                    // shape and only their leading part is indexed.
                    if (MaxSizeX > SizeX1 || MaxSizeY > SizeY1)
                    {
                        //Left arg is smaller than right arg. 
                        bool[,] rfa = new bool[MaxSizeX, MaxSizeY];
                        bool size1Scalar = FirstArray.GetLength(0) == 1;
                        bool size1Image = FirstArray.GetLength(1) == 1;
                        for (int i = 0; i < rfa.GetLength(0); i++)
                            for (int j = 0; j < rfa.GetLength(1); j++)
                                rfa[i, j] = FirstArray[size1Scalar ? 0 : i, size1Image ? 0 : j];
                        FirstArray = rfa;
                    }

                    // When a dimension shrinks from a length other than 1, only the leading rows
                    // or columns are kept.
                    object[,] ra = new object[MaxSizeX, MaxSizeY];
					bool size12Scalar = ResultArray.GetLength(0) == 1;
					bool size12Image = ResultArray.GetLength(1) == 1;
                    for (int i = 0; i < ra.GetLength(0); i++)
                        for (int j = 0; j < ra.GetLength(1); j++)
                            ra[i, j] = ResultArray[size12Scalar ? 0 : i, size12Image ? 0 : j];
                    ResultArray = ra;
                }
            }
            // arrV1 keeps arr1's shape; EvaluateArray broadcasts its length-1 dimensions and reads
            // no entries beyond the result size.
            arrV1 = new object[arr1.GetLength(0), arr1.GetLength(1)];

            for (int i = 0; i < arr1.GetLength(0); i++)
                for (int j = 0; j < arr1.GetLength(1); j++)
                {
					arrV1[i, j] = TIndirectToken.CalcOneIndirect(wi, f, CalcState, CalcStack, arr1[i, j]);
                }

            EvaluateArray(wi, f, ResultArray, FirstArray, v1, arrV1);
        }

        /// <summary>
        /// A length of 1 broadcasts, so the other size is kept. Otherwise the smaller size wins, and
        /// a stored size of 0 takes the new one. For example, (3,1) gives 3, (1,3) gives 3, (3,2)
        /// gives 2, (0,4) gives 4 and (2,5) gives 2.
        /// </summary>
        private int Resize(int ra0, int na0)
        {
            if (na0 == 1) return ra0;
            if (ra0 == 1) return na0;
            bool smaller = na0 < ra0;
            if (smaller || ra0==0) return na0;
			return ra0;
        }

        /// <summary>
        /// Folds one argument into each result element. Elements already holding an error are left
        /// alone, so the first error in a cell sticks. v1 is the scalar used when there is no
        /// array. Otherwise the array's item for that position is used, or index 0 in a length-1
        /// dimension.
        /// </summary>
        private void EvaluateArray(TWorkbookInfo wi, TBaseAggregate f, object[,] ResultArray, bool[,] FirstArray, object v1, object[,] v1Array)
        {
			for (int i = 0; i < ResultArray.GetLength(0); i++)
                for (int j = 0; j < ResultArray.GetLength(1); j++)
                {

					if (ResultArray[i,j] is TFlxFormulaErrorValue) continue;
					// Non-error elements are boxed doubles, since CalcArray fills them with Result
					// and this method writes only doubles or errors.
					double ResultValue = (double)ResultArray[i, j];
					object v = v1;
					if (v1Array != null)
					{
						int ii = v1Array.GetLength(0) == 1 ? 0 : i;
						int jj = v1Array.GetLength(1) == 1 ? 0 : j;
						v = v1Array[ii, jj];
					}

					TFlxFormulaErrorValue err = CalculateOneValue(v, wi, f, ref ResultValue, ref FirstArray[i, j]);
                    // Any error from CalculateOneValue is written into the cell; ErrNA means no
                    // error unless the element itself is #N/A.
                    if (err != TFlxFormulaErrorValue.ErrNA || v is TFlxFormulaErrorValue) ResultArray[i, j] = err;
                    else ResultArray[i, j] = ResultValue;
                }
        }

        /// <summary>
        /// Folds one value into ResultValue. An error value is returned as is. Null, and a missing
        /// argument when IgnoreMissingArg is set, leave the result unchanged. Anything else must
        /// convert through ExtToDouble or gives #VALUE!. ErrNA is returned to mean no error.
        /// </summary>
        private TFlxFormulaErrorValue CalculateOneValue(object v1, TWorkbookInfo wi, TBaseAggregate f, ref double ResultValue, ref bool First)
        {
			if (v1 is TFlxFormulaErrorValue) return (TFlxFormulaErrorValue)v1;

			if (v1 != null && (!IgnoreMissingArg || !(v1 is TMissingArg)))
			{
				double d;
				if (ExtToDouble(v1, out d, wi.Dates1904))
				{
					// EvalOne is told whether this is the element's first value; First is then
					// cleared, so later values see false.
					EvalOne(d, ref ResultValue, First, f);
					First = false;
				}
				else return TFlxFormulaErrorValue.ErrValue;
			}
			return TFlxFormulaErrorValue.ErrNA;
        }


        /// <summary>
        /// Average or count over the arguments. ReturnCount is also passed as IgnoreErrs, so when
        /// counting, an error argument does not stop the loop. Example: values 2, 3 and 7 give Sum
        /// 12 and ValueCount 3, so the average is 4 and the count 3. With no numeric values the
        /// average is #DIV/0!.
        /// </summary>
        internal object EvaluateAvg(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool ReturnCount)
        {
            object res = EvaluateAvg2(FTokenList, wi, f, CalcState, CalcStack, ReturnCount, false);
			if (res is TFlxFormulaErrorValue) return res;
            TAverageValue tav = res as TAverageValue;
            if (tav == null) return TFlxFormulaErrorValue.ErrValue;
            
            if (ReturnCount) return (double) tav.ValueCount;
            if (tav.ValueCount == 0) return TFlxFormulaErrorValue.ErrDiv0;
            return tav.Sum / tav.ValueCount;
        }

        /// <summary>
        /// Instance wrapper that passes this token's settings to the static fold.
        /// </summary>
        internal object EvaluateAvg2(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool IgnoreErrs, bool Multiply)
        {
            return EvaluateAvg2St(FArgCount, FStartArg, IgnoreMissingArg, CountAnything, FTokenList, wi, f, CalcState, CalcStack, IgnoreErrs, Multiply);
        }

        /// <summary>
        /// Evaluates each argument from FStartArg on, keeping a running sum (or a product when
        /// Multiply is set) and a count of numeric values. Unless IgnoreErrs is set, the first
        /// error, whether direct or from an array aggregate, is returned at once.
        /// </summary>
        protected static object EvaluateAvg2St(int FArgCount, int FStartArg, bool IgnoreMissingArg, bool CountAnything, TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool IgnoreErrs, bool Multiply)
        {
            long ValueCount = 0;
            double Sum = 0;
            for (int i = FStartArg; i < FArgCount; i++)
            {
                object v1 = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
                if (!IgnoreErrs && v1 is TFlxFormulaErrorValue) return v1;
                object[,] arr1 = v1 as object[,];
                if (arr1 != null)
                {
                    // Arrays are summarised by the aggregate f. A TAverageValue result is merged
                    // just below; any other result goes through the scalar path.
                    v1 = f.AggArray(arr1);
                    if (!IgnoreErrs && v1 is TFlxFormulaErrorValue) return v1;
                }
                TAverageValue tav1 = (v1 as TAverageValue);
                if (tav1 != null)
                {
                    // With Multiply, the first value is added to the zero Sum and later ones
                    // multiply it. Example: 2 then 8 gives 0 + 2 = 2, then 2 * 8 = 16 with count
                    // 2. A merged TAverageValue with no values leaves the product as it is.
                    if (Multiply && ValueCount > 0)
                    {
                       if (tav1.ValueCount > 0) Sum *= tav1.Sum;
                    }
                    else
                    {
                       Sum += tav1.Sum;
                    }
                    ValueCount += tav1.ValueCount;
                    continue;
                }

                // Without IgnoreMissingArg, an empty argument counts as 0.
                if (v1 is TMissingArg && !IgnoreMissingArg) v1 = 0d;
                v1 = TBaseParsedToken.ConvertToAllowedObject(v1, wi.Dates1904);

                // After this block v1 is always a double, so with CountAnything the text
                // conversion below never runs.
                if (CountAnything)
                {
                    if (v1 is bool)
                    {
                        if ((bool)v1) v1 = 1d; else v1 = 0d;
                    }
                    else if (v1 == null || !(v1 is double))
                    {
                        v1 = 0d;
                    }
                }
                // Text is read first as a number in the current culture, then as a date turned
                // into a serial number under the workbook's date system. Text that is neither
                // stays a string and is not counted.
                string s1 = v1 as String;
                if (!string.IsNullOrEmpty(s1))
                {
                    double d1 = 0;
                    if (PlatformSpecific.ConvertToNumber(s1, System.Globalization.CultureInfo.CurrentCulture, out d1)) v1 = d1;
					else
					{
						DateTime dt;
						if (PlatformSpecific.ConvertDateToNumber(s1, wi.Dates1904, out dt))
						{
							v1 = FlxDateTime.ToOADate(dt, wi.Dates1904);
						}
					}
                }
				if (v1 is double)
				{
					// Only scalars are checked here: in a product, a value at or below zero gives
					// #NUM!, while TAverageValue results merged above skip this check.
					if (Multiply && ((double)v1 <= 0)) return TFlxFormulaErrorValue.ErrNum;

					if (Multiply && ValueCount > 0)
					{
						Sum *= (double)v1;
					}
					else
					{
						Sum += (double)v1;
					}
					ValueCount++;
				}
            }
            // The caller turns Sum and ValueCount into the final result.
            return new TAverageValue(Sum, ValueCount);
        }

        /// <summary>
        /// Hook for array folding that combines d into ResultValue, with First true for the
        /// element's first value; the base does nothing.
        /// </summary>
        internal virtual void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
        {
        }
        #endregion

    }
    #endregion

    #region TAverageValue
    /// <summary>
    /// Running sum and count of numeric values, passed between aggregates and the average tokens.
    /// HasErr and Err carry an error state, with HasErr false on construction.
    /// </summary>
    internal class TAverageValue
    {
        public double Sum;
        public long ValueCount;
        public bool HasErr;
        public TFlxFormulaErrorValue Err;
        public TAverageValue(double aSum, long aValueCount)
        {
            Sum = aSum;
            ValueCount = aValueCount;
            HasErr = false;
        }

        /// <summary>
        /// Returns a new value with the sums and counts added.
        /// </summary>
        internal TAverageValue Add(TAverageValue v)
        {
            return new TAverageValue(Sum+v.Sum, ValueCount+v.ValueCount);
        }

        /// <summary>
        /// Product form: an operand with no values is ignored and the other instance is returned as
        /// is, so the result may be one of the inputs rather than a new object. Example: Sum 3
        /// count 1 times Sum 5 count 2 gives Sum 15 count 3.
        /// </summary>
        internal TAverageValue Mult(TAverageValue v)
        {
            if (ValueCount == 0) return v;
            if (v.ValueCount == 0) return this;
            return new TAverageValue(Sum*v.Sum, ValueCount+v.ValueCount);
        }

        internal TAverageValue AddSquaredDiff(TAverageValue v, double Avg)
        {
            return new TAverageValue(Sum + v.Sum, ValueCount + v.ValueCount);
        }

        internal TAverageValue AddNSquaredDiff(TAverageValue v, double Avg, int N)
        {
            return new TAverageValue(Sum + v.Sum, ValueCount + v.ValueCount);
        }
        internal TAverageValue AddModDiff(TAverageValue v, double Avg)
        {
            return new TAverageValue(Sum + v.Sum, ValueCount + v.ValueCount);
        }

    }

    #endregion

    #region TAverageToken
    /// <summary>
    /// Average of numbers only, with missing arguments skipped; the aggregate is always
    /// TAverageAggregate.Instance0, whatever f is passed.
    /// </summary>
    internal sealed class TAverageToken: TRangeParsedToken
    {
        internal TAverageToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData, 0, false, true){}

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            return EvaluateAvg(FTokenList, wi, TAverageAggregate.Instance0, CalcState, CalcStack, false);
        }
    }
    #endregion

    #region TAverageAToken
    /// <summary>
    /// Like the plain average but with CountAnything, so scalar booleans count as 1 or 0 and other
    /// non-numbers as 0; arrays go through TAverageAggregate.InstanceA.
    /// </summary>
    internal sealed class TAverageAToken : TRangeParsedToken
    {
        internal TAverageAToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData, 0, true, true) { }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            return EvaluateAvg(FTokenList, wi, TAverageAggregate.InstanceA, CalcState, CalcStack, false);
        }
    }

    #endregion

    #region TGeoMeanToken
    /// <summary>
    /// Geometric mean: the product of all values raised to one over their count.
    /// </summary>
    internal sealed class TGeoMeanToken : TRangeParsedToken
    {
        /// <summary>
        /// StartArg is 0, with neither CountAnything nor IgnoreMissingArg, so a missing argument
        /// becomes 0 and then fails the positivity check with #NUM!.
        /// </summary>
        internal TGeoMeanToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData, 0, false, false) { }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // Errors are returned (IgnoreErrs false) and values are multiplied (Multiply true).
            object res = EvaluateAvg2(FTokenList, wi, TGeoMeanAggregate.Instance, CalcState, CalcStack, false, true);
            if (res is TFlxFormulaErrorValue) return res;
            TAverageValue tav = res as TAverageValue;
            if (tav == null) return TFlxFormulaErrorValue.ErrValue;
            // No numeric value gives #NUM! rather than #DIV/0!. Example: 2 and 8 give product 16
            // and count 2, so the result is 16 to the power 1/2, which is 4.
            if (tav.ValueCount == 0) return TFlxFormulaErrorValue.ErrNum;
            return Math.Pow(tav.Sum, 1d / tav.ValueCount);
        }
    }
    #endregion
}
