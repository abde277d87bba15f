/*
 * Models a surface chart series. Default options use the surface series type with fill and line
 * taken from SpPr. Smoothing always reads false, and setting it does nothing, so a smooth flag is
 * never kept.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TXlsxChartSer*


	internal class TXlsxChartSurfaceSer : TXlsxChartSerBaseWithAxis
	{
		public TXlsxChartSurfaceSer()
		{
		}

		public TXlsxChartSurfaceSer Clone()
		{
			TXlsxChartSurfaceSer result = new TXlsxChartSurfaceSer();
			CopyTo(result);
			return result;
		}
		

		public override TXlsxChartSerBase CreateInstance()
		{
			return new TXlsxChartSurfaceSer();
		}

		protected override ChartSeriesOptions GetDefaultSeriesOptions()
		{
			return ChartSeriesOptions.CreateNoClone(
				ChartSeriesOptions.SurfaceSeriesType, GetFillOptions(SpPr, false), GetLineOptions(SpPr), null, null, null, false);
		}

		protected override bool GetSeriesSmooth()
		{
			return false;
		}

		protected override void SetSeriesSmooth(bool value)
		{
		}
	}
	#endregion
}
