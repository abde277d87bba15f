/*
 * Builds a landscape A4 report with a report header, a per-page header, a group header repeated on
 * every page, a four-column detail row and hidden totals, styled through a shared style sheet.
 * InitializeComponent builds the layout and parameters, and the constructor then replaces the data
 * source.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace A {

    public partial class JEZ : Telerik.Reporting.Report {
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        /// <summary>
        /// The report footer holding the two total boxes is built but has Style.Visible set to
        /// false.
        /// </summary>
        private ReportFooterSection reportFooterSection1;
        private TextBox totalTextBox1;
        private TextBox totalTextBox2;
        private GroupHeaderSection groupHeaderSection1;
        private TextBox headerTextBox1;
        private TextBox headerTextBox2;
        private TextBox headerTextBox3;
        private TextBox headerTextBox4;
        private GroupFooterSection groupFooterSection1;
        private PageHeaderSection pageHeaderSection1;
        private PageFooterSection pageFooterSection1;
        private TextBox pageHeaderTextBox2;
        private TextBox pageHeaderTextBox1;
        private ReportHeaderSection reportHeaderSection1;
        private TextBox titleTextBox;
        private DetailSection detailSection1;
        private TextBox detailTextBox1;
        private TextBox detailTextBox2;
        private TextBox detailTextBox3;
        private TextBox detailTextBox4;
        private TextBox reportHeaderTextBox1;
        private TextBox reportHeaderTextBox2;
        private TextBox reportHeaderTextBox3;
        private ObjectDataSource objectDataSource2;
        /// <summary>
        /// KYZ.Z must be assigned after InitializeComponent, because that method sets DataSource to
        /// objectDataSource1 and would overwrite an earlier assignment.
        /// </summary>
        public JEZ(){ InitializeComponent();  base.Report.DataSource = KYZ.Z; }
        private void InitializeComponent() {
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter3 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter4 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter5 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule2 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule3 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule4 = new Telerik.Reporting.Drawing.StyleRule();
            groupFooterSection1 = new Telerik.Reporting.GroupFooterSection();
            groupHeaderSection1 = new Telerik.Reporting.GroupHeaderSection();
            headerTextBox1 = new Telerik.Reporting.TextBox();
            headerTextBox2 = new Telerik.Reporting.TextBox();
            headerTextBox3 = new Telerik.Reporting.TextBox();
            headerTextBox4 = new Telerik.Reporting.TextBox();
            objectDataSource1 = new Telerik.Reporting.ObjectDataSource();
            this.reportFooterSection1 = new Telerik.Reporting.ReportFooterSection();
            totalTextBox1 = new Telerik.Reporting.TextBox();
            totalTextBox2 = new Telerik.Reporting.TextBox();
            this.pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
            pageHeaderTextBox1 = new Telerik.Reporting.TextBox();
            pageHeaderTextBox2 = new Telerik.Reporting.TextBox();
            pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            titleTextBox = new Telerik.Reporting.TextBox();
            reportHeaderTextBox1 = new Telerik.Reporting.TextBox();
            reportHeaderTextBox2 = new Telerik.Reporting.TextBox();
            reportHeaderTextBox3 = new Telerik.Reporting.TextBox();
            detailSection1 = new Telerik.Reporting.DetailSection();
            detailTextBox1 = new Telerik.Reporting.TextBox();
            detailTextBox2 = new Telerik.Reporting.TextBox();
            detailTextBox3 = new Telerik.Reporting.TextBox();
            detailTextBox4 = new Telerik.Reporting.TextBox();
            objectDataSource2 = new Telerik.Reporting.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection1
            // 
            groupFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0F);
            groupFooterSection1.Name = DEZ.J(3330);
            groupFooterSection1.Style.Visible = false;
            // 
            // groupHeaderSection1
            // 
            groupHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2F);
            groupHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { headerTextBox1, headerTextBox2, headerTextBox3, headerTextBox4 });
            groupHeaderSection1.Name = DEZ.J(2976);
            groupHeaderSection1.PrintOnEveryPage = true;
            // 
            // headerTextBox1
            // 
            headerTextBox1.CanGrow = true;
            headerTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.75F), Telerik.Reporting.Drawing.Unit.Cm(1.59F));
            headerTextBox1.Name = DEZ.J(3180);
            headerTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            headerTextBox1.Style.Font.Bold = true;
            headerTextBox1.Style.Font.Name = DEZ.J(7242);
            headerTextBox1.StyleName = DEZ.J(3052);
            headerTextBox1.Value = DEZ.J(3231);
            // 
            // headerTextBox2
            // 
            headerTextBox2.CanGrow = true;
            headerTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.75F), Telerik.Reporting.Drawing.Unit.Cm(1.59F));
            headerTextBox2.Name = DEZ.J(5482);
            headerTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.89F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            headerTextBox2.Style.Font.Bold = true;
            headerTextBox2.Style.Font.Name = DEZ.J(7242);
            headerTextBox2.StyleName = DEZ.J(3052);
            headerTextBox2.Value = DEZ.J(400);
            // 
            // headerTextBox3
            // 
            headerTextBox3.CanGrow = true;
            headerTextBox3.Format = DEZ.J(7164);
            headerTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.5F), Telerik.Reporting.Drawing.Unit.Cm(1.59F));
            headerTextBox3.Name = DEZ.J(13362);
            headerTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.49F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            headerTextBox3.Style.Font.Bold = true;
            headerTextBox3.Style.Font.Name = DEZ.J(7242);
            headerTextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            headerTextBox3.StyleName = DEZ.J(3052);
            headerTextBox3.Value = DEZ.J(13401);
            // 
            // headerTextBox4
            // 
            headerTextBox4.CanGrow = true;
            headerTextBox4.Format = DEZ.J(7164);
            headerTextBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(23F), Telerik.Reporting.Drawing.Unit.Cm(1.59F));
            headerTextBox4.Name = DEZ.J(13412);
            headerTextBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.99F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            headerTextBox4.Style.Font.Bold = true;
            headerTextBox4.Style.Font.Name = DEZ.J(7242);
            headerTextBox4.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            headerTextBox4.StyleName = DEZ.J(3052);
            headerTextBox4.Value = DEZ.J(13453);
            // 
            // objectDataSource1
            // 
            objectDataSource1.Name = DEZ.J(13466);
            // 
            // reportFooterSection1
            // 
            this.reportFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2F);
            this.reportFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { totalTextBox1, totalTextBox2 });
            this.reportFooterSection1.Name = DEZ.J(3388);
            this.reportFooterSection1.Style.Visible = false;
            // 
            // totalTextBox1
            // 
            totalTextBox1.CanGrow = true;
            totalTextBox1.Format = DEZ.J(7164);
            totalTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.31F), Telerik.Reporting.Drawing.Unit.Cm(0.59F));
            totalTextBox1.Name = DEZ.J(13495);
            totalTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.99F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            totalTextBox1.Style.Font.Bold = true;
            totalTextBox1.Style.Font.Name = DEZ.J(7242);
            totalTextBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9F);
            totalTextBox1.Style.Font.Underline = true;
            totalTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            totalTextBox1.StyleName = DEZ.J(3504);
            totalTextBox1.Value = DEZ.J(13542);
            // 
            // totalTextBox2
            // 
            totalTextBox2.CanGrow = true;
            totalTextBox2.Format = DEZ.J(7164);
            totalTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.3F), Telerik.Reporting.Drawing.Unit.Cm(0.59F));
            totalTextBox2.Name = DEZ.J(13579);
            totalTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.89F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            totalTextBox2.Style.Font.Bold = true;
            totalTextBox2.Style.Font.Name = DEZ.J(7242);
            totalTextBox2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9F);
            totalTextBox2.Style.Font.Underline = true;
            totalTextBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            totalTextBox2.StyleName = DEZ.J(3504);
            totalTextBox2.Value = DEZ.J(13628);
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2F);
            this.pageHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { pageHeaderTextBox1, pageHeaderTextBox2 });
            this.pageHeaderSection1.Name = DEZ.J(3916);
            // 
            // pageHeaderTextBox1
            // 
            pageHeaderTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.89F), Telerik.Reporting.Drawing.Unit.Cm(0.59F));
            pageHeaderTextBox1.Name = DEZ.J(4075);
            pageHeaderTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.61F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            pageHeaderTextBox1.Style.Font.Name = DEZ.J(7242);
            pageHeaderTextBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8F);
            pageHeaderTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            pageHeaderTextBox1.StyleName = DEZ.J(3972);
            pageHeaderTextBox1.Value = DEZ.J(8926);
            // 
            // pageHeaderTextBox2
            // 
            pageHeaderTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.53F), Telerik.Reporting.Drawing.Unit.Cm(0.59F));
            pageHeaderTextBox2.Name = DEZ.J(4025);
            pageHeaderTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.37F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            pageHeaderTextBox2.Style.Font.Name = DEZ.J(7242);
            pageHeaderTextBox2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8F);
            pageHeaderTextBox2.StyleName = DEZ.J(3972);
            pageHeaderTextBox2.Value = DEZ.J(4062);
            // 
            // pageFooterSection1
            // 
            pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0F);
            pageFooterSection1.Name = DEZ.J(4004);
            // 
            // reportHeaderSection1
            // 
            reportHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(3F);
            reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { titleTextBox, reportHeaderTextBox1, reportHeaderTextBox2, reportHeaderTextBox3 });
            reportHeaderSection1.Name = DEZ.J(4129);
            // 
            // titleTextBox
            // 
            titleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.1F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            titleTextBox.Name = DEZ.J(4154);
            titleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.89F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            titleTextBox.Style.Font.Name = DEZ.J(7242);
            titleTextBox.Style.Font.Underline = true;
            titleTextBox.StyleName = DEZ.J(4179);
            titleTextBox.Value = DEZ.J(14003);
            // 
            // reportHeaderTextBox1
            // 
            reportHeaderTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.59F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            reportHeaderTextBox1.Name = DEZ.J(3413);
            reportHeaderTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.99F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            reportHeaderTextBox1.Style.Font.Name = DEZ.J(7242);
            reportHeaderTextBox1.Value = DEZ.J(9071);
            // 
            // reportHeaderTextBox2
            // 
            reportHeaderTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.59F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            reportHeaderTextBox2.Name = DEZ.J(8003);
            reportHeaderTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.99F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            reportHeaderTextBox2.Style.Font.Name = DEZ.J(7242);
            reportHeaderTextBox2.Value = DEZ.J(9143);
            // 
            // reportHeaderTextBox3
            // 
            reportHeaderTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(23.58F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            reportHeaderTextBox3.Name = DEZ.J(9194);
            reportHeaderTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.69F), Telerik.Reporting.Drawing.Unit.Cm(0.5F));
            reportHeaderTextBox3.Style.Font.Bold = true;
            reportHeaderTextBox3.Style.Font.Name = DEZ.J(7242);
            reportHeaderTextBox3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9F);
            reportHeaderTextBox3.Value = DEZ.J(9231);
            // 
            // detailSection1
            // 
            detailSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(1F);
            detailSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { detailTextBox1, detailTextBox2, detailTextBox3, detailTextBox4 });
            detailSection1.Name = DEZ.J(4312);
            // 
            // detailTextBox1
            // 
            detailTextBox1.CanGrow = true;
            detailTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.1F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            detailTextBox1.Name = DEZ.J(4470);
            detailTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(15F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            detailTextBox1.Style.Font.Name = DEZ.J(7242);
            detailTextBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7F);
            detailTextBox1.StyleName = DEZ.J(3504);
            detailTextBox1.Value = DEZ.J(4515);
            // 
            // detailTextBox2
            // 
            detailTextBox2.CanGrow = true;
            detailTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.1F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            detailTextBox2.Name = DEZ.J(5961);
            detailTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            detailTextBox2.Style.Font.Name = DEZ.J(7242);
            detailTextBox2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7F);
            detailTextBox2.StyleName = DEZ.J(3504);
            detailTextBox2.Value = DEZ.J(13694);
            // 
            // detailTextBox3
            // 
            detailTextBox3.CanGrow = true;
            detailTextBox3.Format = DEZ.J(7164);
            detailTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.09F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            detailTextBox3.Name = DEZ.J(13753);
            detailTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.99F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            detailTextBox3.Style.Font.Name = DEZ.J(7242);
            detailTextBox3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7F);
            detailTextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            detailTextBox3.StyleName = DEZ.J(3504);
            detailTextBox3.Value = DEZ.J(13786);
            // 
            // detailTextBox4
            // 
            detailTextBox4.CanGrow = true;
            detailTextBox4.Format = DEZ.J(7164);
            detailTextBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(23.08F), Telerik.Reporting.Drawing.Unit.Cm(0.1F));
            detailTextBox4.Name = DEZ.J(13813);
            detailTextBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.99F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            detailTextBox4.Style.Font.Name = DEZ.J(7242);
            detailTextBox4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7F);
            detailTextBox4.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            detailTextBox4.StyleName = DEZ.J(3504);
            detailTextBox4.Value = DEZ.J(13848);
            // 
            // objectDataSource2
            // 
            objectDataSource2.Name = DEZ.J(9701);
            // 
            // JEZ
            // 
            this.DataSource = objectDataSource1;
            group1.GroupFooter = groupFooterSection1;
            group1.GroupHeader = groupHeaderSection1;
            group1.Name = DEZ.J(3365);
            this.Groups.AddRange(new Telerik.Reporting.Group[] { group1 });
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { groupHeaderSection1, groupFooterSection1, this.reportFooterSection1, this.pageHeaderSection1, pageFooterSection1, reportHeaderSection1, detailSection1 });
            this.Name = DEZ.J(14050);
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(10F), Telerik.Reporting.Drawing.Unit.Mm(10F), Telerik.Reporting.Drawing.Unit.Mm(10F), Telerik.Reporting.Drawing.Unit.Mm(10F));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.PageSettings.Landscape = true;
            reportParameter1.Name = DEZ.J(6301);
            reportParameter1.Text = DEZ.J(6301);
            reportParameter1.Type = Telerik.Reporting.ReportParameterType.Float;
            reportParameter1.Value = DEZ.J(9898);
            reportParameter2.Name = DEZ.J(6318);
            reportParameter2.Text = DEZ.J(6318);
            reportParameter2.Type = Telerik.Reporting.ReportParameterType.Float;
            reportParameter2.Value = DEZ.J(13914);
            reportParameter3.Name = DEZ.J(6335);
            reportParameter3.Text = DEZ.J(6335);
            reportParameter3.Type = Telerik.Reporting.ReportParameterType.Float;
            reportParameter3.Value = DEZ.J(13935);
            reportParameter4.Name = DEZ.J(6444);
            reportParameter4.Value = DEZ.J(9937);
            reportParameter5.Name = DEZ.J(6421);
            reportParameter5.Type = Telerik.Reporting.ReportParameterType.Float;
            reportParameter5.Value = DEZ.J(9946);
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.ReportParameters.Add(reportParameter3);
            this.ReportParameters.Add(reportParameter4);
            this.ReportParameters.Add(reportParameter5);
            this.Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] { new Telerik.Reporting.Drawing.StyleSelector(DEZ.J(4179)) });
            styleRule1.Style.Color = System.Drawing.Color.Black;
            styleRule1.Style.Font.Bold = true;
            styleRule1.Style.Font.Italic = false;
            styleRule1.Style.Font.Name = DEZ.J(6285);
            styleRule1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10F);
            styleRule1.Style.Font.Strikeout = false;
            styleRule1.Style.Font.Underline = false;
            styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] { new Telerik.Reporting.Drawing.StyleSelector(DEZ.J(3052)) });
            styleRule2.Style.Color = System.Drawing.Color.Black;
            styleRule2.Style.Font.Name = DEZ.J(6285);
            styleRule2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8F);
            styleRule2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] { new Telerik.Reporting.Drawing.StyleSelector(DEZ.J(3504)) });
            styleRule3.Style.Font.Name = DEZ.J(6285);
            styleRule3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9F);
            styleRule3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule4.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] { new Telerik.Reporting.Drawing.StyleSelector(DEZ.J(3972)) });
            styleRule4.Style.Font.Name = DEZ.J(6285);
            styleRule4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8F);
            styleRule4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] { styleRule1, styleRule2, styleRule3, styleRule4 });
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(27.17F);
            this.NeedDataSource += new System.EventHandler(DB);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
