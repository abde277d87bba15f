using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;

namespace FlexCel.LiveTable
{
    /// <summary>
    /// An enumerable collection of <see cref="LiveTable"/> instances.
    /// </summary>
    /// <seealso cref="LiveTable"/>
    public class BandOrganizer : IEnumerable<LiveTable>
    {
        private readonly TXlsCellRange m_originalCellRange;
        private readonly TXlsCellRange m_cellRange;
        private readonly List<LiveTable> m_listTables = new List<LiveTable>();
        /// <summary>
        /// The constructor always overwrites this default.
        /// </summary>
        private int m_sheetIndex = 1;

        /// <summary>
        /// Creates a new instance of <see cref="BandOrganizer"/>.
        /// </summary>
        /// <param name="originalCellRange">The original cellrange of the sheet containing the live tables, in the template file.</param>
        /// <param name="cellRange">The resulting range of the sheet containing the live tables.</param>
        /// <param name="sheetIndex">The index of the sheet containing the live tables.</param>
        public BandOrganizer(TXlsCellRange originalCellRange, TXlsCellRange cellRange, int sheetIndex)
        {
            m_originalCellRange = originalCellRange;
            m_cellRange = cellRange;
            m_sheetIndex = sheetIndex;
        }

        /// <summary>
        /// The original cellrange of the sheet containing the live tables, in the template file.
        /// </summary>
        public TXlsCellRange OriginalCellRange
        {
            get { return m_originalCellRange; }
        }

        /// <summary>
        /// The resulting range of the sheet containing the live tables.
        /// </summary>
        public TXlsCellRange CellRange
        {
            get { return m_cellRange; }
        }

        /// <summary>
        /// The list of live tables inside this band.
        /// </summary>
        public List<LiveTable> LiveTables
        {
            // Returns the internal list itself, so callers that add or remove items change this
            // organizer directly.
            get { return m_listTables; }
        }

        /// <summary>
        /// The index of the sheet that contains the live tables in this band.
        /// </summary>
        public int SheetIndex
        {
            get { return m_sheetIndex; }
            set { m_sheetIndex = value; }
        }

        /// <summary>
        /// Adds a new live table to the liveTables list.
        /// </summary>
        /// <param name="table">The table to add to the list.</param>
        public void AddTable(LiveTable table)
        {
            LiveTables.Add(table);
        }

        /// <summary>
        /// Returns an enumerator of live tables.
        /// </summary>
        public IEnumerator<LiveTable> GetEnumerator()
        {
            return LiveTables.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return LiveTables.GetEnumerator();
        }

        /// <summary>
        /// One result per table, in list order, so each index matches the indexer.
        /// </summary>
        internal List<TRectPos> TestExpandedRange(TXlsCellRange testRange)
        {
            return LiveTables.Select(p => p.TestExpandedCellRange(testRange)).ToList();
        }

        /// <summary>
        /// Provides an indexed access to the collection.
        /// </summary>
        /// <param name="i">0 based index to the collection item.</param>
        /// <returns>Returns the item at index i.</returns>
        public LiveTable this[int i]
        {
            // A 0-based index. Out of range throws from the list.
            get { return LiveTables[i]; }
        }

        /// <summary>
        /// Returns the first live table that matches testRange, or null if there is none.
        /// </summary>
        /// <param name="testRange">The range of cells you will check against the live tables</param>
        public LiveTable GetSelectedLiveTable(TXlsCellRange testRange)
        {
            List<TRectPos> positions = TestExpandedRange(testRange);

            int i = 0;
            foreach (TRectPos p in positions)
            {
                if (p == TRectPos.Same) return this[i];
                i++;
            }
            return null;
        }
    }
}
