using System;
using FlexCel.Core;
#if (WPF)
#else
#endif
#if (COMPACTFRAMEWORK)
using FlexCel.Compact;
#endif

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// This class contains the coordinates of a shape inside a cell 
    /// (in case the shape is inside a Group, these coordinates are relative to the group).
    /// </summary>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherChildAnchorRecord"]/desc/*'/>
    /// <include file='../../Doc/XlsDocumentation.xml' path='Extra_Internal_Info/class[@name="TEscherChildAnchorRecord"]/include/*'/>
    internal class TEscherChildAnchorRecord: TEscherBaseChildAnchorRecord
    {
        internal TEscherChildAnchorRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
            : base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
        {
            Init();
        }

        internal static TEscherChildAnchorRecord CreateFromData(TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, TDrawingPoint p1, long Height, long Width, double Rotation)
        {
            TEscherChildAnchorRecord result = new TEscherChildAnchorRecord(new TEscherRecordHeader(EscherConstants.ChildAnchor, FlxConvert.ToUInt16(EscherConstants.ChildAnchorInst_10), FlxConvert.ToUInt32(EscherConstants.ChildAnchorSize)), aDwgGroupCache, aDwgCache, aParent);
                
            result.x1 = p1.X.Emu;
            result.y1 = p1.Y.Emu;
            result.x2 = checked(p1.X.Emu + Width);
            result.y2 = checked(p1.Y.Emu + Height);
            result.LoadedDataSize = result.TotalDataSize;
            result.SwapCoords(null, Rotation);

            return result;
        }

        /// <summary>
        /// Swaps the coordinates according to the requested rotation.
        /// </summary>
        /// <param name="NewCoords">Coordinates will be returned here, in case you want original coordinates</param>
        public void SwapCoords(long[] NewCoords, double Rotation)
        {
            while (Rotation < 0.0d) Rotation += 360.0d;
            Rotation = Rotation % 360.0d;

            if ((Rotation >= 89.0d && Rotation < 91.0d) || (Rotation >= 269.0d && Rotation < 271.0d))
            {
                double cx = (x1 + x2) / 2.0d;
                double cy = (y1 + y2) / 2.0d;
                long width = checked(x2 - x1);
                double hw = width / 2.0d;
                long height = checked(y2 - y1);
                double hh = height / 2.0d;
                if (NewCoords != null)
                {
                    NewCoords[0] = checked((long)Math.Round(cx - hh));
                    NewCoords[1] = checked((long)Math.Round(cy - hw));
                    NewCoords[2] = checked(NewCoords[0] + height);
                    NewCoords[3] = checked(NewCoords[1] + width);
                }
                else
                {
                    x1 = checked((long)Math.Round(cx - hh));
                    y1 = checked((long)Math.Round(cy - hw));
                    x2 = checked(x1 + height);
                    y2 = checked(y1 + width);
                }
            }
            else
            {
                if (NewCoords != null)
                {
                    NewCoords[0] = x1;
                    NewCoords[1] = y1;
                    NewCoords[2] = x2;
                    NewCoords[3] = y2;
                }
            }
        }

        protected void Init()
        {
            if (FParent != null) ((TEscherSpContainerRecord)FParent).ChildAnchor = this;
        }

        internal override void Destroy()
        {
            base.Destroy();
            if (FParent != null) ((TEscherSpContainerRecord)FParent).ChildAnchor = null;
        }

        protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
        {
            TEscherChildAnchorRecord Result = (TEscherChildAnchorRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
            Result.Init();
            if (Result.FParent != null)
            {
                ((TEscherSpContainerRecord)Result.FParent).ChildAnchor = Result;
            }
            
            return Result;
        }

    }
}
