namespace DormeNo
{
    partial class DraftRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DraftRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CBDraftTab = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.BtnSelectAddresses = this.Factory.CreateRibbonButton();
            this.group2 = this.Factory.CreateRibbonGroup();
            this.NoUploadCheck = this.Factory.CreateRibbonCheckBox();
            this.DoBillingCheck = this.Factory.CreateRibbonCheckBox();
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group3 = this.Factory.CreateRibbonGroup();
            this.button1 = this.Factory.CreateRibbonButton();
            this.CBDraftTab.SuspendLayout();
            this.group1.SuspendLayout();
            this.group2.SuspendLayout();
            this.tab1.SuspendLayout();
            this.group3.SuspendLayout();
            this.SuspendLayout();
            // 
            // CBDraftTab
            // 
            this.CBDraftTab.Groups.Add(this.group1);
            this.CBDraftTab.Groups.Add(this.group2);
            this.CBDraftTab.Label = "Torlaro";
            this.CBDraftTab.Name = "CBDraftTab";
            // 
            // group1
            // 
            this.group1.Items.Add(this.BtnSelectAddresses);
            this.group1.Name = "group1";
            // 
            // BtnSelectAddresses
            // 
            this.BtnSelectAddresses.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnSelectAddresses.Image = global::ZenreZo.Properties.Resources.icons8_bookmark_30;
            this.BtnSelectAddresses.Label = "CB Addresses";
            this.BtnSelectAddresses.Name = "BtnSelectAddresses";
            this.BtnSelectAddresses.ShowImage = true;
            this.BtnSelectAddresses.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnSelectAddresses_Click);
            // 
            // group2
            // 
            this.group2.Items.Add(this.NoUploadCheck);
            this.group2.Items.Add(this.DoBillingCheck);
            this.group2.Label = "Settings";
            this.group2.Name = "group2";
            // 
            // NoUploadCheck
            // 
            this.NoUploadCheck.Description = "Specify to not upload the new email to the Torlaro server.";
            this.NoUploadCheck.Label = "No Torlaro Upload";
            this.NoUploadCheck.Name = "NoUploadCheck";
            this.NoUploadCheck.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NoUploadBox_Click);
            // 
            // DoBillingCheck
            // 
            this.DoBillingCheck.Description = "Open billing dialog to make time entry after email is sent.";
            this.DoBillingCheck.Label = "Open attach dialog upon sending email";
            this.DoBillingCheck.Name = "DoBillingCheck";
            this.DoBillingCheck.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OpenDialogBox_Click);
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabNewMailMessage";
            this.tab1.Groups.Add(this.group3);
            this.tab1.Label = "TabNewMailMessage";
            this.tab1.Name = "tab1";
            // 
            // group3
            // 
            this.group3.Items.Add(this.button1);
            this.group3.Label = "Torlaro";
            this.group3.Name = "group3";
            this.group3.Position = this.Factory.RibbonPosition.BeforeOfficeId("GroupNames");
            // 
            // button1
            // 
            this.button1.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.button1.Image = global::ZenreZo.Properties.Resources.icons8_bookmark_30;
            this.button1.Label = "CB Addresses";
            this.button1.Name = "button1";
            this.button1.ShowImage = true;
            this.button1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button1_Click);
            // 
            // DraftRibbon
            // 
            this.Name = "DraftRibbon";
            this.RibbonType = "Microsoft.Outlook.Mail.Compose";
            this.Tabs.Add(this.CBDraftTab);
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.DraftRibbon_Load);
            this.CBDraftTab.ResumeLayout(false);
            this.CBDraftTab.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group3.ResumeLayout(false);
            this.group3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal DraftRibbon DraftRibbon
        {
            get { return this.GetRibbon<DraftRibbon>(); }
        }
        internal CBExplorerRibbon Ribbon1
        {
            get { return this.GetRibbon<CBExplorerRibbon>(); }
        }

        internal ReadRibbon ReadRibbon
        {
            get { return this.GetRibbon<ReadRibbon>(); }
        }

        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
            : base(factory)
        {
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector); }
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer); }
        }
    }
}
