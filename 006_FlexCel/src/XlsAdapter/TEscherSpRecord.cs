/*
 * Holds a shape record whose 12-byte payload stores the shape id at offset 4 and the flags at
 * offset 8, with the shape type in the high bits of Pre. Creating a record registers it in the
 * drawing's shape cache and as its parent container's SP; Destroy undoes these and removes the id
 * from the name cache. Copies take a fresh id from the drawing, and saving temporarily rewrites
 * some shape types, restoring them afterwards.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TEscherSpRecord: TEscherDataRecord
    {

	internal TEscherSpRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
		: base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
	{
		Init();
	}

	/// <summary>
	/// Builds a bare record with no caches or parent, used as a search probe.
	/// </summary>
	internal TEscherSpRecord(long aShapeId) : base(null, null, null, null)
	{
		Data = new byte[12];
		ShapeId = aShapeId;
	}

	internal TEscherSpRecord(int Pre, long aShapeId, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, bool IsGroup, bool HasParent, bool IsPatriarch, bool HasShapeType, bool HasAnchor, bool IsConnector)
		: base(new TEscherRecordHeader(Pre, 2, 8), aDwgGroupCache, aDwgCache, aParent)
	{
		Init();
		ShapeId = aShapeId;

		// Bit 0x10 is always set; each true argument adds one bit, so IsGroup with HasAnchor gives
		// 0x211.
		int Flags = 0x10;
		if (IsGroup) Flags |= 1;
		if (HasParent) Flags |= 2;
		if (IsPatriarch) Flags |= 4;
		if (IsConnector) Flags |= 0x100;
		if (HasAnchor) Flags |= 0x200;
		if (HasShapeType) Flags |= 0x800;
		BitOps.SetCardinal(Data, 8, Flags);
		LoadedDataSize = 12;
	}

	private void Init()
	{
		if (DwgCache.Shape != null) DwgCache.Shape.Add(this);
		// The parent must be a shape container, which this record then serves as SP.
		if (FParent != null) ((TEscherSpContainerRecord)FParent).SP = this;
	}

	internal override void Destroy()
	{
		base.Destroy();
		if (DwgCache.Dg != null) DwgCache.Dg.DecShapeCount();
		if (DwgCache.Solver != null) DwgCache.Solver.DeleteRef(this);
		if (DwgCache.Shape != null)
		{
			if (DwgCache.Shape.Find(ShapeId, out int Pos))
			{
				DwgCache.Shape.Delete(Pos);
			}
		}

		if (FParent != null) ((TEscherSpContainerRecord)FParent).SP = null;

		if (DwgCache.OptByName != null) DwgCache.OptByName.RemoveShapeId(ShapeId);
	}

	protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
	{
		TEscherSpRecord Result = (TEscherSpRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
		Result.Init();
		// The copy gets a new id from the target drawing instead of keeping the source's.
		Result.ShapeId = Result.DwgCache.Dg.IncMaxShapeId();
		return Result;
	}

	internal long ShapeId
	{
		get
		{
			return BitOps.GetCardinal(Data, 4);
		}
		set
		{
			BitOps.SetCardinal(Data, 4, value);
		}
	}

	internal long Flags
	{
		get
		{
			return BitOps.GetCardinal(Data, 8);
		}
		set
		{
			BitOps.SetCardinal(Data, 8, value);
		}
	}

	internal TShapeType ShapeType
	{
		get
		{
			// The type sits above the low 4 bits of Pre; the setter keeps those 4 bits unchanged.
			return (TShapeType)(Pre >> 4);
		}
		set
		{
			Pre = ((int)value << 4) | (Pre & 0xF);
		}
	}

	internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData, TBreakList BreakList)
	{
		//If a shape is unknown but we can convert it into something else we do it, so when opening it on Excel it will not say Recovered.
		int OldPre = Pre;
		long OldFlags = Flags;
		try
		{
			if (ShapeType >= TShapeType.sbmtUnknown)
			{
				switch (ShapeType)
				{
					case TShapeType.sbmtBitmap:
						Pre = (Pre & 0xF) | ((int)TShapeType.sbmtPictureFrame << 4);
						// Bit 2 of the flags is set to match bit 4 when a bitmap is saved as a
						// picture frame.
						if ((Flags & 4) == 4) Flags |= 2; else Flags &= ~2L; 
						break;

					case TShapeType.sbmtText:
						Pre = (Pre & 0xF) | ((int)TShapeType.sbmtHostControl << 4);
						break;

					default:
						// Any other unknown type is written with type zero.
						Pre &= 0x0F; 
						break;
				}
			}

			base.SaveToStream(DataStream, SaveData, BreakList);
		}
		finally
		{
			// Restoring in finally leaves the in-memory record unchanged even if writing throws.
			Pre = OldPre;
			Flags = OldFlags;
		}
	}
    }
}
