/*
 * Wraps AddObjectControl in a fixed modal dialog with OK and Cancel. OK is enabled only while both
 * names are non-empty, which is checked on load and on each name-change event from the control.
 * Pressing OK calls Save, which, when saveChanges is set, passes the control's names, modes, image
 * key and track-deletion flag to MesaApiUi.AddObject and keeps the returned object type. A failed
 * save leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MesaApi;

namespace Mesa
{
    public class AddObjectForm : Form
    {
        private AddObjectControl addObjectControl1;
        private Infragistics.Win.Misc.UltraButton btnCancel;
        private Infragistics.Win.Misc.UltraButton btnOK;

        #region Properties

        public String NameSingular
        {
            get { return addObjectControl1.NameSingular; }
            set { addObjectControl1.NameSingular = value; }
        }

        public String NamePlural
        {
            get { return addObjectControl1.NamePlural; }
            set { addObjectControl1.NamePlural = value; }
        }

        public int ShowMode
        {
            get { return addObjectControl1.ShowMode; }
        }

        public int HideMode
        {
            get { return addObjectControl1.HideMode; }
        }

        public String ImageKey
        {
            get { return addObjectControl1.ImageKey; }
            set { addObjectControl1.ImageKey = value; }
        }

        public bool TrackDeletion
        {
            get { return addObjectControl1.TrackDeletion;}
        }

        /// <summary>
        /// Stays 0 until a save succeeds with saveChanges set, then holds the value AddObject
        /// returned; btnOK_Click reads it to avoid adding twice.
        /// </summary>
        private int objectType = 0;
        public int ObjectType
        {
            get { return this.objectType; }
        }

        #endregion //Properties
        /// <summary>
        /// When false, Save reports success without calling the API, so ObjectType stays 0.
        /// </summary>
        private bool saveChanges = true;
        private MesaApiUi mesaApiUi = null;

        public AddObjectForm(bool saveChanges, MesaApiUi mesaApiUi)
        {
            InitializeComponent();
            this.mesaApiUi = mesaApiUi;
            this.saveChanges = saveChanges;
        }

        /// <summary>
        /// Exceptions from AddObject go to CustomExceptionHandler and make the result false;
        /// objectType is then left unchanged.
        /// </summary>
        private bool Save()
        {
            bool retVal = true;
            if (this.saveChanges)
            {
                try
                {
                    this.objectType = mesaApiUi.AddObject(this.NameSingular, this.NamePlural, this.ShowMode, this.HideMode, this.ImageKey, addObjectControl1.TrackDeletion);
                }
                catch (Exception ex)
                {
                    retVal = false;
                    CustomExceptionHandler.HandleException(ex, false, true);
                }
            }
            return retVal;
        }

        #region Event Handlers

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Zero means nothing has been added yet. A non-zero type skips Save and just accepts
            // the dialog.
            if (this.objectType == 0)
            {
                //attempt to add the object
                if (this.Save())
                    this.DialogResult = DialogResult.OK;
            }
            else
            {
                //the object was already added, so just return OK
                this.DialogResult = DialogResult.OK;
            }
            // The dialog closes only when DialogResult is OK, so a failed save leaves the input
            // in place for a retry.
            if (this.DialogResult == DialogResult.OK)
                this.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // btnCancel's DialogResult is Cancel in InitializeComponent, so closing here reports
            // Cancel to the caller.
            this.Close();
        }

        #endregion //Event Handlers

        /// <summary>
        /// Enables the OK button when both names are entered
        /// </summary>
        private void EnableControls()
        {
            // Both names are read straight from the control's text boxes, so text made only of
            // spaces counts as entered.
            this.btnOK.Enabled = !String.IsNullOrEmpty(this.NamePlural) &&
                                !String.IsNullOrEmpty(this.NameSingular);
        }

        /// <summary>
        /// Handles both NameSingularChanged and NamePluralChanged, so every edit to either name
        /// rechecks the OK button.
        /// </summary>
        private void addObjectControl1_ObjectChanged(object sender, System.EventArgs e)
        {
            this.EnableControls();
        }

        private void AddObjectForm_Load(object sender, System.EventArgs e)
        {
            // The names start empty, so OK starts disabled unless a caller set them before the
            // form was shown.
            EnableControls();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.btnOK = new Infragistics.Win.Misc.UltraButton();
            this.addObjectControl1 = new AddObjectControl();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(506, 350);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(425, 350);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // addObjectControl1
            // 
            this.addObjectControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.addObjectControl1.Location = new System.Drawing.Point(12, 12);
            this.addObjectControl1.MinimumSize = new System.Drawing.Size(255, 144);
            this.addObjectControl1.Name = "addObjectControl1";
            this.addObjectControl1.Size = new System.Drawing.Size(569, 323);
            this.addObjectControl1.TabIndex = 0;
            this.addObjectControl1.NameSingularChanged += new System.EventHandler(this.addObjectControl1_ObjectChanged);
            this.addObjectControl1.NamePluralChanged += new System.EventHandler(this.addObjectControl1_ObjectChanged);
            // 
            // AddObjectForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(593, 385);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.addObjectControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddObjectForm";
            this.ShowInTaskbar = false;
            this.Text = "Add a New Item";
            this.Load += new System.EventHandler(this.AddObjectForm_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
