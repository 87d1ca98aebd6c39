/*
 * A fixed-size progress dialog for a folder scan. Callers update its labels through SetStatus and
 * the public progress bar, and poll CloseNow to learn whether the user asked to stop. Cancel works
 * in two stages: the first click only sets the flag and relabels the button Close, and a second
 * click closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DormeNo
{
  [System.Runtime.InteropServices.ComVisible(false)]
  public class ScanStatusForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.Container components;
    public Label lblFolderName;
    public Label lblProcess;
    public ProgressBar progressBarScan;
    private Infragistics.Win.Misc.UltraButton ultrabtnCancel;
    private bool closeNow = false;
    public bool CloseNow
    {
      get
      {
        return closeNow;
      }
    }

    public ScanStatusForm()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanStatusForm));
      this.lblFolderName = new Label();
      this.lblProcess = new Label();
      this.progressBarScan = new ProgressBar();
      this.ultrabtnCancel = new Infragistics.Win.Misc.UltraButton();
      this.SuspendLayout();

      this.lblFolderName.Location = new Point(8, 15);
      this.lblFolderName.Name = "lblFolderName";
      this.lblFolderName.Size = new System.Drawing.Size(283, 16);
      this.lblFolderName.TabIndex = 0;
      this.lblFolderName.Text = "Scanning folder: ";

      this.lblProcess.Location = new Point(8, 39);
      this.lblProcess.Name = "lblProcess";
      this.lblProcess.Size = new System.Drawing.Size(283, 16);
      this.lblProcess.TabIndex = 1;
      this.lblProcess.Text = "Processing mail item";

      this.progressBarScan.Location = new Point(8, 63);
      this.progressBarScan.Name = "progressBarScan";
      this.progressBarScan.Size = new System.Drawing.Size(283, 16);
      this.progressBarScan.TabIndex = 2;

      //
      // ultrabtnCancel
      //
      this.ultrabtnCancel.DialogResult = DialogResult.Cancel;
      this.ultrabtnCancel.Location = new Point(211, 105);
      this.ultrabtnCancel.Name = "ultrabtnCancel";
      this.ultrabtnCancel.Size = new Size(75, 23);
      this.ultrabtnCancel.TabIndex = 3;
      this.ultrabtnCancel.Text = "Cancel";
      this.ultrabtnCancel.Click += new EventHandler(ultrabtnCancel_Click);
      //
      // ScanStatusForm
      //
      this.AutoScaleBaseSize = new Size(5, 14);
      this.CancelButton = this.ultrabtnCancel;
      this.ClientSize = new Size(298, 140);
      this.Controls.Add(this.ultrabtnCancel);
      this.Controls.Add(this.progressBarScan);
      this.Controls.Add(this.lblProcess);
      this.Controls.Add(this.lblFolderName);
      this.Font = new Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)resources.GetObject("$this.Icon"));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ScanStatusForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Scanning E-mail Folders...";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Branches on the caption text, so the "Cancel" and "Close" strings must match the captions
    /// set elsewhere; any other caption does nothing.
    /// </summary>
    private void ultrabtnCancel_Click(object sender, EventArgs e)
    {
      if (this.ultrabtnCancel.Text.Equals("Cancel"))
      {
        this.closeNow = true;
        this.ultrabtnCancel.Text = "Close";
        return;
      }
      else if (this.ultrabtnCancel.Text.Equals("Close"))
      {
        this.closeNow = true;
        Close();
      }
    }

    public void SetCancelButtonToClose()
    {
      this.ultrabtnCancel.Text = "Close";
      this.ultrabtnCancel.Refresh();
    }

    public void SetStatus(string msgProcess, string msgFolder)
    {
      this.lblProcess.Text = msgProcess;
      this.lblFolderName.Text = msgFolder;
      this.lblFolderName.Refresh();
      this.lblProcess.Refresh();
    }
  }

}
