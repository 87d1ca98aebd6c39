/*
 * Shows a small bordered "Saving template..." panel and runs a template save through
 * SaveTemplatePresenter, acting as its view. SaveNoWait stores the template, creates the presenter
 * with this panel as its view and starts the save. The view properties map straight onto the
 * stored MergeTemplateInfo, and most other view calls do nothing because the panel has no editors.
 * CloseView reports the outcome to the owner through the Done event as a SaveTemplateEventArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MesaApi;
using MesaUtilities;

namespace Mesa
{
    public class SaveTemplateIndicator : Panel, ISaveTemplateView
    {
        public event SaveTemplateEventHandler Done;

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        private SaveTemplatePresenter _presenter = null;
        /// <summary>
        /// Null until SaveNoWait assigns it, so the template properties below throw
        /// NullReferenceException if used before then.
        /// </summary>
        private MergeTemplateInfo _templateInfo = null;

        public SaveTemplateIndicator()
        {
            InitializeComponent();
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public MergeTemplateInfo Template
        {
            get { return _templateInfo; }
        }


        #region ISaveTemplateView implementation

        public string TemplateName
        {
            get { return _templateInfo.Name; }
            set { _templateInfo.Name = value; }
        }

        public string MailSubject
        {
            get { return _templateInfo.Subject; }
            set { _templateInfo.Subject = value; }
        }

        public int ObjectType
        {
            get { return _templateInfo.ObjectType; }
            set { _templateInfo.ObjectType = value; }
        }

        public string SenderName
        {
            get { return _templateInfo.SenderName; }
            set { _templateInfo.SenderName = value; }
        }

        public string SenderEmail
        {
            get { return _templateInfo.EmailAddress; }
            set { _templateInfo.EmailAddress = value; }
        }

        public string TabSection
        {
            get { return _templateInfo.Section; }
            set { _templateInfo.Section = value; }
        }

        public string Description
        {
            get { return _templateInfo.Description; }
            set { _templateInfo.Description = value; }
        }

        public bool Public
        {
            get { return _templateInfo.Public; }
            set { _templateInfo.Public = value; }
        }

        public bool Protected
        {
            get { return _templateInfo.Protected; }
            set { _templateInfo.Protected = value; }
        }

        /// <summary>
        /// Author and LastModified discard what they are given; the panel shows only its fixed
        /// saving message.
        /// </summary>
        public string Author
        {
            set { }
        }

        public string LastModified
        {
            set { }
        }

        /// <summary>
        /// Busy, enable, details and section calls are empty: the panel is itself the busy
        /// indicator and has no controls to toggle or fill.
        /// </summary>
        public void ShowBusyIndicator(string message)
        {
        }

        public void HideBusyIndicator() 
        {
        }

        public void EnableSecurityControls(bool enable) { }

        public void EnableEditing(bool enable) { }

        public void EnableSave(bool enable) { }

        public void ShowDetails(bool show) { }

        public void LoadSections(List<string> sectionList) { }

        public void SaveNoWait(MesaApiUi mesaApiUi, MergeTemplateInfo templateInfo)
        {
            // Assigned before the presenter is constructed, so any view property the presenter
            // reads already sees this template; each call replaces the previous presenter.
            _templateInfo = templateInfo;
            _presenter = new SaveTemplatePresenter(this, mesaApiUi, _templateInfo);

            _presenter.SaveNoWait();
        }

        public void CloseView(bool success)
        {
            //can't close a user control - so generate an event
            //owner can then determine what to do
            if (Done != null)
            {
                // Carries the stored template and success flag; with no subscriber the result is
                // dropped.
                Done(this, new SaveTemplateEventArgs(_templateInfo, success));
            }
        }


        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } 
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::SolvoTro.Properties.Resources.flower;
            this.pictureBox.Location = new System.Drawing.Point(8, 2);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(16, 16);
            this.pictureBox.TabIndex = 3;
            this.pictureBox.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(31, 4);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(92, 13);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Saving template...";
            // 
            // SaveTemplateIndicator
            // 
            this.BackColor = System.Drawing.SystemColors.Info;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblMessage);
            this.Name = "SaveTemplateIndicator";
            this.Size = new System.Drawing.Size(130, 23);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Controls

        private PictureBox pictureBox;
        private Label lblMessage;
        #endregion
    }

    /// <summary>
    /// Outcome of a save: the template, whether it succeeded, and a save type.
    /// </summary>
    public class SaveTemplateEventArgs : EventArgs
    {
        /// <summary>
        /// The single-argument form reports success.
        /// </summary>
        public SaveTemplateEventArgs(MergeTemplateInfo templateInfo) : this(templateInfo, true)
        {
        }

        public SaveTemplateEventArgs(MergeTemplateInfo templateInfo, bool success)
        {
            _templateInfo = templateInfo;
            _success = success;
        }

        public MergeTemplateInfo TemplateInfo
        {
            get { return _templateInfo; }
        }

        public bool Success
        {
            get { return _success; }
        }

	    /// <summary>
	    /// Neither constructor nor CloseView sets it, so it reads Invalid unless assigned
	    /// afterwards.
	    /// </summary>
	    public SaveType Type
	    {
		    get { return _type;}
		    set { _type = value;}
	    }


        private MergeTemplateInfo _templateInfo = null;
        private bool _success;
        private SaveType _type = SaveType.Invalid;
    }


}
