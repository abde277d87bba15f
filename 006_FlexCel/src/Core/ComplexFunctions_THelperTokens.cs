/*
 * Provides the shared machinery for criteria-based range functions. TBaseRangeIfToken reads a
 * range-or-array argument and a criteria argument from the token list and tests a value against
 * grids of TValueCriteria. TRangeIfToken.Evaluate reads the optional sum range, the criteria and
 * the criteria range. When a range argument yields an array, it computes one result per cell of a
 * result matrix; otherwise it computes a single result. CalcOneElement checks the ranges and calls
 * CalcValues, which passes ProcessRange's accumulation to the subclass hooks ProcessFinal and
 * GetFinalValue. The structs at the end hold address-or-error matrices and criteria lists, and
 * remember the first range that has an address.
 */
using System;

namespace FlexCel.Core
{
	abstract class TBaseRangeIfToken: TBaseFunctionToken
	{
        /// <summary>
        /// Subclass hooks: Process folds one value into the TAverageValue accumulator, and
        /// GetFinalValue turns the finished accumulator into the function's result.
        /// </summary>
        protected abstract void Process(double v, bool IsDouble, ref TAverageValue ResultValue);
        protected abstract object GetFinalValue(TAverageValue Result);

		internal TBaseRangeIfToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):base(ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// Reads the next argument as a range or an array through GetRangeOrArray. The result of
		/// comparing its error code with a fixed value decides whether that error is passed back.
		/// Otherwise a fixed value is returned, which callers compare the same way.
		/// </summary>
		protected static TFlxFormulaErrorValue GetSumRange(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, ref TCalcStack CalcStack, 
			ref TAddressList SumRange, out object[,] sumValues)
		{
            TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out SumRange, out sumValues, wi.IsArrayFormula);
			if (((int)err == A.BPB.T(334303)) == (A.BPB.T(334307) != 0)) return err;

			return (TFlxFormulaErrorValue)A.BPB.T(334311);
		}

		/// <summary>
		/// Builds the criteria grid for one argument. An array argument gives one TValueCriteria
		/// per element, each converted with the workbook's date system first. Any other value gives
		/// a fixed-size grid holding one criterion.
		/// </summary>
		protected static TValueCriteria[,] GetCriteria(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, 
			out bool FatalError)
		{
			FatalError = A.BPB.T(334315) != 0;
			TValueCriteria[,] Criteria = null;

			// The position is saved so that on an error the list can be rewound and Flush can step
			// past the argument's tokens. Flush's return value decides whether the error is fatal,
			// in which case the method returns null with FatalError set.
			int StartPos = FTokenList.SavePosition();
			object CriteriaValue = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				
			if (CriteriaValue is TFlxFormulaErrorValue)
			{
				FTokenList.RestorePosition(StartPos);
				if (FTokenList.Flush() == (A.BPB.T(334319) != 0))
				{
					FatalError = A.BPB.T(334323) != 0;
					return null;
				}
			}

			object[,] CriteriaArr;
			if (IsArrayArgument(CriteriaValue, out CriteriaArr))
			{
				Criteria = new TValueCriteria[CriteriaArr.GetLength(A.BPB.T(334327)), CriteriaArr.GetLength(A.BPB.T(334331))];
				for (int r = A.BPB.T(334335); r < CriteriaArr.GetLength(A.BPB.T(334363)); r = checked(r + A.BPB.T(334359)))
				{
					for (int c = A.BPB.T(334339); c < CriteriaArr.GetLength(A.BPB.T(334355)); c = checked(c + A.BPB.T(334351)))
					{
						object cr = ConvertToAllowedObject(CriteriaArr[r,c], wi.Dates1904);
						Criteria[r,c] = TValueCriteria.Create(cr, A.BPB.T(334343), A.BPB.T(334347) != 0);
					}
				}
				return Criteria;
			}

			CriteriaValue = ConvertToAllowedObject(CriteriaValue, wi.Dates1904);
			Criteria = new TValueCriteria[A.BPB.T(334367), A.BPB.T(334371)]; 
			Criteria[A.BPB.T(334375), A.BPB.T(334379)] = TValueCriteria.Create(CriteriaValue, A.BPB.T(334383), A.BPB.T(334387) != 0);
			return Criteria;
		}

