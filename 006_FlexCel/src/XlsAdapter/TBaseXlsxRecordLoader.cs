#if (WPF)
using PresentationControls;
using InternalPresentationControlsWpf;
#if (COREWPF)
using ExcelAutomationCore;
using System.Windows.Controls;
#else
using PresentationControlsWpf.ExcelAutomation;
using System.Windows.Forms;
#endif
using PointD = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
#elif (!COMPACTFRAMEWORK &&(!MONOTOUCH))
using System.Drawing;
using System.Windows.Forms;
#else
using System.Drawing;
#endif

namespace FlexCel.XlsAdapter
{
    internal abstract class TBaseXlsxRecordLoader
    {
        internal abstract void ReadShapeXml(FlexCel.Core.TObjectProperties objProps);
        internal abstract void ReadTheme(TThemeRecord ThemeRecord, bool IsPackage);
        internal abstract TPageSetup ReadChartPrintSettings();
        internal abstract void ReadChartDrawing(TSheet Sheet, int WorkingSheet, string relId, TChartShapePropsList ObjProps);
        internal abstract void ReadDxfs(TDXFRecordList DFX);
        internal abstract void ReadTableStyles(TXlsxTableStyleRecordList XlsxTableStyles, int offset);
        internal abstract FlexCel.Core.TPendingStructRefList GetStructRefs();
    }

    internal abstract class TBaseXlsxRecordLoaderFactory
    {
        internal abstract TBaseXlsxRecordLoader CreateClass(TOpenXmlReader xml, FlexCel.Core.ExcelFile aXls);
    }

    internal class TXlsxRecordLoaderFactory: TBaseXlsxRecordLoaderFactory
    {
        internal static readonly TBaseXlsxRecordLoaderFactory Instance = new TXlsxRecordLoaderFactory();
        internal override TBaseXlsxRecordLoader CreateClass(TOpenXmlReader xml, FlexCel.Core.ExcelFile aXls)
        {
            return new TXlsxRecordLoader(xml, aXls, null, null);
        }
    }
}
