namespace Mesa
{
    partial class FormulaEditorFieldsView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.cbFields = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this.cbFields)).BeginInit();
            this.SuspendLayout();
            // 
            // cbFields
            // 
            this.cbFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFields.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.cbFields.Location = new System.Drawing.Point(0, 0);
            this.cbFields.Name = "cbFields";
            this.cbFields.ShowGroups = false;
            this.cbFields.Size = new System.Drawing.Size(296, 146);
            this.cbFields.TabIndex = 1;
            this.cbFields.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            this.cbFields.ViewSettingsDetails.AllowColumnMoving = false;
            this.cbFields.ViewSettingsDetails.ColumnsShowSortIndicators = false;
            this.cbFields.ViewSettingsDetails.FullRowSelect = true;
            this.cbFields.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
            this.cbFields.ViewSettingsList.MultiColumn = false;
            this.cbFields.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.cbFields.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.OnItemDoubleClick);
            // 
            // FormulaEditorFieldsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 146);
            this.ControlBox = false;
            this.Controls.Add(this.cbFields);
            this.ForeColor = System.Drawing.Color.Black;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HTMLEditorFields";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.cbFields)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private Infragistics.Win.UltraWinListView.UltraListView cbFields;
    }
}
