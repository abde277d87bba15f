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
	internal class TXlsxPivotCacheRecord: TXlsxPivotRecord
	{
		internal TXlsxPivotCacheRecord(TOpenXmlReader aXml)
            :base(aXml)
		{
		}
	}
}
