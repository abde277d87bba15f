/*
 * Implements the worksheet information functions that test or classify a single value, each as a
 * token overriding Calc(object). Each Calc receives the value, with null standing for an empty
 * cell, checks its runtime type and returns a bool. The one exception is the error-type token,
 * which returns a numeric code. The non-text and number tests first pass the value through
 * TBaseParsedToken.ConvertToAllowedObject, so they inspect the converted value instead of the raw
 * one.
 */
using System;

namespace FlexCel.Core
{
	#region TErrorTypeToken
	internal sealed class TErrorTypeToken: TLogicalToken
	{
		internal TErrorTypeToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			// Values that are not errors skip the switch and end in #N/A.
			if (v1 is TFlxFormulaErrorValue)
			{
				switch ((TFlxFormulaErrorValue)v1)
				{
					case TFlxFormulaErrorValue.ErrNull: return 1.0;
					case TFlxFormulaErrorValue.ErrDivByZero: return 2.0;
					case TFlxFormulaErrorValue.ErrValue: return 3.0;
					case TFlxFormulaErrorValue.ErrRef: return 4.0;
					case TFlxFormulaErrorValue.ErrName: return 5.0;
					case TFlxFormulaErrorValue.ErrNum: return 6.0;
					case TFlxFormulaErrorValue.ErrNA: return 7.0;
					case TFlxFormulaErrorValue.ErrGettingData: return 8.0;
					// Error values outside the listed cases also fall through to #N/A.
					case TFlxFormulaErrorValue.ErrExcelInternal14: return 14.0;
					case TFlxFormulaErrorValue.ErrExcelInternal15: return 15.0;
				}
			}
			return TFlxFormulaErrorValue.ErrNA;
		}
	}
	#endregion

	#region TIsBlankToken
	internal sealed class TIsBlankToken: TLogicalToken
	{
		internal TIsBlankToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			// Only a null value counts as blank. An empty string is not null, so it returns false.
			return v1 == null;
		}
	}
	#endregion

	#region TIsErrToken
	internal sealed class TIsErrToken: TLogicalToken
	{
		internal TIsErrToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			// Every error except #N/A returns true, so #N/A alone gives false here but true in the
			// is-error test below.
			return v1 is TFlxFormulaErrorValue && (TFlxFormulaErrorValue)v1 != TFlxFormulaErrorValue.ErrNA;
		}
	}
	#endregion

	#region TIsErrorToken
	internal sealed class TIsErrorToken: TLogicalToken
	{
		internal TIsErrorToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			return v1 is TFlxFormulaErrorValue;
		}
	}
	#endregion

	#region TIsLogicalToken
	internal sealed class TIsLogicalToken: TLogicalToken
	{
		internal TIsLogicalToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			return v1 is bool;
		}
	}
	#endregion

	#region TIsNAToken
	internal sealed class TIsNAToken: TLogicalToken
	{
		internal TIsNAToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			return  (v1 is TFlxFormulaErrorValue && (TFlxFormulaErrorValue)v1 == TFlxFormulaErrorValue.ErrNA);
		}
	}
	#endregion

	#region TIsNonTextToken
	internal sealed class TIsNonTextToken: TLogicalToken
	{
		internal TIsNonTextToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			object v = TBaseParsedToken.ConvertToAllowedObject(v1, false);
			// Anything other than a string after conversion returns true, including null, numbers,
			// booleans and errors.
			return v is string ? false : true;
		}
	}
	#endregion

	#region TIsNumberToken
	internal sealed class TIsNumberToken: TLogicalToken
	{
		internal TIsNumberToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(object v1)
		{
			object v = TBaseParsedToken.ConvertToAllowedObject(v1, false);
			// The value must be a double after conversion for this to return true.
			return v is Double;
		}
	}
	#endregion
}