		/// <summary>
		/// Walks every criteria grid in order and returns a fixed result at the first decisive
		/// test. When a grid's shape passes the test on both dimensions, its single fixed entry is
		/// applied to v1 whatever the cell position. Otherwise the entry at (rr, cc) is used, and a
		/// position outside the grid returns early without testing v1.
		/// </summary>
		protected bool MeetsAnyCriteria(TCriteriaAndAddressList CriteriaEval, object v1, int rr, int cc)
		{
			TCriteriaAndAddress[] criteriaAndAddress = CriteriaEval.CriteriaAndAddress;
			for (int i = A.BPB.T(334391); i < criteriaAndAddress.Length; i += A.BPB.T(334463))
			{
				TCriteriaAndAddress crit = criteriaAndAddress[i];
				if (crit.Criteria.GetLength(A.BPB.T(334395)) != A.BPB.T(334399) ? A.BPB.T(334411) != 0 : crit.Criteria.GetLength(A.BPB.T(334403)) == A.BPB.T(334407))
				{
					if (crit.Criteria[A.BPB.T(334415), A.BPB.T(334419)].MeetsCriteria(v1) == (A.BPB.T(334423) != 0))
						return A.BPB.T(334427) != 0;
				}
				else
				{
					if ((rr < crit.Criteria.GetLength(A.BPB.T(334431))) == (A.BPB.T(334435) != 0)) return A.BPB.T(334439) != 0;
					if ((cc < crit.Criteria.GetLength(A.BPB.T(334443))) == (A.BPB.T(334447) != 0)) return A.BPB.T(334451) != 0;
					if (crit.Criteria[rr, cc].MeetsCriteria(v1) == (A.BPB.T(334455) != 0))
						return A.BPB.T(334459) != 0;
				}
			}
			
			return A.BPB.T(334467) != 0;
		}

		
		/// <summary>
		/// Picks the range for result cell (r, c). With no array it returns Range unchanged. An
		/// error element is copied into ResultArr and reported through HasError with a null range.
		/// A TAddress[] element becomes the list directly. A single TAddress is stored into a new
		/// fixed-size array, with one slot copied from another.
		/// </summary>
		public static TAddressList CalcRangeFromObjects(object[,] values, TAddressList Range, object[,] ResultArr, int r, int c, out bool HasError)
		{
			HasError = A.BPB.T(334471) != 0;
			if (values != null)
			{
				if (values[r,c] is TFlxFormulaErrorValue)
				{
					ResultArr[r,c] = values[r,c];
					HasError = A.BPB.T(334475) != 0;
					return null;
				}

				TAddress[] taddr = values[r,c] as TAddress[];
				if (taddr == null) 
				{
					taddr = new TAddress[A.BPB.T(334479)];
					taddr[A.BPB.T(334483)] = (TAddress)values[r,c];
					taddr[A.BPB.T(334487)] = taddr[A.BPB.T(334491)];
				}

				return new TAddressList(taddr);
			}

			return Range;
		}
	}

	abstract partial class TRangeIfToken: TBaseRangeIfToken
	{
		internal TRangeIfToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):base(ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// The first range read is stored in SumRange and its array form in criteriaValues. The
		/// range read after the criteria is stored in Range and its array form in sumValues. Each
		/// array is later paired with its own range in CalcRangeFromObjects.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddressList SumRange = null;
			object[,] sumValues;
			object[,] criteriaValues = null;
			bool allowIndirectArrays = CalcState.AllowIndirectArrays;
			// AllowIndirectArrays is switched to a fixed value only for this evaluation. The
			// finally block restores the caller's value even if an evaluation throws.
			CalcState.AllowIndirectArrays = A.BPB.T(334495) != 0;
			try              
			{
				if (FArgCount > A.BPB.T(334499))
				{
					TFlxFormulaErrorValue err = GetSumRange(FTokenList, wi, CalcState, ref CalcStack, ref SumRange, out criteriaValues);
					if (((int)err == A.BPB.T(334503)) == (A.BPB.T(334507) != 0)) return err;
				}
			
				// This uses the same save, evaluate, rewind and Flush sequence as GetCriteria.
				// Here the fatal case returns a fixed error.
				int StartPos = FTokenList.SavePosition();
				object Criteria = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				
				if (Criteria is TFlxFormulaErrorValue)
				{
					FTokenList.RestorePosition(StartPos);
					if (FTokenList.Flush() == (A.BPB.T(334511) != 0)) 
					{
						return (TFlxFormulaErrorValue)A.BPB.T(334515);
					}
				}

				TAddressList Range = null;
				TFlxFormulaErrorValue res = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out Range, out sumValues, wi.IsArrayFormula);
                if (((int)res == A.BPB.T(334519)) == (A.BPB.T(334523) != 0)) return res;
                
				// The array path runs when either range argument produced an array. The result
				// size starts from sumValues and shrinks to criteriaValues on any smaller
				// dimension, or comes wholly from criteriaValues when sumValues is null. For
				// example, a 3x2 array and a 2x4 array give a 2x2 result.
				if (sumValues != null ? A.BPB.T(334527) != 0 : criteriaValues != null)
				{
                    int MaxResultRows = A.BPB.T(334531);
                    int MaxResultCols = A.BPB.T(334535);
                    if (sumValues != null)
                    {
                        MaxResultRows = sumValues.GetLength(A.BPB.T(334539));
                        MaxResultCols = sumValues.GetLength(A.BPB.T(334543));
                    }
                    if (criteriaValues != null)
                    {
                        if (sumValues == null ? A.BPB.T(334551) != 0 : criteriaValues.GetLength(A.BPB.T(334547)) < MaxResultRows) MaxResultRows = criteriaValues.GetLength(A.BPB.T(334555));
                        if (sumValues == null ? A.BPB.T(334563) != 0 : criteriaValues.GetLength(A.BPB.T(334559)) < MaxResultCols) MaxResultCols = criteriaValues.GetLength(A.BPB.T(334567));
                    }

					object[,] AllResults = new object[MaxResultRows, MaxResultCols];
					object[,] CriteriaArr = Criteria as object[,];
					
					for (int rr = A.BPB.T(334571); rr < MaxResultRows; rr = checked(rr + A.BPB.T(334659)))
					{
                        for (int cc = A.BPB.T(334575); cc < MaxResultCols; cc = checked(cc + A.BPB.T(334655)))
						{
							bool hasError;
                            TAddressList CriteriaRange = CalcRangeFromObjects(sumValues, Range, AllResults, rr, cc, out hasError);
							// CalcRangeFromObjects has already written the error into AllResults,
							// so the cell keeps that error and the criteria step is skipped.
							if (hasError) continue;

							TAddressList SumRange2 = CalcRangeFromObjects(criteriaValues, SumRange, AllResults, rr, cc, out hasError);
							if (hasError) continue;
                        
                        
							object Criteria2 = Criteria;
                            if (CriteriaArr != null)
							{
                                // A criteria array whose shape passes the fixed-size test acts as
                                // one criterion for every result cell. Otherwise each cell takes
                                // the matching element. A further shape test comparing the
                                // result's and the array's dimensions swaps the row and column
                                // indexes, so the element is read transposed. Positions outside
                                // the array fall back to a fixed boolean.
                                if (CriteriaArr.GetLength(A.BPB.T(334579)) != A.BPB.T(334583) ? A.BPB.T(334595) != 0 : CriteriaArr.GetLength(A.BPB.T(334587)) == A.BPB.T(334591))
								{
									Criteria2 = CriteriaArr[A.BPB.T(334599), A.BPB.T(334603)];
								}
								else
								{
									int rrArr = rr;
									int ccArr = cc;
                                    if (MaxResultRows == A.BPB.T(334607) && CriteriaArr.GetLength(A.BPB.T(334611)) == A.BPB.T(334615) ? A.BPB.T(334635) != 0 :
                                        (MaxResultCols != A.BPB.T(334619) ? A.BPB.T(334631) != 0 : CriteriaArr.GetLength(A.BPB.T(334623)) == A.BPB.T(334627)))
									{
										rrArr = cc;
										ccArr = rr;
									}

                                    if (rrArr >= CriteriaArr.GetLength(A.BPB.T(334639)) ? A.BPB.T(334647) != 0 : ccArr < CriteriaArr.GetLength(A.BPB.T(334643)))
									{
										Criteria2 = CriteriaArr[rrArr, ccArr];
									}
									else Criteria2 = A.BPB.T(334651) != 0;
								}
							}

							// Criteria2 is passed by ref, and CalcOneElement may overwrite it with
							// the converted criterion. It is rebuilt from Criteria in each pass so
							// that no cell sees another cell's value.
							AllResults[rr, cc] = CalcOneElement(wi, CalcState, CalcStack, SumRange2, ref Criteria2, CriteriaRange);

						}
					}

					return UnPack(AllResults);
				}

				return CalcOneElement(wi, CalcState, CalcStack, SumRange, ref Criteria, Range);
			} finally
			{
				CalcState.AllowIndirectArrays = allowIndirectArrays;
			}
		}


		/// <summary>
		/// Returns a fixed error when either range has a 3D reference or fails the fixed count
		/// test; SumRange falls back to Range when no sum range was given. Only fixed entries of
		/// each list are used. Range supplies both corners, while SumRange supplies only its
		/// workbook, sheet and one corner, so the summed area takes its size from the criteria
		/// range.
		/// </summary>
		private object CalcOneElement(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddressList SumRange0, ref object Criteria, TAddressList Range)
		{
			if (Range.Has3dRef() ? A.BPB.T(334671) != 0 : (Range.Count == A.BPB.T(334663)) == (A.BPB.T(334667) != 0)) return (TFlxFormulaErrorValue)A.BPB.T(334675);
			TAddressList SumRange = SumRange0 == null ? Range : SumRange0;
			if (SumRange.Has3dRef() ? A.BPB.T(334687) != 0 : (SumRange.Count == A.BPB.T(334679)) == (A.BPB.T(334683) != 0)) return (TFlxFormulaErrorValue)A.BPB.T(334691);

			object[,] CriteriaArr; object[,] CriteriaArrO;
			// For an array criterion, each element is evaluated separately against the same
			// ranges, and CriteriaArr is overwritten in place with the per-element results before
			// being unpacked. Because Criteria is a ref parameter, the caller is left holding the
			// last converted element.
			if (IsArrayArgument(Criteria, out CriteriaArr, out CriteriaArrO))
			{
				for (int r = A.BPB.T(334695); r < CriteriaArr.GetLength(A.BPB.T(334795)); r = checked(r + A.BPB.T(334791)))
				{
                    for (int c = A.BPB.T(334699); c < CriteriaArr.GetLength(A.BPB.T(334787)); c = checked(c + A.BPB.T(334783)))
					{
						Criteria = ConvertToAllowedObject(CriteriaArrO[r,c], wi.Dates1904);
						CriteriaArr[r,c] = CalcValues(Range[A.BPB.T(334703)][A.BPB.T(334707)].Xls, Range[A.BPB.T(334711)][A.BPB.T(334715)].Sheet, Range[A.BPB.T(334719)][A.BPB.T(334723)].Row, Range[A.BPB.T(334727)][A.BPB.T(334731)].Col, Range[A.BPB.T(334735)][A.BPB.T(334739)].Row, Range[A.BPB.T(334743)][A.BPB.T(334747)].Col, 
												     SumRange[A.BPB.T(334751)][A.BPB.T(334755)].Xls, SumRange[A.BPB.T(334759)][A.BPB.T(334763)].Sheet, SumRange[A.BPB.T(334767)][A.BPB.T(334771)].Row, SumRange[A.BPB.T(334775)][A.BPB.T(334779)].Col, 
													 Criteria, CalcState, CalcStack);
					}
				}
				
				return UnPack(CriteriaArr);
			}

			Criteria = ConvertToAllowedObject(Criteria, wi.Dates1904);

			return CalcValues(Range[A.BPB.T(334799)][A.BPB.T(334803)].Xls, Range[A.BPB.T(334807)][A.BPB.T(334811)].Sheet, Range[A.BPB.T(334815)][A.BPB.T(334819)].Row, Range[A.BPB.T(334823)][A.BPB.T(334827)].Col, Range[A.BPB.T(334831)][A.BPB.T(334835)].Row, Range[A.BPB.T(334839)][A.BPB.T(334843)].Col, 
						      SumRange[A.BPB.T(334847)][A.BPB.T(334851)].Xls, SumRange[A.BPB.T(334855)][A.BPB.T(334859)].Sheet, SumRange[A.BPB.T(334863)][A.BPB.T(334867)].Row, SumRange[A.BPB.T(334871)][A.BPB.T(334875)].Col, 
							Criteria, CalcState, CalcStack);
		}

		internal object CalcValues(ExcelFile Xls1, int RSheet, int RRow1, int RCol1, int RRow2, int RCol2,
			ExcelFile SXls, int SSheet, int SRow1, int SCol1, 
			object Criteria, TCalcState CalcState, TCalcStack CalcStack)
		{
			int z = A.BPB.T(334879);
			// z is a throwaway passed into both sheet slots, so only the row and column corners
			// are put in order.
			OrderRange(ref z, ref z, ref RRow1, ref RCol1, ref RRow2, ref RCol2);
			TAverageValue Result = new TAverageValue(A.BPB.ZB(334883), A.BPB.T(334891)); 
			TValueCriteria Crit = TValueCriteria.Create(Criteria, A.BPB.T(334895), A.BPB.T(334899) != 0);
			// NeedsSum depends on whether the criteria area and the summed area share workbook,
			// sheet, top row and left column. The first three differing gives a fixed value;
			// otherwise the column comparison decides.
			bool NeedsSum = Xls1 != SXls || RSheet != SSheet || RRow1 != SRow1 ? A.BPB.T(334907) != 0 : (RCol1 == SCol1) == (A.BPB.T(334903) != 0);
			

			long ValuesProcessed = A.BPB.T(334911);
			int RowCount1 = Xls1.GetRowCount(RSheet);

			ProcessRange(Xls1, RSheet, RRow1, RCol1, RRow2, RCol2, SXls, SSheet, SRow1, SCol1,
				CalcState, CalcStack, 
				ref Result, 
				NeedsSum,
				ref ValuesProcessed, RowCount1, Crit);

			// Casting to long before subtracting keeps the cell count of a very large area from
			// overflowing int, and checked arithmetic throws if even the long overflows.
			// ProcessFinal receives both the processed count and this total, so the subclass can
			// compare them.
			ProcessFinal(ValuesProcessed, checked(((long)RRow2 - RRow1 + A.BPB.T(334915)) * (RCol2 - RCol1 + A.BPB.T(334919))), ref Result, Crit);
			return GetFinalValue(Result);
		}

        protected abstract void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, TValueCriteria CriteriaEval);
	}

	/// <summary>
	/// Wraps a two-dimensional grid of TAddressOrError entries. Because the struct holds only an
	/// array reference, copies share one grid, and SetItem through any copy is seen by all of them.
	/// A default instance has no grid, so its methods throw NullReferenceException.
	/// </summary>
	struct TAddressOrErrorMatrix
	{
		private readonly TAddressOrError[,] Matrix;
        public TAddressOrErrorMatrix(TAddress[] address)
        {
			// The single-address constructor creates a grid of fixed size with the address stored
			// in one fixed cell.
			Matrix = new TAddressOrError[A.BPB.T(335055), A.BPB.T(335059)]; 
			Matrix[A.BPB.T(335063), A.BPB.T(335067)] = new TAddressOrError(address);
        }

        public TAddressOrErrorMatrix(int len0, int len1)
        {
			Matrix = new TAddressOrError[len0, len1]; 
		}

        public bool HasError(int r, int c)
        {
            return GetItem(r, c).HasError;
        }

		/// <summary>
		/// Scans rows first, then columns, and returns the first entry that has an address. If none
		/// has one, it returns a fixed error entry.
		/// </summary>
		internal TAddressOrError CheckFirstValidRange()
		{
			for (int r = A.BPB.T(334987); r < Matrix.GetLength(A.BPB.T(335007)); r = checked(r + A.BPB.T(335003)))
			{
				for (int c = A.BPB.T(334991); c < Matrix.GetLength(A.BPB.T(334999)); c = checked(c + A.BPB.T(334995)))
				{
					if (Matrix[r,c].Address != null)
					{
						return Matrix[r,c];
					}
				}
			}
			return new TAddressOrError((TFlxFormulaErrorValue)A.BPB.T(335011));
		}

		/// <summary>
		/// When a dimension has a particular fixed length, every index on it maps to one fixed
		/// index, so a one-wide grid can serve any row or column. Indexes past the grid return a
		/// fixed error entry instead of throwing.
		/// </summary>
		internal TAddressOrError GetItem(int r, int c)
		{
			int r2;
			if (Matrix.GetLength(A.BPB.T(335015)) == A.BPB.T(335019))
				r2 = A.BPB.T(335023);
			else
				r2 = r;

			int c2;
			if (Matrix.GetLength(A.BPB.T(335027)) == A.BPB.T(335031))
				c2 = A.BPB.T(335035);
			else
				c2 = c;

			if (r2 >= Matrix.GetLength(A.BPB.T(335039)) ? A.BPB.T(335047) != 0 : c2 < Matrix.GetLength(A.BPB.T(335043)))
				return Matrix[r2, c2];
			else
				return new TAddressOrError((TFlxFormulaErrorValue)A.BPB.T(335051));
		}

		internal void SetItem(int r, int c, TAddressOrError addressOrError)
		{
			Matrix[r, c] = addressOrError;
		}

		internal int GetLength(int dim)
		{
			return Matrix.GetLength(dim);
		}
	}

	/// <summary>
	/// Holds either an address array or an error code. The address constructor stores a fixed error
	/// code, and HasError compares Error against a fixed value.
	/// </summary>
	struct TAddressOrError
	{
		public TAddress[] Address;
		public TFlxFormulaErrorValue Error;

		public TAddressOrError(TAddress[] aAddress)
		{
			Address = aAddress;
			Error = (TFlxFormulaErrorValue)A.BPB.T(335079);
		}
		public TAddressOrError(TFlxFormulaErrorValue aError)
		{
			Address = null;
			Error = aError;
		}

		public bool HasError
		{
			get 
			{
				return ((int)Error == A.BPB.T(335071)) == (A.BPB.T(335075) != 0);
			}
		}
	}

	/// <summary>
	/// Pairs each criteria grid with its range and remembers in FirstValidRange the first addressed
	/// range seen. Since this is a struct, setting FirstValidRange through a copy changes only that
	/// copy, while writes into the shared array are seen by all copies.
	/// </summary>
	struct TCriteriaAndAddressList
	{
		public TCriteriaAndAddress[] CriteriaAndAddress;
		public TAddressOrError FirstValidRange;

        public TCriteriaAndAddressList(int aCount)
        {
			CriteriaAndAddress = new TCriteriaAndAddress[aCount];
			FirstValidRange = new TAddressOrError((TFlxFormulaErrorValue)A.BPB.T(335083));
        }

		public int Length
		{
			get { return CriteriaAndAddress.Length; }
		}

		internal void SetCriteria(int i, TValueCriteria[,] valueCriteria)
		{
            CriteriaAndAddress[i].Criteria = valueCriteria;
		}

		internal TCriteriaAndAddress this[int index]
		{
			get
			{
                return CriteriaAndAddress[index];
			}
		}

		/// <summary>
		/// FirstValidRange is filled only while it has no address. The first SetRange call whose
		/// matrix holds an address fixes it, so the order of SetRange calls decides which range it
		/// ends up being.
		/// </summary>
		private void CheckFirstValidRange(TAddressOrErrorMatrix value)
		{
			if (FirstValidRange.Address == null)
			{
				FirstValidRange = value.CheckFirstValidRange();
			}
		}

		internal void SetRange(int index, TAddressOrErrorMatrix aRange)
		{
			CheckFirstValidRange(aRange);
			CriteriaAndAddress[index].Range = aRange;
		}
	}
}
