/*
 * Holds an end date and an unposted-journal flag, which a modal Windows form edits through its Bo
 * reference.
 */
using System;
using System.Windows.Forms;

namespace TReport
{
    public class DateToParameterBo
    {
        #region Properties

        public DateTime DateTo { get; set; }
        public bool UseUnposted { get; set; }
        /// <summary>The prompt's "Hide Journals" choice: the opposite of UseUnposted.</summary>
        public bool IsHideJournals { get { return !UseUnposted; } set { UseUnposted = !value; } }

        #endregion

        /// <summary>
        /// Returns true only when the dialog closes with OK; hideUnposted is handed to the form as
        /// its HideJournals setting.
        /// </summary>
        public bool EnquireParameters(bool hideUnposted = false)
        {
            var w = new Windows { Bo = this, HideJournals = hideUnposted };
            var result = w.ShowDialog();
            return result == DialogResult.OK;
        }
    }
}
