/*
 * Modal dialog for choosing an end date and a journals option, both bound to properties of
 * Parameters when the form loads. The mask provider's parsing handler checks typed dates: on
 * failure it shows an error, disables OK and records the state in hasDateError.
 * DatePicker_Validating reads that flag and blocks validation while it is set. OK runs Validate
 * and keeps the form open when validation fails, while Cancel bypasses validation entirely.
 */
using System;
using System.Windows.Forms;
using A;
using DateTimePicker = Telerik.WinControls.UI.RadDateTimePicker;

namespace TReport.DataSources.ProfitLoss
{
    public class DateToDialog : Telerik.WinControls.UI.RadForm
    {
        private readonly ErrorProvider errorProvider;

        /// <summary>
        /// Set by DatePicker_ParsingDateTime and read by DatePicker_Validating; it stays true until
        /// a later parse succeeds.
        /// </summary>
        private bool hasDateError;

        /// <summary>
        /// Read only once, in Dialog_Load, so it must be set before the form is shown; changing it
        /// afterwards does not hide or show the checkbox.
        /// </summary>
        private bool hideJournals;
        
        private System.ComponentModel.IContainer components;

        private Telerik.WinControls.UI.RadButton okButton;

        private Telerik.WinControls.UI.RadButton cancelButton;

        private DateTimePicker datePicker;

        private Telerik.WinControls.UI.RadCheckBox journalsCheckBox;

        /// <summary>
        /// Must be assigned before Load, because the picker and checkbox bindings are created
        /// against this object there.
        /// </summary>
        public TReport.DateToParameterBo Parameters;
        
        public DateToDialog()
        {
            this.InitializeComponent();
            this.errorProvider = new ErrorProvider(this);
        }

        public bool HideJournals
        {
            get
            {
                return hideJournals; 
            }
            set
            {
                hideJournals = value;
            }
        }
        
        /// <summary>
        /// A null Result means the typed text did not parse as a date. On failure the handler
        /// cancels the parse, shows a blinking error and disables OK; on success it clears the
        /// error and turns OK back on.
        /// </summary>
        private void DatePicker_ParsingDateTime(object sender, Telerik.WinControls.UI.ParsingDateTimeEventArgs e)
        {
            if (!e.Result.HasValue)
            {
                this.errorProvider.BlinkRate = 100;
                this.errorProvider.SetError(datePicker, "Enter a proper date like: dd/mm/yyyy");
                this.errorProvider.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
                e.Cancel = true;
                hasDateError = true;
                okButton.Enabled = false;
            }
            else
            {
                this.errorProvider.SetError(datePicker, string.Empty);
                hasDateError = false;
                okButton.Enabled = true;
            }
        }

        private void Dialog_Load(object sender, EventArgs e)
        {
            datePicker.DateTimePickerElement.TextBoxElement.MaskType = Telerik.WinControls.UI.MaskType.DateTime;
            // The parsing handler is attached only when the provider is a MaskDateTimeProvider;
            // with any other provider hasDateError never changes and OK stays enabled.
            if (datePicker.DateTimePickerElement.TextBoxElement.Provider is Telerik.WinControls.UI.MaskDateTimeProvider)
            {
                ((Telerik.WinControls.UI.MaskDateTimeProvider)datePicker.DateTimePickerElement.TextBoxElement.Provider).ParsingDateTime += DatePicker_ParsingDateTime;
            }
            datePicker.DataBindings.Add("Value", this.Parameters, DEZ.J(175));
            journalsCheckBox.DataBindings.Add("Checked", this.Parameters, DEZ.J(2421));
            if (HideJournals)
            {
                this.journalsCheckBox.Visible = false;
            }
            else
            {
                journalsCheckBox.Visible = true;
            }
        }

        private void DatePicker_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var picker = sender as DateTimePicker;
            // A pending parse error cancels validation, so focus stays on the picker and
            // Validate() in OkButton_Click returns false.
            if (hasDateError)
            {
                e.Cancel = true;
                return;
            }

            if (picker == null) { return; }
            this.errorProvider.SetError(picker, string.Empty);
        }

        /// <summary>
        /// okButton carries DialogResult OK, so setting DialogResult back to None when validation
        /// fails keeps the dialog open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e) { if (!Validate()) { DialogResult = DialogResult.None; } }

        private void Dialog_FormClosing(object sender, FormClosingEventArgs e) { if (DialogResult == DialogResult.None) { e.Cancel = false; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cancelButton has CausesValidation off, so Cancel and Escape can close the dialog even
        /// while the date is invalid. okButton is also the AcceptButton, so pressing Enter goes
        /// through OkButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DateToDialog));
            this.okButton = new Telerik.WinControls.UI.RadButton();
            this.cancelButton = new Telerik.WinControls.UI.RadButton();
            this.datePicker = new DateTimePicker();
            this.journalsCheckBox = new Telerik.WinControls.UI.RadCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.datePicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalsCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(NEZ.T(836), NEZ.T(840));
            this.okButton.Name = DEZ.J(1733);
            this.okButton.Size = new System.Drawing.Size(86, 27);
            this.okButton.TabIndex = 3;
            this.okButton.Text = DEZ.J(1756);
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(101, NEZ.T(868));
            this.cancelButton.Name = DEZ.J(1689);
            this.cancelButton.Size = new System.Drawing.Size(85, 27);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = DEZ.J(1720);
            // 
            // datePicker
            // 
            this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.datePicker.Location = new System.Drawing.Point(NEZ.T(888), NEZ.T(892));
            this.datePicker.Name = DEZ.J(2444);
            this.datePicker.Size = new System.Drawing.Size(180, 27);
            this.datePicker.TabIndex = 0;
            this.datePicker.TabStop = false;
            this.datePicker.Value = new System.DateTime(NEZ.T(912));
            this.datePicker.Validating += new System.ComponentModel.CancelEventHandler(this.DatePicker_Validating);
            // 
            // journalsCheckBox
            // 
            this.journalsCheckBox.Location = new System.Drawing.Point(NEZ.T(916), NEZ.T(920));
            this.journalsCheckBox.Name = DEZ.J(2053);
            this.journalsCheckBox.Size = new System.Drawing.Size(356, 27);
            this.journalsCheckBox.TabIndex = 2;
            this.journalsCheckBox.Text = DEZ.J(2491);
            // 
            // DateToDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(NEZ.T(948), 232);
            this.Controls.Add(this.journalsCheckBox);
            this.Controls.Add(this.datePicker);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(DEZ.J(2179))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = DEZ.J(2570);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = DEZ.J(2613);
            this.ThemeName = DEZ.J(2282);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Dialog_FormClosing);
            this.Load += new System.EventHandler(this.Dialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.datePicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalsCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
