namespace FlexCel.Render
{
    /// <summary>
    /// Contains information about the progress of a "FlexCelPdfExport.Export" call.
    /// </summary>
    public class FlexCelPdfExportProgress
    {
        /// <summary>
        /// Volatile so another thread can poll progress while the export runs.
        /// </summary>
        private volatile int FPage;
        private volatile int FTotalPages;

        internal FlexCelPdfExportProgress()
        {
            Clear();
        }

        internal void Clear()
        {
            // 0 in both fields means nothing has been reported yet.
            FPage = 0;
            FTotalPages = 0;
        }

        internal void SetPage(int value)
        {
            FPage = value;
        }

        internal void SetTotalPages(int value)
        {
            FTotalPages = value;
        }

        /// <summary>
        /// Last page that has already been exported.
        /// </summary>
        public int Page
        {
            get
            {
                return FPage;
            }
        }

        /// <summary>
        /// Total number of pages in the file being exported. It might be unknown (equal to 0) on the early stages of export because Excel files usually
        /// don't have pre-calculated total number of pages.
        /// </summary>
        public int TotalPage
        {
            get
            {
                return FTotalPages;
            }
        }

    }
}
