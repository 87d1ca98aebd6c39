/*
 * A user control that shows the class (sub type) of an object type in a read-only text editor
 * whose drop-down button opens a hidden tree, with a label docked to fill the control. Value and
 * SubType both go through SetSubType: 0 means no class and shows 'None', and any other value is
 * named by the request manager. Initialize ties the control to an object type and enables it only
 * when that type has sub types. Tree node keys take the form mnuSubType_{id}, which
 * GetSubTypeFromKey reads back and SortSubtypesTree uses to keep the id 0 node last.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Layout;
using System.Collections.Generic;
using System.Drawing;
using MesaUtilities;
using ElneVik;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;

namespace Mesa
{
    public class MesaClassSelector : CBControlBase
    {
        const int MAXCLASSES = 8;
        /// <summary>
        /// Shown in both the editor and the label when the sub type is 0.
        /// </summary>
        const string NULLTEXT = "None";

        #region Private Member Variables
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtClass;
        private Infragistics.Win.UltraWinTree.UltraTree ultraTreeClass;
        private Infragistics.Win.Misc.UltraLabel UltraLabelClass;
        /// <summary>
        /// Shared instance that supplies sub type lists and names.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;
        private bool _readOnly = false;
        private int _subType = 0;
        #endregion

        /// <summary>
        /// Only the editor's background changes, to an empty color when read-only and to
        /// ControlLightLight otherwise; the editor itself stays read-only from the designer
        /// settings.
        /// </summary>
        [DefaultValue(false), Description("Specifies whether the control is editable.")]
        public override bool ReadOnly 
        { 
            get { return _readOnly; } 
            set { _readOnly = value;
            if (_readOnly)
                txtClass.Appearance.BackColor = System.Drawing.Color.Empty;
            else
                txtClass.Appearance.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLightLight);
            }
        }

        /// <summary>
        /// Gets/Sets the current value shown in control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Value
        {
            get { return _subType; }
            // A value that does not parse as an integer becomes 0, which clears the class instead
            // of failing.
            set { 
                int subType = MesaUtilsBase.ParseInteger(value, 0);
                SetSubType(subType); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SubType
        {
            get { return _subType; }
            // Goes through Value, so the same parsing and display update apply.
            set { Value = value; }
        }


        #region Constructor
        public MesaClassSelector()
        {
            InitializeComponent();
        }

        #endregion Constructor
        #region override CBControlBase Methods
        /// <summary>
        /// Initializes the associated properties and events.
        /// </summary>
        /// <param name="view">Reference to the view that hosts the control</param>
        /// <param name="objectType">Object type whose classes are offered</param>
        /// <param name="dataObject">Data object bound to the control</param>
        public override void Initialize(IFormView view, int objectType, object dataObject)
        {
            base.Initialize(view, objectType, dataObject);

            // With no field id, the control binds to the given object type and the class item
            // type.
            if (String.IsNullOrEmpty(_fieldId))
            {
                _objectType = objectType;
                _itemType = (int)CBItemType.ClassItem;
            }

            // A null or empty list leaves the control disabled; the tree is emptied in either
            // case.
            MesaUtilities.CBKeyValuePair[] subTypes = _requestManager.GetSubTypesForObjectType(objectType, -1, false);
            this.Enabled = subTypes != null && subTypes.Length > 0;
            ultraTreeClass.Nodes.Clear();
        }


        #endregion

        
        #region Support Functions

        /// <summary>
        /// After the tree is sorted by text, the node keyed mnuSubType_0 is moved to the end of the
        /// top level, so it follows the sorted classes.
        /// </summary>
        private void SortSubtypesTree()
        {
            SortSubtypesTree(ultraTreeClass.Nodes);
            if (ultraTreeClass.Nodes.Count > 0 && ultraTreeClass.Nodes.Exists(string.Format("mnuSubType_{0}", 0)))
            {
                UltraTreeNode clearNode = ultraTreeClass.Nodes[string.Format("mnuSubType_{0}", 0)];
                ultraTreeClass.Nodes.RemoveAt(clearNode.Index);
                ultraTreeClass.Nodes.Add(clearNode);
            }
        }

        /// <summary>
        /// For each position i, any later node with smaller text is moved to i, so after the inner
        /// loop nodes[i] is the smallest remaining. Each node's children are then sorted
        /// recursively.
        /// </summary>
        private void SortSubtypesTree(TreeNodesCollection nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = i + 1; j < nodes.Count; j++)
                {
                    if (nodes[i].Text.CompareTo(nodes[j].Text) > 0)
                    {
                        UltraTreeNode node = nodes[j];
                        nodes.RemoveAt(j);
                        nodes.Insert(i, node);
                    }
                }
                SortSubtypesTree(nodes[i].Nodes);
            }
        }

        private void BuildSubtypesTree(TreeNodesCollection nodes, int subType)
        {
            if (MesaSchema.Instance != null)
            {
                List<SchemaSubType> list = null;
                if (list != null && list.Count > 0)
                {
                    UltraTreeNode treenode = null;
                    UltraTreeNode node = null;
                    string key = string.Empty;
                    foreach (SchemaSubType subType1 in list)
                    {
                        key = string.Format("mnuSubType_{0}", subType1.Id);
                        if (nodes.Exists(key)) nodes.Remove(nodes[key]);
                        node = new UltraTreeNode(key);
                        BuildSubtypesTree(node.Nodes, subType1.Id);
                        treenode = node;
                        treenode.Text = subType1.Name;
                        nodes.Add(node);
                    }
                    if (subType == 0 && nodes.Count > 0)
                    {
                        if (!nodes.Exists(string.Format("mnuSubType_{0}", 0)))
                        {
                            node = new UltraTreeNode(string.Format("mnuSubType_{0}", 0));
                            node.Text = "Clear Class";
                            nodes.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the integer after the first underscore: 'mnuSubType_12' gives 12. No underscore, a
        /// trailing underscore or a non-numeric tail gives 0.
        /// </summary>
        private int GetSubTypeFromKey(string key)
        {
            int subType = 0;
            int index = key.IndexOf("_", 0);
            if (index > -1 && index < key.Length - 1)
            {
                subType = MesaUtilsBase.ParseInteger(key.Substring(index + 1), 0);
            }

            return subType;
        }

        /// <summary>
        /// Negative values throw. Non-zero values need MesaSchema.Instance or throw; the name comes
        /// from the request manager for the current object type and is shown in both the editor and
        /// the label.
        /// </summary>
        public void SetSubType(int subType)
        {
            _subType = subType;
            if (subType < 0) throw new Exception("Invalid sub type provided");
            if (subType == 0)
            {
                txtClass.Text = NULLTEXT;
                UltraLabelClass.Text = NULLTEXT;
            }
            else
            {
                if (MesaSchema.Instance != null)
                {
                    txtClass.Text = _requestManager.SubTypeNameGet(_objectType, subType);
                    UltraLabelClass.Text = _requestManager.SubTypeNameGet(_objectType, subType);
                }
                else
                {
                    throw new Exception("Schema is invalid");
                }
            }
        }

        /// <summary>
        /// Resets to sub type 0, which shows 'None'.
        /// </summary>
        public override void Clear()
        {
            SubType = 0;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree starts hidden and becomes the editor button's drop-down control; the editor
        /// docks at the top and the label fills the control.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTree.Override treeOverride = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance textBoxAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.DropDownEditorButton dropDownEditorButton = new Infragistics.Win.UltraWinEditors.DropDownEditorButton();
            Infragistics.Win.Appearance textBoxDropDownButtonAppearance = new Infragistics.Win.Appearance();
            this.ultraTreeClass = new Infragistics.Win.UltraWinTree.UltraTree();
            this.txtClass = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.UltraLabelClass = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClass)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraTreeClass
            // 
            this.ultraTreeClass.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.ultraTreeClass.FullRowSelect = true;
            this.ultraTreeClass.Location = new System.Drawing.Point(0, 21);
            this.ultraTreeClass.Name = "ultraTreeClass";
            treeOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.None;
            this.ultraTreeClass.Override = treeOverride;
            this.ultraTreeClass.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
            this.ultraTreeClass.Size = new System.Drawing.Size(151, 79);
            this.ultraTreeClass.TabIndex = 6;
            this.ultraTreeClass.Visible = false;
            // 
            // txtClass
            // 
            textBoxAppearance.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.txtClass.Appearance = textBoxAppearance;
            this.txtClass.BackColor = System.Drawing.SystemColors.ControlLightLight;
            dropDownEditorButton.Control = this.ultraTreeClass;
            this.txtClass.ButtonsRight.Add(dropDownEditorButton);
            this.txtClass.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtClass.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtClass.Location = new System.Drawing.Point(0, 0);
            this.txtClass.Name = "txtClass";
            this.txtClass.NullText = "None";
            this.txtClass.ReadOnly = true;
            this.txtClass.Size = new System.Drawing.Size(151, 21);
            this.txtClass.TabIndex = 5;
            // 
            // UltraLabelClass
            // 
            textBoxDropDownButtonAppearance.AlphaLevel = ((short)(60));
            textBoxDropDownButtonAppearance.BackColor = System.Drawing.Color.Transparent;
            textBoxDropDownButtonAppearance.ForegroundAlpha = Infragistics.Win.Alpha.Opaque;
            textBoxDropDownButtonAppearance.TextHAlignAsString = "Left";
            textBoxDropDownButtonAppearance.TextVAlignAsString = "Middle";
            this.UltraLabelClass.Appearance = textBoxDropDownButtonAppearance;
            this.UltraLabelClass.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.Solid;
            this.UltraLabelClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UltraLabelClass.Location = new System.Drawing.Point(0, 0);
            this.UltraLabelClass.Name = "UltraLabelClass";
            this.UltraLabelClass.Size = new System.Drawing.Size(151, 100);
            this.UltraLabelClass.TabIndex = 11;
            // 
            // MesaClassSelector
            // 
            this.Controls.Add(this.ultraTreeClass);
            this.Controls.Add(this.txtClass);
            this.Controls.Add(this.UltraLabelClass);
            this.Name = "MesaClassSelector";
            this.Size = new System.Drawing.Size(151, 100);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClass)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
