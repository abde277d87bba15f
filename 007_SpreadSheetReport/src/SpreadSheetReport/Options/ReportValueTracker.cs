/*
 * Wraps a FlexCel report and records which expected keys have received a value. Keys given to the
 * constructor start as null, and SetValue writes to both the report and the record.
 * FillMissingValues then gives each key still null a default resource string in the report. A
 * SetValue with a null value leaves the key counted as unset.
 */
using System.Collections.Generic;
using System.Linq;
using A;
using FlexCel.Report;

namespace SpreadSheetReport.Options
{
    public class ReportValueTracker
    {
        private FlexCelReport report;

        private Dictionary<string, string> values = new Dictionary<string, string>();

        public ReportValueTracker(FlexCelReport report, List<string> keys)
        {
            this.report = report;
            foreach (string key in keys)
            {
                this.values[key] = null;
            }
        }

        public void SetValue(string key, string value)
        {
            this.report.SetValue(key, value);
            this.values[key] = value;
        }

        public void FillMissingValues()
        {
            foreach (string key in this.values.Keys.Where(this.IsUnset))
            {
                this.report.SetValue(key, ResourceStrings.GetString(4338));
            }
        }

        public bool HasKey(string key)
        {
            return this.values.ContainsKey(key);
        }

        /// <summary>
        /// Dropping Today from tracking keeps FillMissingValues from overwriting it with the
        /// default text.
        /// </summary>
        public void SetToday()
        {
            if (this.values.ContainsKey("Today"))
            {
                this.values.Remove("Today");
            }
            this.report.SetValue("Today", AppState.AppSession.Instance.GetLastImportPeriodEnd());
        }

        private bool IsUnset(string key)
        {
            return this.values[key] == null;
        }
    }
}
