/*
 * Seven consecutive values from 0 to 6, each named as a bit of a formula attribute.
 */
#region Uses
#endregion

namespace FlexCel.Core
{
	#region Internal
	internal enum FormulaAttr
	{
		bitFSpace = 0,
		bitFEnter = 1,
		bitFPreSpace = 2,
		bitFPreEnter = 3,
		bitFPostSpace = 4,
		bitFPostEnter = 5,
		bitFPreFmlaSpace = 6
	}


	#endregion
}
