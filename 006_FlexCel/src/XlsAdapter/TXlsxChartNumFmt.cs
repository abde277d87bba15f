/*
 * A format code and a linked flag; by default the code is null and the flag is false.
 */
namespace FlexCel.XlsAdapter
{
	struct TXlsxChartNumFmt
	{
		internal string FormatCode;
		internal bool SourceLinked;
	}
}
