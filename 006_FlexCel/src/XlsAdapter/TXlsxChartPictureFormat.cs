/*
 * Three picture modes from 0 to 2; Stretch, at 0, is the default.
 */
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	enum TXlsxChartPictureFormat
	{
		Stretch,
		Stack,
		StackScale
	}
}
