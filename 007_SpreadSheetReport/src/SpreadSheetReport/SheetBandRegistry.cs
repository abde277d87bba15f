using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.LiveTable;
using SpreadSheetReport;
using BeldeTro;
using DataAccessDB;
using SpreadSheetReport.Beans;
using SpreadsheetGear;

namespace SpreadSheetReport
{
    /// <summary>
    /// Tracks the band organizer and the handler set for each sheet, plus the handler set that is
    /// currently being filled.
    /// </summary>
    public class SheetBandRegistry
    {
        private Dictionary<ISheet, BandOrganizer> organizers = new Dictionary<ISheet, BandOrganizer>();
        
        private Dictionary<ISheet, CalculationService> sheetHandlers = new Dictionary<ISheet, CalculationService>();

        private CalculationService currentHandlers = new CalculationService();

        public SheetBandRegistry() { }
        public Dictionary<ISheet, BandOrganizer> Organizers
        {
            get { return organizers; }
            set { organizers = value; }
        }

        public CalculationService CurrentHandlers
        {
            get { return currentHandlers; }
        }

        /// <summary>
        /// This binds the current handlers to the sheet and then starts a fresh set, so the next
        /// sheet's handlers are not shared with this one.
        /// </summary>
        public void AddSheet(ISheet sheet, BandOrganizer organizer)
        {
            this.organizers[sheet] = organizer;
            if (organizer != null)
                organizer.SheetIndex = sheet.Index;
            
            this.sheetHandlers[sheet] = currentHandlers;
            StartNewHandlers();
        }

        /// <summary>
        /// Re-syncs the stored sheet indexes after sheets have been moved or inserted.
        /// </summary>
        public void UpdateSheetIndexes()
        {
            foreach (ISheet key in this.organizers.Keys)
            {
                BandOrganizer organizer = this.organizers[key];
                if (organizer != null)
                    organizer.SheetIndex = key.Index;
            }

        }

        public void StartNewHandlers() { currentHandlers = new CalculationService(); }

        /// <summary>
        /// Throws KeyNotFoundException if the sheet was never registered through AddSheet.
        /// </summary>
        public void UseSheetHandlers(ISheet sheet)
        {
            currentHandlers = this.sheetHandlers[sheet];
        }
    }
}
