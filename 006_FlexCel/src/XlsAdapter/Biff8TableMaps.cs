using System.Diagnostics.CodeAnalysis;

using FlexCel.Core;
namespace FlexCel.XlsAdapter
{
    #region RecordList
    /// <summary>
    /// Represents a list of TableStyle Records.
    /// </summary>
    class TTableStyleRecordList: TMiscRecordList
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TTableStyleRecordList"/> class.
        /// </summary>
        public TTableStyleRecordList()
            : base()
        {
        }
        #endregion
    }
    #endregion

    #region Records
    /// <summary>
    /// Represents a TableStyle Record ID=0x88E.
    /// </summary>
    class TTableStyleRecord: TxBaseRecord
    {
        #region Constructors
        /// <summary>
        /// Called when a record is created while loading a workbook.
        /// </summary>
        /// <param name="aId">Record Id.</param>
        /// <param name="aData">Data from the Record.</param>
        /// <param name="aContinueRec">ContinueRecord, if any.</param>
        internal TTableStyleRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            :base(aId, aData, aContinueRec)
        {
        }

        #endregion
    }

    /// <summary>
    /// Represents a TableStyles Record ID=0xFC.
    /// </summary>
    class TTableStylesRecord: TxBaseRecord
    {
        #region Constructors
        /// <summary>
        /// Called when a record is created while loading a workbook.
        /// </summary>
        /// <param name="aId">Record Id.</param>
        /// <param name="aData">Data from the Record.</param>
        /// <param name="aContinueRec">ContinueRecord, if any.</param>
        internal TTableStylesRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            :base(aId, aData, aContinueRec)
        {
        }

        #endregion
    }

    /// <summary>
    /// Represents a TableStyleElement Record ID=0x88F.
    /// </summary>
    class TTableStyleElementRecord: TxBaseRecord
    {
        #region Constructors
        /// <summary>
        /// Called when a record is created while loading a workbook.
        /// </summary>
        /// <param name="aId">Record Id.</param>
        /// <param name="aData">Data from the Record.</param>
        /// <param name="aContinueRec">ContinueRecord, if any.</param>
        internal TTableStyleElementRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            :base(aId, aData, aContinueRec)
        {
        }
        #endregion
    }
    #endregion
}
