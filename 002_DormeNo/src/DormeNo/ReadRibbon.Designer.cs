namespace DormeNo
{
    partial class ReadRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ReadRibbon()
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
            this.BtnBilling = this.Factory.CreateRibbonButton();
            this.tab.SuspendLayout();
            this.groupMail.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab
            // 
            this.tab.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab.ControlId.OfficeId = "TabReadMessage";
            this.tab.Groups.Add(this.groupMail);
            this.tab.Label = "TabReadMessage";
            this.tab.Name = "tab";
            // 
            // groupMail
            // 
            this.groupMail.Items.Add(this.BtnUpload);
            this.groupMail.Items.Add(this.BtnAttach);
            this.groupMail.Items.Add(this.BtnRelate);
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
            // BtnBilling
            // 
            this.BtnBilling.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnBilling.Image = global::ZenreZo.Properties.Resources.icons8_us_dollar_30;
            this.BtnBilling.Label = "Billing";
            this.BtnBilling.Name = "BtnBilling";
            this.BtnBilling.ShowImage = true;
            this.BtnBilling.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnBilling_Click);
            // 
            // ReadRibbon
            // 
            this.Name = "ReadRibbon";
            this.RibbonType = "Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tab);
            this.tab.ResumeLayout(false);
            this.tab.PerformLayout();
            this.groupMail.ResumeLayout(false);
            this.groupMail.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupMail;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnUpload;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnAttach;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnRelate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnBilling;
    }
}
