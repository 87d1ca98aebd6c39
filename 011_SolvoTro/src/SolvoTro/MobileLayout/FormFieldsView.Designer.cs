namespace SolvoTro.MobileLayout
{
    partial class FormFieldsView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonHide = new System.Windows.Forms.Button();
            this.buttonShow = new System.Windows.Forms.Button();
            this.buttonMoveDown = new System.Windows.Forms.Button();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.cbxObjectType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblObjectType = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.radioAscending = new System.Windows.Forms.RadioButton();
            this.radioDescending = new System.Windows.Forms.RadioButton();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonHide
            // 
            this.buttonHide.Location = new System.Drawing.Point(249, 155);
            this.buttonHide.Name = "buttonHide";
            this.buttonHide.Size = new System.Drawing.Size(75, 23);
            this.buttonHide.TabIndex = 28;
            this.buttonHide.Text = "&Hide";
            this.buttonHide.UseVisualStyleBackColor = true;
            this.buttonHide.Click += new System.EventHandler(this.OnButtonHide);
            // 
            // buttonShow
            // 
            this.buttonShow.Location = new System.Drawing.Point(249, 126);
            this.buttonShow.Name = "buttonShow";
            this.buttonShow.Size = new System.Drawing.Size(75, 23);
            this.buttonShow.TabIndex = 27;
            this.buttonShow.Text = "&Show";
            this.buttonShow.UseVisualStyleBackColor = true;
            this.buttonShow.Click += new System.EventHandler(this.OnButtonShow);
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Location = new System.Drawing.Point(249, 97);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new System.Drawing.Size(75, 23);
            this.buttonMoveDown.TabIndex = 26;
            this.buttonMoveDown.Text = "Move &Down";
            this.buttonMoveDown.UseVisualStyleBackColor = true;
            this.buttonMoveDown.Click += new System.EventHandler(this.OnButtonMoveDown);
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Location = new System.Drawing.Point(249, 68);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(75, 23);
            this.buttonMoveUp.TabIndex = 25;
            this.buttonMoveUp.Text = "Move &Up";
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            this.buttonMoveUp.Click += new System.EventHandler(this.OnButtonMoveUp);
            // 
            // cbxObjectType
            // 
            this.cbxObjectType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.cbxObjectType.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this.cbxObjectType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbxObjectType.Location = new System.Drawing.Point(13, 23);
            this.cbxObjectType.Name = "cbxObjectType";
            this.cbxObjectType.Size = new System.Drawing.Size(220, 21);
            this.cbxObjectType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cbxObjectType.TabIndex = 29;
            // 
            // lblObjectType
            // 
            this.lblObjectType.AutoSize = true;
            this.lblObjectType.Location = new System.Drawing.Point(10, 4);
            this.lblObjectType.Name = "lblObjectType";
            this.lblObjectType.Size = new System.Drawing.Size(53, 13);
            this.lblObjectType.TabIndex = 30;
            this.lblObjectType.Text = "Item type:";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(10, 49);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(60, 13);
            this.lblTitle.TabIndex = 31;
            this.lblTitle.Text = "Form fields:";
            // 
            // radioAscending
            // 
            this.radioAscending.AutoSize = true;
            this.radioAscending.Location = new System.Drawing.Point(249, 218);
            this.radioAscending.Name = "radioAscending";
            this.radioAscending.Size = new System.Drawing.Size(75, 17);
            this.radioAscending.TabIndex = 32;
            this.radioAscending.TabStop = true;
            this.radioAscending.Text = "Ascending";
            this.radioAscending.UseVisualStyleBackColor = true;
            this.radioAscending.Visible = false;
            // 
            // radioDescending
            // 
            this.radioDescending.AutoSize = true;
            this.radioDescending.Location = new System.Drawing.Point(249, 241);
            this.radioDescending.Name = "radioDescending";
            this.radioDescending.Size = new System.Drawing.Size(82, 17);
            this.radioDescending.TabIndex = 33;
            this.radioDescending.TabStop = true;
            this.radioDescending.Text = "Descending";
            this.radioDescending.UseVisualStyleBackColor = true;
            this.radioDescending.Visible = false;
            // 
            // listView
            // 
            this.listView.CheckBoxes = true;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView.Location = new System.Drawing.Point(13, 71);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowItemToolTips = true;
            this.listView.Size = new System.Drawing.Size(220, 194);
            this.listView.TabIndex = 34;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Test";
            this.columnHeader1.Width = 180;
            // 
            // FormFieldsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.radioDescending);
            this.Controls.Add(this.radioAscending);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblObjectType);
            this.Controls.Add(this.cbxObjectType);
            this.Controls.Add(this.buttonHide);
            this.Controls.Add(this.buttonShow);
            this.Controls.Add(this.buttonMoveDown);
            this.Controls.Add(this.buttonMoveUp);
            this.Name = "FormFieldsView";
            this.Size = new System.Drawing.Size(339, 265);
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonHide;
        private System.Windows.Forms.Button buttonShow;
        private System.Windows.Forms.Button buttonMoveDown;
        private System.Windows.Forms.Button buttonMoveUp;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxObjectType;
        private System.Windows.Forms.Label lblObjectType;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.RadioButton radioAscending;
        private System.Windows.Forms.RadioButton radioDescending;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
    }
}
