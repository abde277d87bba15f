/*
 * Chart records form a tree in which a record may own a list of child records. Saving writes the
 * record and then each child in list order, and the size totals add the children's totals to the
 * record's own. A record that has children must be copied through CopyTo with a chart cache, which
 * builds a fresh child list and copies the source children into it. The find helpers pass the
 * search to the child list and return null, -1 or an empty list when there is none.
 */
using System;
using System.Collections.Generic;


namespace FlexCel.XlsAdapter
{
    internal abstract class TChartBaseRecord: TxBaseRecord
    {
        protected TChartBaseRecordList FChildren;


        /// <summary>
        /// The base gets null data and a null continue record; TxChartBaseRecord assigns both after
        /// this constructor runs.
        /// </summary>
        internal TChartBaseRecord(int aId)
            : base(aId, null, null)
        {
        }

        internal TChartBaseRecordList Children
        {
            get { return FChildren; }
        }

        internal void CreateChildren(TChartBaseRecordList aChildren)
        {
            // Replaces any existing child list by reference, without copying it.
            FChildren = aChildren;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            base.SaveToStream(Workbook, SaveData, Row);

            if (FChildren != null)
            {
                for (int i = 0, c = FChildren.Count; i < c; i++)
                {
                    FChildren[i].SaveToStream(Workbook, SaveData, Row);
                }
            }
        }

		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// Copying a record with children is refused here, because only CopyTo has the cache
			// needed to rebuild the child list.
			if (FChildren != null) XlsMessages.ThrowException(XlsErr.ErrInternal);
			return base.DoCopyTo (SheetInfo);
		}

		internal virtual TBaseRecord CopyTo(TBaseChartCache Cache, TSheetInfo SheetInfo)
		{
			// Calls base.DoCopyTo directly so the children check in the override above is skipped.
			TChartBaseRecord c = (TChartBaseRecord)base.DoCopyTo(SheetInfo);
			if (FChildren != null)
			{
				c.FChildren = FChildren.CreateNewInstance(Cache);
				c.FChildren.CopyFrom(FChildren, SheetInfo);
			}
			return c;
		}


        internal override int TotalSize()
        {
            if (FChildren == null) return base.TotalSize();
            return base.TotalSize() + (int)FChildren.TotalSize;
        }

        internal override int TotalSizeNoHeaders()
        {
            if (FChildren == null) return base.TotalSizeNoHeaders();
            return base.TotalSizeNoHeaders() + (int)FChildren.TotalSizeNoHeaders;
        }

        internal T FindRec<T>() where T: TChartBaseRecord
        {
            if (FChildren == null) return null;
            T Result;
            if (FChildren.FindRec(out Result)) return Result;
            // For a class type T, default(T) is null, so a missing record returns null just as a
            // missing child list does.
            return default(T);
        }

        internal int FindRecPos<T>() where T : TChartBaseRecord
        {
            if (FChildren == null) return -1;
            return FChildren.FindRec<T>();
        }

        internal List<T> FindAllRec<T>() where T: TChartBaseRecord
        {
            if (FChildren == null) return new List<T>();
            return FChildren.FindAllRec<T>();
        }

        internal static TUIColor ColorFromLong(int aColor)
        {
            // The low byte becomes the first argument, bits 8-15 the second and bits 16-23 the
            // third, and the top byte is dropped. For 0x00336699 the arguments are 0x99, 0x66 and
            // 0x33.
            return TUIColor.FromArgb(aColor & 0xFF, aColor >> 8 & 0xFF, aColor >> 16 & 0xFF);
        }


		internal static void AdaptRTF(int Start, int Ofs, TWorkbookGlobals SourceGlobals, TWorkbookGlobals DestGlobals, byte[] SourceData, ref byte[] DestData)
		{
			// With no source globals, nothing is adapted and DestData keeps its contents.
			if (SourceGlobals == null) return;

			System.Diagnostics.Debug.Assert(SourceData.Length == DestData.Length);

			// Fixes the font at every Ofs bytes, starting 2 bytes after Start. For example, Start
			// 0, Ofs 4 and a length of 12 visit offsets 2, 6 and 10.
			for (int i = Start + 2; i < SourceData.Length; i += Ofs)
			{
				TCellList.FixCopyFont(i, SourceGlobals, DestGlobals, SourceData, DestData);
			}		
		}
		

	}

    internal class TxChartBaseRecord: TChartBaseRecord
    {
        internal TxChartBaseRecord(int aId, Byte[] aData, TContinueRecord aContinueRec)
            : base(aId)
        {
            Data = aData;
			ContinueRec = aContinueRec;
        }
    }

	internal class TBeginRecord: TxChartBaseRecord
	{
		internal TBeginRecord(int aId, Byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
	}

	internal class TEndRecord: TxChartBaseRecord
	{
		internal TEndRecord(int aId, Byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
	}

	internal class TStartBlockRecord: TxChartBaseRecord
	{
		internal TStartBlockRecord(int aId, Byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// The word at byte offset 12 of the record data.
		/// </summary>
		internal int ObjectKind { get { return GetWord(12); } }
	}

	internal class TEndBlockRecord: TxChartBaseRecord
	{
		internal TEndBlockRecord(int aId, Byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// The word at byte offset 12 of the record data.
		/// </summary>
		internal int ObjectKind { get { return GetWord(12); } }
	}
}
