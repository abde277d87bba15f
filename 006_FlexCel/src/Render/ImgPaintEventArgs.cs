using FlexCel.Core;
using FlexCel.Render;
using System;

namespace FlexCel.Render
{
    /// <summary>
    /// Contains info for <see cref="FlexCelRender.PrintPageBG">PrintPageBG</see> and 
    /// <see cref="FlexCelRender.PrintPage">PrintPage</see> events.
    /// </summary>
    public class ImgPaintEventArgs : EventArgs
    {
        /// <summary>
        /// The graphics object belongs to the caller; this class only keeps a reference to it for
        /// the length of the event.
        /// </summary>
        [Borrower]
        private readonly TUIGraphics FGraphics;
        private readonly TUIRectangle FPageBounds;
        /// <summary>
        /// Book-wide page number, while FCurrentPageInSheet starts again at each sheet. For
        /// example, the 2nd page of a second sheet coming after 3 pages would give 5 and 2.
        /// </summary>
        private readonly int FCurrentPage;
        private readonly int FCurrentPageInSheet;
        private readonly int FTotalPages;

        /// <summary>
        /// Creates a new ImgPaintEventArgs object.
        /// </summary>
        /// <param name="aGraphics">The graphics used for painting on this page.</param>
        /// <param name="aPageBounds">The bounds of the current page.</param>
        /// <param name="aCurrentPage">The page being processed in the whole document.</param>
        /// <param name="aCurrentPageInSheet">The page being processed in the sheet.</param>
        /// <param name="aTotalPages">The total number of pages being processed.</param>
        public ImgPaintEventArgs(TUIGraphics aGraphics, TUIRectangle aPageBounds, int aCurrentPage, int aCurrentPageInSheet, int aTotalPages) : base()
        {
            FGraphics = aGraphics;
            FPageBounds = aPageBounds;
            FCurrentPage = aCurrentPage;
            FCurrentPageInSheet = aCurrentPageInSheet;
            // The values are fixed when the object is built, so handlers see the state as it was
            // when the event was raised, even if paging moves on afterwards.
            FTotalPages = aTotalPages;
        }

        /// <summary>
        /// The graphics used for painting on this page.
        /// </summary>
        public TUIGraphics Graphics { get => FGraphics; }

        /// <summary>
        /// The bounds of the current page.
        /// </summary>
        /// <remarks>
        /// This is the actual area of the image  where this page inside the sheet can be found. For example, if a sheet has a single page, this rectangle
        /// will contain the bounds of the sheet. On the next page of the same sheet, this will include the bounds of the 2nd page being processed.
        /// </remarks>
        public TUIRectangle PageBounds { get => FPageBounds; }

        /// <summary>
        /// The page I'm processing in the whole document.
        /// </summary>
        /// <remarks>
        /// This number is incremented as the images are processed, so the first page is 1, until <see cref="TotalPages"/> is reached.
        /// </remarks>
        public int CurrentPage { get => FCurrentPage; }

        /// <summary>
        /// The page I'm processing in the sheet.
        /// </summary>
        public int CurrentPageInSheet { get => FCurrentPageInSheet; }

        /// <summary>
        /// The total number of pages being processed.
        /// </summary>
        public int TotalPages { get => FTotalPages; }
    }
}
