using MesaUtilities;
using Mesa;

namespace SolvoTro
{
    partial class Plugin_PhonePager 
    {
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton3 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton4 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.ultraLabel8 = new Mesa.CBLabel();
            this.ultraLabel10 = new Mesa.CBLabel();
            this.ultraLabel7 = new Mesa.CBLabel();
            this.countryCode = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.txtExtension = new Mesa.CBFieldControl();
            this.txtDesc = new Mesa.CBFieldControl();
            this.mesaLabel5 = new Mesa.FieldLabel();
            this.mesaLabel4 = new Mesa.FieldLabel();
            this.mesaLabel3 = new Mesa.FieldLabel();
            this.mesaLabel2 = new Mesa.FieldLabel();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.txtNumber = new Mesa.MesaMaskEditor();
            this.ultraTxtDesc = new Mesa.CBFieldControl();
            this.mesaClassSelector1 = new Mesa.MesaClassSelector();
            this.ultraLabel5 = new Mesa.CBLabel();
            this.propModifiedDate = new Mesa.CBPropertyLabel();
            this.propCreateDate = new Mesa.CBPropertyLabel();
            this.propOwner = new Mesa.CBPropertyLabel();
            ((System.ComponentModel.ISupportInitialize)(this.countryCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraLabel8
            // 
            this.ultraLabel8.Location = new System.Drawing.Point(235, 10);
            this.ultraLabel8.Name = "ultraLabel8";
            this.ultraLabel8.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel8.TabIndex = 2;
            this.ultraLabel8.TabStop = false;
            this.ultraLabel8.Text = "Creation Date";
            this.ultraLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel10
            // 
            this.ultraLabel10.Location = new System.Drawing.Point(25, 10);
            this.ultraLabel10.Name = "ultraLabel10";
            this.ultraLabel10.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel10.TabIndex = 0;
            this.ultraLabel10.TabStop = false;
            this.ultraLabel10.Text = "Owner";
            this.ultraLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.Location = new System.Drawing.Point(425, 10);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel7.TabIndex = 4;
            this.ultraLabel7.TabStop = false;
            this.ultraLabel7.Text = "Modified Date";
            this.ultraLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // countryCode
            // 
            this.countryCode.Location = new System.Drawing.Point(121, 156);
            this.countryCode.Name = "countryCode";
            this.countryCode.ReadOnly = true;
            this.countryCode.Size = new System.Drawing.Size(298, 21);
            this.countryCode.TabIndex = 15;
            // 
            // txtExtension
            // 
            this.txtExtension.Enabled = false;
            this.txtExtension.Location = new System.Drawing.Point(121, 129);
            this.txtExtension.Name = "txtExtension";
            this.txtExtension.Size = new System.Drawing.Size(298, 21);
            this.txtExtension.TabIndex = 13;
            // 
            // txtDesc
            // 
            this.txtDesc.Enabled = false;
            this.txtDesc.Location = new System.Drawing.Point(121, 48);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(298, 21);
            this.txtDesc.TabIndex = 7;
            // 
            // mesaLabel5
            // 
            this.mesaLabel5.Location = new System.Drawing.Point(25, 183);
            this.mesaLabel5.Name = "mesaLabel5";
            this.mesaLabel5.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel5.TabIndex = 16;
            this.mesaLabel5.TabStop = false;
            this.mesaLabel5.Text = "Description";
            this.mesaLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel4
            // 
            this.mesaLabel4.Location = new System.Drawing.Point(25, 156);
            this.mesaLabel4.Name = "mesaLabel4";
            this.mesaLabel4.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel4.TabIndex = 14;
            this.mesaLabel4.TabStop = false;
            this.mesaLabel4.Text = "Country";
            this.mesaLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel3
            // 
            this.mesaLabel3.Location = new System.Drawing.Point(25, 129);
            this.mesaLabel3.Name = "mesaLabel3";
            this.mesaLabel3.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel3.TabIndex = 12;
            this.mesaLabel3.TabStop = false;
            this.mesaLabel3.Text = "Extension";
            this.mesaLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel2
            // 
            this.mesaLabel2.Location = new System.Drawing.Point(25, 102);
            this.mesaLabel2.Name = "mesaLabel2";
            this.mesaLabel2.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel2.TabIndex = 10;
            this.mesaLabel2.TabStop = false;
            this.mesaLabel2.Text = "Phone Number";
            this.mesaLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(25, 48);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 6;
            this.mesaLabel1.TabStop = false;
            this.mesaLabel1.Text = "Name";
            this.mesaLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtNumber
            // 
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            editorButton1.Appearance = appearance1;
            editorButton1.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            editorButton1.Text = "+1";
            editorButton1.Visible = false;
            appearance2.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance2.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            editorButton2.Appearance = appearance2;
            editorButton2.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            editorButton2.Text = "+1";
            editorButton2.Visible = false;
            appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance3.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance3.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            editorButton3.Appearance = appearance3;
            editorButton3.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            editorButton3.Text = "+1";
            editorButton3.Visible = false;
            appearance4.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance4.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance4.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            editorButton4.Appearance = appearance4;
            editorButton4.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            editorButton4.Text = "+1";
            editorButton4.Visible = false;
            this.txtNumber.ButtonsLeft.Add(editorButton1);
            this.txtNumber.ButtonsLeft.Add(editorButton2);
            this.txtNumber.ButtonsLeft.Add(editorButton3);
            this.txtNumber.ButtonsLeft.Add(editorButton4);
            this.txtNumber.CountryCode = "";
            this.txtNumber.HideCountryCode = false;
            this.txtNumber.InputMask = "";
            this.txtNumber.Location = new System.Drawing.Point(121, 102);
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Size = new System.Drawing.Size(298, 21);
            this.txtNumber.TabIndex = 11;
            this.txtNumber.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.txtNumber_EditorButtonClick);
            // 
            // ultraTxtDesc
            // 
            this.ultraTxtDesc.ControlType = MesaUtilities.FieldType.Text;
            this.ultraTxtDesc.Enabled = false;
            this.ultraTxtDesc.Location = new System.Drawing.Point(121, 184);
            this.ultraTxtDesc.Name = "ultraTxtDesc";
            this.ultraTxtDesc.Size = new System.Drawing.Size(298, 109);
            this.ultraTxtDesc.TabIndex = 17;
            // 
            // mesaClassSelector1
            // 
            this.mesaClassSelector1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.mesaClassSelector1.Location = new System.Drawing.Point(121, 75);
            this.mesaClassSelector1.Name = "mesaClassSelector1";
            this.mesaClassSelector1.Size = new System.Drawing.Size(298, 21);
            this.mesaClassSelector1.TabIndex = 9;
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.Location = new System.Drawing.Point(25, 75);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel5.TabIndex = 8;
            this.ultraLabel5.TabStop = false;
            this.ultraLabel5.Text = "Class";
            this.ultraLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propModifiedDate
            // 
            this.propModifiedDate.BackColor = System.Drawing.Color.White;
            this.propModifiedDate.Border = true;
            this.propModifiedDate.Location = new System.Drawing.Point(521, 10);
            this.propModifiedDate.Name = "propModifiedDate";
            this.propModifiedDate.PropertyField = MesaUtilities.ObjectField.Modified;
            this.propModifiedDate.Size = new System.Drawing.Size(96, 21);
            this.propModifiedDate.TabIndex = 5;
            this.propModifiedDate.TabStop = false;
            this.propModifiedDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propCreateDate
            // 
            this.propCreateDate.BackColor = System.Drawing.Color.White;
            this.propCreateDate.Border = true;
            this.propCreateDate.Location = new System.Drawing.Point(331, 10);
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
            this.propOwner.Location = new System.Drawing.Point(121, 10);
            this.propOwner.Name = "propOwner";
            this.propOwner.PropertyField = MesaUtilities.ObjectField.Owner;
            this.propOwner.Size = new System.Drawing.Size(108, 21);
            this.propOwner.TabIndex = 1;
            this.propOwner.TabStop = false;
            this.propOwner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Plugin_PhonePager
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.propModifiedDate);
            this.Controls.Add(this.propCreateDate);
            this.Controls.Add(this.propOwner);
            this.Controls.Add(this.countryCode);
            this.Controls.Add(this.txtExtension);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.ultraLabel8);
            this.Controls.Add(this.mesaLabel5);
            this.Controls.Add(this.mesaLabel4);
            this.Controls.Add(this.ultraLabel10);
            this.Controls.Add(this.mesaLabel3);
            this.Controls.Add(this.mesaLabel2);
            this.Controls.Add(this.ultraLabel7);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.txtNumber);
            this.Controls.Add(this.ultraLabel5);
            this.Controls.Add(this.ultraTxtDesc);
            this.Controls.Add(this.mesaClassSelector1);
            this.DesignTimeControl = true;
            this.DesignedForObjectType = (int)MesaUtilities.ObjectType.Phone;
            this.Name = "Plugin_PhonePager";
            this.PagerControl = true;
            this.Size = new System.Drawing.Size(680, 343);
            ((System.ComponentModel.ISupportInitialize)(this.countryCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Mesa.CBLabel ultraLabel8;
        private Mesa.CBLabel ultraLabel10;
        private Mesa.CBLabel ultraLabel7;
        private Mesa.MesaClassSelector mesaClassSelector1;
        private Mesa.CBLabel ultraLabel5;
        private Mesa.FieldLabel mesaLabel5;
        private Mesa.FieldLabel mesaLabel4;
        private Mesa.FieldLabel mesaLabel3;
        private Mesa.FieldLabel mesaLabel2;
        private Mesa.FieldLabel mesaLabel1;
        private Mesa.CBFieldControl ultraTxtDesc;
        private Mesa.CBFieldControl txtDesc;
        private Mesa.CBFieldControl txtExtension;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor countryCode;
        private Mesa.CBPropertyLabel propModifiedDate;
        private Mesa.CBPropertyLabel propCreateDate;
        private Mesa.CBPropertyLabel propOwner;
        private Mesa.MesaMaskEditor txtNumber;
    }
}
