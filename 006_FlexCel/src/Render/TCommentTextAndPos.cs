/*
 * Pairs a rich-text value with a row and column position, all three set by one constructor call.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using FlexCel.Core;
using FlexCel.Axuliary;
using FlexCel.Pdf;
using System.Runtime.InteropServices.ComTypes;

namespace FlexCel.Render
{
    /// <summary>
    /// Being a struct, each assignment copies its fields, so changing Row or Col on a copy leaves
    /// the original unchanged.
    /// </summary>
    internal struct TCommentTextAndPos
    {
        public TRichString Text;
        public int Row;
        public int Col;

        #region Constructors
        public TCommentTextAndPos(TRichString aText, int aRow, int aCol)
        {
            Text = aText;
            Row = aRow;
            Col = aCol;
        }

        #endregion
    }
}
