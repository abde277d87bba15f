/*
 * Turns one value into a number: true is 1, false 0, dates become serial numbers per the
 * workbook's 1904 setting, doubles pass unchanged, anything else is 0.
 */
#region Using directives

using System;




#endregion

namespace FlexCel.Core
{
	internal sealed class TNToken: TBaseFunctionToken
	{
		internal TNToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData){}

		private static object CalcOneN(TWorkbookInfo wi, object v0)
		{
			object v1 = TBaseParsedToken.ConvertToAllowedObject(v0, wi.Dates1904);
			if (v1 is bool)
			{
				if ((bool)v1) return 1;
				return 0;
			}
			if (v1 is DateTime) return FlxDateTime.ToOADate((DateTime)v1, wi.Dates1904);

			if (v1 is double) return v1;

			return 0;
		}
	}
}
