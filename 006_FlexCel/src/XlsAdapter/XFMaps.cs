using System;
using System.Collections.Generic;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	///<summary>
	///Represents a bridge between the old Biff8 XFIndex to the 2007 one.
	///</summary>
	internal struct TBiff8XFPos
	{
        ///<summary>
        ///2007 XF for this biff8 XF.
        ///</summary>
        internal int XF2007;
		///<summary>
		///XFList that contains this XF and all of its Externals.
		///</summary>
		internal TXFRecordList XFList;
		///<summary>
		///True if it is a style.
		///</summary>
		internal bool IsStyle;

		/// <summary>
		/// aBiff8XF is stored as XF2007, the index inside XFList rather than the Biff8 index.
		/// </summary>
		internal TBiff8XFPos(int aBiff8XF, TXFRecordList aXFList, bool aIsStyle)
		{
            XF2007 = aBiff8XF;
			XFList = aXFList;
			IsStyle = aIsStyle;
		}
	}
    class TBiff8XFPosList: List<TBiff8XFPos>
    {}
	/// <summary>
	/// Maps Biff8 XF index to 2007 XFs.
	/// </summary>
	internal class TBiff8XFMap
	{
		[Borrower]
		private readonly TXFRecordList StyleXFList;
        [Borrower]
        private readonly TXFRecordList CellXFList;
        
        private readonly TBiff8XFPosList Biff8XF22007XF;

		internal TBiff8XFMap(TXFRecordList aStyleXFList, TXFRecordList aCellXFList)
		{
			StyleXFList = aStyleXFList;
			CellXFList = aCellXFList;
			Biff8XF22007XF = new TBiff8XFPosList();
		}

		internal int Count
		{
			get
			{
				return StyleXFList.Count + CellXFList.Count;
			}
		}
		
		/// <summary>
		/// Extensions naming an index outside the map are skipped, so this has to run after all Add
		/// calls.
		/// </summary>
		internal void AddExt(TXFExtRecordList XFExtList, TWorkbookGlobals Globals)
		{
			foreach (TXFExtRecord Ext in XFExtList)
			{
				int oldxf = Ext.XF;
				if (oldxf < 0 || oldxf >= Biff8XF22007XF.Count) 
				{
					continue;
				}
				Biff8XF22007XF[oldxf].XFList.AddExt(Ext, Biff8XF22007XF[oldxf].XF2007, Globals);
			}
		}

		/// <summary>
		/// The Biff8 index is the order of calls, so records must be added in file order. Each goes
		/// to the style or cell list at that list's current Count. For style, style, cell the map
		/// is 0→style 0, 1→style 1, 2→cell 0.
		/// </summary>
		internal void Add(TXFRecord XFRecord)
		{
			if (XFRecord.IsStyle)
			{
				//Populate Biff8XF->2007XF map.
				Biff8XF22007XF.Add(
					new TBiff8XFPos(StyleXFList.Count, StyleXFList, true));

				StyleXFList.Add(XFRecord);
			}
			else
			{
				Biff8XF22007XF.Add(
					new TBiff8XFPos(CellXFList.Count, CellXFList, false));
				CellXFList.Add(XFRecord);
			}

		}
		
		internal int GetCellXF2007(int biff8xf)
		{
			// 0xFFF, out-of-range and style indices all fall back to cell XF 0.
			if (biff8xf == 0xFFF) return 0;
			if (biff8xf < 0 || biff8xf >= Biff8XF22007XF.Count) return 0;

			if (Biff8XF22007XF[biff8xf].IsStyle) return 0;
			return Biff8XF22007XF[biff8xf].XF2007;
		}

        internal int GetStyleXF2007(int biff8xf)
        {
            if (biff8xf < 0 || biff8xf >= Biff8XF22007XF.Count) return 0;

            if (!Biff8XF22007XF[biff8xf].IsStyle) return 0;
            return Biff8XF22007XF[biff8xf].XF2007;
        }

        /// <summary>
        /// With pxl, cellxfs are normalized to start at 0.
        /// </summary>
        internal static int GetPxlCellXF2007(int pxlxf, int MainXFCount)
        {
            // For example pxlxf 3 with MainXFCount 20 gives 23.
            return pxlxf + MainXFCount;
        }

		internal int GetXF2007(int biff8xf, out bool XFIsStyle)
		{
            XFIsStyle = false;
			// Out-of-range indices give 0 with XFIsStyle false.
			if (biff8xf < 0 || biff8xf >= Biff8XF22007XF.Count) return 0;

            XFIsStyle = Biff8XF22007XF[biff8xf].IsStyle;
			return Biff8XF22007XF[biff8xf].XF2007;
		}
	}
}
