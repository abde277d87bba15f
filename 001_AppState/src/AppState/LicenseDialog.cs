/*
 * Modal yes/no dialog that displays a message string, with the yes button mapped to OK and the no
 * button to Cancel. On Load the message is formatted into both the label and the window title, so
 * Message must be set before the dialog is shown. Button images come from embedded resources. A
 * second resource name is tried when the first returns null, and any failure leaves a button
 * without an image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace AppState
{
    internal class LicenseDialog : Form
    {
        private IContainer components;
        private Label messageLabel;
        private Button yesButton;
        private Button noButton;
        /// <summary>
        /// Read only in OnDialogLoad. Changing it after the dialog has loaded does not update the
        /// label or the title.
        /// </summary>
        internal string message = "<No using statement(s) found>";
        public LicenseDialog()
        {
            this.InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IContainer container = this.components;
                if (container != null)
                {
                    container.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// AcceptButton and CancelButton make Enter act as yes (OK) and Escape act as no (Cancel).
        /// </summary>
        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            this.yesButton = new Button();
            this.noButton = new Button();
            base.SuspendLayout();
            this.messageLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.messageLabel.Location = new Point(12, 9);
            this.messageLabel.Name = "_label1";
            this.messageLabel.Size = new Size(624, 158);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "<No using statement(s) found>";
            this.messageLabel.TextAlign = ContentAlignment.TopCenter;
            this.yesButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.yesButton.DialogResult = DialogResult.OK;
            this.yesButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.yesButton.Location = new Point(133, 181);
            this.yesButton.Name = "_buttonYes";
            this.yesButton.Size = new Size(378, 43);
            this.yesButton.TabIndex = 1;
            this.yesButton.Text = "<No using statement(s) found>";
            this.noButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.noButton.DialogResult = DialogResult.Cancel;
            this.noButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.noButton.Location = new Point(133, 230);
            this.noButton.Name = "_buttonNo";
            this.noButton.Size = new Size(378, 43);
            this.noButton.TabIndex = 2;
            this.noButton.Text = "<No using statement(s) found>";
            base.AcceptButton = this.yesButton;
            this.BackColor = Color.White;
            base.CancelButton = this.noButton;
            base.ClientSize = new Size(648, 285);
            base.Controls.Add(this.noButton);
            base.Controls.Add(this.yesButton);
            base.Controls.Add(this.messageLabel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.Name = "ExceptionForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "<No using statement(s) found>";
            base.Load += this.OnDialogLoad;
            base.ResumeLayout(false);
        }
        /// <summary>
        /// Returns null instead of throwing when the resource is missing or is not a readable
        /// image. A missing resource gives a null stream, the Bitmap constructor then throws, and
        /// the outer catch absorbs that exception.
        /// </summary>
        internal static Bitmap LoadImageResource(string resourceName)
        {
            try
            {
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                try
                {
                    return new Bitmap(manifestResourceStream);
                }
                finally
                {
                    if (manifestResourceStream != null)
                    {
                        manifestResourceStream.Dispose();
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Swallows every image-loading error, so a missing image never stops the dialog from
        /// opening.
        /// </summary>
        private void OnDialogLoad(object sender, EventArgs e)
        {
            this.messageLabel.Text = string.Format("<No using statement(s) found>", this.message);
            this.Text = string.Format("<No using statement(s) found>", this.message);
            try
            {
                this.yesButton.Image = LicenseDialog.LoadImageResource("<No using statement(s) found>");
                if (this.yesButton.Image == null)
                {
                    this.yesButton.Image = LicenseDialog.LoadImageResource("<No using statement(s) found>");
                }
                this.noButton.Image = LicenseDialog.LoadImageResource("<No using statement(s) found>");
                if (this.noButton.Image == null)
                {
                    this.noButton.Image = LicenseDialog.LoadImageResource("<No using statement(s) found>");
                }
            }
            catch
            {
            }
        }
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }
        /// <summary>
        /// Returns true only when the dialog closes with OK, through the yes button or Enter. The
        /// no button, Escape or closing the window gives false.
        /// </summary>
        public bool DisplayModal(IWin32Window owner)
        {
            DialogResult dialogResult = base.ShowDialog();
            return base.DialogResult == DialogResult.OK;
        }
    }
}
