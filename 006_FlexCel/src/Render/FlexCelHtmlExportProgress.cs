namespace FlexCel.Render
{
	/// <summary>
	/// Represent an object you can interrogate to find out progress in the offset rendering, or to cancel it.
	/// </summary>
	/// <remarks>To cancel a render, set <see cref="THtmlExportEventArgs.Cancel"/> to true for the current event.</remarks>
	public class FlexCelHtmlExportProgress
    {
        /// <summary>
        /// Volatile so another thread can read progress while the export runs.
        /// </summary>
        private volatile int FRow;
        private volatile int FTotalRows;
        private volatile int FSheetNumber;

        internal FlexCelHtmlExportProgress()
        {
            Clear(0);
        }

        /// <summary>
        /// Resets the row count and total for a new sheet.
        /// </summary>
        internal void Clear(int aSheetNumber)
        {
            FRow = 0;
            FTotalRows = 0;
            FSheetNumber = 0;
            FSheetNumber = aSheetNumber;
        }

        internal void IncRow()
        {
            FRow++;
        }
		
        internal void SetTotalRows(int value)
        {
            FTotalRows = value;
        }

        internal void SetSheetNumber(int value)
        {
            FSheetNumber = value;
        }
        
        /// <summary>
        /// Row we just finished exporting.
        /// </summary>
        public int Row
        {
            get {return FRow;}
        }

        /// <summary>
		/// Total number of rows to be exported.
        /// </summary>
        public int TotalRows
        {
            get {return FTotalRows;}
        }

        /// <summary>
        /// Sheet we are exporting.
        /// </summary>
        public int SheetNumber
        {
            get {return FSheetNumber;}
        }
	}
}
