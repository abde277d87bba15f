/*
 * All is 0, so a layout choice defaults to it rather than to OnlyPos or OnlyDimensions.
 */
namespace FlexCel.XlsAdapter
{
	enum TLayoutType
	{
		All,
		OnlyPos,
		OnlyDimensions
	}
}
