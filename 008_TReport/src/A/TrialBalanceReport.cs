/*
 * Lays out an A4 Telerik report that lists nominal codes, narratives and amounts. It has a title
 * header, a column-caption group header repeated on every page, and a hidden group footer and
 * report footer. The constructor builds the layout, then replaces its placeholder data source with
 * KYZ.Z.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Telerik.Reporting.Drawing;

namespace A {
  public partial class TrialBalanceReport : Telerik.Reporting.Report {
    public TrialBalanceReport() {
      InitializeComponent();
      // This must follow InitializeComponent, which sets DataSource to the unconfigured
      // objectDataSource1; reversing the order would leave the report bound to that.
      base.Report.DataSource = KYZ.Z;
    }

    /// <summary>
    /// Values starting with "=" are expressions and others print literally, so "{0:n}" formats
    /// amounts, e.g. 1234.5 as 1,234.50 under an English culture.
    /// </summary>
    private void InitializeComponent() {
      Telerik.Reporting.Group ADR_BudgetType = new Telerik.Reporting.Group();
      Telerik.Reporting.ReportParameter parameter1 = new Telerik.Reporting.ReportParameter();
      Telerik.Reporting.ReportParameter parameter2 = new Telerik.Reporting.ReportParameter();
      Telerik.Reporting.ReportParameter parameter3 = new Telerik.Reporting.ReportParameter();
      Telerik.Reporting.ReportParameter parameter5 = new Telerik.Reporting.ReportParameter();
      Telerik.Reporting.ReportParameter xtbPCANum = new Telerik.Reporting.ReportParameter();
      Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
      Telerik.Reporting.Drawing.StyleRule styleRule2 = new Telerik.Reporting.Drawing.StyleRule();
      Telerik.Reporting.Drawing.StyleRule styleRule3 = new Telerik.Reporting.Drawing.StyleRule();
      Telerik.Reporting.Drawing.StyleRule styleRule4 = new Telerik.Reporting.Drawing.StyleRule();

      this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
      this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
      this.G_NomCodeTextBox = new Telerik.Reporting.TextBox();
      this.G_NomCodeNarrTextBox = new Telerik.Reporting.TextBox();
      this.groupTotalAmtTextBox = new Telerik.Reporting.TextBox();
      this.groupPTextBox = new Telerik.Reporting.TextBox();
      this.objectDataSource1 = new Telerik.Reporting.ObjectDataSource();
      this.reportFooter = new Telerik.Reporting.ReportFooterSection();
      this.footerTotalTextBox = new Telerik.Reporting.TextBox();
      this.footerPriceTextBox = new Telerik.Reporting.TextBox();
      this.pageHeader = new Telerik.Reporting.PageHeaderSection();
      this.pageNumberTextBox = new Telerik.Reporting.TextBox();
      this.pageHeaderTextBox = new Telerik.Reporting.TextBox();
      this.pageFooter = new Telerik.Reporting.PageFooterSection();
      this.reportHeader = new Telerik.Reporting.ReportHeaderSection();
      this.xLbl_Report_Title = new Telerik.Reporting.TextBox();
      this.xtbCompanyName = new Telerik.Reporting.TextBox();
      this.xLbl_Filter_Date = new Telerik.Reporting.TextBox();
      this.xLbl_Filter_Date_Value = new Telerik.Reporting.TextBox();
      this.detail = new Telerik.Reporting.DetailSection();
      this.nominalCodeTextBox = new Telerik.Reporting.TextBox();
      this.nominalCodeNarrativeTextBox = new Telerik.Reporting.TextBox();
      this.pTextBox = new Telerik.Reporting.TextBox();
      this.amtTextBox = new Telerik.Reporting.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      // 
      // groupFooterSection
      // 
      this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.73752778768539429D);
      this.groupFooterSection.Name = "GroupFooter_BudgetType";
      this.groupFooterSection.Style.Visible = false;
      // 
      // groupHeaderSection
      // 
      this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.94687533378601074D);
      this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.G_NomCodeTextBox,
            this.G_NomCodeNarrTextBox,
            this.groupTotalAmtTextBox,
            this.groupPTextBox});
      this.groupHeaderSection.Name = "GroupHeader_BudgetType";
      this.groupHeaderSection.PrintOnEveryPage = true;
      // 
      // G_NomCodeTextBox
      // 
      this.G_NomCodeTextBox.CanGrow = true;
      this.G_NomCodeTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.72270840406417847D), Telerik.Reporting.Drawing.Unit.Cm(0.035598356276750565D));
      this.G_NomCodeTextBox.Name = "G_NomCode";
      this.G_NomCodeTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0002777576446533D), Telerik.Reporting.Drawing.Unit.Cm(0.44185426831245422D));
      this.G_NomCodeTextBox.Style.Font.Bold = true;
      this.G_NomCodeTextBox.Style.Font.Name = "Arial";
      this.G_NomCodeTextBox.StyleName = "NoStyling.TableHeader";
      this.G_NomCodeTextBox.Value = "Nominal Code";
      //
      // G_NomCodeNarrTextBox
      //
      this.G_NomCodeNarrTextBox.CanGrow = true;
      this.G_NomCodeNarrTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.72270840406417847D), Telerik.Reporting.Drawing.Unit.Cm(0.44185426831245422D));
      this.G_NomCodeNarrTextBox.Name = "G_NomCodeNarr";
      this.G_NomCodeNarrTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0002777576446533D), Telerik.Reporting.Drawing.Unit.Cm(0.35118165612220764D));
      this.G_NomCodeNarrTextBox.Style.Font.Bold = true;
      this.G_NomCodeNarrTextBox.Style.Font.Name = "Arial";
      this.G_NomCodeNarrTextBox.StyleName = "NoStyling.TableHeader";
      this.G_NomCodeNarrTextBox.Value = "Officer Name";
      //
      // groupPTextBox
      //
      this.groupPTextBox.CanGrow = true;
      this.groupPTextBox.Format = "{0:n}";
      this.groupPTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.40709400177002D), Telerik.Reporting.Drawing.Unit.Cm(0.44185423851013184D));
      this.groupPTextBox.Name = "P";
      this.groupPTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.445138692855835D), Telerik.Reporting.Drawing.Unit.Cm(0.43030074238777161D));
      this.groupPTextBox.Style.Font.Bold = false;
      this.groupPTextBox.Style.Font.Name = "Arial";
      this.groupPTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.groupPTextBox.StyleName = "NoStyling.TableHeader";
      this.groupPTextBox.Value = "P";
      //
      // groupTotalAmtTextBox
      //
      this.groupTotalAmtTextBox.CanGrow = true;
      this.groupTotalAmtTextBox.Format = "{0:n}";
      this.groupTotalAmtTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.982381820678711D), Telerik.Reporting.Drawing.Unit.Cm(0.44185376167297363D));
      this.groupTotalAmtTextBox.Name = "TotalAmt";
      this.groupTotalAmtTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4556026458740234D), Telerik.Reporting.Drawing.Unit.Cm(0.43030081276222774D));
      this.groupTotalAmtTextBox.Style.Font.Bold = false;
      this.groupTotalAmtTextBox.Style.Font.Name = "Arial";
      this.groupTotalAmtTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.groupTotalAmtTextBox.StyleName = "NoStyling.TableHeader";
      this.groupTotalAmtTextBox.Value = "Amt";
      // 
      // detail
      //
      this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.43422016501426697D);
      this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.nominalCodeTextBox,
            this.nominalCodeNarrativeTextBox,
            this.pTextBox,
            this.amtTextBox});
      this.detail.Name = "Detail";
      // 
      // nominalCodeTextBox
      //
      this.nominalCodeTextBox.CanGrow = true;
      this.nominalCodeTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(1.0469398498535156D), Telerik.Reporting.Drawing.Unit.Cm(0.0068751699198037386D));
      this.nominalCodeTextBox.Name = "NominalCode";
      this.nominalCodeTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5450000762939453D), Telerik.Reporting.Drawing.Unit.Cm(0.43059590458869934D));
      this.nominalCodeTextBox.Style.Font.Name = "Arial";
      this.nominalCodeTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.nominalCodeTextBox.StyleName = "NoStyling.TableBody";
      this.nominalCodeTextBox.Value = "= Fields.NominalCode";
      // 
      // nominalCodeNarrativeTextBox
      //
      this.nominalCodeNarrativeTextBox.CanGrow = true;
      this.nominalCodeNarrativeTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(2.9997193813323975D), Telerik.Reporting.Drawing.Unit.Cm(0.02191695012152195D));
      this.nominalCodeNarrativeTextBox.Name = "NominalCodeNarrative";
      this.nominalCodeNarrativeTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.3339528799057007D), Telerik.Reporting.Drawing.Unit.Cm(0.4101201593875885D));
      this.nominalCodeNarrativeTextBox.Style.Font.Name = "Arial";
      this.nominalCodeNarrativeTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.nominalCodeNarrativeTextBox.StyleName = "NoStyling.TableBody";
      this.nominalCodeNarrativeTextBox.Value = "= Fields.NominalCodeNarrative";
      // 
      // pTextBox
      //
      this.pTextBox.CanGrow = true;
      this.pTextBox.Format = "{0:n}";
      this.pTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.39376163482666D), Telerik.Reporting.Drawing.Unit.Cm(0.007199212908744812D));
      this.pTextBox.Name = "P";
      this.pTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4556009769439697D), Telerik.Reporting.Drawing.Unit.Cm(0.43059590458869934D));
      this.pTextBox.Style.Font.Name = "Arial";
      this.pTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.pTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.pTextBox.StyleName = "NoStyling.TableBody";
      this.pTextBox.Value = "P";
      // 
      // amtTextBox
      //
      this.amtTextBox.CanGrow = true;
      this.amtTextBox.Format = "{0:n}";
      this.amtTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.982382774353027D), Telerik.Reporting.Drawing.Unit.Cm(0.006875169835984707D));
      this.amtTextBox.Name = "Amt";
      this.amtTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4556018114089966D), Telerik.Reporting.Drawing.Unit.Cm(0.43059590458869934D));
      this.amtTextBox.Style.Font.Name = "Arial";
      this.amtTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.amtTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.amtTextBox.StyleName = "NoStyling.TableBody";
      this.amtTextBox.Value = "= Fields.Amount";
      // 
      // objectDataSource1
      // 
      this.objectDataSource1.Name = "objectDataSource1";
      // 
      // reportFooter
      //
      this.reportFooter.Height = Telerik.Reporting.Drawing.Unit.Cm(0.3532262146472931D);
      this.reportFooter.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.footerTotalTextBox,
            this.footerPriceTextBox});
      this.reportFooter.Name = "ReportFooterSection2";
      this.reportFooter.Style.Visible = false;
      // 
      // footerTotalTextBox
      //
      this.footerTotalTextBox.CanGrow = true;
      this.footerTotalTextBox.Format = "{0:n}";
      this.footerTotalTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.99882859992980957D), Telerik.Reporting.Drawing.Unit.Cm(0.34347438812255859D));
      this.footerTotalTextBox.Name = "textBox8";
      this.footerTotalTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.2930288314819336D), Telerik.Reporting.Drawing.Unit.Cm(0.6001325249671936D));
      this.footerTotalTextBox.Style.Font.Bold = true;
      this.footerTotalTextBox.Style.Font.Name = "Arial";
      this.footerTotalTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.footerTotalTextBox.Style.Font.Underline = true;
      this.footerTotalTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.footerTotalTextBox.StyleName = "NoStyling.TableBody";
      this.footerTotalTextBox.Value = "";
      // 
      // footerPriceTextBox
      //
      this.footerPriceTextBox.CanGrow = true;
      this.footerPriceTextBox.Format = "{0:n}";
      this.footerPriceTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.3676176071167D), Telerik.Reporting.Drawing.Unit.Cm(0.0999307632446289D));
      this.footerPriceTextBox.Name = "Price";
      this.footerPriceTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4472222328186035D), Telerik.Reporting.Drawing.Unit.Cm(0.60012936592102051D));
      this.footerPriceTextBox.Style.Font.Bold = true;
      this.footerPriceTextBox.Style.Font.Name = "Arial";
      this.footerPriceTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.footerPriceTextBox.Style.Font.Underline = true;
      this.footerPriceTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.footerPriceTextBox.StyleName = "NoStyling.TableBody";
      this.footerPriceTextBox.Value = "Price";

      // pageHeader
      //
      this.pageHeader.Height = Telerik.Reporting.Drawing.Unit.Cm(0.84964805841445923D);
      this.pageHeader.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pageNumberTextBox,
            this.pageHeaderTextBox});
      this.pageHeader.Name = "pageHeader";
      // 
      // pageNumberTextBox
      //
      this.pageNumberTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.09238338470459D), Telerik.Reporting.Drawing.Unit.Cm(0.45290893316268921D));
      this.pageNumberTextBox.Name = "textBox20";
      this.pageNumberTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0954813957214355D), Telerik.Reporting.Drawing.Unit.Cm(0.3964051902294159D));
      this.pageNumberTextBox.Style.Font.Name = "Arial";
      this.pageNumberTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.0D);
      this.pageNumberTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
      this.pageNumberTextBox.StyleName = "NoStyling.PageHeader";
      this.pageNumberTextBox.Value = "= \"Page \" + PageNumber + \" of \" + PageCount";
      // 
      // pageHeaderTextBox
      //
      this.pageHeaderTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
      this.pageHeaderTextBox.Name = "textBox21";
      this.pageHeaderTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(9.9999999999999982D), Telerik.Reporting.Drawing.Unit.Cm(0.34325000643730164D));
      this.pageHeaderTextBox.Style.Font.Name = "Arial";
      this.pageHeaderTextBox.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.0D);
      this.pageHeaderTextBox.StyleName = "NoStyling.PageHeader";
      this.pageHeaderTextBox.Value = "textBox1";

      // pageFooter
      //
      this.pageFooter.Height = Telerik.Reporting.Drawing.Unit.Cm(0.27060535550117493D);
      this.pageFooter.Name = "pageFooter";

      // reportHeader
      //
      this.reportHeader.Height = Telerik.Reporting.Drawing.Unit.Cm(2.0739123821258545D);
      this.reportHeader.Items.AddRange(new Telerik.Reporting.ReportItemBase[] { 
            this.xLbl_Report_Title,
            this.xtbCompanyName,
            this.xLbl_Filter_Date,
            this.xLbl_Filter_Date_Value});
      this.reportHeader.Name = "ReportHeader";
      // 
      // xtbCompanyName
      // 
      this.xtbCompanyName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.2596821784973145D), Telerik.Reporting.Drawing.Unit.Cm(0.35118207335472107D));
      this.xtbCompanyName.Name = "Cost_Center_Code";
      this.xtbCompanyName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.2763490676879883D), Telerik.Reporting.Drawing.Unit.Cm(0.34325000643730164D));
      this.xtbCompanyName.Style.Font.Name = "Arial";
      this.xtbCompanyName.Value = "= CostCentreCode";
      // 
      // xLbl_Report_Title
      // 
      this.xLbl_Report_Title.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.80458831787109375D), Telerik.Reporting.Drawing.Unit.Cm(0.004312304686754942D));
      this.xLbl_Report_Title.Name = "textBox47";
      this.xLbl_Report_Title.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.917056083679199D), Telerik.Reporting.Drawing.Unit.Cm(0.64600020647048951D));
      this.xLbl_Report_Title.Style.Font.Name = "Arial";
      this.xLbl_Report_Title.Style.Font.Underline = true;
      this.xLbl_Report_Title.StyleName = "Normal.TableHeader";
      this.xLbl_Report_Title.Value = "Nominal Ledger Account Trial Balance";
      // 
      // xLbl_Filter_Date
      //
      this.xLbl_Filter_Date.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.80458831787109375D), Telerik.Reporting.Drawing.Unit.Cm(1.7288312911987305D));
      this.xLbl_Filter_Date.Name = "textBox49";
      this.xLbl_Filter_Date.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.9562499523162842D), Telerik.Reporting.Drawing.Unit.Cm(0.3177199512720108D));
      this.xLbl_Filter_Date.Style.Font.Name = "Arial";
      this.xLbl_Filter_Date.Value = "Date Range";
      // 
      // xLbl_Filter_Date_Value
      // 
      this.xLbl_Filter_Date_Value.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.53770112991333D), Telerik.Reporting.Drawing.Unit.Cm(1.731452465057373D));
      this.xLbl_Filter_Date_Value.Name = "textBox50";
      this.xLbl_Filter_Date_Value.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10.998693466186523D), Telerik.Reporting.Drawing.Unit.Cm(0.330937922000885D));
      this.xLbl_Filter_Date_Value.Style.Font.Bold = true;
      this.xLbl_Filter_Date_Value.Style.Font.Name = "Arial";
      this.xLbl_Filter_Date_Value.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      this.xLbl_Filter_Date_Value.Value = "";
      // 
      // TrialBalanceReport
      // 
      this.DataSource = this.objectDataSource1;
      ADR_BudgetType.GroupFooter = this.groupFooterSection;
      ADR_BudgetType.GroupHeader = this.groupHeaderSection;
      ADR_BudgetType.Name = "BudgetTypeGroup";
      this.Groups.AddRange(new Telerik.Reporting.Group[] {
            ADR_BudgetType});
      this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.reportFooter,
            this.pageHeader,
            this.pageFooter,
            this.reportHeader,
            this.detail});
      this.Name = "TrialBalanceReport";
      this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.4D), Telerik.Reporting.Drawing.Unit.Mm(25.4D), Telerik.Reporting.Drawing.Unit.Mm(25.4D), Telerik.Reporting.Drawing.Unit.Mm(25.4D));
      this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
      //Parameters
      //
      parameter1.Name = "CompanyCode";
      parameter1.Text = "CompanyCode";
      parameter1.Type = Telerik.Reporting.ReportParameterType.String;
      parameter1.Value = "OPX - Octopus Ltd";
      parameter2.Name = "DateFrom";
      parameter2.Text = "DateFrom";
      parameter2.Type = Telerik.Reporting.ReportParameterType.DateTime;
      parameter2.Value = "\"8/5/2015\"";
      parameter3.Name = "DateTo";
      parameter3.Text = "DateTo";
      parameter3.Type = Telerik.Reporting.ReportParameterType.DateTime;
      parameter3.Value = "\"9/5/2015\"";
      parameter5.Name = "NominalCode";
      parameter5.Value = "";
      xtbPCANum.Name = "PCANum";
      xtbPCANum.Type = Telerik.Reporting.ReportParameterType.String;
      xtbPCANum.Value = "";
      this.ReportParameters.Add(parameter1);
      this.ReportParameters.Add(parameter2);
      this.ReportParameters.Add(parameter3);
      this.ReportParameters.Add(parameter5);
      this.ReportParameters.Add(xtbPCANum);
      // 
      // Style sheet
      //
      this.Style.BackgroundColor = System.Drawing.Color.White;
      styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Normal.TableHeader")});
      styleRule1.Style.Color = System.Drawing.Color.Black;
      styleRule1.Style.Font.Bold = true;
      styleRule1.Style.Font.Italic = false;
      styleRule1.Style.Font.Name = "Tahoma";
      styleRule1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      styleRule1.Style.Font.Strikeout = false;
      styleRule1.Style.Font.Underline = false;
      styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("NoStyling.TableHeader")});
      styleRule2.Style.Color = System.Drawing.Color.Black;
      styleRule2.Style.Font.Name = "Tahoma";
      styleRule2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      styleRule2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
      styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("NoStyling.TableBody")});
      styleRule3.Style.Font.Name = "Tahoma";
      styleRule3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      styleRule3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
      styleRule4.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("NoStyling.PageHeader")});
      styleRule4.Style.Font.Name = "Tahoma";
      styleRule4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9.75D);
      styleRule4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
      this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1,
            styleRule2,
            styleRule3,
            styleRule4});
      this.Width = Telerik.Reporting.Drawing.Unit.Cm(21.0008487701416D);
      this.NeedDataSource += new System.EventHandler(this.reportNewNeedDataSource);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
    }

    #region declarations
    private Telerik.Reporting.ObjectDataSource objectDataSource1;
    private Telerik.Reporting.ReportFooterSection reportFooter;
    private Telerik.Reporting.TextBox footerTotalTextBox;
    private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
    private Telerik.Reporting.TextBox G_NomCodeTextBox;
    private Telerik.Reporting.TextBox G_NomCodeNarrTextBox;
    private Telerik.Reporting.TextBox groupTotalAmtTextBox;
    private Telerik.Reporting.TextBox groupPTextBox;
    private Telerik.Reporting.GroupFooterSection groupFooterSection;
    private Telerik.Reporting.PageHeaderSection pageHeader;
    private Telerik.Reporting.PageFooterSection pageFooter;
    private Telerik.Reporting.TextBox pageHeaderTextBox;
    private Telerik.Reporting.TextBox footerPriceTextBox;
    private Telerik.Reporting.ReportHeaderSection reportHeader;
    private Telerik.Reporting.TextBox xLbl_Report_Title;
    private Telerik.Reporting.DetailSection detail;
    private Telerik.Reporting.TextBox nominalCodeTextBox;
    private Telerik.Reporting.TextBox nominalCodeNarrativeTextBox;
    private Telerik.Reporting.TextBox pTextBox;
    private Telerik.Reporting.TextBox amtTextBox;
    private Telerik.Reporting.TextBox pageNumberTextBox;
    private Telerik.Reporting.TextBox xLbl_Filter_Date_Value;
    private Telerik.Reporting.TextBox xtbCompanyName;
    private Telerik.Reporting.TextBox xLbl_Filter_Date;
    #endregion
  }
}
