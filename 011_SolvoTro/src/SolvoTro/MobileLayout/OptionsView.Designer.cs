namespace SolvoTro.MobileLayout
{
    partial class OptionsView
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsView));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.virtualTree = new Infralution.Controls.VirtualTree.VirtualTree();
            this.optionsArea = new Infralution.Controls.VirtualTree.Column();
            this.viewPanel = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
            this.btnApply = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.virtualTree)).BeginInit();
            this.SuspendLayout();
            // 
            // virtualTree
            // 
            this.virtualTree.AllowDrop = true;
            this.virtualTree.AllowIndividualRowResize = false;
            this.virtualTree.AllowMultiSelect = false;
            this.virtualTree.AllowRowResize = false;
            this.virtualTree.AllowUserPinnedColumns = false;
            this.virtualTree.AutoFitColumns = true;
            this.virtualTree.CollapseIcon = ((System.Drawing.Icon)(resources.GetObject("virtualTree.CollapseIcon")));
            this.virtualTree.Columns.Add(this.optionsArea);
            this.virtualTree.ExpandIcon = ((System.Drawing.Icon)(resources.GetObject("virtualTree.ExpandIcon")));
            this.virtualTree.LineStyle = Infralution.Controls.VirtualTree.LineStyle.Dotted;
            this.virtualTree.Location = new System.Drawing.Point(22, 19);
            this.virtualTree.MainColumn = this.optionsArea;
            this.virtualTree.Name = "virtualTree";
            this.virtualTree.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.One;
            this.virtualTree.ShowColumnHeaders = false;
            this.virtualTree.ShowRootRow = false;
            this.virtualTree.Size = new System.Drawing.Size(187, 265);
            this.virtualTree.TabIndex = 0;
            this.virtualTree.SelectionChanged += new System.EventHandler(this.OnMenuOptionChanged);
            // 
            // optionsArea
            // 
            this.optionsArea.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.FillEmptySpace;
            this.optionsArea.Caption = null;
            this.optionsArea.Movable = false;
            this.optionsArea.Name = "optionsArea";
            this.optionsArea.Resizable = false;
            this.optionsArea.Sortable = false;
            this.optionsArea.Width = 30;
            // 
            // viewPanel
            // 
            this.viewPanel.Location = new System.Drawing.Point(227, 19);
            this.viewPanel.Name = "viewPanel";
            this.viewPanel.Size = new System.Drawing.Size(339, 265);
            this.viewPanel.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(492, 319);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(411, 319);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // ultraLabel7
            // 
            appearance1.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            appearance1.BorderColor2 = System.Drawing.SystemColors.ActiveBorder;
            this.ultraLabel7.Appearance = appearance1;
            this.ultraLabel7.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Etched;
            this.ultraLabel7.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.Etched;
            this.ultraLabel7.Location = new System.Drawing.Point(24, 300);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(542, 1);
            this.ultraLabel7.TabIndex = 7;
            // 
            // btnApply
            // 
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(330, 319);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.OnApply);
            // 
            // OptionsView
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 356);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.ultraLabel7);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.viewPanel);
            this.Controls.Add(this.virtualTree);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Mobile Options";
            ((System.ComponentModel.ISupportInitialize)(this.virtualTree)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infralution.Controls.VirtualTree.VirtualTree virtualTree;
        private System.Windows.Forms.Panel viewPanel;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private Infragistics.Win.Misc.UltraLabel ultraLabel7;
        private Infralution.Controls.VirtualTree.Column optionsArea;
        private System.Windows.Forms.Button btnApply;

    }
}
