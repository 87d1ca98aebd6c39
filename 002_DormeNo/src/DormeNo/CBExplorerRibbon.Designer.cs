namespace DormeNo
{
    partial class CBExplorerRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CBExplorerRibbon()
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
            this.tab = this.Factory.CreateRibbonTab();
            this.groupMail = this.Factory.CreateRibbonGroup();
            this.BtnUpload = this.Factory.CreateRibbonButton();
            this.BtnAttach = this.Factory.CreateRibbonButton();
            this.BtnRelate = this.Factory.CreateRibbonButton();
            this.BtnRemove = this.Factory.CreateRibbonButton();
            this.BtnNewContact = this.Factory.CreateRibbonButton();
            this.BtnBilling = this.Factory.CreateRibbonButton();
            this.groupTools = this.Factory.CreateRibbonGroup();
            this.BtnScan = this.Factory.CreateRibbonButton();
            this.BtnProperties = this.Factory.CreateRibbonButton();
            this.tab.SuspendLayout();
            this.groupMail.SuspendLayout();
            this.groupTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab
            // 
            this.tab.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab.ControlId.OfficeId = "TabMail";
            this.tab.Groups.Add(this.groupMail);
            this.tab.Groups.Add(this.groupTools);
            this.tab.Label = "TabMail";
            this.tab.Name = "tab";
            // 
            // groupMail
            // 
            this.groupMail.Items.Add(this.BtnUpload);
            this.groupMail.Items.Add(this.BtnAttach);
            this.groupMail.Items.Add(this.BtnRelate);
            this.groupMail.Items.Add(this.BtnRemove);
            this.groupMail.Items.Add(this.BtnNewContact);
            this.groupMail.Items.Add(this.BtnBilling);
            this.groupMail.Label = "Torlaro";
            this.groupMail.Name = "groupMail";
            // 
            // BtnUpload
            // 
            this.BtnUpload.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnUpload.Image = global::ZenreZo.Properties.Resources.icons8_upload_to_the_cloud_30;
            this.BtnUpload.Label = "Upload";
            this.BtnUpload.Name = "BtnUpload";
            this.BtnUpload.ShowImage = true;
            this.BtnUpload.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnUpload_Click);
            // 
            // BtnAttach
            // 
            this.BtnAttach.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnAttach.Image = global::ZenreZo.Properties.Resources.icons8_attach_30;
            this.BtnAttach.Label = "Attach To...";
            this.BtnAttach.Name = "BtnAttach";
            this.BtnAttach.ShowImage = true;
            this.BtnAttach.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnAttach_Click);
            // 
            // BtnRelate
            // 
            this.BtnRelate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnRelate.Image = global::ZenreZo.Properties.Resources.icons8_bookmark_30;
            this.BtnRelate.Label = "Relate";
            this.BtnRelate.Name = "BtnRelate";
            this.BtnRelate.ShowImage = true;
            this.BtnRelate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnRelate_Click);
            // 
            // BtnRemove
            // 
            this.BtnRemove.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnRemove.Image = global::ZenreZo.Properties.Resources.icons8_delete_30;
            this.BtnRemove.Label = "Remove";
            this.BtnRemove.Name = "BtnRemove";
            this.BtnRemove.ShowImage = true;
            this.BtnRemove.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnRemove_Click);
            // 
            // BtnNewContact
            // 
            this.BtnNewContact.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnNewContact.Image = global::ZenreZo.Properties.Resources.icons8_plus_30;
            this.BtnNewContact.Label = "New Contact";
            this.BtnNewContact.Name = "BtnNewContact";
            this.BtnNewContact.ShowImage = true;
            this.BtnNewContact.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnNewContact_Click);
            // 
            // BtnBilling
            // 
            this.BtnBilling.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnBilling.Image = global::ZenreZo.Properties.Resources.icons8_us_dollar_30;
            this.BtnBilling.Label = "Billing";
            this.BtnBilling.Name = "BtnBilling";
            this.BtnBilling.ShowImage = true;
            this.BtnBilling.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnBilling_Click);
            // 
            // groupTools
            // 
            this.groupTools.Items.Add(this.BtnScan);
            this.groupTools.Items.Add(this.BtnProperties);
            this.groupTools.Label = "Torlaro Tools";
            this.groupTools.Name = "groupTools";
            // 
            // BtnScan
            // 
            this.BtnScan.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnScan.Image = global::ZenreZo.Properties.Resources.Folder_icon;
            this.BtnScan.Label = "Scan Folder";
            this.BtnScan.Name = "BtnScan";
            this.BtnScan.ShowImage = true;
            this.BtnScan.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnScan_Click);
            // 
            // BtnProperties
            // 
            this.BtnProperties.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnProperties.Image = global::ZenreZo.Properties.Resources.icons8_settings_30;
            this.BtnProperties.Label = "Properties";
            this.BtnProperties.Name = "BtnProperties";
            this.BtnProperties.ShowImage = true;
            this.BtnProperties.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnProperties_Click);
            // 
            // CBExplorerRibbon
            // 
            this.Name = "CBExplorerRibbon";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab);
            this.tab.ResumeLayout(false);
            this.tab.PerformLayout();
            this.groupMail.ResumeLayout(false);
            this.groupMail.PerformLayout();
            this.groupTools.ResumeLayout(false);
            this.groupTools.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupMail;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnUpload;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnAttach;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnRelate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnRemove;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnNewContact;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnBilling;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTools;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnScan;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnProperties;
    }
}
