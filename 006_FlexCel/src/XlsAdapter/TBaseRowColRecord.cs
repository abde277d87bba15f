/*
 * Base for records kept per row and column, such as cells and row headers. Subclasses override the
 * byte id, cleanup, copy-range hook and size, and the copy is a shallow clone.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    using XFT = System.UInt16;

    #region TBaseRowColRecord
        internal abstract class TBaseRowColRecord : TBaseRecord
    {
#region Variables
#endregion
#region Creators
        protected TBaseRowColRecord()
        {

        }
        #endregion

        internal abstract byte GetPxlId();

        internal virtual void FreeRec()
        {
            //nothing to clean by default.
        }

        /// <summary>
        /// Shifts v by Offset and checks that the result lies in 0..Max. For example, v 10 with
        /// Offset -12 gives -2 and throws. The error passes the value and the limit each plus one.
        /// </summary>
        internal static void IncRef(ref int v, int Offset, int Max, XlsErr ErrorWhenTooMany)
        {
            v += Offset;
            if (v < 0 || v > Max)
                XlsMessages.ThrowException(ErrorWhenTooMany, v + 1, Max + 1);
        }

        internal virtual bool AllowCopyOnOnlyFormula
        {
            get { return true; }
        }

        internal virtual void ArrangeCopyRange(TXlsCellRange SourceRange, int Row, int RowOffset, int ColOffset, TSheetInfo SheetInfo)
        {
        }

        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            TBaseRowColRecord p = (TBaseRowColRecord)MemberwiseClone();
            return p;
        }

        /// <summary>
        /// The 4 extra bytes are the record header, which is a 16-bit id and a 16-bit length.
        /// </summary>
        internal override int TotalSize()
        {
            return TotalSizeNoHeaders() + 4;
        }

        internal override int TotalSizeNoHeaders()
        {
            return 0;
        }

#region Private
        #endregion
    }
    #endregion
}
