/*
 * Prepares font data for measuring column widths. On construction it resolves, for every cell XF
 * in the workbook globals, the font that XF actually uses, and stores the fonts by XF index. It
 * owns a graphics canvas that Dispose releases.
 */
using System;
using System.Windows.Forms;
using FlexCel.Render;
using FlexCel.Core;
using TZoomFactor = System.UInt16;

namespace FlexCel.XlsAdapter
{
    #region TColWidthCalc
    internal class TColWidthCalc: IDisposable
    {
        #region Variables

        private TFlxFont[] XFFonts;
        #endregion

        #region Creators
        internal TColWidthCalc(TWorkbookGlobals aWg)
        {
            Wg = aWg;
            gr = new TGraphicCanvas();
            InitXF();
        }

        /// <summary>
        /// XFFonts[i] matches Wg.CellXF[i]. GetActualFontIndex maps each XF to its position in
        /// Wg.Fonts before the FlxFont is built.
        /// </summary>
        private void InitXF()
        {
            XFFonts = new TFlxFont[Wg.CellXF.Count];
            for (int i = 0; i < XFFonts.Length; i++)
            {
                TXFRecord xf_record = Wg.CellXF[i];
                int font_index = xf_record.GetActualFontIndex(Wg.Fonts);
                TFontRecord fnt_rec = (TFontRecord) Wg.Fonts[font_index];
                XFFonts[i] = fnt_rec.FlxFont();
            }
        }
        #endregion

        #region Public

        public void Dispose()
        {
            gr.Dispose();
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private
        private readonly TWorkbookGlobals Wg;
        private readonly TGraphicCanvas gr;
        #endregion
    }
    #endregion
}
