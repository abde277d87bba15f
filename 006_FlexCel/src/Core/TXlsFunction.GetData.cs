/*
 * Finds formula function descriptions by name through a dictionary, or by numeric index through
 * two arrays. An index with the Is3DFunc bit set is looked up, with that bit removed, in
 * MacroFunc; any other index is looked up in IndexFunc, which CreateIndexFunc fills from the name
 * dictionary. Missing entries come back as null with Found false, or as an error from the
 * single-argument index overload.
 */
using System;

namespace FlexCel.Core

{
	internal static partial class TXlsFunction
	{
#region Methods
		private static readonly TCellFunctionDataDictionary FuncsByName;

		#region FuncInit

		private static readonly TCellFunctionData[] MacroFunc;

		private static readonly TCellFunctionData[] IndexFunc;

		#endregion

		private static void Add(TCellFunctionDataDictionary Result, TCellFunctionData Func)
		{
			Result.Add(Func.Name, Func);
		}

		internal static TCellFunctionData GetData(string Name)
		{
			TCellFunctionData Result;
			if (FuncsByName.TryGetValue(Name, out Result)) return Result;
			return null;
		}

		/// <summary>
		/// FuncsByName must already be filled. Each function goes into the slot given by its Index,
		/// so slots that no function claims stay null.
		/// </summary>
		private static TCellFunctionData[] CreateIndexFunc()
		{
			TCellFunctionData[] Result = new TCellFunctionData[TCellFunctionData.MaxFunction];
			foreach (TCellFunctionData Func in FuncsByName.Values)
			{
				Result[Func.Index] = Func;
			}

			return Result;
		}

        internal static TCellFunctionData GetData(int Index, out bool Found)
        {
            // For example, (Is3DFunc | 5) reads MacroFunc[5].
            if ((Index & Is3DFunc) != 0) return GetDataMacro(Index & ~Is3DFunc, out Found);
            if (Index < 0 || Index >= TCellFunctionData.MaxFunction)
            {
                Found = false;
                return null;
            }

            TCellFunctionData Result = IndexFunc[Index];
            if (Result == null)
            {
                Found = false;
                return null;
            }
            Found = true;
            return Result;
        }

        private static TCellFunctionData GetDataMacro(int index, out bool Found)
        {
            if (index < 0 || index >= MacroFunc.Length)
            {
                Found = false;
                return null;
            }

            Found = MacroFunc[index] != null;
            return MacroFunc[index];
        }

        internal static TCellFunctionData GetData(int Index)
        {
            bool Result;
            TCellFunctionData res = GetData(Index, out Result);
            // Unlike the two-argument overload, a missing or out-of-range index raises an error
            // here instead of returning null.
            if (!Result) FlxMessages.ThrowException(FlxErr.ErrInvalidFunctionIndex, "Function index", Index, 0, 1);
            return res;
        }

#endregion //Methods
	}
}
