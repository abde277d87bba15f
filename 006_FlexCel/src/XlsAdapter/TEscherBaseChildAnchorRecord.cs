/*
 * Holds a drawing record's rectangle as four 64-bit coordinates, either read as 32-bit integers
 * from record data or built from a point plus a width and height. On save, the coordinates go out
 * as 32-bit integers clamped to the int range. Copying, comparison, size and split accounting each
 * run the base record's step first and then add the anchor's own part.
 */
using System;


using FlexCel.Core; 

namespace FlexCel.XlsAdapter 
{
	internal abstract class TEscherBaseChildAnchorRecord : TEscherRecord
	{
		#region Fields
		internal long x1;	//in emu
		internal long y1;	//in emu
		internal long x2;	//in emu
		internal long y2;	//in emu
		
		#endregion
		
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		internal TEscherBaseChildAnchorRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent):base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{
		}

		/// <summary>
		/// The corners come from p1 plus the extents: X 100 with Width 50 gives x2 150. checked
		/// makes a sum beyond the long range throw OverflowException instead of wrapping.
		/// </summary>
		internal TEscherBaseChildAnchorRecord(TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, TDrawingPoint p1, long Height, long Width): base(new TEscherRecordHeader(TEscherConst.HeadBits, (int)TEscherRecordType.Anchor, (long)TEscherConst.ClientAnchorSize), aDwgGroupCache, aDwgCache, aParent)
		{
			x1 = p1.X.Emu;
			y1 = p1.Y.Emu;
			x2 = checked(p1.X.Emu + Width);
			y2 = checked(p1.Y.Emu + Height);
			LoadedDataSize = TotalDataSize;
		}

		/// <summary>
		/// Clamps instead of throwing, so 3,000,000,000 is written as int.MaxValue (2147483647);
		/// the final checked cast can no longer fail.
		/// </summary>
		private static int MakeBounds(long emu)
		{
			if (emu < int.MinValue) return int.MinValue;
			else if (emu > int.MaxValue) return int.MaxValue;
			else return checked((int)emu);
		}

		#endregion

		#region Properties
		//the stream bounds only take into account x1, y1 and x2, y2.
		internal long[] Bounds64
		{
			get
			{
				// A new array on every call, so callers may change it without touching the record.
				long[]Ret = new long[4];
				Ret[0] = x1;
				Ret[1] = y1;
				Ret[2] = x2;
				Ret[3] = y2;
				
				return Ret;
			}
		}
		#endregion

		#region Methods
		internal override void LoadBiff8(byte[] aData)
		{
			// Reads four 32-bit integers at offsets 0, 4, 8 and 12, the same order SaveToStream
			// writes them.
			x1 = BitOps.GetInt32(aData, 0);
			y1 = BitOps.GetInt32(aData, 4);
			x2 = BitOps.GetInt32(aData, 8);
			y2 = BitOps.GetInt32(aData, 12);
		}
		
		
		internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData, TBreakList BreakList)
		{

			// Base output comes first, then the coordinates. A round trip keeps values unless
			// clamping changed them.
			base.SaveToStream(DataStream, SaveData, BreakList);

			DataStream.Write32(MakeBounds(x1));
			DataStream.Write32(MakeBounds(y1));
			DataStream.Write32(MakeBounds(x2));
			DataStream.Write32(MakeBounds(y2));
		}
		
		internal override long TotalSizeNoSplit()
		{
			return checked(base.TotalSizeNoSplit() + TEscherConst.ClientAnchorSize);
		}

		protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
		{
			// The coordinates are copied as they are; RowOfs and ColOfs are not applied to them.
			TEscherBaseChildAnchorRecord anch = (TEscherBaseChildAnchorRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);

			anch.x1 = x1;
			anch.y1 = y1;
			anch.x2 = x2;
			anch.y2 = y2;

			return anch;
		}


		internal override int CompareRec(TEscherRecord aRecord)
		{
			// Any record of another kind compares as 127, before the base comparison runs.
			if (!(aRecord is TEscherBaseChildAnchorRecord)) return 127;

			int res = base.CompareRec (aRecord);
			if (res != 0) return res;

			res = x1.CompareTo(((TEscherBaseChildAnchorRecord)aRecord).x1);
			if (res != 0) return res;
			res = y1.CompareTo(((TEscherBaseChildAnchorRecord)aRecord).y1);
			if (res != 0) return res;
			res = x2.CompareTo(((TEscherBaseChildAnchorRecord)aRecord).x2);
			if (res != 0) return res;
			res = y2.CompareTo(((TEscherBaseChildAnchorRecord)aRecord).y2);
			if (res != 0) return res;

			return 0;
		}

		internal override void SplitRecords(ExcelFile xls, ref int NextPos, ref int RealSize, ref int NextDwg, TBreakList BreakList, int ContinueRecord, int ExtraDataLen)
		{
			base.SplitRecords (xls, ref NextPos, ref RealSize, ref NextDwg, BreakList, ContinueRecord, ExtraDataLen);
			// After the base step, moves NextPos past this record's TotalDataSize bytes.
			TEscherRecord.IncNextPos(ref NextPos, TotalDataSize, ref RealSize, BreakList, ContinueRecord, ExtraDataLen);
		}

		#endregion


	}
}
