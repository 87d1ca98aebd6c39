/*
 * Shows an attachment's owner, creation and modified dates, name, original file name and original
 * local path, with buttons to view the attachment and to set or replace its file. After data
 * loads, the file-name box is derived from the path and the replace button's caption follows
 * whether a path exists. Replacing opens a file dialog filtered to the current extension, asks for
 * confirmation only when a file is already set, and uploads through the API. On success the name,
 * file name and path boxes are updated to the new file. The static ReplaceAttachment returns the
 * uploaded path or an empty string, so callers test its length to tell whether an upload happened.
 */
namespace SolvoTro
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Summary description for Plugin_Attachment.
    /// </summary>
    public class Plugin_Attachment : WinViewBase
    {
        private FieldLabel ultraLblAttachment_Path;
        private CBLabel ultraLabel10;
        private LinkLabel linkLabel1;
        private UltraButton ultraButtonOpenAttachment;
        private CBFieldControl txtShortName;
        private FieldLabel mesaLabel1;
        private UltraButton ultraBtnReplace;
        private UltraTextEditor txtFileName;
        /// <summary>
        /// Holds the attachment's path; the file-name box and the replace button's caption are both
        /// derived from its text.
        /// </summary>
        private CBFieldControl txtPath;
        private CBPropertyLabel propModifiedDate;
        private CBPropertyLabel propCreateDate;
        private CBPropertyLabel propOwner;
        private CBLabel ultraLabel3;
        private CBLabel ultraLabel4;
        private CBLabel ultraLabel1;
        // Required designer variable.
        private Container components = null;

        public Plugin_Attachment()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then always lets
        /// the base class release its own resources.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraLblAttachment_Path = new Mesa.FieldLabel();
            this.txtShortName = new Mesa.CBFieldControl();
            this.ultraButtonOpenAttachment = new Infragistics.Win.Misc.UltraButton();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.ultraLabel10 = new Mesa.CBLabel();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.ultraBtnReplace = new Infragistics.Win.Misc.UltraButton();
            this.txtFileName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.txtPath = new Mesa.CBFieldControl();
            this.propModifiedDate = new Mesa.CBPropertyLabel();
            this.propCreateDate = new Mesa.CBPropertyLabel();
            this.propOwner = new Mesa.CBPropertyLabel();
            this.ultraLabel3 = new Mesa.CBLabel();
            this.ultraLabel4 = new Mesa.CBLabel();
            this.ultraLabel1 = new Mesa.CBLabel();
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraLblAttachment_Path
            // 
            this.ultraLblAttachment_Path.Location = new System.Drawing.Point(25, 91);
            this.ultraLblAttachment_Path.Name = "ultraLblAttachment_Path";
            this.ultraLblAttachment_Path.Size = new System.Drawing.Size(120, 21);
            this.ultraLblAttachment_Path.TabIndex = 10;
            this.ultraLblAttachment_Path.TabStop = false;
            this.ultraLblAttachment_Path.Text = "Original Local Path";
            this.ultraLblAttachment_Path.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShortName
            // 
            this.txtShortName.Enabled = false;
            this.txtShortName.Location = new System.Drawing.Point(151, 37);
            this.txtShortName.Name = "txtShortName";
            this.txtShortName.Size = new System.Drawing.Size(519, 21);
            this.txtShortName.TabIndex = 7;
            // 
            // ultraButtonOpenAttachment
            // 
            this.ultraButtonOpenAttachment.Location = new System.Drawing.Point(25, 118);
            this.ultraButtonOpenAttachment.Name = "ultraButtonOpenAttachment";
            this.ultraButtonOpenAttachment.Size = new System.Drawing.Size(105, 23);
            this.ultraButtonOpenAttachment.TabIndex = 12;
            this.ultraButtonOpenAttachment.Text = "View Attachment";
            this.ultraButtonOpenAttachment.Click += new System.EventHandler(this.ultraButtonOpenAttachment_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(0, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(100, 23);
            this.linkLabel1.TabIndex = 0;
            // 
            // ultraLabel10
            // 
            this.ultraLabel10.Location = new System.Drawing.Point(25, 10);
            this.ultraLabel10.Name = "ultraLabel10";
            this.ultraLabel10.Size = new System.Drawing.Size(120, 21);
            this.ultraLabel10.TabIndex = 0;
            this.ultraLabel10.TabStop = false;
            this.ultraLabel10.Text = "Owner";
            this.ultraLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(25, 37);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(120, 21);
            this.mesaLabel1.TabIndex = 6;
            this.mesaLabel1.TabStop = false;
            this.mesaLabel1.Text = "Name";
            this.mesaLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraBtnReplace
            // 
            this.ultraBtnReplace.Location = new System.Drawing.Point(136, 118);
            this.ultraBtnReplace.Name = "ultraBtnReplace";
            this.ultraBtnReplace.Size = new System.Drawing.Size(116, 23);
            this.ultraBtnReplace.TabIndex = 13;
            this.ultraBtnReplace.Text = "Replace Attachment";
            this.ultraBtnReplace.Click += new System.EventHandler(this.ultraBtnReplace_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(151, 64);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(519, 21);
            this.txtFileName.TabIndex = 9;
            // 
            // txtPath
            // 
            this.txtPath.AlwaysReadOnly = true;
            this.txtPath.Enabled = false;
            this.txtPath.Location = new System.Drawing.Point(151, 91);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(519, 21);
            this.txtPath.TabIndex = 11;
            // 
            // propModifiedDate
            // 
            this.propModifiedDate.BackColor = System.Drawing.Color.White;
            this.propModifiedDate.Border = true;
            this.propModifiedDate.Location = new System.Drawing.Point(582, 10);
            this.propModifiedDate.Name = "propModifiedDate";
            this.propModifiedDate.PropertyField = MesaUtilities.ObjectField.Modified;
            this.propModifiedDate.Size = new System.Drawing.Size(88, 21);
            this.propModifiedDate.TabIndex = 5;
            this.propModifiedDate.TabStop = false;
            this.propModifiedDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propCreateDate
            // 
            this.propCreateDate.BackColor = System.Drawing.Color.White;
            this.propCreateDate.Border = true;
            this.propCreateDate.Location = new System.Drawing.Point(392, 10);
            this.propCreateDate.Name = "propCreateDate";
            this.propCreateDate.PropertyField = MesaUtilities.ObjectField.Created;
            this.propCreateDate.Size = new System.Drawing.Size(88, 21);
            this.propCreateDate.TabIndex = 3;
            this.propCreateDate.TabStop = false;
            this.propCreateDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propOwner
            // 
            this.propOwner.BackColor = System.Drawing.Color.White;
            this.propOwner.Border = true;
            this.propOwner.Location = new System.Drawing.Point(151, 10);
            this.propOwner.Name = "propOwner";
            this.propOwner.PropertyField = MesaUtilities.ObjectField.Owner;
            this.propOwner.Size = new System.Drawing.Size(139, 21);
            this.propOwner.TabIndex = 1;
            this.propOwner.TabStop = false;
            this.propOwner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.Location = new System.Drawing.Point(296, 10);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel3.TabIndex = 2;
            this.ultraLabel3.TabStop = false;
            this.ultraLabel3.Text = "Creation Date";
            this.ultraLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.Location = new System.Drawing.Point(486, 10);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel4.TabIndex = 4;
            this.ultraLabel4.TabStop = false;
            this.ultraLabel4.Text = "Modified Date";
            this.ultraLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Location = new System.Drawing.Point(25, 64);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(120, 21);
            this.ultraLabel1.TabIndex = 8;
            this.ultraLabel1.TabStop = false;
            this.ultraLabel1.Text = "Original File Name";
            this.ultraLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Plugin_Attachment
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraLabel4);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.ultraLabel3);
            this.Controls.Add(this.txtShortName);
            this.Controls.Add(this.ultraBtnReplace);
            this.Controls.Add(this.ultraButtonOpenAttachment);
            this.Controls.Add(this.ultraLblAttachment_Path);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.ultraLabel10);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.propModifiedDate);
            this.Controls.Add(this.propCreateDate);
            this.Controls.Add(this.propOwner);
            this.Name = "Plugin_Attachment";
            this.Size = new System.Drawing.Size(680, 153);
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public override void DataLoaded()
        {
            base.DataLoaded();
            // GetFileName keeps the text after the last directory separator, so "C:\docs\plan.pdf"
            // gives "plan.pdf" and an empty path gives an empty name.
            this.txtFileName.Text = Path.GetFileName(this.txtPath.Text);
            this.SetButtonCaption();
        }

        /// <summary>
        /// Returns the path the user picked, or an empty string if the dialog is cancelled.
        /// </summary>
        private static string FindAttachmentFile(IWin32Window owner, string currentPath)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            try
            {
                // GetExtension keeps the leading dot, so ".pdf" yields the filter ".pdf
                // files|*.pdf|All files (*.*)|*.*", listing files of the current type first.
                string extension = Path.GetExtension(currentPath);
                if (!string.IsNullOrEmpty(extension))
                {
                    openFileDialog.Filter =
                        string.Format("{0} files|*{0}|All files (*.*)|*.*", extension);
                }
                else
                {
                    // With no current path or no extension, only the all-files entry is offered.
                    openFileDialog.Filter = "All files (*.*)|*.*";
                }
                openFileDialog.CheckPathExists = true;
                // The dialog only accepts a file that already exists.
                openFileDialog.CheckFileExists = true;
                openFileDialog.Multiselect = false;
                openFileDialog.FileName = currentPath;
                if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
                {
                    return openFileDialog.FileName;
                }
            }
            finally
            {
                // Runs on both return paths and on an exception, so the dialog is always disposed.
                if (openFileDialog != null)
                {
                    ((IDisposable)openFileDialog).Dispose();
                }
            }
            return string.Empty;
        }

        private void ultraBtnReplace_Click(object sender, System.EventArgs e)
        {
            this.ReplaceAttachment();
        }

        private void ReplaceAttachment()
        {
            // The name is read before the upload and written into the short-name box only if the
            // upload goes ahead.
            string name = Controller.Name;
            string fileToUpload = ReplaceAttachment(this, MesaApiUi, this.Controller.ObjectId, this.txtPath.Text);
            // An empty result means cancel, a declined confirmation or a missing file; the boxes
            // keep their values, but the caption is refreshed either way.
            if (fileToUpload.Length > 0)
            {
                this.txtShortName.Text = name;
                this.txtFileName.Text = Path.GetFileName(fileToUpload);
                this.txtPath.Text = fileToUpload;
            }
            this.SetButtonCaption();
        }

        /// <summary>
        /// Asks for a file and uploads it onto the attachment (also from an Attachments list's
        /// Replace...); the uploaded file's path, or an empty string when nothing was uploaded.
        /// </summary>
        internal static string ReplaceAttachment(IWin32Window owner, MesaApiUi mesaApiUi, Guid attachmentId, string currentPath)
        {
            string fileToUpload = FindAttachmentFile(owner, currentPath);
            // The chosen path is checked again on disk before anything is uploaded.
            if ((!string.IsNullOrEmpty(fileToUpload)) && File.Exists(fileToUpload))
            {
                bool okToUpload = false;
                // A non-empty current path means an existing file would be overwritten, so the
                // user must answer Yes; with no path the upload proceeds without asking.
                if (!string.IsNullOrEmpty(currentPath))
                {
                    string message = "Are you sure you want to replace the file for the specified attachment?  The previous file will be completely removed and can not be retrieved.";
                    if (MesaUtils.ShowMsgBoxQuestionYesNo(message) == DialogResult.Yes)
                    {
                        okToUpload = true;
                    }
                }
                else
                {
                    okToUpload = true;
                }

                if (okToUpload)
                {
                    mesaApiUi.UploadAttachmentWithProgress(attachmentId, fileToUpload, new Guid());
                    return fileToUpload;
                }
            }
            return string.Empty;
        }

        private void SetButtonCaption()
        {
            // An empty path shows "Set Attachment", any other path "Replace Attachment".
            if (this.txtPath.Text.Length == 0)
            {
                this.ultraBtnReplace.Text = "Set Attachment";
            }
            else
            {
                this.ultraBtnReplace.Text = "Replace Attachment";
            }
        }

        private void ultraButtonOpenAttachment_Click(object sender, System.EventArgs e)
        {
            // Opens by the same object id that ReplaceAttachment uploads to.
            this.OpenAttachment(this.Controller.ObjectId);
        }
    }
}
