using System;

namespace FlexCel.Core
{
    /// <summary>
    /// Sets or Gets the next sheet to read in the cell virtual events.
    /// </summary>
    public class VirtualCellStartReadingEventArgs : EventArgs
    {
        private readonly string[] FSheetNames;
        private string FNextSheet;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="aSheetNames">Sheet names.</param>
        /// <param name="aNextSheet">The sheet to start reading.</param>
        public VirtualCellStartReadingEventArgs(string[] aSheetNames, string aNextSheet)
        {
            // Keeps the caller's array without copying it, so later changes to that array show
            // through SheetNames.
            FSheetNames = aSheetNames;
            FNextSheet = aNextSheet;
        }

        /// <summary>
        /// GetSheetName takes 1-based indexes, so slot i holds sheet i + 1.
        /// </summary>
        internal VirtualCellStartReadingEventArgs(ExcelFile Xls)
        {
            FSheetNames = new string[Xls.SheetCount];
            for (int i = 0; i < Xls.SheetCount; i++)
            {
                FSheetNames[i] = Xls.GetSheetName(i + 1);
            }
            // With no sheets, NextSheet stays null.
            if (FSheetNames.Length > 0) FNextSheet = FSheetNames[0];
        }

        /// <summary>
        /// An array with the names of the sheets that will be read.
        /// </summary>
        public string[] SheetNames
        {
            get { return FSheetNames; }
        }

        /// <summary>
        /// Name of the next sheet to read.
        /// </summary>
        public string NextSheet
        {
            get { return FNextSheet; }
            // Writable so a handler can pick a different sheet than the one proposed.
            set { FNextSheet = value; }
        }
    }

    /// <summary>
    /// Ends the event chain in a cell vitual read.
    /// </summary>
    public class VirtualCellEndReadingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Sends a new cell in virtual reading of sheets.
    /// </summary>
    public class VirtualCellReadEventArgs: EventArgs
    {
        private readonly CellValue FCell;
        private string FNextSheet;
        private readonly string[] FSheetNames;


        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="aCell">Cell read.</param>
        /// <param name="aNextSheet">Next sheet being read. Can be null or empty if not changed from previos event.</param>
        /// <param name="aSheetNames">All sheet names in the file. Null or empty is fine if not changed from previos event.</param>
        public VirtualCellReadEventArgs(CellValue aCell, string aNextSheet, string[] aSheetNames)
        {
            // Per the parameter docs, a null or empty NextSheet or SheetNames means no change from
            // the previous event. Both are stored as given.
            FCell = aCell;
            FNextSheet = aNextSheet;
            FSheetNames = aSheetNames;
        }

        /// <summary>
        /// Cell that was read.
        /// </summary>
        public CellValue Cell
        {
            get { return FCell; }
        }

        /// <summary>
        /// Next sheet to be read.
        /// </summary>
        public string NextSheet
        {
            get { return FNextSheet; }
            set { FNextSheet = value; }
        }

        /// <summary>
        /// An array with the names of the sheets that will be read.
        /// </summary>
        public string[] SheetNames
        {
            get { return FSheetNames; }
        }


    }
}
