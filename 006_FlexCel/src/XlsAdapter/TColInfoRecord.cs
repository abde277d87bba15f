/*
 * Models column settings read from a 12-byte ColInfo record, and the run-length entries that hold
 * per-column width, format and options, autofit settings and a keep-together value. TColInfoRecord
 * only reads words at fixed offsets of the raw record data. TColInfo, TColAutofitInfo and
 * TKeepTogetherInfo derive from TRleItem, and each supplies IsEqual and Clone so a column range
 * can be compared with its neighbours and copied. IsEqual compares the value fields but never the
 * column range itself.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TColInfoRecord
	/// <summary>
	/// ColInfo
	/// </summary>
	internal class TColInfoRecord: TxBaseRecord
	{
        [Borrower]
		private readonly TBiff8XFMap XFMap;

		internal TColInfoRecord(int aId, byte[] aData, TBiff8XFMap aXFMap, TContinueRecord aContinueRec):base(aId, aData, aContinueRec)
		{
			XFMap = aXFMap;
		}

		internal int FirstColumn {get{return GetWord(0);}}
		internal int LastColumn {get{return GetWord(2);}}
		internal int Width {get{return GetWord(4);}}
		/// <summary>
		/// When a map is present, the stored XF index at offset 6 is translated through
		/// GetCellXF2007; without one, the raw word is returned.
		/// </summary>
		internal int XF {get{if (XFMap == null) return GetWord(6); return XFMap.GetCellXF2007(GetWord(6));}}
		internal int Options {get{return GetWord(8);}}
		internal int Reserved {get{return GetWord(10);}}
		/// <summary>
		/// Fixed record size in bytes; the six word fields above cover offsets 0 to 10.
		/// </summary>
		internal static int Length {get{return 12;}}
	}

	/// <summary>
	/// Rle for equal ColInfos (Column, Width, XF).
	/// </summary>
	internal class TColInfo: TRleItem
	{
		internal int FWidth;
		internal int XF;

		internal int FOptions;

		public TColInfo():base(int.MaxValue - 2, int.MaxValue -1)
		{
		}

		public TColInfo(int aFirstCol, int aLastCol, int aWidth, int aXF, int aOptions, bool KeepAutoWidth):base(aFirstCol, aLastCol)
		{
			FWidth = aWidth;
			XF = aXF;
			
			FOptions = aOptions;
			// KeepAutoWidth only adds bit 0x2000 to aOptions, and every bit already set in
			// aOptions is kept.
			if (KeepAutoWidth) FOptions |= 0x2000;
		}

		public int Options
		{
			get
			{
				return FOptions;
			}
		}

		public bool IsDefW()
		{
			// True when bit 1 of the options is set or the width is exactly 8; IsHidden tests the
			// same bit.
			return (FOptions & 1) > 0 || FWidth == 8 ? true : false;
		}

		public int Width
		{
			get
			{
				return FWidth;
			}
		}

		public bool IsHidden
		{
			get
			{
				return (FOptions & 1) > 0;
			}
		}

		internal void SetColOutlineLevel(int Level) //Must be between 0 and 7. 7 Will close all outlines.
		{
			// Clears bits 8 to 10 and stores the low three bits of Level there, so Level 3 on
			// options 0x0001 gives 0x0301, and Level 9 is stored as 1.
			FOptions = (FOptions & ~0x0700) | ((Level & 0x7) << 8);
		}

		internal int GetColOutlineLevel()
		{
			return ((Options  >> 8) & 7);
		}

		public override bool IsEqual(TRleItem aColInfo)
		{
			TColInfo ColInfo = aColInfo as TColInfo;
			if (ColInfo == null) return false;
			return FWidth == ColInfo.Width && XF == ColInfo.XF && FOptions == ColInfo.FOptions;
		}


		internal void ChangeStandardWidth(int OldStdValue, int NewStdValue, bool BeforeWas256)
		{
			// Only entries with option bit 2 clear and bit 1 set are touched; when BeforeWas256 is
			// false, their width becomes NewStdValue.
			if ((Options & 2) != 0) return;
			if ((Options & 1) == 0) return;
			if (BeforeWas256) FOptions |= 1;
			else FWidth = NewStdValue;
		}

		public override TRleItem Clone()
		{
			// Passing false keeps Options exactly as stored, including a 0x2000 bit set when this
			// entry was built.
			return new TColInfo(FirstCol, LastCol, Width, XF, Options, false);
		}
	}

	/// <summary>
	/// Every field is readonly, so a changed autofit setting needs a new instance rather than an
	/// update.
	/// </summary>
	internal class TColAutofitInfo: TRleItem
	{
		internal readonly bool MarkforAutofit;
		internal readonly bool HasMergedCell;
		internal readonly double AutofitAdjustment;
		internal readonly int AutofitAdjustmentFixed; //8.8 fixed number 0 <= fixed <= 255.
		internal readonly int MinWidth;
		internal readonly int MaxWidth;

		public TColAutofitInfo():base(int.MaxValue - 2, int.MaxValue -1)
		{
		}

		internal TColAutofitInfo(int aFirstCol, int aLastCol, bool aMarkforAutofit, bool aHasMergedCell, double aAutofitAdjustment, int aAutofitAdjustmentFixed, int aMinWidth, int aMaxWidth):base (aFirstCol, aLastCol)
		{
			MarkforAutofit = aMarkforAutofit;
			HasMergedCell = aHasMergedCell;
			AutofitAdjustment = aAutofitAdjustment;
			AutofitAdjustmentFixed = aAutofitAdjustmentFixed;
			MinWidth = aMinWidth;
			MaxWidth = aMaxWidth;
		}
		
		public override bool IsEqual(TRleItem aRle)
		{
			TColAutofitInfo ColAfInfo = aRle as TColAutofitInfo;
			if (ColAfInfo == null) return false;
			return MarkforAutofit == ColAfInfo.MarkforAutofit &&
				HasMergedCell == ColAfInfo.HasMergedCell &&
				AutofitAdjustment == ColAfInfo.AutofitAdjustment &&
				AutofitAdjustmentFixed == ColAfInfo.AutofitAdjustmentFixed &&
                MinWidth == ColAfInfo.MinWidth &&
                MaxWidth == ColAfInfo.MaxWidth;
		}

		public override TRleItem Clone()
		{
			return new TColAutofitInfo(FirstCol, LastCol, MarkforAutofit, HasMergedCell, AutofitAdjustment, AutofitAdjustmentFixed, MinWidth, MaxWidth);
		}
	}

	internal class TKeepTogetherInfo: TRleItem
	{
		internal int KeepTogether;

		public TKeepTogetherInfo():base(int.MaxValue, int.MaxValue)
		{
		}

		internal TKeepTogetherInfo(int aFirstCol, int aLastCol, int aKeepTogether):base(aFirstCol, aLastCol)
		{
			KeepTogether = aKeepTogether;
		}

		public override bool IsEqual(TRleItem aRle)
		{
			TKeepTogetherInfo KTogetherInfo = aRle as TKeepTogetherInfo;
			if (KTogetherInfo == null) return false;
			return KeepTogether == KTogetherInfo.KeepTogether;
		}

		public override TRleItem Clone()
		{
			return new TKeepTogetherInfo(FirstCol, LastCol, KeepTogether);
		}
	}

	#endregion
}
