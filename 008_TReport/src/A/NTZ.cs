/*
 * Declares a Telerik report laid out in page header, detail and page footer sections, with a table
 * of eight header text boxes and eight cell text boxes, a title text box and twelve detail text
 * boxes. Two ObjectDataSource fields are declared, one named for the table and one for the report.
 * Every field is declared without an initializer, so each stays null until assigned, as the
 * constructor's InitializeComponent call is expected to do.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace A
{
    /// <summary>
    /// Summary description for NTZ.
    /// </summary>
    public partial class NTZ : Telerik.Reporting.Report
    {
        /// <summary>
        /// Column heading text boxes, kept outside the Telerik members region; their count of eight
        /// matches the eight cell text boxes.
        /// </summary>
        private Telerik.Reporting.TextBox headerTextBox1;
        private Telerik.Reporting.TextBox headerTextBox2;
        private Telerik.Reporting.TextBox headerTextBox3;
        private Telerik.Reporting.TextBox headerTextBox4;
        private Telerik.Reporting.TextBox headerTextBox5;
        private Telerik.Reporting.TextBox headerTextBox6;
        private Telerik.Reporting.TextBox headerTextBox7;
        private Telerik.Reporting.TextBox headerTextBox8;
        #region Telerik members

        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.DetailSection detailSection1;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        /// <summary>
        /// Data source named for the table, separate from reportDataSource declared below.
        /// </summary>
        private Telerik.Reporting.ObjectDataSource tableDataSource;
        private Telerik.Reporting.Table table1;
        private Telerik.Reporting.TextBox cellTextBox1;
        private Telerik.Reporting.TextBox cellTextBox2;
        private Telerik.Reporting.TextBox cellTextBox3;
        private Telerik.Reporting.TextBox cellTextBox4;
        private Telerik.Reporting.TextBox cellTextBox5;
        private Telerik.Reporting.TextBox cellTextBox6;
        private Telerik.Reporting.TextBox cellTextBox7;
        private Telerik.Reporting.TextBox cellTextBox8;
        private Telerik.Reporting.TextBox titleTextBox;
        private Telerik.Reporting.ObjectDataSource reportDataSource;
        /// <summary>
        /// Twelve detail text boxes, four more than the table has columns.
        /// </summary>
        private Telerik.Reporting.TextBox detailTextBox1;
        private Telerik.Reporting.TextBox detailTextBox2;
        private Telerik.Reporting.TextBox detailTextBox3;
        private Telerik.Reporting.TextBox detailTextBox4;
        private Telerik.Reporting.TextBox detailTextBox5;
        private Telerik.Reporting.TextBox detailTextBox6;
        private Telerik.Reporting.TextBox detailTextBox7;
        private Telerik.Reporting.TextBox detailTextBox8;
        private Telerik.Reporting.TextBox detailTextBox9;
        private Telerik.Reporting.TextBox detailTextBox10;
        private Telerik.Reporting.TextBox detailTextBox11;
        private Telerik.Reporting.TextBox detailTextBox12;

        #endregion

        /// <summary>
        /// The constructor only calls InitializeComponent, so the report layout exists once
        /// construction finishes.
        /// </summary>
        public NTZ()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }
    }
}
