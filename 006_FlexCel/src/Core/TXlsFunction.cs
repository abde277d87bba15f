/*
 * Keeps static function-data tables and creates a placeholder descriptor for each token id that is
 * not otherwise known, caching it under a lock so repeated lookups for that id share one instance.
 */
using System.Collections.Generic;

namespace FlexCel.Core
{
	internal static partial class TXlsFunction
	{
		internal const int MaxFunctions = 768;

		private static readonly TCellFunctionDataDictionary FuncsByName = CreateFuncsByName();
		private static readonly Dictionary<int, TCellFunctionData> UnknownFunctions = new Dictionary<int, TCellFunctionData>();
		private static readonly Lock UnknownFunctionsAccess = new Lock();

		private static readonly TCellFunctionData[] MacroFunc = CreateMacroFunc();
		private static readonly TCellFunctionData[] IndexFunc = CreateIndexFunc();

		public static TCellFunctionData GetUnknownFunction(int TokenId)
		{
			// The lookup and the Add share this lock, so two threads cannot both add the same id,
			// which would make Add throw.
			lock (UnknownFunctionsAccess)
			{
				TCellFunctionData val;
				if (UnknownFunctions.TryGetValue(TokenId, out val)) return val;

				// The name comes from the id, so token 400 becomes "FUNCTION400".
				val = new TCellFunctionData(TokenId, "FUNCTION" + TokenId, 9, 255, false, TFmReturnType.WorkbookValue, "TXlsFunction.GetUnknownFunction");
				UnknownFunctions.Add(TokenId, val);
				return val;
			}
		}
	}
}
