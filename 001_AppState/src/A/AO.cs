/*
 * Displays one captioned progress bar, with a label above a bar that both stretch with the
 * control's width. The three-argument constructor lays out the controls first, then clamps the
 * value into 0..maximum before assigning it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace A {
  internal class AO : System.Windows.Forms.UserControl {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label captionLabel;
    private System.Windows.Forms.ProgressBar progressBar;
    
    internal AO() {
      this.InitializeComponent();
    }
    
    internal AO(
      System.String caption,
      int           value,
      int           maximum
      ) : this() { 
      // The upper clamp runs first, so value 12 with maximum 10 becomes 10, and value -3 becomes
      // 0.
      if(value > maximum) { value = maximum; }
      if(value < 0) { value = 0; }

      this.captionLabel.Text  = caption;
      this.progressBar.Minimum = 0;
      this.progressBar.Maximum = maximum;
      this.progressBar.Value   = value;
    }
    
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) { 
          components.Dispose(); 
        }
      }
      
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      captionLabel = new System.Windows.Forms.Label();
      progressBar = new System.Windows.Forms.ProgressBar();
      SuspendLayout();

      captionLabel.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      captionLabel.Location = new System.Drawing.Point(9, 10);
      captionLabel.Name = "TO";
      captionLabel.Size = new System.Drawing.Size(179, 34);
      captionLabel.TabIndex = 0;
      captionLabel.Text = "label1";
      captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

      progressBar.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      progressBar.Location = new System.Drawing.Point(9, 45);
      progressBar.Name = "subProgressBar";
      progressBar.Size = new System.Drawing.Size(179, 20);
      progressBar.TabIndex = 1;

      Controls.Add(progressBar);
      Controls.Add(captionLabel);
      Name = "TA";
      Size = new System.Drawing.Size(201, 78);
      ResumeLayout(false);
    }
  }
}
