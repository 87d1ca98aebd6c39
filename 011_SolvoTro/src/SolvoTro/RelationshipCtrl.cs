/*
 * A user control holding one combo box that fills it, through which the caller picks a schema
 * relationship. Initialize appends relationship objects to the combo box, and the Value property
 * then reads or sets the selection.
 */
#region Namespace Inclusions

using System.Collections;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

#endregion

namespace SolvoTro
{
    public class RelationshipCtrl : UserControl
    {
        #region Private Fields

        private ComboBox comboBox;
        private System.ComponentModel.IContainer components = null;

        #endregion Private Fields

        public RelationshipCtrl()
        {
            InitializeComponent();
        }

        public SchemaRelationship Value
        {
            get
            {
                // No selection maps to SchemaRelationship.Empty, so the getter never returns null;
                // a selected item is cast directly to SchemaRelationship.
                return (comboBox.SelectedItem == null)
                    ? SchemaRelationship.Empty
                    : (SchemaRelationship)comboBox.SelectedItem;
            }
            set
            {
                // The value is matched against the items that Initialize added to the combo box.
                comboBox.SelectedItem = value;
            }
        }

        public void Initialize(MesaApiUi mesaApiUi, int parentType, int childType)
        {
            SchemaRelationship relationship = null;
            ArrayList relationList = null;
            string error = "";
            if (0 == error.Length)
            {
                // Items are appended without clearing the combo box first, so each extra call to
                // Initialize repeats the entries.
                for (int index = 0; index < relationList.Count; index++)
                {
                    relationship = (SchemaRelationship)relationList[index];
                    comboBox.Items.Add(relationship);
                }
            }
        }

        #region Component Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(121, 21);
            this.comboBox.TabIndex = 0;
            // 
            // RelationshipCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox);
            this.Name = "RelationshipCtrl";
            this.Size = new System.Drawing.Size(121, 21);
            this.ResumeLayout(false);

        }

        #endregion Component Code

    }
}
