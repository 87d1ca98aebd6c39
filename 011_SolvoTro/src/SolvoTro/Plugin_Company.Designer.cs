namespace SolvoTro
{
    partial class Plugin_Company
    {
        private Plugin_PhoneDetail plugin_PhoneDetail;
        private Plugin_PhoneDetail plugin_FaxDetail;
        private Plugin_AddressDetail plugin_AddressDetail;
        private Plugin_EMailAddressDetail plugin_EMailAddressDetail1;

        private void InitializeComponent()
        {
            this.plugin_PhoneDetail = new Plugin_PhoneDetail();
            this.plugin_FaxDetail = new Plugin_PhoneDetail();
            this.plugin_AddressDetail = new Plugin_AddressDetail();
            this.plugin_EMailAddressDetail1 = new Plugin_EMailAddressDetail();
            this.SuspendLayout();
            // 
            // plugin_PhoneDetail
            // 
            this.plugin_PhoneDetail.BackColor = System.Drawing.Color.Transparent;
            this.plugin_PhoneDetail.Caption = "";
            this.plugin_PhoneDetail.Controller = null;
            this.plugin_PhoneDetail.DataChanged = false;
            this.plugin_PhoneDetail.DesignedForObjectType = 58;
            this.plugin_PhoneDetail.DesignerName = "";
            this.plugin_PhoneDetail.FormDataHolderId = 0;
            this.plugin_PhoneDetail.FormDataId = 0;
            this.plugin_PhoneDetail.Location = new System.Drawing.Point(0, 0);
            this.plugin_PhoneDetail.ManualUpdates = false;
            this.plugin_PhoneDetail.Name = "plugin_PhoneDetail";
            this.plugin_PhoneDetail.PagerControl = true;
            this.plugin_PhoneDetail.PrimarySubType = 0;
            this.plugin_PhoneDetail.Size = new System.Drawing.Size(1, 1);
            this.plugin_PhoneDetail.SubType = 1;
            this.plugin_PhoneDetail.TabIndex = 4;
            this.plugin_PhoneDetail.WatchingObjectType = 0;
            // 
            // plugin_FaxDetail
            // 
            this.plugin_FaxDetail.BackColor = System.Drawing.Color.Transparent;
            this.plugin_FaxDetail.Caption = "";
            this.plugin_FaxDetail.Controller = null;
            this.plugin_FaxDetail.DataChanged = false;
            this.plugin_FaxDetail.DesignedForObjectType = 58;
            this.plugin_FaxDetail.DesignerName = "";
            this.plugin_FaxDetail.FormDataHolderId = 0;
            this.plugin_FaxDetail.FormDataId = 0;
            this.plugin_FaxDetail.Location = new System.Drawing.Point(0, 0);
            this.plugin_FaxDetail.ManualUpdates = false;
            this.plugin_FaxDetail.Name = "plugin_FaxDetail";
            this.plugin_FaxDetail.PagerControl = true;
            this.plugin_FaxDetail.PrimarySubType = 0;
            this.plugin_FaxDetail.Size = new System.Drawing.Size(1, 1);
            this.plugin_FaxDetail.SubType = 2;
            this.plugin_FaxDetail.TabIndex = 5;
            this.plugin_FaxDetail.WatchingObjectType = 0;
            // 
            // plugin_AddressDetail
            // 
            this.plugin_AddressDetail.BackColor = System.Drawing.Color.Transparent;
            this.plugin_AddressDetail.Caption = "";
            this.plugin_AddressDetail.Controller = null;
            this.plugin_AddressDetail.DataChanged = false;
            this.plugin_AddressDetail.DesignedForObjectType = 53;
            this.plugin_AddressDetail.DesignerName = "";
            this.plugin_AddressDetail.FormDataHolderId = 0;
            this.plugin_AddressDetail.FormDataId = 0;
            this.plugin_AddressDetail.Location = new System.Drawing.Point(25, 0);
            this.plugin_AddressDetail.ManualUpdates = false;
            this.plugin_AddressDetail.Name = "plugin_AddressDetail";
            this.plugin_AddressDetail.PagerControl = true;
            this.plugin_AddressDetail.PrimarySubType = 0;
            this.plugin_AddressDetail.Size = new System.Drawing.Size(28, 30);
            this.plugin_AddressDetail.SubType = 0;
            this.plugin_AddressDetail.TabIndex = 0;
            this.plugin_AddressDetail.WatchingObjectType = 0;
            // 
            // plugin_EMailAddressDetail1
            // 
            this.plugin_EMailAddressDetail1.BackColor = System.Drawing.Color.Transparent;
            this.plugin_EMailAddressDetail1.Caption = "";
            this.plugin_EMailAddressDetail1.Controller = null;
            this.plugin_EMailAddressDetail1.DataChanged = false;
            this.plugin_EMailAddressDetail1.DesignedForObjectType = 7;
            this.plugin_EMailAddressDetail1.DesignerName = "";
            this.plugin_EMailAddressDetail1.FormDataHolderId = 0;
            this.plugin_EMailAddressDetail1.FormDataId = 0;
            this.plugin_EMailAddressDetail1.Location = new System.Drawing.Point(25, 0);
            this.plugin_EMailAddressDetail1.ManualUpdates = false;
            this.plugin_EMailAddressDetail1.Name = "plugin_EMailAddressDetail1";
            this.plugin_EMailAddressDetail1.PagerControl = true;
            this.plugin_EMailAddressDetail1.PrimarySubType = 0;
            this.plugin_EMailAddressDetail1.Size = new System.Drawing.Size(28, 30);
            this.plugin_EMailAddressDetail1.SubType = 0;
            this.plugin_EMailAddressDetail1.TabIndex = 0;
            this.plugin_EMailAddressDetail1.WatchingObjectType = 0;
            // 
            // Plugin_Company
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.plugin_PhoneDetail);
            this.Controls.Add(this.plugin_FaxDetail);
            this.Controls.Add(this.plugin_AddressDetail);
            this.Controls.Add(this.plugin_EMailAddressDetail1);
            this.DesignedForObjectType = 3;
            this.DesignerName = "Company";
            this.FormDataHolderId = 401;
            this.FormDataId = 401;
            this.Name = "Plugin_Company";
            this.Size = new System.Drawing.Size(337, 384);
            this.Tag = "4";
            this.ResumeLayout(false);
        }
    }
}
