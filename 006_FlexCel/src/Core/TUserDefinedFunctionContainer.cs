/*
 * Holds a user-defined function together with its location, both set once through the constructor
 * and kept as public fields.
 */
namespace FlexCel.Core
{
	internal class TUserDefinedFunctionContainer
	{
		#region Variables
		internal TUserDefinedFunctionLocation Location;
		internal TUserDefinedFunction Function;

		#endregion
		#region Constructors
		internal TUserDefinedFunctionContainer(TUserDefinedFunctionLocation aLocation, TUserDefinedFunction aFunction)
		{
			Location = aLocation;
			Function = aFunction;
		}
		#endregion

	}
}
