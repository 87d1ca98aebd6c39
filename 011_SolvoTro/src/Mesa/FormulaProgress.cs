/*
 * A small fixed-size dialog that shows progress for a formula run already started elsewhere. It is
 * built with the model and the run's handle, creates its own FormulaProcessorPresenter, and on
 * Load asks the presenter to begin polling that handle. The presenter then updates its main and
 * sub-progress bars. On completion the form waits two seconds and closes itself with DialogResult
 * OK on success or Cancel otherwise. HasFormulaSelector returns false so the presenter skips
 * loading the object list, and the list-setting and control-enabling view methods do nothing.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    public class FormulaProgress : System.Windows.Forms.Form, IFormulaProcessorView
    {
        #region Constants

        private const int CLOSEDELAY = (2000); // 2 seconds

        #endregion

        #region Fields

        /// <summary>
        /// Stored by ProcessingComplete and read when the delayed close picks the DialogResult.
        /// </summary>
        private bool _wasSuccessful = false;
        /// <summary>
        /// Handle of the run to watch, given to the constructor and used when the form loads.
        /// </summary>
        private Guid _progressId = Guid.Empty;
        private System.ComponentModel.IContainer components = null;


        private void FormulaProgress_Load(object sender, EventArgs e)
        {
            // Polling begins only on Load, after the constructor has stored the handle.
            Presenter.BeginCheckingProgress(_progressId);
        }

        #endregion

        #region Public Properties

        public IFormulaProcessorPresenter Presenter { get; set; }
        public int ObjectType { get; set; }
        public int FieldType { get; set; }
        public bool HasFormulaSelector { get { return false; } }

        #endregion

        #region Constructors

        public FormulaProgress(IFormulaProcessorModel model, Guid progressId)
        {
            InitializeComponent();
            // The presenter's constructor calls back into this view, including ShowProgress, so
            // InitializeComponent must run first for pnlStatus to exist.
            Presenter = new FormulaProcessorPresenter(this, model);

            _progressId = progressId;
        }

        #endregion

        #region UI Methods

        public void SetObjectList(List<SchemaObject> objectList)
        {
            // handled on user control, exists to satisfy interface implementation
        }

        public void SetFieldList(List<FormulaModel> fieldList)
        {
            // handled on user control, exists to satisfy interface implementation
        } 

        public void EnableControls(bool enable)
        {
        }

        public void ShowProgress(bool show, bool showSubProgress)
        {
            // showSubProgress is ignored; the whole panel with both bars is shown or hidden.
            pnlStatus.Visible = show;
        }

        public void UpdateProgress(string message, int percentComplete)
        {
            // Only the bar changes; the message is not displayed. ProgressBar accepts values from
            // Minimum to Maximum, 0 to 100 by default, and throws outside that range.
            this.progStatus.Value = percentComplete;
        }

        public void UpdateSubProgress(string message, int percentComplete)
        {
            // The message replaces the label's "Sub-Status:" caption.
            this.lblSubStatus.Text = message;
            this.progSubStatus.Value = percentComplete;
        }

        public void ProcessingComplete(bool success)
        {
            _wasSuccessful = success;

            if (success)
            {
                this.lblStatus.Text = "All formulas processed successfully.";
            }

            // as non-modal forms, we need to close ourselves due to asynchronous processing
            var closeTimer = new System.Timers.Timer();
            closeTimer.AutoReset = false;
            closeTimer.Interval = CLOSEDELAY;
            closeTimer.Elapsed += closeTimer_Elapsed;
            // SynchronizingObject makes Elapsed run on the form's UI thread, so CloseForm may
            // touch the form; with AutoReset false it fires once, two seconds later.
            closeTimer.SynchronizingObject = this;
            closeTimer.Start();
        }

        private void closeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CloseForm();
        }

        private void CloseForm()
        {
            if (_wasSuccessful)
            {
                // DialogResult records the outcome for a caller that showed the form as a dialog;
                // Close then closes it in either case.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }

            this.Close();
        }

        public void ShowError(string errorMessage)
        {
            MesaUtilities.MesaUtils.ShowErrMsg(errorMessage);
        }

        public void ClearError()
        {
        }

        #endregion


        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a panel filling the fixed dialog, with the sub-status label and bar above the
        /// overall label and bar, and wires Load to FormulaProgress_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.progStatus = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.progSubStatus = new System.Windows.Forms.ProgressBar();
            this.lblSubStatus = new System.Windows.Forms.Label();
            this.pnlStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // progStatus
            // 
            this.progStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progStatus.Location = new System.Drawing.Point(12, 87);
            this.progStatus.Name = "progStatus";
            this.progStatus.Size = new System.Drawing.Size(359, 23);
            this.progStatus.TabIndex = 1;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 71);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(86, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Overall progress:";
            // 
            // pnlStatus
            // 
            this.pnlStatus.Controls.Add(this.progSubStatus);
            this.pnlStatus.Controls.Add(this.progStatus);
            this.pnlStatus.Controls.Add(this.lblSubStatus);
            this.pnlStatus.Controls.Add(this.lblStatus);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStatus.Location = new System.Drawing.Point(0, 0);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(383, 132);
            this.pnlStatus.TabIndex = 1;
            // 
            // progSubStatus
            // 
            this.progSubStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progSubStatus.Location = new System.Drawing.Point(12, 25);
            this.progSubStatus.Name = "progSubStatus";
            this.progSubStatus.Size = new System.Drawing.Size(359, 23);
            this.progSubStatus.TabIndex = 1;
            // 
            // lblSubStatus
            // 
            this.lblSubStatus.AutoSize = true;
            this.lblSubStatus.Location = new System.Drawing.Point(12, 9);
            this.lblSubStatus.Name = "lblSubStatus";
            this.lblSubStatus.Size = new System.Drawing.Size(62, 13);
            this.lblSubStatus.TabIndex = 0;
            this.lblSubStatus.Text = "Sub-Status:";
            // 
            // FormulaProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 132);
            this.Controls.Add(this.pnlStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormulaProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Formula Progress";
            this.Load += new System.EventHandler(this.FormulaProgress_Load);
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ProgressBar progStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.ProgressBar progSubStatus;
        private System.Windows.Forms.Label lblSubStatus;
    }
}
