/*
 * Runs a modal licensing dialog around the license object WZ. A left column of AO progress bars
 * sits beside one of four overlaid panels: information, license entry, licensed, or computer code.
 * OnFormLoad builds the panel list and picks the first panel from PZ. ShowPanel refreshes the
 * column and the chosen panel from WZ and docks that panel. OnActivateClick tests the entered key
 * on a fresh copy of WZ and swaps the copy in only when its RO is zero. US shows the dialog,
 * decides from WZ whether the program may run, and then saves or rolls back the original object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace A {
  public class FO : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel statusPanel;
    private System.Windows.Forms.Button licenseButton;
    private System.Windows.Forms.Button getUnlockKeyButton;
    internal System.Windows.Forms.Button MB;
    private System.Windows.Forms.Label productLabel;
    private System.Windows.Forms.Label licensedToLabel;
    private System.Windows.Forms.Label unlockInfoLabel;
    private System.Windows.Forms.Label trialStatusLabel;
    private System.Windows.Forms.Panel informationPanel;
    private System.Windows.Forms.Panel licensePanel;
    private System.Windows.Forms.Button activateButton;
    private System.Windows.Forms.Button pasteButton;
    private System.Windows.Forms.Button loadFileButton;
    private System.Windows.Forms.TextBox licenseTextBox;
    private System.Windows.Forms.Label licensePromptLabel;
    private System.Windows.Forms.Button trialButton;
    private System.Windows.Forms.Label errorLabel;
    private System.Windows.Forms.Panel licensedPanel;
    private System.Windows.Forms.Label publisherMessageLabel;
    private System.Windows.Forms.Label licensedProductLabel;
    internal System.Windows.Forms.Button TB;
    private System.Windows.Forms.Label registrationLabel;
    private System.Windows.Forms.Button enterLicenseButton;
    private System.Windows.Forms.Button showComputerCodeButton;
    private System.Windows.Forms.Panel computerCodePanel;
    private System.Windows.Forms.Label computerCodeInfoLabel;
    private System.Windows.Forms.Button backToLicenseButton;
    private System.Windows.Forms.Button copyComputerCodeButton;
    private System.Windows.Forms.TextBox computerCodeTextBox;
    private string productName;
    private LO startMode;
    private bool showComputerCode;
    /// <summary>
    /// Switches on the date-based checks. It adds Expired to the tolerated flags, adds the date bar
    /// to the status column, and adds the WG comparison in US.
    /// </summary>
    internal bool JZ;
    /// <summary>
    /// The license being shown. OnActivateClick may replace it with a new instance, which US
    /// detects by comparing it with the object it held before the dialog.
    /// </summary>
    internal SS WZ;
    /// <summary>
    /// Filled only in OnFormLoad, so ShowPanel must not run before the form loads.
    /// </summary>
    private System.Windows.Forms.Panel[] panels;
    
    /// <summary>
    /// Set only by the enter-license button, so OnDialogClosing leaves the dialog result alone on
    /// that path.
    /// </summary>
    private bool closedForLicense;
    
    private string purchaseUrl = "http://www.shop.example/Buy.aspx";
    
    internal FO() {
      this.InitializeComponent();
    }
    
    public FO(SS license) : this() {
      this.WZ = license;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Every panel is created at a design position. ShowPanel later docks exactly one panel to Fill
    /// and hides the rest, so the designer locations do not matter at run time.
    /// </summary>
    private void InitializeComponent() {
      statusPanel = new System.Windows.Forms.Panel();
      licenseButton = new System.Windows.Forms.Button();
      getUnlockKeyButton = new System.Windows.Forms.Button();
      MB = new System.Windows.Forms.Button();
      productLabel = new System.Windows.Forms.Label();
      licensedToLabel = new System.Windows.Forms.Label();
      unlockInfoLabel = new System.Windows.Forms.Label();
      trialStatusLabel = new System.Windows.Forms.Label();
      informationPanel = new System.Windows.Forms.Panel();
      registrationLabel = new System.Windows.Forms.Label();
      enterLicenseButton = new System.Windows.Forms.Button();
      licensePanel = new System.Windows.Forms.Panel();
      showComputerCodeButton = new System.Windows.Forms.Button();
      errorLabel = new System.Windows.Forms.Label();
      trialButton = new System.Windows.Forms.Button();
      activateButton = new System.Windows.Forms.Button();
      pasteButton = new System.Windows.Forms.Button();
      loadFileButton = new System.Windows.Forms.Button();
      licenseTextBox = new System.Windows.Forms.TextBox();
      licensePromptLabel = new System.Windows.Forms.Label();
      licensedPanel = new System.Windows.Forms.Panel();
      TB = new System.Windows.Forms.Button();
      publisherMessageLabel = new System.Windows.Forms.Label();
      licensedProductLabel = new System.Windows.Forms.Label();
      computerCodePanel = new System.Windows.Forms.Panel();
      backToLicenseButton = new System.Windows.Forms.Button();
      copyComputerCodeButton = new System.Windows.Forms.Button();
      computerCodeTextBox = new System.Windows.Forms.TextBox();
      computerCodeInfoLabel = new System.Windows.Forms.Label();
      informationPanel.SuspendLayout();
      licensePanel.SuspendLayout();
      licensedPanel.SuspendLayout();
      computerCodePanel.SuspendLayout();
      SuspendLayout();

      statusPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      statusPanel.Dock = System.Windows.Forms.DockStyle.Left;
      statusPanel.Location = new System.Drawing.Point(0, 0);
      statusPanel.Name = "FO";
      statusPanel.Size = new System.Drawing.Size(196, 466);
      statusPanel.TabIndex = 3;

      licenseButton.Location = new System.Drawing.Point(19, 178);
      licenseButton.Name = "FO";
      licenseButton.Size = new System.Drawing.Size(150, 29);
      licenseButton.TabIndex = 1;
      licenseButton.Text = "InformaciĂˇ llicĂ¨ncia";
      licenseButton.Click += new System.EventHandler(OnLicenseButtonClick);

      getUnlockKeyButton.Location = new System.Drawing.Point(19, 265);
      getUnlockKeyButton.Name = "SO";
      getUnlockKeyButton.Size = new System.Drawing.Size(150, 29);
      getUnlockKeyButton.TabIndex = 2;
      getUnlockKeyButton.Text = "Obtenir clau desbloqueig";
      getUnlockKeyButton.Click += new System.EventHandler(OnGetUnlockKeyClick);

      MB.DialogResult = System.Windows.Forms.DialogResult.OK;
      MB.Location = new System.Drawing.Point(19, 99);
      MB.Name = "TA";
      MB.Size = new System.Drawing.Size(150, 29);
      MB.TabIndex = 0;
      MB.Text = "Continuar prova";

      productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      productLabel.Location = new System.Drawing.Point(15, 10);
      productLabel.Name = "JO";
      productLabel.Size = new System.Drawing.Size(414, 36);
      productLabel.TabIndex = 2;
      productLabel.Text = "Nom";

      licensedToLabel.Location = new System.Drawing.Point(15, 133);
      licensedToLabel.Name = "LA";
      licensedToLabel.Size = new System.Drawing.Size(411, 39);
      licensedToLabel.TabIndex = 4;
      licensedToLabel.Text = "";
      licensedToLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

      unlockInfoLabel.Location = new System.Drawing.Point(15, 220);
      unlockInfoLabel.Name = "ZA";
      unlockInfoLabel.Size = new System.Drawing.Size(411, 42);
      unlockInfoLabel.TabIndex = 4;
      unlockInfoLabel.Text = "";
      unlockInfoLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

      trialStatusLabel.Location = new System.Drawing.Point(15, 55);
      trialStatusLabel.Name = "GO";
      trialStatusLabel.Size = new System.Drawing.Size(414, 41);
      trialStatusLabel.TabIndex = 4;
      trialStatusLabel.Text = "Versió";
      trialStatusLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

      informationPanel.Controls.Add(productLabel);
      informationPanel.Controls.Add(trialStatusLabel);
      informationPanel.Controls.Add(licenseButton);
      informationPanel.Controls.Add(registrationLabel);
      informationPanel.Controls.Add(unlockInfoLabel);
      informationPanel.Controls.Add(enterLicenseButton);
      informationPanel.Controls.Add(getUnlockKeyButton);
      informationPanel.Controls.Add(licensedToLabel);
      informationPanel.Controls.Add(MB);
      informationPanel.Location = new System.Drawing.Point(230, 27);
      informationPanel.Name = "m_informationPanel";
      informationPanel.Size = new System.Drawing.Size(446, 390);
      informationPanel.TabIndex = 5;

      registrationLabel.Location = new System.Drawing.Point(15, 299);
      registrationLabel.Name = "OA";
      registrationLabel.Size = new System.Drawing.Size(411, 42);
      registrationLabel.TabIndex = 4;
      registrationLabel.Text = "";
      registrationLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

      enterLicenseButton.Location = new System.Drawing.Point(19, 344);
      enterLicenseButton.Name = "Gt";
      enterLicenseButton.Size = new System.Drawing.Size(150, 29);
      enterLicenseButton.TabIndex = 3;
      enterLicenseButton.Text = "Introdueix llicĂ¨ncia";
      enterLicenseButton.Click += new System.EventHandler(OnEnterLicenseClick);

      licensePanel.Controls.Add(showComputerCodeButton);
      licensePanel.Controls.Add(errorLabel);
      licensePanel.Controls.Add(trialButton);
      licensePanel.Controls.Add(activateButton);
      licensePanel.Controls.Add(pasteButton);
      licensePanel.Controls.Add(loadFileButton);
      licensePanel.Controls.Add(licenseTextBox);
      licensePanel.Controls.Add(licensePromptLabel);
      licensePanel.Location = new System.Drawing.Point(203, 157);
      licensePanel.Name = "m_licensePanel";
      licensePanel.Size = new System.Drawing.Size(446, 389);
      licensePanel.TabIndex = 7;

      showComputerCodeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      showComputerCodeButton.Location = new System.Drawing.Point(273, 196);
      showComputerCodeButton.Name = "Ce";
      showComputerCodeButton.Size = new System.Drawing.Size(158, 30);
      showComputerCodeButton.TabIndex = 13;
      showComputerCodeButton.Text = "Copiar comput";
      showComputerCodeButton.Click += new System.EventHandler(OnShowComputerCodeClick);

      errorLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      errorLabel.ForeColor = System.Drawing.Color.Red;
      errorLabel.Location = new System.Drawing.Point(12, 229);
      errorLabel.Name = "ge";
      errorLabel.Size = new System.Drawing.Size(423, 90);
      errorLabel.TabIndex = 10;
      errorLabel.Text = "";

      trialButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      trialButton.Location = new System.Drawing.Point(287, 350);
      trialButton.Name = "X8";
      trialButton.Size = new System.Drawing.Size(148, 27);
      trialButton.TabIndex = 5;
      trialButton.Text = "Prova";
      trialButton.Click += new System.EventHandler(OnTrialClick);

      activateButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      activateButton.Location = new System.Drawing.Point(11, 197);
      activateButton.Name = "Ea";
      activateButton.Size = new System.Drawing.Size(149, 29);
      activateButton.TabIndex = 3;
      activateButton.Text = "Continuar";
      activateButton.Click += new System.EventHandler(OnActivateClick);

      pasteButton.Location = new System.Drawing.Point(13, 40);
      pasteButton.Name = "";
      pasteButton.Size = new System.Drawing.Size(156, 33);
      pasteButton.TabIndex = 1;
      pasteButton.Text = "Copiar portapapers";
      pasteButton.Click += new System.EventHandler(OnPasteClick);

      loadFileButton.Location = new System.Drawing.Point(175, 40);
      loadFileButton.Name = "fY";
      loadFileButton.Size = new System.Drawing.Size(132, 33);
      loadFileButton.TabIndex = 0;
      loadFileButton.Text = "Carregar arxiu";
      loadFileButton.Click += new System.EventHandler(OnLoadFileClick);

      licenseTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      licenseTextBox.Location = new System.Drawing.Point(10, 79);
      licenseTextBox.Multiline = true;
      licenseTextBox.Name = "FA";
      licenseTextBox.Size = new System.Drawing.Size(421, 112);
      licenseTextBox.TabIndex = 2;

      licensePromptLabel.Location = new System.Drawing.Point(12, 8);
      licensePromptLabel.Name = "NB";
      licensePromptLabel.Size = new System.Drawing.Size(429, 29);
      licensePromptLabel.TabIndex = 4;
      licensePromptLabel.Text = "Introdueix clau lliĂ¨ncia";

      licensedPanel.Controls.Add(TB);
      licensedPanel.Controls.Add(publisherMessageLabel);
      licensedPanel.Controls.Add(licensedProductLabel);
      licensedPanel.Location = new System.Drawing.Point(214, 117);
      licensedPanel.Name = "m_lincensePanel";
      licensedPanel.Size = new System.Drawing.Size(464, 299);
      licensedPanel.TabIndex = 8;

      TB.DialogResult = System.Windows.Forms.DialogResult.OK;
      TB.Location = new System.Drawing.Point(22, 50);
      TB.Name = "";
      TB.Size = new System.Drawing.Size(150, 29);
      TB.TabIndex = 5;
      TB.Text = "Tancar";
      TB.Click += new System.EventHandler(OnCloseClick);

      publisherMessageLabel.Location = new System.Drawing.Point(19, 90);
      publisherMessageLabel.Name = "GA";
      publisherMessageLabel.Size = new System.Drawing.Size(409, 190);
      publisherMessageLabel.TabIndex = 4;
      publisherMessageLabel.Text = "";

      licensedProductLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      licensedProductLabel.Location = new System.Drawing.Point(19, 11);
      licensedProductLabel.Name = "EO";
      licensedProductLabel.Size = new System.Drawing.Size(411, 36);
      licensedProductLabel.TabIndex = 3;
      licensedProductLabel.Text = "Nom";
      licensedProductLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

      computerCodePanel.Controls.Add(backToLicenseButton);
      computerCodePanel.Controls.Add(copyComputerCodeButton);
      computerCodePanel.Controls.Add(computerCodeTextBox);
      computerCodePanel.Controls.Add(computerCodeInfoLabel);
      computerCodePanel.Location = new System.Drawing.Point(295, 10);
      computerCodePanel.Name = "OZ";
      computerCodePanel.Size = new System.Drawing.Size(448, 379);
      computerCodePanel.TabIndex = 9;

      backToLicenseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      backToLicenseButton.Location = new System.Drawing.Point(289, 341);
      backToLicenseButton.Name = "GA";
      backToLicenseButton.Size = new System.Drawing.Size(148, 27);
      backToLicenseButton.TabIndex = 6;
      backToLicenseButton.Text = "Prova";
      backToLicenseButton.Click += new System.EventHandler(OnBackToLicenseClick);

      copyComputerCodeButton.Location = new System.Drawing.Point(8, 97);
      copyComputerCodeButton.Name = "m_copyToClipboardButton";
      copyComputerCodeButton.Size = new System.Drawing.Size(160, 28);
      copyComputerCodeButton.TabIndex = 2;
      copyComputerCodeButton.Text = "Copiar comput";
      copyComputerCodeButton.Click += new System.EventHandler(OnCopyComputerCodeClick);

      computerCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      computerCodeTextBox.Location = new System.Drawing.Point(7, 73);
      computerCodeTextBox.Name = "EA";
      computerCodeTextBox.ReadOnly = true;
      computerCodeTextBox.Size = new System.Drawing.Size(428, 21);
      computerCodeTextBox.TabIndex = 1;

      computerCodeInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      computerCodeInfoLabel.Location = new System.Drawing.Point(6, 15);
      computerCodeInfoLabel.Name = "";
      computerCodeInfoLabel.Size = new System.Drawing.Size(431, 51);
      computerCodeInfoLabel.TabIndex = 0;
      computerCodeInfoLabel.Text = "Per continuar la prova, cal desbloquejar el programa. Per fer-ho, envieu el codi del vostre comput al fabricant del programa i ell us retornarĂ  un codi de desbloqueig. Copieu el codi de desbloqueig en aquesta pĂ gina i prova.";

      AutoScaleBaseSize = new System.Drawing.Size(6, 14);
      ClientSize = new System.Drawing.Size(834, 466);
      Controls.Add(computerCodePanel);
      Controls.Add(informationPanel);
      Controls.Add(licensePanel);
      Controls.Add(licensedPanel);
      Controls.Add(statusPanel);
      Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FO";
      SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Text = "Prova caducada";
      TopMost = true;
      Load += new System.EventHandler(OnFormLoad);
      Closing += new System.ComponentModel.CancelEventHandler(OnDialogClosing);

      informationPanel.ResumeLayout(false);
      licensePanel.ResumeLayout(false);
      licensePanel.PerformLayout();
      licensedPanel.ResumeLayout(false);
      computerCodePanel.ResumeLayout(false);
      computerCodePanel.PerformLayout();
      ResumeLayout(false);
    }
    /// <summary>
    /// Product name used in every panel's text and, from OnFormLoad, as the window title.
    /// </summary>
    public System.String XZ {
      get { return productName; }
      set { productName = value; }
    }
    /// <summary>
    /// Start mode: LO.O opens the information panel, and any other value opens license entry. US
    /// also uses it to decide whether the dialog can be skipped.
    /// </summary>
    public LO PZ {
      get { return startMode; }
      set { startMode = value; }
    }
    /// <summary>
    /// Controls whether the license panel offers the button that leads to the computer code panel.
    /// </summary>
    public bool UZ {
      get { return showComputerCode; }
      set { showComputerCode = value; }
    }
    public System.String RZ {
      get { return purchaseUrl; }
      set { purchaseUrl = value; }
    }
    /// <summary>
    /// Public access to JZ.
    /// </summary>
    public bool FZ {
      get { return JZ; }
      set { JZ = value; }
    }

    private void OnLicenseButtonClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      ShowPanel(licensePanel);
    }

    /// <summary>
    /// The status column is rebuilt before the switch on every panel change. After all panels are
    /// undocked and hidden, only the matched panel's text is refreshed, and that panel is then
    /// shown filling the client area.
    /// </summary>
    private void ShowPanel(
      System.Windows.Forms.Panel panel
      ) {
      UpdateStatusPanel();
      
      foreach (System.Windows.Forms.Panel item in panels) {
        item.Visible = false;
        item.Dock = System.Windows.Forms.DockStyle.None;
      }

      if (panel == informationPanel) {
        UpdateInformationPanel();
      } else if (panel == licensePanel) {
        UpdateLicensePanel();
      } else if (panel == licensedPanel) {
        UpdateLicensedPanel();
      } else if (panel == computerCodePanel) {
        UpdateComputerCodePanel();
      }
      
      panel.Visible = true;
      panel.Dock = System.Windows.Forms.DockStyle.Fill;
      PerformLayout();
    }

    private void UpdateComputerCodePanel() {
      // The code comes from WZ.YG each time the panel is shown, so after activation it reflects
      // the current WZ.
      computerCodeTextBox.Text = WZ.YG();
    }
    
    private void UpdateInformationPanel() {
      productLabel.Text = "Programa: " + productName + " versiĂł ";
      licensedToLabel.Text = "Llicenciat a: " + productName + ".";

      unlockInfoLabel.Text = "El programa " + productName + " necessita clau desbloqueig. Contacteu amb el " +
          "fabricant amb el vostre nĂşmero de comput per obtenir codi desbloqueig.";
      
      registrationLabel.Text = "Per fabricar comunicacions de " + productName + ", cal disposar de llicĂ¨ncia o registre d'usuari.";
      
      // The trial counts as over when UJ fails, when SX holds, or when the current time is past
      // WG. In that case the continue-trial button MB is disabled.
      if (!WZ.UJ ( ) || WZ.SX ( ) || System.DateTime.Now > WZ.WG ) {
        // Running out of days or executions is the normal way a trial ends. Any other bit in RO is
        // shown as an error code. For example, RO set only to ExecutionsExceeded gives the plain
        // message, while a RO that includes SerialCodeInvalid also prints the flags.
        MS expectedFlags =
          MS.UsageDaysExceeded |
          MS.UniqueUsageDaysExceeded |
          MS.ExecutionsExceeded;
        
        if(JZ) {
          expectedFlags |= MS.Expired;
        }
        
        if((WZ.RO & ~expectedFlags) != 0) {
          trialStatusLabel.Text = 
            System.String.Format (
            "Prova caducada - error '{0}'", 
            WZ.RO
            )
            ;
        } else {
          trialStatusLabel.Text = "Prova caducada";
        }
        
        trialStatusLabel.ForeColor = System.Drawing.Color.Red;
        MB.Enabled = false;
      } else {
        trialStatusLabel.Text = "VersiĂł prova de " + productName + ".";
      }
    }
    
    private void UpdateLicensePanel() {
      licensePromptLabel.Text = "Introdueixi clau lliĂ¨ncia per " + productName + ".txt.";
      
      // Each visit clears the error from the previous activation attempt.
      errorLabel.Visible = false;
      showComputerCodeButton.Visible = showComputerCode;
    }
    
    private void UpdateLicensedPanel() {
      licensedProductLabel.Text = "Produte: " + productName + " versiĂł ";
      
      // A publisher message appears only when UG is non-empty. Otherwise its label is hidden
      // rather than left showing stale text.
      if (!XS(WZ.UG)) {
        publisherMessageLabel.Text = "Missatge de l'editor: " + WZ.UG;
        publisherMessageLabel.Visible = true;
      } else {
        publisherMessageLabel.Visible = false;
      }
    }
    
    private void UpdateStatusPanel() {
      // The column is hidden when no VJ text is set, or when ZX fails and no date check applies.
      // Controls.Clear removes the old bars before new ones are added.
      if (WZ.VJ == null || WZ.VJ == System.String.Empty || (!WZ.ZX ( ) && (!JZ || !WZ.PG))) {
        statusPanel.Visible = false;
        return;
      }
      
      statusPanel.Visible = true;
      statusPanel.Controls.Clear();
      
      if (JZ) {
        if (WZ.PG) {
          // Counts whole calendar days. For example, WG on day 10 and today on day 7 give 3, with
          // OG on day 1 giving a total of 9, so the bar is AO(caption, 3, 9). Negative results are
          // clamped to 0.
          System.TimeSpan remainingSpan =
              (WZ.WG.Date -
              System.DateTime.Now.Date);
          
          int daysLeft =  (int) remainingSpan.Days;
          
          if(daysLeft < 0) {
            daysLeft = 0;
          }
          
          System.String caption = 
              System.String.Format(
              "Dies prova eval {0} ({1} dies)", 
              WZ.WG.ToString("d"), daysLeft);

          int totalDays = (
              (WZ.WG.Date - 
              WZ.OG.Date).Days);
          
          if(totalDays < 0) {
            totalDays = 0;
          }

          AO dateItem = new AO ( caption, daysLeft, totalDays ); 
          
          statusPanel.Controls.Add( dateItem );
          dateItem.Dock = System.Windows.Forms.DockStyle.Top;
        }
      }

      if(WZ.KW) {
        // Shows the current run as remaining plus one. For example, JW 10 and WW 7 give "4 de 10".
        int execution = WZ.JW - WZ.WW;
        
        if(execution<0) {
          execution = 0;
        } else {
          execution+=1;
        }

        System.String caption = System.String.Format(
            "Utilitzacions eval, utilitzacio {0} de {1}",
            execution,
            WZ.JW
            );

        AO executionItem = 
            new AO (
            caption,
            execution,
            (
            int)
            WZ.JW
            );

        statusPanel.Controls.Add(executionItem);
        executionItem.Dock = System.Windows.Forms.DockStyle.Top;
      }

      if (WZ.UW) {
        // Days are counted as VW minus XW, plus one only while below VW. VW 30 and XW 28 give 3,
        // while XW 0 gives 30 instead of 31.
        int usageDay = WZ.VW - WZ.XW;
        
        if(usageDay<0) {
          usageDay = 0;
        }
        else if(usageDay < WZ.VW) {
          usageDay+=1;
        }

        System.String caption = System.String.Format(
            "Dies eval, dia {0} de {1}",
            usageDay,
            WZ.VW
            );
        
        AO usageDayItem = 
            new AO(
            caption,
            usageDay,
            (
            int)
            WZ.VW
            );

        statusPanel.Controls.Add(usageDayItem);
        usageDayItem.Dock = System.Windows.Forms.DockStyle.Top;
      }

      if (WZ.AW) {
        // Uses the same scheme with RW and FW. RW 14 and FW 14 give day 1, and a negative
        // difference becomes 0.
        int uniqueDay = WZ.RW - WZ.FW;
        
        if(uniqueDay<0) {
          uniqueDay = 0;
        }
        else if(uniqueDay<WZ.RW) {
          uniqueDay+=1;
        }
        
        System.String caption = System.String.Format(
            "Dies eval, dia {0} de {1}",
            uniqueDay,
            WZ.RW
            );
        
        AO uniqueDayItem = 
            new AO (
                caption,
                uniqueDay,
                (
                int)
                WZ.RW
                );

        statusPanel.Controls.Add(uniqueDayItem);
        uniqueDayItem.Dock = System.Windows.Forms.DockStyle.Top;
      }
    }
    
    private void OnFormLoad(
      System.Object sender, 
      System.EventArgs e
      ) {
      // Sizes the window to the status column plus one panel. Setting MinimumSize after that stops
      // the user from shrinking it further.
      ClientSize = new System.Drawing.Size(
          this.statusPanel.Width + this.informationPanel.Width,
          informationPanel.Height);
      MinimumSize = Size;
      panels = new System.Windows.Forms.Panel[] { licensePanel, informationPanel, licensedPanel, computerCodePanel };
      Text = this.productName;

      if (PZ == LO.O) {
        ShowPanel(informationPanel);
      } else {
        ShowPanel(licensePanel);
      }
    }
    
    private void OnLoadFileClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      System.Windows.Forms.OpenFileDialog dialog = 
          new System.Windows.Forms.OpenFileDialog();
      dialog.Filter = "Lliteta de llicĂ¨ncia digital (*.txt)|*.txt";
      
      if (dialog.ShowDialog(this) == 
          System.Windows.Forms.
          DialogResult.OK) {
        // The whole file replaces the text box content. The using block closes the reader even if
        // reading throws.
        using (System.IO.StreamReader reader = System.IO.File.OpenText(dialog.FileName)) {
          licenseTextBox.Text = reader.ReadToEnd();
        }
      }
    }

    private void OnPasteClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      System.Windows.Forms.IDataObject data = 
          System.Windows.Forms.Clipboard.
          GetDataObject();
      // Passing true allows conversion from other text formats. The "as" cast yields null for
      // non-string data, which leaves the box empty.
      licenseTextBox.Text = data.GetData(
          System.Windows.Forms.DataFormats.Text,
          true
          ) as 
          System.String;
    }
    
    private void OnActivateClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      try {
        if (XS(licenseTextBox.Text)) {
          errorLabel.Text = "Teclegi la vostra clau lliĂ¨ncia.";
          errorLabel.Visible = true;
          return;
        }
        
        if(!XS(licenseTextBox.Text)) {
          errorLabel.Text = 
            "Activant el producte. Espero...";
          
          // Lets the waiting message paint before the possibly slow IK call blocks the UI thread.
          System.Windows.Forms.Application.DoEvents ( );
          
          // The key is tried on a new object of WZ's runtime type, so a rejected key leaves WZ
          // untouched. The seven copied members carry the settings the check needs. Any failure
          // here, including from CreateInstance, ends in the catch below.
          A.SS candidate = 
              System.Activator.
              CreateInstance(
                  WZ.GetType()
                  ) as
              A.SS;

          candidate.FV = WZ.FV;
          candidate.MX = WZ.MX;
          candidate.PJ = WZ.PJ;
          candidate.XV = WZ.XV;
          candidate.HP = WZ.HP;
          candidate.YV = WZ.YV;
          candidate.TV = WZ.TV;
          
          A.BS result = candidate.IK(
              licenseTextBox.Text, 
              System.String.Empty);

          // BS.O means IK rejected the text. The explanation is taken from UK for
          // SerialCodeInvalid and appended to the message.
          if(result == A.BS.O) {
            System.String message = 
                "La clau lliĂ¨ncia no Ă©s vĂ lida o ha " +
                "caducat";
            
            System.Exception error = candidate.UK(
                A.MS.SerialCodeInvalid
                );

            if(error != null && !XS(error.Message)) {
              message += error.Message;
            } else {
              message += "Error desconegut.";
            }

            errorLabel.Text = message;
            errorLabel.Visible = true;
            return;
          }
          
          if(result == A.BS.J) {
            // Only a BS.J result stores the entered text as the candidate's VJ.
            candidate.VJ = licenseTextBox.Text;
          }
          
          // JO runs on the old object before it is replaced. From here on, WZ is the candidate,
          // which US later tells apart from its saved original.
          if(candidate.RO == 0 ) {
            WZ.JO();
            WZ = candidate;
          }
          
          // Nonzero flags keep the user on the entry panel with the code and UK's message. Zero
          // flags switch to the licensed panel.
          if(candidate.RO != 0 ) {
            System.String details = "Error " + 
                candidate.RO.ToString();

            System.Exception error = candidate.UK(
                candidate.RO
                );

            if(error!=null) {
              details+=" - " + error.Message;
            }
            
            errorLabel.Text = "La llicĂ¨ncia no Ă©s vĂ lida. " +
                details;
            
            errorLabel.Visible = true;
          } else {
            ShowPanel(licensedPanel);
          }
        }
      } catch(System.Exception ex) {
        errorLabel.Text = 
            ex.GetType().ToString()+
            " excepciĂł en accedir al registre. " +
            "Verifiqueu permisos - "  +
            ex.Message;
        
        errorLabel.Visible = true;
      }
    }
    
    private void OnTrialClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      ShowPanel(informationPanel);
    }

    private void OnCloseClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      Close();
    }
    
    private void OnEnterLicenseClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      closedForLicense = true;
      Close();
    }

    private void OnGetUnlockKeyClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      try {
        // Failures to open the purchase link are swallowed, so the dialog stays usable.
        PS(purchaseUrl);
      } catch { }
    }
    
    private void OnDialogClosing(
      System.Object sender, 
      System.ComponentModel.CancelEventArgs e
      ) {
      // Unless the enter-license button caused the close, the result is forced to OK so that US
      // goes on to check WZ. On that button's path, the result stays as the close left it.
      if(!closedForLicense) {
        DialogResult = System.Windows.Forms.DialogResult.OK;
      }
    }

    private void OnShowComputerCodeClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      ShowPanel(computerCodePanel);
    }

    private void OnCopyComputerCodeClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      System.Windows.Forms.DataObject data = 
          new System.Windows.Forms.
          DataObject(
          System.Windows.Forms.DataFormats.Text, 
          computerCodeTextBox.Text
          );
      System.Windows.Forms.Clipboard.
          SetDataObject(data);
    }

    private void OnBackToLicenseClick(
      System.Object sender, 
      System.EventArgs e
      ) {
      ShowPanel(licensePanel);
    }

    /// <summary>
    /// Both overloads treat null and zero length alike, returning true for either.
    /// </summary>
    internal static bool XS(System.Array value) {
      if (value == null || value.Length == 0) { 
        return true;
      }
      
      return false;
    }
    
    internal static bool XS(
      System.String value
      ) {
      if (value == null || value.Length == 0) {
        return true;
      }
      
      return false;
    }
          
    internal static void PS(
      System.String url
      ) {
      // With shell execute and the "open" verb, the system opens the string with its default
      // handler, so a URL goes to the browser. The returned process is not used.
      System.Diagnostics.ProcessStartInfo startInfo = 
          new System.Diagnostics.
          ProcessStartInfo(url, System.String.Empty);
      startInfo.UseShellExecute = true;
      startInfo.Verb = "open";
      startInfo.WindowStyle =
          System.Diagnostics.
          ProcessWindowStyle.Maximized;
      System.Diagnostics.Process process = 
          System.Diagnostics.
          Process.Start(startInfo);
    }
    
    internal bool US( ) {
      A.SS original = WZ;
      
      // In LO.O mode, when ZX fails and no date check applies, the method returns true without
      // showing anything.
      if(PZ == LO.O) {
        if (!original.ZX ( ) && (!JZ || !original.PG)) {
          return true;
        }
      }
      
      A.MS previousStatus = original.RO;
      
      System.Windows.Forms.DialogResult
          result = ShowDialog();
      
      // After the dialog, WZ counts as usable only if UJ holds, SX does not, and, when JZ is set,
      // PG is off or today is not past WG.
      if(DialogResult != 
          System.Windows.Forms.
          DialogResult.Cancel ) {
        if (WZ.UJ() && 
            !WZ.SX() && 
            (
            !JZ || (
            !WZ.PG ||
            System.DateTime.
            Now <= WZ.WG
            )
            )
            ) {
          // A different VJ means activation swapped in a new object. PV copies it into the
          // original, and QO is called on the original afterwards.
          if (original.VJ != WZ.VJ) {
            original.PV(WZ);
            original.QO();
          }

          return true;
        }
      }

      // Any path that does not return true calls BX on the original unless SX holds, and the
      // method then returns false.
      if (!original.SX()) { 
        original.BX(); 
      }
      
      return false;
    }
  }
}
