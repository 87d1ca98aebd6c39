namespace Mesa
{
    partial class QueryBuilderValueCtrl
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
            this.comboValue = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.dateSelector = new Mesa.DateSelectorCtrl2();
            this.classesControl = new Mesa.ClassesControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboValue)).BeginInit();
            this.SuspendLayout();
            // 
            // comboValue
            // 
            this.comboValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboValue.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.comboValue.Location = new System.Drawing.Point(0, 0);
            this.comboValue.Name = "comboValue";
            this.comboValue.Size = new System.Drawing.Size(159, 21);
            this.comboValue.TabIndex = 0;
            // 
            // dateSelector
            // 
            this.dateSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dateSelector.BackColor = System.Drawing.Color.Transparent;
            this.dateSelector.CurrentDateRange = MesaUtilities.DateRange.Invalid;
            this.dateSelector.Day = 0;
            this.dateSelector.EndDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.dateSelector.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dateSelector.InitialDateRange = MesaUtilities.DateRange.Invalid;
            this.dateSelector.IsDateWildcard = false;
            this.dateSelector.Location = new System.Drawing.Point(0, 0);
            this.dateSelector.Month = 0;
            this.dateSelector.Name = "dateSelector";
            this.dateSelector.ShowDateRange = false;
            this.dateSelector.Size = new System.Drawing.Size(159, 21);
            this.dateSelector.StartDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dateSelector.TabIndex = 1;
            this.dateSelector.Year = 0;
            // 
            // classesControl
            // 
            this.classesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classesControl.Location = new System.Drawing.Point(0, 0);
            this.classesControl.Name = "classesControl";
            this.classesControl.Size = new System.Drawing.Size(159, 21);
            this.classesControl.TabIndex = 16;
            this.classesControl.Visible = false;
            // 
            // QueryBuilderValueCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.classesControl);
            this.Controls.Add(this.dateSelector);
            this.Controls.Add(this.comboValue);
            this.Name = "QueryBuilderValueCtrl";
            this.Size = new System.Drawing.Size(159, 21);
            ((System.ComponentModel.ISupportInitialize)(this.comboValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraComboEditor comboValue;
        private DateSelectorCtrl2 dateSelector;
        private ClassesControl classesControl;
    }
}
