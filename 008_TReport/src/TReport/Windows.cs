/*
 * Dialog that edits a DateToParameterBo. The date picker and hide-journals box bind to it on load.
 * A date that fails to parse disables OK and blocks leaving the picker until it is corrected. Bo
 * must be assigned before the form loads, because the bindings read it there.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using ApplicationServices;

namespace TReport
{
    public class Windows : RadForm
    {
        public DateToParameterBo Bo;
        private readonly ErrorProvider _errorProvider;
        private bool _dateNotSelected;
        private bool _hideJournals;
        private IContainer _components;
        private RadButton _cmdCancel;
        private RadButton _cmdOK;
        private RadDateTimePicker _dtpDate;
        private RadCheckBox _chkHideJournals;

        public Windows()
        {
            InitializeComponent();
            _errorProvider = new ErrorProvider(this);
        }

        /// <summary>
        /// Set by the caller before load. When true, the checkbox stays hidden, as it also does
        /// when Settings restricts hiding journals.
        /// </summary>
        public bool HideJournals
        {
            get { return _hideJournals; }
            set { _hideJournals = value; }
        }

        /// <summary>
        /// An unparsed date marks the picker with a blinking error, cancels the parse, sets the
        /// flag DatePicker_Validating checks and disables OK. A good parse undoes all three.
        /// </summary>
        private void DatePicker_ParsingDateTime(object sender, ParsingDateTimeEventArgs e)
        {
            if (!e.Result.HasValue)
            {
                _errorProvider.BlinkRate = 300;
                _errorProvider.SetError(_dtpDate, "Not a valid date");
                _errorProvider.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
                e.Cancel = true;
                _dateNotSelected = true;
                _cmdOK.Enabled = false;
            }
            else
            {
                _errorProvider.SetError(_dtpDate, string.Empty);
                _dateNotSelected = false;
                _cmdOK.Enabled = true;
            }
        }
        private void Form_Load(object sender, EventArgs e)
        {
            _dtpDate.DateTimePickerElement.TextBoxElement.MaskType = MaskType.Standard;
            // The parse handler is hooked only when the mask provider exists; otherwise bad input
            // is never flagged.
            if (_dtpDate.DateTimePickerElement.TextBoxElement.Provider != null)
            {
                _dtpDate.DateTimePickerElement.TextBoxElement.Provider.ParsingDateTime += DatePicker_ParsingDateTime;
            }

            _dtpDate.DataBindings.Add(new Binding("Value", Bo, "DateTo"));
            _chkHideJournals.DataBindings.Add(new Binding("Checked", Bo, "IsHideJournals"));
            _chkHideJournals.Visible = !Settings.IsHideJournalsRestricted() && !HideJournals;
        }

        private void DatePicker_Validating(object sender, CancelEventArgs e)
        {
            var dtp = sender as RadDateTimePicker;

            // While the last parse failed, cancelling keeps focus in the picker.
            if (_dateNotSelected)
            {
                e.Cancel = true;
                return;
            }

            if (dtp == null)
                return;

            _errorProvider.SetError(dtp, string.Empty);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // A failed Validate resets DialogResult to None, so the OK button's preset OK result
            // does not close the form.
            if (!(Validate()))
                DialogResult = DialogResult.None;
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // With no result chosen, this clears any cancel, so the form still closes even when
            // validation has blocked it.
            if (DialogResult == DialogResult.None)
                e.Cancel = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
                _components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel has CausesValidation off so it can close with an invalid date. The date picker's
        /// Validating event runs DatePicker_Validating.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Windows));
            _cmdOK = new RadButton();
            _cmdCancel = new RadButton();
            _dtpDate = new RadDateTimePicker();
            _chkHideJournals = new RadCheckBox();
            _cmdOK.BeginInit();
            _cmdCancel.BeginInit();
            _dtpDate.BeginInit();
            _chkHideJournals.BeginInit();
            BeginInit();
            SuspendLayout();
            _cmdOK.DialogResult = DialogResult.OK;
            _cmdOK.Location = new Point(53, 128);
            _cmdOK.Name = "_cmdOK";
            _cmdOK.Size = new Size(31, 23);
            _cmdOK.TabIndex = 2;
            _cmdOK.Text = @"&OK";
            _cmdOK.Click += OkButton_Click;
            _cmdCancel.CausesValidation = false;
            _cmdCancel.DialogResult = DialogResult.Cancel;
            _cmdCancel.Location = new Point(137, 128);
            _cmdCancel.Name = "_cmdCancel";
            _cmdCancel.Size = new Size(42, 23);
            _cmdCancel.TabIndex = 3;
            _cmdCancel.Text = @"&Cancel";
            _dtpDate.Format = DateTimePickerFormat.Short;
            _dtpDate.Location = new Point(53, 87);
            _dtpDate.Name = "_dtpDate";
            _dtpDate.Size = new Size(126, 20);
            _dtpDate.TabIndex = 0;
            _dtpDate.TabStop = false;
            _dtpDate.Value = new DateTime(0L);
            _dtpDate.Validating += DatePicker_Validating;
            _chkHideJournals.Location = new Point(53, 44);
            _chkHideJournals.Name = "chkHideJournals";
            _chkHideJournals.Size = new Size(126, 20);
            _chkHideJournals.TabIndex = 4;
            _chkHideJournals.Text = @"Hide &Journals";
            AcceptButton = _cmdOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cmdCancel;
            ClientSize = new Size(232, 181);
            Controls.Add(_chkHideJournals);
            Controls.Add(_dtpDate);
            Controls.Add(_cmdOK);
            Controls.Add(_cmdCancel);
            Icon = (Icon)resources.GetObject("$Icons");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DateToParameter";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Profit & Loss Report";
            ThemeName = "MaterialTeal";
            FormClosing += Form_Closing;
            Load += Form_Load;
            _cmdOK.EndInit();
            _cmdCancel.EndInit();
            _dtpDate.EndInit();
            _chkHideJournals.EndInit();
            EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
