/*
 * Defines a landscape A4 Telerik report whose rows are nested by MaND, then MaTN, then MaTT. An
 * outer group with no key repeats the column captions on every page. The constructor builds the
 * layout, then binds the report to KYZ.Z. InitializeComponent wires NeedDataSource to UZ and
 * declares nine parameters.
 */
namespace A
{
    public partial class DamagedIncoreListReport : Telerik.Reporting.Report
    {
        public DamagedIncoreListReport()
        {
            InitializeComponent();
            // This assignment must follow InitializeComponent, which creates the sections this
            // data fills. Telerik raises NeedDataSource (UZ) only while DataSource is unset.
            this.Report.DataSource = KYZ.Z;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support.
        /// DO NOT MODIFY the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.Group group2 = new Telerik.Reporting.Group();
            Telerik.Reporting.Group group3 = new Telerik.Reporting.Group();
            Telerik.Reporting.Group group4 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter3 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter4 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter5 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter6 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter7 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter8 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter9 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule2 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule3 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule4 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection1 = new Telerik.Reporting.GroupFooterSection();
            this.txtNgay = new Telerik.Reporting.TextBox();
            this.txtNgayInFooter = new Telerik.Reporting.TextBox();
            this.txtKQ1 = new Telerik.Reporting.TextBox();
            this.groupHeaderSection1 = new Telerik.Reporting.GroupHeaderSection();
            this.txtTongSoHeader = new Telerik.Reporting.TextBox();
            this.txtTramDanHeader = new Telerik.Reporting.TextBox();
            this.txtDaoDanhBongHeader = new Telerik.Reporting.TextBox();
            this.groupFooterUser = new Telerik.Reporting.GroupFooterSection();
            this.txtTongSoNhomKQ = new Telerik.Reporting.TextBox();
            this.txtTongSoPhieu = new Telerik.Reporting.TextBox();
            this.txtKetQua = new Telerik.Reporting.TextBox();
            this.groupHeaderUser = new Telerik.Reporting.GroupHeaderSection();
            this.txtMaND = new Telerik.Reporting.TextBox();
            this.groupFooterMaTN = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderMaTN = new Telerik.Reporting.GroupHeaderSection();
            this.txtMaTN = new Telerik.Reporting.TextBox();
            this.groupFooterTrai = new Telerik.Reporting.GroupFooterSection();
            this.txtTongSoNhomCLTSTT = new Telerik.Reporting.TextBox();
            this.txtTongSoTrai = new Telerik.Reporting.TextBox();
            this.txtSoChayThanTrai = new Telerik.Reporting.TextBox();
            this.groupHeaderTrai = new Telerik.Reporting.GroupHeaderSection();
            this.txtMaTT = new Telerik.Reporting.TextBox();
            this.txtTaiViTri = new Telerik.Reporting.TextBox();
            this.reportFooterSection1 = new Telerik.Reporting.ReportFooterSection();
            this.pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
            this.txtNgayIn = new Telerik.Reporting.TextBox();
            this.txtNgayInLabel = new Telerik.Reporting.TextBox();
            this.pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            this.reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            this.txtTitle = new Telerik.Reporting.TextBox();
            this.txtTuNgay = new Telerik.Reporting.TextBox();
            this.txtDenNgay = new Telerik.Reporting.TextBox();
            this.txtNhanVienLabel = new Telerik.Reporting.TextBox();
            this.txtTenND = new Telerik.Reporting.TextBox();
            this.detailSection1 = new Telerik.Reporting.DetailSection();
            this.txtTenTT = new Telerik.Reporting.TextBox();
            this.txtSoThue = new Telerik.Reporting.TextBox();
            this.txtDaNhan = new Telerik.Reporting.TextBox();
            this.txtKetQuaDetail = new Telerik.Reporting.TextBox();
            this.objectDataSource1 = new Telerik.Reporting.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection1
            // 
            this.groupFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4F);
            this.groupFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtNgay,
            this.txtNgayInFooter,
            this.txtKQ1});
            this.groupFooterSection1.Name = "GroupFooter1";
            this.groupFooterSection1.Style.Visible = false;
            // 
            // txtNgay
            // 
            this.txtNgay.CanGrow = false;
            this.txtNgay.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtNgay.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13F), Telerik.Reporting.Drawing.Unit.Cm(0.2F));
            this.txtNgay.Name = "txtNgay";
            this.txtNgay.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtNgay.Style.Font.Name = "Times New Roman";
            this.txtNgay.Style.Font.Underline = false;
            this.txtNgay.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtNgay.StyleName = "Title";
            this.txtNgay.Value = "";
            // 
            // txtNgayInFooter
            // 
            this.txtNgayInFooter.CanGrow = false;
            this.txtNgayInFooter.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtNgayInFooter.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(19F), Telerik.Reporting.Drawing.Unit.Cm(0.2F));
            this.txtNgayInFooter.Name = "txtngayIN";
            this.txtNgayInFooter.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtNgayInFooter.Style.Font.Name = "Times New Roman";
            this.txtNgayInFooter.Style.Font.Underline = false;
            this.txtNgayInFooter.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtNgayInFooter.StyleName = "Title";
            this.txtNgayInFooter.Value = "";
            // 
            // txtKQ1
            // 
            this.txtKQ1.CanGrow = false;
            this.txtKQ1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(24F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtKQ1.Name = "textBox1";
            this.txtKQ1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtKQ1.Style.Font.Bold = true;
            this.txtKQ1.Style.Font.Name = "Times New Roman";
            this.txtKQ1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txtKQ1.StyleName = "Caption";
            this.txtKQ1.Value = "KQ1";
            // 
            // groupHeaderSection1
            // 
            this.groupHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2F);
            this.groupHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtTongSoHeader,
            this.txtTramDanHeader,
            this.txtDaoDanhBongHeader});
            this.groupHeaderSection1.Name = "grHeader";
            this.groupHeaderSection1.PrintOnEveryPage = true;
            // 
            // txtTongSoHeader
            // 
            this.txtTongSoHeader.CanGrow = false;
            this.txtTongSoHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(19F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTongSoHeader.Name = "textBox7";
            this.txtTongSoHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtTongSoHeader.Style.Font.Bold = true;
            this.txtTongSoHeader.Style.Font.Name = "Times New Roman";
            this.txtTongSoHeader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTongSoHeader.StyleName = "Caption";
            this.txtTongSoHeader.Value = "Tổng số";
            // 
            // txtTramDanHeader
            // 
            this.txtTramDanHeader.CanGrow = false;
            this.txtTramDanHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTramDanHeader.Name = "txtTongCTPT";
            this.txtTramDanHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtTramDanHeader.Style.Font.Bold = true;
            this.txtTramDanHeader.Style.Font.Name = "Times New Roman";
            this.txtTramDanHeader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTramDanHeader.StyleName = "Caption";
            this.txtTramDanHeader.Value = "Trám dán";
            // 
            // txtDaoDanhBongHeader
            // 
            this.txtDaoDanhBongHeader.CanGrow = false;
            this.txtDaoDanhBongHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(24F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtDaoDanhBongHeader.Name = "PB";
            this.txtDaoDanhBongHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtDaoDanhBongHeader.Style.Font.Bold = true;
            this.txtDaoDanhBongHeader.Style.Font.Name = "Times New Roman";
            this.txtDaoDanhBongHeader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtDaoDanhBongHeader.StyleName = "Caption";
            this.txtDaoDanhBongHeader.Value = "Dao đánh bóng";
            // 
            // groupFooterUser
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("=Fields.MaND", Telerik.Reporting.FilterOperator.Like, ""));
            formattingRule1.Style.Visible = false;
            this.groupFooterUser.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.groupFooterUser.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4F);
            this.groupFooterUser.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtTongSoNhomKQ,
            this.txtTongSoPhieu,
            this.txtKetQua});
            this.groupFooterUser.Name = "GroupFooter2";
            // 
            // txtTongSoNhomKQ
            // 
            this.txtTongSoNhomKQ.CanGrow = false;
            this.txtTongSoNhomKQ.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTongSoNhomKQ.Name = "textBox3";
            this.txtTongSoNhomKQ.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTongSoNhomKQ.Style.Font.Bold = true;
            this.txtTongSoNhomKQ.Style.Font.Name = "Times New Roman";
            this.txtTongSoNhomKQ.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTongSoNhomKQ.StyleName = "Caption";
            this.txtTongSoNhomKQ.Value = "Tổng số nhóm KQ";
            // 
            // txtTongSoPhieu
            // 
            this.txtTongSoPhieu.CanGrow = false;
            this.txtTongSoPhieu.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtTongSoPhieu.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTongSoPhieu.Name = "txtTongSoPhieu";
            this.txtTongSoPhieu.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTongSoPhieu.Style.Font.Name = "Times New Roman";
            this.txtTongSoPhieu.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTongSoPhieu.StyleName = "Title";
            this.txtTongSoPhieu.Value = "";
            // 
            // txtKetQua
            // 
            this.txtKetQua.CanGrow = false;
            this.txtKetQua.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtKetQua.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(19F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtKetQua.Name = "txtKetQua";
            this.txtKetQua.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtKetQua.Style.Font.Name = "Times New Roman";
            this.txtKetQua.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtKetQua.StyleName = "Title";
            this.txtKetQua.Value = "";
            // 
            // groupHeaderUser
            // 
            this.groupHeaderUser.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4F);
            this.groupHeaderUser.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtMaND});
            this.groupHeaderUser.Name = "tieude";
            this.groupHeaderUser.Style.Visible = false;
            // 
            // txtMaND
            // 
            this.txtMaND.CanGrow = false;
            this.txtMaND.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtMaND.Name = "textBox1";
            this.txtMaND.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtMaND.Style.Font.Name = "Times New Roman";
            this.txtMaND.StyleName = "Title";
            this.txtMaND.Value = "=Fields.MaND";
            // 
            // groupFooterMaTN
            // 
            this.groupFooterMaTN.Height = Telerik.Reporting.Drawing.Unit.Cm(0F);
            this.groupFooterMaTN.Name = "grfooter";
            this.groupFooterMaTN.Style.Visible = false;
            // 
            // groupHeaderMaTN
            // 
            this.groupHeaderMaTN.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4F);
            this.groupHeaderMaTN.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtMaTN});
            this.groupHeaderMaTN.Name = "tieudevdepnhat";
            this.groupHeaderMaTN.Style.Visible = false;
            // 
            // txtMaTN
            // 
            this.txtMaTN.CanGrow = false;
            this.txtMaTN.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtMaTN.Name = "textBox5";
            this.txtMaTN.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtMaTN.Style.Font.Name = "Times New Roman";
            this.txtMaTN.StyleName = "Title";
            this.txtMaTN.Value = "=Fields.MaTN";
            // 
            // groupFooterTrai
            // 
            this.groupFooterTrai.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4F);
            this.groupFooterTrai.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtTongSoNhomCLTSTT,
            this.txtTongSoTrai,
            this.txtSoChayThanTrai});
            this.groupFooterTrai.Name = "grFooter";
            // 
            // txtTongSoNhomCLTSTT
            // 
            this.txtTongSoNhomCLTSTT.CanGrow = false;
            this.txtTongSoNhomCLTSTT.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTongSoNhomCLTSTT.Name = "textBox10";
            this.txtTongSoNhomCLTSTT.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTongSoNhomCLTSTT.Style.Font.Name = "Times New Roman";
            this.txtTongSoNhomCLTSTT.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTongSoNhomCLTSTT.StyleName = "Caption";
            this.txtTongSoNhomCLTSTT.Value = "Tổng số nhóm CLTSTT";
            // 
            // txtTongSoTrai
            // 
            this.txtTongSoTrai.CanGrow = false;
            this.txtTongSoTrai.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtTongSoTrai.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTongSoTrai.Name = "textBox9";
            this.txtTongSoTrai.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTongSoTrai.Style.Font.Name = "Times New Roman";
            this.txtTongSoTrai.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtTongSoTrai.StyleName = "Title";
            this.txtTongSoTrai.Value = "";
            // 
            // txtSoChayThanTrai
            // 
            this.txtSoChayThanTrai.CanGrow = false;
            this.txtSoChayThanTrai.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtSoChayThanTrai.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(19F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtSoChayThanTrai.Name = "textBox11";
            this.txtSoChayThanTrai.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtSoChayThanTrai.Style.Font.Name = "Times New Roman";
            this.txtSoChayThanTrai.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtSoChayThanTrai.StyleName = "Title";
            this.txtSoChayThanTrai.Value = "=Fields.SoChayThan";
            // 
            // groupHeaderTrai
            // 
            this.groupHeaderTrai.Height = Telerik.Reporting.Drawing.Unit.Cm(0.8F);
            this.groupHeaderTrai.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtMaTT,
            this.txtTaiViTri});
            this.groupHeaderTrai.Name = "grTrai";
            // 
            // txtMaTT
            // 
            this.txtMaTT.CanGrow = false;
            this.txtMaTT.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtMaTT.Name = "txtTrau_0";
            this.txtMaTT.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtMaTT.Style.Font.Name = "Times New Roman";
            this.txtMaTT.Style.Visible = false;
            this.txtMaTT.StyleName = "Title";
            this.txtMaTT.Value = "=Fields.MaTT";
            // 
            // txtTaiViTri
            // 
            this.txtTaiViTri.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTaiViTri.Name = "textBox9";
            this.txtTaiViTri.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTaiViTri.Style.Font.Bold = true;
            this.txtTaiViTri.Style.Font.Name = "Times New Roman";
            this.txtTaiViTri.Value = "Tại vị trí";
            // 
            // reportFooterSection1
            // 
            this.reportFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0F);
            this.reportFooterSection1.Name = "ReportFooter";
            this.reportFooterSection1.Style.Visible = false;
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2.5F);
            this.pageHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtNgayIn,
            this.txtNgayInLabel});
            this.pageHeaderSection1.Name = "PageHeader";
            // 
            // txtNgayIn
            // 
            this.txtNgayIn.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(21F), Telerik.Reporting.Drawing.Unit.Cm(0.44F));
            this.txtNgayIn.Name = "txtNgayIn";
            this.txtNgayIn.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5F), Telerik.Reporting.Drawing.Unit.Cm(0.6F));
            this.txtNgayIn.Style.Font.Name = "Times New Roman";
            this.txtNgayIn.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txtNgayIn.StyleName = "PageInfo";
            this.txtNgayIn.Value = "...";
            // 
            // txtNgayInLabel
            // 
            this.txtNgayInLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(21F), Telerik.Reporting.Drawing.Unit.Cm(0.04F));
            this.txtNgayInLabel.Name = "textBox16";
            this.txtNgayInLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5F), Telerik.Reporting.Drawing.Unit.Cm(0.6F));
            this.txtNgayInLabel.Style.Font.Name = "Times New Roman";
            this.txtNgayInLabel.StyleName = "PageInfo";
            this.txtNgayInLabel.Value = "Ngày in:";
            // 
            // pageFooterSection1
            // 
            this.pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0F);
            this.pageFooterSection1.Name = "PageFooter";
            // 
            // reportHeaderSection1
            // 
            this.reportHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2.8F);
            this.reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtTitle,
            this.txtTuNgay,
            this.txtDenNgay,
            this.txtNhanVienLabel,
            this.txtTenND});
            this.reportHeaderSection1.Name = "ReportHeader";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTitle.Name = "textBox5";
            this.txtTitle.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtTitle.Style.Font.Name = "Times New Roman";
            this.txtTitle.Style.Font.Underline = false;
            this.txtTitle.StyleName = "TitleReport";
            this.txtTitle.Value = "DANH SÁCH INCORE HƯ HỎNG KEN PEN";
            // 
            // txtTuNgay
            // 
            this.txtTuNgay.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.8000001F));
            this.txtTuNgay.Name = "textBox1";
            this.txtTuNgay.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4F), Telerik.Reporting.Drawing.Unit.Cm(0.6F));
            this.txtTuNgay.Style.Font.Name = "Times New Roman";
            this.txtTuNgay.Value = "Từ ngày:";
            // 
            // txtDenNgay
            // 
            this.txtDenNgay.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14F), Telerik.Reporting.Drawing.Unit.Cm(0.8000001F));
            this.txtDenNgay.Name = "textBox6";
            this.txtDenNgay.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4F), Telerik.Reporting.Drawing.Unit.Cm(0.6F));
            this.txtDenNgay.Style.Font.Name = "Times New Roman";
            this.txtDenNgay.Value = "Đến ngày:";
            // 
            // txtNhanVienLabel
            // 
            this.txtNhanVienLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(2F));
            this.txtNhanVienLabel.Name = "textBox7";
            this.txtNhanVienLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtNhanVienLabel.Style.Font.Bold = true;
            this.txtNhanVienLabel.Style.Font.Name = "Times New Roman";
            this.txtNhanVienLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11F);
            this.txtNhanVienLabel.Value = "Nhân viên:";
            // 
            // txtTenND
            // 
            this.txtTenND.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4F), Telerik.Reporting.Drawing.Unit.Cm(2F));
            this.txtTenND.Name = "textBox8";
            this.txtTenND.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.8F));
            this.txtTenND.Style.Font.Name = "Times New Roman";
            this.txtTenND.Value = "=Fields.TenND";
            // 
            // detailSection1
            // 
            this.detailSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(1F);
            this.detailSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtTenTT,
            this.txtSoThue,
            this.txtDaNhan,
            this.txtKetQuaDetail});
            this.detailSection1.Name = "Detail";
            // 
            // txtTenTT
            // 
            this.txtTenTT.CanGrow = false;
            this.txtTenTT.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtTenTT.Name = "textBox17";
            this.txtTenTT.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtTenTT.Style.Font.Name = "Times New Roman";
            this.txtTenTT.StyleName = "Title";
            this.txtTenTT.Value = "=Fields.TenTT";
            // 
            // txtSoThue
            // 
            this.txtSoThue.CanGrow = false;
            this.txtSoThue.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtSoThue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtSoThue.Name = "textBox18";
            this.txtSoThue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtSoThue.Style.Font.Name = "Times New Roman";
            this.txtSoThue.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtSoThue.StyleName = "Title";
            this.txtSoThue.Value = "=Fields.SoThue";
            // 
            // txtDaNhan
            // 
            this.txtDaNhan.CanGrow = false;
            this.txtDaNhan.Format = "{0:dd/MM/yyyy hh:mm tt}";
            this.txtDaNhan.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(19F), Telerik.Reporting.Drawing.Unit.Cm(0F));
            this.txtDaNhan.Name = "txtDaNhan";
            this.txtDaNhan.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6F), Telerik.Reporting.Drawing.Unit.Cm(0.4F));
            this.txtDaNhan.Style.Font.Name = "Times New Roman";
            this.txtDaNhan.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txtDaNhan.StyleName = "Title";
            this.txtDaNhan.Value = "=Fields.SoChayThan";
            // 
            // txtKetQuaDetail
            // 
            this.txtKetQuaDetail.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(24F), Telerik.Reporting.Drawing.Unit.Cm(0.08000001F));
            this.txtKetQuaDetail.Name = "txtketqua";
            this.txtKetQuaDetail.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2F), Telerik.Reporting.Drawing.Unit.Cm(0.6F));
            this.txtKetQuaDetail.Style.Font.Name = "Times New Roman";
            this.txtKetQuaDetail.Value = "=Fields.KetQua";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.Name = "ERC_TT_BGHB";
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection1;
            group1.GroupHeader = this.groupHeaderSection1;
            group1.Name = "group1";
            // 
            // group2
            // 
            group2.GroupFooter = this.groupFooterUser;
            group2.GroupHeader = this.groupHeaderUser;
            group2.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.MaND"));
            group2.Name = "tennd";
            // 
            // group3
            // 
            group3.GroupFooter = this.groupFooterMaTN;
            group3.GroupHeader = this.groupHeaderMaTN;
            group3.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.MaTN"));
            group3.Name = "tiendemdepnhat";
            // 
            // group4
            // 
            group4.GroupFooter = this.groupFooterTrai;
            group4.GroupHeader = this.groupHeaderTrai;
            group4.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.MaTT"));
            group4.Name = "grtrau";
            // 
            // DamagedIncoreListReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1,
            group2,
            group3,
            group4});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection1,
            this.groupFooterSection1,
            this.groupHeaderUser,
            this.groupFooterUser,
            this.groupHeaderMaTN,
            this.groupFooterMaTN,
            this.groupHeaderTrai,
            this.groupFooterTrai,
            this.reportFooterSection1,
            this.pageHeaderSection1,
            this.pageFooterSection1,
            this.reportHeaderSection1,
            this.detailSection1});
            this.Name = "MEZ";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(1F), Telerik.Reporting.Drawing.Unit.Mm(1F), Telerik.Reporting.Drawing.Unit.Mm(1F), Telerik.Reporting.Drawing.Unit.Mm(1F));
            this.PageSettings.Landscape = true;
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = "DTU";
            reportParameter1.Type = Telerik.Reporting.ReportParameterType.Integer;
            reportParameter1.Value = "=Parameters.FilterExpression.Value.DonVi";
            reportParameter2.AllowNull = true;
            reportParameter2.Name = "tuNgay";
            reportParameter2.Type = Telerik.Reporting.ReportParameterType.DateTime;
            reportParameter2.Value = "=Parameters.tuNgay.Value";
            reportParameter3.AllowNull = true;
            reportParameter3.Name = "DENNGAY";
            reportParameter3.Type = Telerik.Reporting.ReportParameterType.DateTime;
            reportParameter3.Value = "=Parameters.DENNGAY.Value";
            reportParameter4.Name = "DTUUN";
            reportParameter4.Type = Telerik.Reporting.ReportParameterType.Integer;
            reportParameter4.Value = "=Parameters.FilterExpression.Value.DonVi";
            reportParameter5.Name = "PARAMETER1";
            reportParameter5.Value = "=Fields.MaTN";
            reportParameter6.Name = "LOAIND";
            reportParameter6.Type = Telerik.Reporting.ReportParameterType.Integer;
            reportParameter7.Name = "NHOM";
            reportParameter7.Type = Telerik.Reporting.ReportParameterType.Integer;
            reportParameter7.Value = "=Parameters.FilterExpressionLocNhom.Value.ID_GROUP_FILTER";
            reportParameter8.Name = "PARAMETER2";
            reportParameter9.Name = "TIEUDE";
            reportParameter9.Type = Telerik.Reporting.ReportParameterType.String;
            reportParameter9.Value = "=Parameters.TIEUDE.Value";
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.ReportParameters.Add(reportParameter3);
            this.ReportParameters.Add(reportParameter4);
            this.ReportParameters.Add(reportParameter5);
            this.ReportParameters.Add(reportParameter6);
            this.ReportParameters.Add(reportParameter7);
            this.ReportParameters.Add(reportParameter8);
            this.ReportParameters.Add(reportParameter9);
            this.Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("TitleReport")});
            styleRule1.Style.Color = System.Drawing.Color.Black;
            styleRule1.Style.Font.Bold = true;
            styleRule1.Style.Font.Italic = false;
            styleRule1.Style.Font.Name = "Tahoma";
            styleRule1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule1.Style.Font.Strikeout = false;
            styleRule1.Style.Font.Underline = false;
            styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Caption")});
            styleRule2.Style.Color = System.Drawing.Color.Black;
            styleRule2.Style.Font.Name = "Tahoma";
            styleRule2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Title")});
            styleRule3.Style.Font.Name = "Tahoma";
            styleRule3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(11D);
            styleRule3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule4.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("PageInfo")});
            styleRule4.Style.Font.Name = "Tahoma";
            styleRule4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1,
            styleRule2,
            styleRule3,
            styleRule4});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(27F);
            this.NeedDataSource += new System.EventHandler(this.UZ);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        /// <summary>
        /// Caption row for the outermost group. That group has no grouping key, so it spans every
        /// row and PrintOnEveryPage repeats the captions.
        /// </summary>
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        private Telerik.Reporting.TextBox txtTongSoHeader;
        private Telerik.Reporting.TextBox txtTramDanHeader;
        private Telerik.Reporting.TextBox txtDaoDanhBongHeader;
        /// <summary>
        /// Hidden footer of the keyless outer group; its text boxes never render.
        /// </summary>
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderUser;
        private Telerik.Reporting.TextBox txtMaND;
        /// <summary>
        /// Per-MaND footer, hidden by a conditional rule that tests MaND with Like against an empty
        /// pattern.
        /// </summary>
        private Telerik.Reporting.GroupFooterSection groupFooterUser;
        private Telerik.Reporting.TextBox txtTongSoNhomKQ;
        private Telerik.Reporting.TextBox txtTongSoPhieu;
        private Telerik.Reporting.TextBox txtKetQua;
        private Telerik.Reporting.GroupHeaderSection groupHeaderMaTN;
        private Telerik.Reporting.TextBox txtMaTN;
        /// <summary>
        /// Zero-height, hidden footer; the MaTN group only splits rows and draws nothing.
        /// </summary>
        private Telerik.Reporting.GroupFooterSection groupFooterMaTN;
        private Telerik.Reporting.GroupHeaderSection groupHeaderTrai;
        /// <summary>
        /// Hidden text box bound to MaTT, the field the innermost group keys on.
        /// </summary>
        private Telerik.Reporting.TextBox txtMaTT;
        private Telerik.Reporting.GroupFooterSection groupFooterTrai;
        private Telerik.Reporting.TextBox txtTongSoNhomCLTSTT;
        private Telerik.Reporting.TextBox txtTongSoTrai;
        private Telerik.Reporting.TextBox txtSoChayThanTrai;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.TextBox txtKQ1;
        private Telerik.Reporting.TextBox txtNgay;
        private Telerik.Reporting.TextBox txtNgayInFooter;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.TextBox txtNgayInLabel;
        private Telerik.Reporting.TextBox txtNgayIn;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.TextBox txtTitle;
        private Telerik.Reporting.DetailSection detailSection1;
        private Telerik.Reporting.TextBox txtTenTT;
        private Telerik.Reporting.TextBox txtSoThue;
        /// <summary>
        /// Shows SoChayThan per row, the same field the MaTT group footer shows.
        /// </summary>
        private Telerik.Reporting.TextBox txtDaNhan;
        private Telerik.Reporting.TextBox txtKetQuaDetail;
        private Telerik.Reporting.TextBox txtTaiViTri;
        private Telerik.Reporting.TextBox txtTuNgay;
        private Telerik.Reporting.TextBox txtDenNgay;
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        private Telerik.Reporting.TextBox txtNhanVienLabel;
        private Telerik.Reporting.TextBox txtTenND;
    }
}
