/*
 * Shows a record's name, an object type drop-down, a Default check box, a memo description and a
 * large memo field labelled "XML". The name, description and XML fields are created disabled. The
 * object type list only allows picking from its entries, never free text, and sorts them
 * ascending. Initialize only forwards to the base class, and Dispose releases the designer
 * container before the base class.
 */
namespace SolvoTro
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinEditors;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Summary description for Plugin_DataLense.
    /// </summary>
    public class Plugin_DataLense : Mesa.WinViewBase
    {
        private CBFieldControl ultraTxtDataLense;
        private CBFieldControl ultraTxtDesc;
        private CBFieldControl ultraTxtName;
        private UltraCheckEditor ultraChkDefault;
        private FieldLabel mesaLblCustom1;
        private FieldLabel mesaLabel1;
        private FieldLabel mesaLabel2;
        private FieldLabel mesaLabel3;
        // Required designer variable.
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set to DropDownList with ascending sorting, so typed text is not accepted and entries
        /// appear in alphabetical order.
        /// </summary>
        private UltraComboEditor ultraCboObjectType;

        public Plugin_DataLense()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when called with disposing true; the base class is
            // always called afterwards.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.ultraTxtDataLense = new Mesa.CBFieldControl();
            this.ultraTxtDesc = new Mesa.CBFieldControl();
            this.ultraTxtName = new Mesa.CBFieldControl();
            this.ultraChkDefault = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.mesaLblCustom1 = new Mesa.FieldLabel();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.mesaLabel2 = new Mesa.FieldLabel();
            this.mesaLabel3 = new Mesa.FieldLabel();
            this.ultraCboObjectType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCboObjectType)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraTxtDataLense
            // 
            this.ultraTxtDataLense.ControlType = MesaUtilities.FieldType.Memo;
            this.ultraTxtDataLense.Enabled = false;
            this.ultraTxtDataLense.Location = new System.Drawing.Point(131, 171);
            this.ultraTxtDataLense.Name = "ultraTxtDataLense";
            this.ultraTxtDataLense.Size = new System.Drawing.Size(436, 423);
            this.ultraTxtDataLense.TabIndex = 8;
            // 
            // ultraTxtDesc
            // 
            this.ultraTxtDesc.ControlType = MesaUtilities.FieldType.Memo;
            this.ultraTxtDesc.Enabled = false;
            this.ultraTxtDesc.Location = new System.Drawing.Point(131, 75);
            this.ultraTxtDesc.Name = "ultraTxtDesc";
            this.ultraTxtDesc.Size = new System.Drawing.Size(436, 78);
            this.ultraTxtDesc.TabIndex = 6;
            // 
            // ultraTxtName
            // 
            this.ultraTxtName.Enabled = false;
            this.ultraTxtName.Location = new System.Drawing.Point(131, 10);
            this.ultraTxtName.Name = "ultraTxtName";
            this.ultraTxtName.Size = new System.Drawing.Size(436, 21);
            this.ultraTxtName.TabIndex = 1;
            // 
            // ultraChkDefault
            // 
            this.ultraChkDefault.Location = new System.Drawing.Point(315, 38);
            this.ultraChkDefault.Name = "ultraChkDefault";
            this.ultraChkDefault.Size = new System.Drawing.Size(120, 20);
            this.ultraChkDefault.TabIndex = 4;
            this.ultraChkDefault.Text = "Default";
            // 
            // mesaLblCustom1
            // 
            this.mesaLblCustom1.ItemType = 1026;
            this.mesaLblCustom1.Location = new System.Drawing.Point(25, 10);
            this.mesaLblCustom1.Name = "mesaLblCustom1";
            this.mesaLblCustom1.Size = new System.Drawing.Size(100, 21);
            this.mesaLblCustom1.TabIndex = 0;
            this.mesaLblCustom1.TabStop = false;
            this.mesaLblCustom1.Text = "Name";
            this.mesaLblCustom1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.ItemType = 1211;
            this.mesaLabel1.Location = new System.Drawing.Point(25, 75);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(100, 21);
            this.mesaLabel1.TabIndex = 5;
            this.mesaLabel1.TabStop = false;
            this.mesaLabel1.Text = "Description";
            this.mesaLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel2
            // 
            this.mesaLabel2.ItemType = 7101;
            this.mesaLabel2.Location = new System.Drawing.Point(25, 171);
            this.mesaLabel2.Name = "mesaLabel2";
            this.mesaLabel2.Size = new System.Drawing.Size(100, 21);
            this.mesaLabel2.TabIndex = 7;
            this.mesaLabel2.TabStop = false;
            this.mesaLabel2.Text = "XML";
            this.mesaLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaLabel3
            // 
            this.mesaLabel3.ItemType = 7103;
            this.mesaLabel3.Location = new System.Drawing.Point(25, 37);
            this.mesaLabel3.Name = "mesaLabel3";
            this.mesaLabel3.Size = new System.Drawing.Size(100, 21);
            this.mesaLabel3.TabIndex = 2;
            this.mesaLabel3.TabStop = false;
            this.mesaLabel3.Text = "Object Type";
            this.mesaLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraCboObjectType
            // 
            this.ultraCboObjectType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ultraCboObjectType.Location = new System.Drawing.Point(131, 37);
            this.ultraCboObjectType.Name = "ultraCboObjectType";
            this.ultraCboObjectType.Size = new System.Drawing.Size(178, 21);
            this.ultraCboObjectType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.ultraCboObjectType.TabIndex = 3;
            // 
            // Plugin_DataLense
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraCboObjectType);
            this.Controls.Add(this.mesaLblCustom1);
            this.Controls.Add(this.ultraChkDefault);
            this.Controls.Add(this.ultraTxtName);
            this.Controls.Add(this.ultraTxtDesc);
            this.Controls.Add(this.ultraTxtDataLense);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.mesaLabel2);
            this.Controls.Add(this.mesaLabel3);
            this.Name = "Plugin_DataLense";
            this.Size = new System.Drawing.Size(593, 616);
            ((System.ComponentModel.ISupportInitialize)(this.ultraCboObjectType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
