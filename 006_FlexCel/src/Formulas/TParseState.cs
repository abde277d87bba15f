/*
 * Carries the parser's per-level settings: a forced array class flag, the nesting depth, and
 * whether the parser is directly in a function. The With methods return changed copies and leave
 * the caller's value untouched.
 */
using FlexCel.Core;

namespace FlexCel.Formulas
{
	/// <summary>
	/// Represents the values given by the parser on each nested level
	/// </summary>
	
	internal struct TParseState
	{
		internal bool ForcedArrayClass;
		internal readonly int Level;
		internal readonly bool DirectlyInFunction;


        internal TParseState(bool aForcedArrayClass, int aLevel, bool aDirectlyInFunction)
        {
            ForcedArrayClass = aForcedArrayClass; Level = aLevel; DirectlyInFunction = aDirectlyInFunction;
        }

        internal TParseState WithDirectlyInFunction(bool Value)
        {
            return new TParseState(ForcedArrayClass, Level, Value);
        }

        internal TParseState WithOneMoreLevel()
        {
            return new TParseState(ForcedArrayClass, Level + 1, DirectlyInFunction); 
        }

    }
}
