/*
 * Implements two-operand integer bit functions (AND, OR, XOR and left shift) over single values or
 * arrays. The base class reads two long arguments from the token list. Each argument is checked
 * against its own min/max range and fraction flag, set in the constructor, and the pair is handed
 * to the subclass's Calc. When either argument is an array, Calc runs once per cell of a combined
 * result array instead.
 */
using FlexCel.Core;

namespace FlexCel.Core
{
	internal abstract class TBaseBitOpToken: TBaseFunctionToken
	{
		/// <summary>
		/// Equals 2^48 - 1 = 281474976710655, the largest operand the AND, OR and XOR tokens
		/// accept; their minimum is 0.
		/// </summary>
		internal const long MaxBitVal = (1L<<48)-1;
		/// <summary>
		/// Index 0 applies to the first value read from the token list (reg1, later op1), and index
		/// 1 to the second value read (reg2, op2).
		/// </summary>
		internal long[] MaxBitValA;
		internal long[] MinBitValA;
		internal bool[] AllowFrac;

		protected abstract object Calc(long op1, long op2);

		
		internal TBaseBitOpToken(Ptg aId, TFunctionParams aFuncData, 
			long aMinVal1, long aMaxVal1, long aMinVal2, long aMaxVal2, bool AllowFrac1, bool AllowFrac2):
			base(TFunctionCode.Logical, aId, aFuncData)
		{
			MinBitValA = new long[]{aMinVal1, aMinVal2};
			MaxBitValA = new long[]{aMaxVal1, aMaxVal2};
			this.AllowFrac = new bool[]{AllowFrac1, AllowFrac2};
		}
		
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[][,] arrs = new object[2][,];
			
			long reg1 = 0;
			object fr = TBaseParsedToken.GetLongArgument(FTokenList, wi, CalcState, CalcStack, AllowFrac[0], MinBitValA[0], MaxBitValA[0], ref reg1, out arrs[0]);
			// A non-null result is an error from reading or range-checking the argument, and it is
			// returned as the function's value.
			if (fr != null) return fr;

			long reg2 = 0;
			fr = TBaseParsedToken.GetLongArgument(FTokenList, wi, CalcState, CalcStack, AllowFrac[1], MinBitValA[1], MaxBitValA[1], ref reg2, out arrs[1]);
			if (fr != null) return fr;
			

			if (arrs[0] != null || arrs[1]!=null)
			{
				int RowCount=0, ColCount=0;
				// SetupArray works out the result dimensions from the two arguments before the
				// result array is allocated.
				TBaseParsedToken.SetupArray(ref arrs[0], ref arrs[1], reg1, reg2, ref RowCount, ref ColCount);
			
				object[,] retArr = new object[RowCount, ColCount];

				long[] Reg = new long[2];

				for(int i = 0; i < retArr.GetLength(0); i++)
				{
					for(int j = 0; j < retArr.GetLength(1); j++)
					{
						bool eval = false;
						for(int k = 0; k < arrs.Length; k++)
						{
							// GetLongItem reads cell (i, j) of argument k into Reg[k]. A true
							// result means it has dealt with retArr[i, j] itself, which it
							// receives by reference, so Calc is skipped for that cell.
							if (TBaseParsedToken.GetLongItem(AllowFrac[k], MinBitValA[k], MaxBitValA[k], ref retArr, ref arrs[k], i, j, out Reg[k]))
							{
								eval = true;
								break;
							}
						}
						if (eval) continue;

						retArr[i, j] = Calc(Reg[0], Reg[1]);
					}
				}

				return TBaseParsedToken.UnPack(retArr);
			}
			else
			{
				return Calc(reg1, reg2);
			}
		}
	}

	internal class TBitAndToken: TBaseBitOpToken
	{
		internal TBitAndToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData, 0, TBaseBitOpToken.MaxBitVal, 0, TBaseBitOpToken.MaxBitVal, false, false){}

		protected override object Calc(long op1, long op2)
		{
			return op1 & op2;
		}
	}

	internal class TBitOrToken: TBaseBitOpToken
	{
		internal TBitOrToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData, 0, TBaseBitOpToken.MaxBitVal, 0, TBaseBitOpToken.MaxBitVal, false, false){}

		protected override object Calc(long op1, long op2)
		{
			return op1 | op2;
		}
	}

	internal class TBitXorToken: TBaseBitOpToken
	{
		internal TBitXorToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData, 0, TBaseBitOpToken.MaxBitVal, 0, TBaseBitOpToken.MaxBitVal, false, false){}

		protected override object Calc(long op1, long op2)
		{
			return op1 ^ op2;
		}
	}

	internal class TBitLShiftToken: TBaseBitOpToken
	{
		/// <summary>
		/// op1 is the shift amount, limited to -53..53; op2 is the value being shifted, limited to
		/// 0..MaxBitVal.
		/// </summary>
		internal TBitLShiftToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData, -53, 53, 0, TBaseBitOpToken.MaxBitVal, false, false){}

		protected override object Calc(long op1, long op2)
		{
			// Negative amounts shift right: op1 = -2 with op2 = 12 gives 12 >> 2 = 3, while op1 =
			// 3 with op2 = 5 gives 5 << 3 = 40. The 0x3f mask keeps the count within 0..63.
			if (op1 < 0) return op2 >> ((int)(0 - op1) & 0x3f);
			return op2 << ((int)op1 & 0x3f);
		}

	}

}
