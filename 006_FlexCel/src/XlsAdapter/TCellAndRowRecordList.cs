using FlexCel.Core;
using FlexCel.Report;

#if (WPF)
using Composition = System.ComponentModel.DesignerSerializationVisibility;
#elif (COMPACTFRAMEWORK)
using Composition = System.ComponentModel;
#else
using System.ComponentModel.Design.Serialization;
using Composition = System.ComponentModel;
#endif

#if (FRAMEWORK30 || COMPACTFRAMEWORK || WPF || JAVA)
#else
using System.Drawing.Design;
#endif

namespace FlexCel.XlsAdapter
{
	internal class TCellAndRowRecordList:  TCellRecordList
	{
		#region Variables
		internal TRowRecord RowRecord;
		internal uint MinMaxCol;
		#endregion
		
		#region Properties
		public uint rMinCol
		{
			get {return MinMaxCol >> 16;}
			set {MinMaxCol = (MinMaxCol & 0xFFFF) | (uint)((value & 0xFFFF) << 16);}
		}

		public uint rMaxCol
		{
			get {return MinMaxCol & 0xFFFF;}
			set {MinMaxCol = (MinMaxCol & 0xFFFF0000) | (value & 0xFFFF);}
		}
		#endregion


		internal TCellAndRowRecordList(TFormulaCache aFormulaCache, int Capacity): base(aFormulaCache, Capacity)
		{
		}

		internal override bool CanJoinRecords
		{
			get
			{
				return true;
			}
		}

		internal override void CopyFrom(TBaseRowColRecordList aBaseRecordList, TSheetInfo SheetInfo)
		{
			base.CopyFrom (aBaseRecordList, SheetInfo);
			RowRecord = (TRowRecord)TBaseRecord.Clone(((TCellAndRowRecordList)aBaseRecordList).RowRecord, SheetInfo);
		}

		internal override long TotalRangeSize(TXlsCellRange CellRange)
		{
			int FirstSize = RowRecord != null ? RowRecord.TotalSize() : 0;
			return checked(FirstSize + base.TotalRangeSize(CellRange));
		}

		internal override void UpdateCopy(TBaseRowColRecordList CopyFrom, TSheetInfo SheetInfo, bool IsFullRows)
		{
			if (IsFullRows)
			{
				RowRecord = (TRowRecord)TBaseRecord.Clone(((TCellAndRowRecordList)CopyFrom).RowRecord, SheetInfo);
			}
			else
			{
				RowRecord = null;
			}
		}

		internal override void UpdateRow(TBaseRowColRecordList CopyFrom)
		{
			TCellAndRowRecordList crFrom = (TCellAndRowRecordList)CopyFrom;
			RowRecord = crFrom.RowRecord;
			crFrom.RowRecord = null;
		}

		internal override bool HasData()
		{
			return base.HasData() || RowRecord != null;
		}

	}
}
