/*
 * Defines a Telerik report whose fields hold a SQL data source and the report's sections with
 * their text boxes. The constructor's only step is calling InitializeComponent.
 */
namespace A
{
    using System.Drawing.Printing;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    public partial class TTZ : Telerik.Reporting.Report
    {
        /// <summary>
        /// Supplies the rows the report binds to through a SQL query.
        /// </summary>
        private Telerik.Reporting.SqlDataSource dataSource;
        /// <summary>
        /// Telerik prints a group header at the start of each group, so these four text boxes
        /// repeat per group.
        /// </summary>
        private Telerik.Reporting.GroupHeaderSection groupHeader;
        private Telerik.Reporting.TextBox groupHeaderTextBox1;
        private Telerik.Reporting.TextBox groupHeaderTextBox2;
        private Telerik.Reporting.TextBox groupHeaderTextBox3;
        private Telerik.Reporting.TextBox groupHeaderTextBox4;
        private Telerik.Reporting.GroupFooterSection groupFooter;
        /// <summary>
        /// Ties groupHeader and groupFooter to the grouping that splits the rows.
        /// </summary>
        private Telerik.Reporting.Group group;
        /// <summary>
        /// A report footer prints once, after all rows, which suits the five text boxes for
        /// report-wide values.
        /// </summary>
        private Telerik.Reporting.ReportFooterSection reportFooter;
        private Telerik.Reporting.TextBox reportFooterTextBox1;
        private Telerik.Reporting.TextBox reportFooterTextBox2;
        private Telerik.Reporting.TextBox reportFooterTextBox3;
        private Telerik.Reporting.TextBox reportFooterTextBox4;
        private Telerik.Reporting.TextBox reportFooterTextBox5;
        /// <summary>
        /// Page header and page footer sections repeat on every rendered page.
        /// </summary>
        private Telerik.Reporting.PageHeaderSection pageHeader;
        private Telerik.Reporting.TextBox pageHeaderTextBox;
        private Telerik.Reporting.PageFooterSection pageFooter;
        private Telerik.Reporting.TextBox pageFooterTextBox1;
        private Telerik.Reporting.TextBox pageFooterTextBox2;
        private Telerik.Reporting.ReportHeaderSection reportHeader;
        private Telerik.Reporting.TextBox reportHeaderTextBox1;
        private Telerik.Reporting.TextBox reportHeaderTextBox2;
        private Telerik.Reporting.TextBox reportHeaderTextBox3;
        /// <summary>
        /// The detail section renders once per data row, so its four text boxes show one row's
        /// values each time.
        /// </summary>
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.TextBox detailTextBox1;
        private Telerik.Reporting.TextBox detailTextBox2;
        private Telerik.Reporting.TextBox detailTextBox3;
        private Telerik.Reporting.TextBox detailTextBox4;

        /// <summary>
        /// Until InitializeComponent or later code assigns them, every field above is null.
        /// </summary>
        public TTZ()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }
    }
}
