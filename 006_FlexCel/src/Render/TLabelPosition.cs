/*
 * Holds a label's rectangle and two edge flags; the single-argument constructor sets both flags to
 * false.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
    internal struct TLabelPosition
    {
        internal TUIRectangle Pos;
        internal bool XEdge;
        internal bool YEdge;

        public TLabelPosition(TUIRectangle aPosition, bool aXEdge, bool aYEdge)
        {
            Pos = aPosition;
            XEdge = aXEdge;
            YEdge = aYEdge;
        }

        public TLabelPosition(TUIRectangle aPosition): this(aPosition, false, false) {}
    }
}
