/*
 * Keeps the solver container of a drawing, which holds rule records. Construction and copying
 * register it in the drawing cache and Destroy unregisters it, so each cache holds at most one. It
 * hands out rule ids and passes pointer fixing, range copying and shape deletion on to every
 * contained rule.
 */
using System;
using System.Linq;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TEscherSolverContainerRecord : TEscherContainerRecord
    {
	internal long MaxRuleId;
	internal TEscherSolverContainerRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
		: base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
	{
		Init();
	}

	private void Init()
	{
		// A second solver for the same cache is an error rather than a replacement.
		if (DwgCache.Solver == null) DwgCache.Solver = this;
		else XlsMessages.ThrowException(XlsErr.ErrSolverContainerDuplicated);
	}

	internal override void Destroy()
	{
		DwgCache.Solver = null;
		base.Destroy();
	}

	protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache, TSheetInfo SheetInfo)
	{
		TEscherSolverContainerRecord Result = (TEscherSolverContainerRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache, SheetInfo);
		// The copy goes through the same registration, so copying into a cache that already has a
		// solver throws.
		Result.Init();
		return Result;
	}

	internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData, TBreakList BreakList)
	{
		// The low 4 bits hold the record type and the higher bits the child count, so 3 rules add
		// 0x30.
		Pre = ((int)TShapePropertiesInternalType.srtSolverContainer | (FContainedRecords.Count << 4));
		base.SaveToStream(DataStream, SaveData, BreakList);
	}

	internal long IncMaxRuleId()
	{
		MaxRuleId++;
		return MaxRuleId;
	}

	internal void CheckMax(long aRuleId)
	{
		// Raising the maximum to ids seen in loaded rules keeps IncMaxRuleId returning values
		// above them: after CheckMax(9) the next id is 10.
		if (MaxRuleId < aRuleId) MaxRuleId = aRuleId;
	}

	internal void DeleteRef(TEscherSpRecord Shape)
	{
		// Walks backward so that deleting index i does not shift records that are still to be
		// visited.
		for (int i = FContainedRecords.Count - 1; i >= 0; i--)
		{
			if (((TRuleRecord)FContainedRecords[i]).DeleteRef(Shape))
				FContainedRecords.Delete(i);
		}
	}

	internal void FixPointers()
	{
		for (int i = 0; i < FContainedRecords.Count; i++)
		{
			((TRuleRecord)FContainedRecords[i]).FixPointers();
		}
	}

	internal void FixPointersXlsx(TXlsxIdToShapeDictionary XlsxIds)
	{
		for (int i = 0; i < FContainedRecords.Count; i++)
		{
			((TRuleRecord)FContainedRecords[i]).FixPointersXlsx(XlsxIds);
		}
	}

	internal void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
	{
		for (int i = 0; i < FContainedRecords.Count; i++)
		{
			((TRuleRecord)FContainedRecords[i]).ArrangeCopyRange(RowOfs, ColOfs, SheetInfo);
		}
	}

	internal TEscherConnectorRuleRecord FindConnector(long ShapeId)
	{
		if (ShapeId < 0) return null;

		for (int i = 0; i < FContainedRecords.Count; i++)
		{
			TEscherConnectorRuleRecord C = FContainedRecords[i] as TEscherConnectorRuleRecord;
			if (C != null && C.ConnectorShape != null && C.ConnectorShape.ShapeId == ShapeId)
			{
				return C;
			}
		}
		return null;
	}
    }
}
