using FlexCel.Core;
using FlexCel.Report;

namespace FlexCel.LiveTable
{
    /// <summary>
    /// Describes the cells used by a live table, before and after the data was inserted.
    /// </summary>
    /// <seealso cref="BandOrganizer"/>
    public class LiveTable
    {
        private readonly TXlsCellRange m_originalCellRange;
        private readonly TXlsCellRange m_expandedCellRange;

        /// <summary>
        /// Creates a new <see cref="LiveTable"/> instance.
        /// </summary>
        /// <param name="originalCellRange">The range of cells this live table occupied in the excel file before formatting.</param>
        /// <param name="expandedCellRange">The range of cells this live table occupied once the data has been inserted.</param>
        public LiveTable(TXlsCellRange originalCellRange, TXlsCellRange expandedCellRange)
        {
            m_originalCellRange = originalCellRange;
            m_expandedCellRange = expandedCellRange;
        }

        private readonly LiveDataTable m_dataTable = new LiveDataTable();
        private BandType m_bandType;

        /// <summary>
        /// The range of cells this live table occupied in the excel file before formatting.
        /// </summary>
        public TXlsCellRange OriginalCellRange
        {
            get { return m_originalCellRange; }
        }

        /// <summary>
        /// The range of cells this live table occupies in the excel file after formatting.
        /// </summary>
        public TXlsCellRange ExpandedCellRange
        {
            get { return m_expandedCellRange; }
        }

        /// <summary>
        /// Compares against the range built from DataTable, not the stored expanded range. The
        /// result therefore reflects only what SetDataTableData last set.
        /// </summary>
        internal TRectPos TestExpandedCellRange(TXlsCellRange testRange)
        {
            return RectUtils.TestInRect(testRange, LiveTableCellRange);
        }

        /// <summary>
        /// Sets the basic data for the <see cref="LiveTable.DataTable"/>.
        /// </summary>
        /// <param name="rowCount">How many rows are in the live table.</param>
        /// <param name="colCount">How many columns are in the live table.</param>
        /// <param name="bandType">The band type that was used to generate this live table.</param>
        /// <param name="tableName">The name of the live table.</param>
        public void SetDataTableData(int rowCount, int colCount, BandType bandType, string tableName)
        {
            // The size comes from the caller, but the position is always anchored at the top-left
            // corner of ExpandedCellRange.
            DataTable.RowCount = rowCount;
            DataTable.ColCount = colCount;
            DataTable.Top = ExpandedCellRange.Top;
            DataTable.Left = ExpandedCellRange.Left;
            m_bandType = bandType;
            DataTable.TableName = tableName;
        }

        /// <summary>
        /// The cells this live table occupies, as set in its <see cref="DataTable"/>.
        /// </summary>
        public TXlsCellRange LiveTableCellRange
        {
            get { return DataTable.GetCellRange(); }
        }

        /// <summary>
        /// An object with information on the cells this live table expanded to.
        /// </summary>
        public LiveDataTable DataTable
        {
            // Always the same instance, created once with the live table. Callers change it in
            // place.
            get { return m_dataTable; }
        }

        /// <summary>
        /// The type of the band that generated this live table.
        /// </summary>
        public BandType BandType
        {
            get { return m_bandType; }
        }

    }

    /// <summary>
    /// An object with information about the cells used by a live table.
    /// </summary>
    public class LiveDataTable
    {
        ///<summary>
        ///Creates an instance of the <see cref="LiveDataTable"/>.
        ///</summary>
        public LiveDataTable()
        {
        }
        ///<summary>
        ///Gets or sets the amount of columns used by this live table
        ///</summary>
        public int ColCount { get; set; }

        ///<summary>
        ///Gets or sets the amount of rows used by this live table.
        ///</summary>
        public int RowCount { get; set; }

        ///<summary>
        ///Gets or sets the left most column used by this live table
        ///</summary>
        public int Left { get; set; }

        ///<summary>
        ///Gets or sets the top most row used by this live table.
        ///</summary>
        public int Top { get; set; }

        ///<summary>
        ///The last column that contains data in the live table.
        ///</summary>
        public int Right => ((Left + ColCount) - 1);

        ///<summary>
        ///The last row that contains data in the live table.
        ///</summary>
        public int Bottom => ((Top + RowCount) - 1);

        /// <summary>
        /// The name of the live table.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Returns the range of cells this live table occupies.
        /// </summary>
        public TXlsCellRange GetCellRange()
        {
            // Argument order is top, left, bottom, right.
            return new TXlsCellRange(Top, Left, Bottom, Right);
        }

    }
}
