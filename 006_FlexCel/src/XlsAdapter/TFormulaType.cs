/*
 * Five implicit formula contexts, Normal (0) through Chart (4); Normal is the default.
 */
#region Using directives


#endregion
namespace FlexCel.XlsAdapter
{
	#region TFormulaType
	enum TFormulaType
	{
		Normal,
		Name,
		DataValidation,
		CondFmt,
		Chart
	}
	#endregion
}
