using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Mesa;

#region MesaModules using statements

using MesaUtilities;

#endregion

namespace Mesa
{
    /// <summary>
    /// User control to select/deselect duplicate criteria
    /// </summary>
    public partial class DuplicateCriteriaControl : UserControl
    {
        #region Constructor

        /// <summary>
        /// Basic constructor
        /// </summary>
        public DuplicateCriteriaControl()
        {
            InitializeComponent();
            cboImportOptions.Items.Add(ImportMergeSettings.SkipExisting, "Add new items, skip existing ones");
            cboImportOptions.Items.Add(ImportMergeSettings.ModifyExisting, "Add new items, update existing ones");
            cboImportOptions.Items.Add(ImportMergeSettings.OnlyImportExisting, "Only update existing items");
            cboImportOptions.Value = importMergeSettings;
            Load += delegate { LoadItemTypes(); };
            cboItemType.ValueChanged += delegate
            {
                if (cboItemType.Value != null && cboItemType.Value.ParseInteger(0) != itemType)
                    ItemType = cboItemType.Value.ParseInteger(0);
            };
        }

        

        #endregion  // Constructor

        #region Constants

        /// <summary>
        /// Invalid item types
        /// </summary>
        private readonly int[] INVALIDITEMTYPES = new int[] { 1, 5, 53, 7, 58 };

        #endregion

        #region Events

        /// <summary>
        /// Fired when the item type is changing
        /// </summary>
        [Description("Fired when the item type is changing")]
        public event EventHandler ItemTypeChanging = null;

        /// <summary>
        /// Fired when the item type has changed
        /// </summary>
        [Description("Fired when the item type has changed")]
        public event EventHandler ItemTypeChanged = null;

        /// <summary>
        /// fired when a change has been made
        /// </summary>
        [Description("Fired when a change has been made")]
        public event EventHandler ChangeMade = null;


        #endregion

        #region Properties

        /// <summary>
        /// Specifies whether the control should show the item type control
        /// </summary>
        [Description("Specifies whether the control should show the item type control")]
        [DefaultValue(true)]
        public Boolean ShowItemType
        {
            get { return !splitContainterItemType.Panel1Collapsed; }
            set { splitContainterItemType.Panel1Collapsed = !value; }
        }

        /// <summary>
        /// Specifies whether the control should show the check for duplicates check box
        /// </summary>
        [Description("Specifies whether the control should show the check for duplicates check box")]
        [DefaultValue(true)]
        public Boolean ShowConfirmCheckBox
        {
            get { return !splitContainerCheckForExisting.Panel1Collapsed; }
            set
            {
                splitContainerCheckForExisting.Panel1Collapsed = !value;
                // Enabling depends on whether the confirm check box is visible, so it is
                // recomputed whenever visibility changes.
                EnableControls();
            }
        }

        /// <summary>
        /// Specifies whether the control should show merge/import settings
        /// </summary>
        [Description("Specifies whether the control should show merge/import settings")]
        [DefaultValue(true)]
        public Boolean ShowSettings
        {
            get { return !splitContainerSettings.Panel2Collapsed; }
            set { splitContainerSettings.Panel2Collapsed = !value; }
        }

        /// <summary>
        /// Specifies whether the control should show import or merge settings
        /// </summary>
        [Description("Specifies whether the control should show import or merge settings")]
        [DefaultValue(false)]
        public Boolean ShowImportSettings
        {
            // The import group shows exactly when the merge group is collapsed. Both panels are
            // set so that only one of them is ever shown. The designer starts with the import
            // panel collapsed, which matches the default of false.
            get { return splitContainerSettingType.Panel1Collapsed; }
            set
            {
                splitContainerSettingType.Panel1Collapsed = value;
                splitContainerSettingType.Panel2Collapsed = !value;
            }
        }

        /// <summary>
        /// Specifies whether to check for duplicates
        /// </summary>
        [Description("Specifies whether to check for duplicates")]
        [DefaultValue(false)]
        public Boolean CheckForDuplicates
        {
            get
            {
                // A hidden confirm check box counts as ticked. Even then, the result is true only
                // if at least one tree node is checked. So setting true does not make the getter
                // return true while no field is ticked.
                if (!this.ShowConfirmCheckBox || chkFindDuplicates.Checked)
                    return HasCheckedNode(tvDuplicateFields.Nodes);

                return false;
            }
            set { chkFindDuplicates.Checked = value; }
        }

        /// <summary>
        /// Specifies the item type we are finding duplicates for
        /// </summary>
        [Description("Specifies the item type we are finding duplicates for")]
        [DefaultValue(0)]
        public int ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                if (ItemTypeChanging != null)
                    ItemTypeChanging(this, EventArgs.Empty);
                itemType = value;
                cboItemType.Value = value;
                LoadFieldTree();
                if (ItemTypeChanged != null)
                    ItemTypeChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Backing Variable for the item type we are looking at.
        /// </summary>
        private int itemType = 0;

        /// <summary>
        /// Specifies the merge settings from the control
        /// </summary>
        [Description("Specifies the merge settings from the control")]
        [DefaultValue(MergeSettings.MergeToOldestCreateDate)]
        public MergeSettings MergeSettings
        {
            get
            {
                // Newest is tested first; with neither button ticked, the result is Undefined.
                if (rdoMergeToNewest.Checked)
                    return MergeSettings.MergeToNewestModifiedDate;
                else if (rdoMergeToOldest.Checked)
                    return MergeSettings.MergeToOldestCreateDate;

                return MergeSettings.None;
            }
            set
            {
                // Undefined unticks both buttons, and the getter then returns Undefined. Each
                // change raises CheckedChanged, which fires ChangeMade.
                rdoMergeToOldest.Checked = value == MergeSettings.MergeToOldestCreateDate;
                rdoMergeToNewest.Checked = value == MergeSettings.MergeToNewestModifiedDate;
            }
        }

        /// <summary>
        /// Specifies the import merge settings from the control
        /// </summary>
        [Description("Specifies the import merge settings from the control")]
        [DefaultValue(ImportMergeSettings.SkipExisting)]
        public ImportMergeSettings ImportMergeSettings
        {
            get
            {
                // Returns Undefined while the confirm check box is shown and unticked. It also
                // returns Undefined when the combo value does not parse, because Undefined is
                // passed as the fallback.
                if (chkFindDuplicates.Checked || !this.ShowConfirmCheckBox)
                {
                    return cboImportOptions.Value.ParseEnumerator<ImportMergeSettings>(ImportMergeSettings.None);
                }
                else
                {
                    return ImportMergeSettings.None;
                }
            }
            set
            {
                importMergeSettings = value;
                // Setting the combo raises ValueChanged, so this also re-evaluates enabled
                // controls and fires ChangeMade.
                cboImportOptions.Value = value;
            }
        }

        /// <summary>
        /// backing variable for import merge settings
        /// </summary>
        private ImportMergeSettings importMergeSettings = ImportMergeSettings.SkipExisting;

        /// <summary>
        /// Specifies whether blank fields should be imported
        /// </summary>
        [Description("Specifies whether blank fields should be imported")]
        [DefaultValue(false)]
        public Boolean ImportBlankFields
        {
            get { return chkDupesAllowBlanks.Checked; }
            set { chkDupesAllowBlanks.Checked = value; }
        }
 


        /// <summary>
        /// Gets or Sets the duplicate checking arguments for the duplicate import/finder
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DuplicateCheckingArguments
        {
            // The getter rebuilds the string from the tree each time. The setter also re-reads the
            // item type from the first entry.
            get { return GetDuplicateCheckingArgs(); }
            set { SetDuplicateCheckingArgs(value); }
        }

        /// <summary>
        /// Backing variable for the duplicate checking args
        /// </summary>
        private string duplicateCheckingArguments = string.Empty;

        /// <summary>
        /// Gets or sets the guid of the import these settings belong to
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ImportId
        {
            get { return importId; }
            set { importId = value; }
        }

        /// <summary>
        /// Backing variable for the import id
        /// </summary>
        private Guid importId = Guid.Empty;

        /// <summary>
        /// Gets or sets the import objects whose mapped fields of the item type are offered as match criteria
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ImportObjectNew> ImportObjects
        {
            get { return importObjects; }
            set
            {
                importObjects = value;
                LoadFieldTree();
            }
        }

        #endregion  // Properties


        #region Internal Members

        /// <summary>
        /// A list of the import objects we can use to create the field list of available fields.
        /// </summary>
        private List<ImportObjectNew> importObjects = null;

        /// <summary>
        /// The duplicate checking object we are trying to set/get
        /// </summary>
        private DuplicateChecking duplicateChecking = null;

        /// <summary>
        /// Suppresses events
        /// </summary>
        private bool supressEvents = false;

        private MesaApiUi mesaApiUi = null;

        #endregion

        #region Event handlers

        

        /// <summary>
        /// Gets the curField Arguments
        /// </summary>
        /// <param name="curField">The field to create the list for</param>
        /// <returns>A string of the arguments</returns>
        private string GetDuplicateCheckingArgs(FindObject.Field curField)
        {
            // The fields are joined in the order Chain, ObjectType, ParentItem, ItemType. For
            // example, Chain "X", ObjectType 3, ParentItem 0 and ItemType 12 give "X,3,0,12".
            // SetDuplicateCheckingArgs reads the item type back from the second field.
            return string.Format("{0},{1},{2},{3}", curField.Chain, curField.ObjectType, curField.ParentItem, curField.ItemType);
        }


        /// <summary>
        /// Gets the level of the field
        /// </summary>
        /// <param name="fieldType">The field type to get the item type of</param>
        /// <returns>The item type of this field</returns>
        private int GetFieldLevel(int fieldType)
        {
            // Type 1026 and types 1 to 24 are level 0; every other type is level 1. For example, 0
            // gives 1, 24 gives 0, 25 gives 1 and 1026 gives 0.
            int level = 0;
            if (fieldType == 1026)
                level = 0;
            else if (fieldType > 0 && fieldType < 25)
                level = 0;
            else
                level = 1;

            return level;
        }



        /// <summary>
        /// Handles the after check event so that we can properly set the child nodes 
        /// </summary>
        /// <param name="sender">The object firing the event</param>
        /// <param name="e">Arguments for the event</param>
        private void tvDuplicateFields_AfterCheck(object sender, NodeEventArgs e)
        {
            // Setting CheckedState on the parent or children raises AfterCheck again. This flag
            // stops those nested raises from recomputing the tree. ChangeMade is still fired for
            // each nested raise, so one click can fire it more than once.
            if (!supressEvents)
            {
                supressEvents = true;
                UltraTreeNode node = e.TreeNode;

                NodeCheckChanged(node);

                supressEvents = false;
            }

            FireChangeMade();
        }

        /// <summary>
        /// Determines the next state of the check box for a node with children
        /// </summary>
        /// <param name="nodeToCheck">The node to perform this on</param>
        private static void NodeCheckChanged(UltraTreeNode nodeToCheck)
        {
            // Indeterminate is never propagated. For a child node, the parent takes the shared
            // state of all its children, or Indeterminate if any sibling differs; the loop also
            // compares the node with itself, which does no harm. For a root node, the state is
            // pushed down to its direct children only. Either way, only one level above or below
            // the clicked node changes.
            if (nodeToCheck.CheckedState != CheckState.Indeterminate)
            {
                CheckState nodeState = nodeToCheck.CheckedState;

                if (nodeToCheck.Parent != null)
                {
                    for (int x = 0; x < nodeToCheck.Parent.Nodes.Count; x++)
                    {
                        if (nodeToCheck.Parent.Nodes[x].CheckedState != nodeState)
                        {
                            nodeState = CheckState.Indeterminate;
                            break;
                        }
                    }

                    nodeToCheck.Parent.CheckedState = nodeState;
                }
                else
                {
                    for (int x = 0; x < nodeToCheck.Nodes.Count; x++)
                        nodeToCheck.Nodes[x].CheckedState = nodeState;
                }
            }
        }

        

        

        /// <summary>
        /// Gets the duplicate checking settings for this control
        /// </summary>
        /// <returns>The duplicate checking object for the current control.</returns>
        public String GetDuplicateCheckingArgs()
        {
            DuplicateChecking obj = GetDuplicateCheckingSettings();
            if (obj == null)
                return string.Empty;

            return obj.DuplicateFieldArgs;
        }

        

        /// <summary>
        /// Gets the duplicate checking settings for this control
        /// </summary>
        /// <returns>The duplicate checking object for the current control.</returns>
        public DuplicateChecking GetDuplicateCheckingSettings()
        {
            DuplicateChecking dupeCheckingArgs = new DuplicateChecking();
            dupeCheckingArgs.ObjectType = ItemType;
            // This uses the import id held by the control. The leaf walk below also branches on
            // that same value.
            dupeCheckingArgs.ImportId = importId;
            dupeCheckingArgs.ImportMergeSettings = this.ImportMergeSettings;
            dupeCheckingArgs.MergeExistingSettings = this.MergeSettings;
            dupeCheckingArgs.AllowBlankFields = this.ImportBlankFields;
            

            GetDuplicateCheckingSettings(tvDuplicateFields.Nodes, ref dupeCheckingArgs);

            return dupeCheckingArgs;
        }


        /// <summary>
        /// Gets the duplicate checking settings for all of the nodes in this application
        /// </summary>
        /// <param name="nodeCollection">The node collection to get the settings from</param>
        /// <param name="curSettings">The current duplicate checking settings are stored in this object.(Out)</param>
        private void GetDuplicateCheckingSettings(TreeNodesCollection nodeCollection, ref DuplicateChecking curSettings)
        {
            // Only leaf nodes are recorded; parent nodes only lead to their children. Keys are
            // added in tree order, which the designer sorts ascending.
            if (nodeCollection != null && nodeCollection.Count > 0)
            {
                UltraTreeNode node = null;
                int curFieldType = 0;
                for (int x = 0; x < nodeCollection.Count; x++)
                {
                    node = nodeCollection[x];

                    // If we have sub nodes, then we need to process them instead before anything else
                    if (node.Nodes.Count > 0)
                    {
                        GetDuplicateCheckingSettings(node.Nodes, ref curSettings);
                    }
                    else
                    {
                        if (node.CheckedState == CheckState.Checked)
                        {
                            curSettings.DuplicateFields.Add(node.Key);
                        }

                        // When these settings belong to an import, every leaf key goes into
                        // FieldList. Each unchecked leaf with a positive field type goes into
                        // ImportFields. A leaf that is checked as a duplicate criterion is never
                        // added to ImportFields.
                        if (importId != Guid.Empty)
                        {
                            curSettings.FieldList.Add(node.Key);
                            if (node.CheckedState != CheckState.Checked)
                            {
                                curFieldType = GetFieldType(node);
                                if (curFieldType > 0)
                                    curSettings.ImportFields.Add(curFieldType);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the type of field found for the specified node
        /// </summary>
        /// <param name="curNode">The node to check</param>
        /// <returns>The field type, 0 if not found.</returns>
        private int GetFieldType(UltraTreeNode curNode)
        {
            // Returns a field type only for a leaf whose Tag is a FindObject.Field on its top
            // object type. Anything else yields 0, which the caller skips.
            int nodeType = 0;

            if (curNode != null && curNode.Nodes.Count == 0)
            {
                FindObject.Field field = curNode.Tag as FindObject.Field;
                if (field != null && field.ObjectType == field.TopObjectType)
                {
                    nodeType = field.ItemType;
                }
            }

            return nodeType;
        }




        /// <summary>
        /// Sets the duplicate checking arguments
        /// </summary>
        /// <param name="duplicateSettings">The duplicate checking settings</param>
        public void SetDuplicateChecking(DuplicateChecking duplicateSettings)
        {
            String hash = string.Empty;
            duplicateChecking = duplicateSettings;
            if (duplicateSettings != null)
            {
                ItemType = duplicateSettings.ObjectType;
                MergeSettings = duplicateSettings.MergeExistingSettings;
                ImportMergeSettings = duplicateSettings.ImportMergeSettings;
                ImportBlankFields = duplicateSettings.AllowBlankFields;
                // The check box is ticked if either the merge setting or the import setting is
                // defined. The item type was already taken from ObjectType, so the args below are
                // applied without re-reading it. Null settings pass an empty string, which unticks
                // every field.
                chkFindDuplicates.Checked = duplicateSettings.MergeExistingSettings != MergeSettings.None || duplicateSettings.ImportMergeSettings != ImportMergeSettings.None;

                hash = duplicateSettings.DuplicateFieldArgs;
            }

            SetDuplicateCheckingArgs(hash, false);
        }

        /// <summary>
        /// Sets the duplicate checking args for this control
        /// </summary>
        /// <param name="duplicateArgs">The arguments to set</param>
        public void SetDuplicateCheckingArgs(string duplicateArgs)
        {
            SetDuplicateCheckingArgs(duplicateArgs, true);
        }

        /// <summary>
        /// Sets the duplicate checking args for this control
        /// </summary>
        /// <param name="duplicateArgs">The arguments to set</param>
        /// <param name="checkItemType">bool indictate we should check the itemType</param>
        public void SetDuplicateCheckingArgs(string duplicateArgs, bool checkItemType)
        {
            duplicateCheckingArguments = duplicateArgs;
            string[] duplicateHash = new string[0];
            if (!String.IsNullOrEmpty(duplicateArgs))
                duplicateHash = duplicateArgs.Split(new char[]{';'});

            List<string> duplicateList = new List<string>(duplicateHash);
            string curArg = string.Empty;
            if (duplicateList.Count > 0 & checkItemType)
            {
                curArg = duplicateList[0];
                // Only the first ';' entry is read. Its second comma field becomes ItemType,
                // falling back to 0 when it does not parse. An entry with fewer than two fields
                // leaves ItemType unchanged.
                string[] args = curArg.Split(new char[] { ',' });
                if (args != null && args.Length > 1)
                    ItemType = args[1].ParseInteger(0);
            }

            SetDuplicateCheckingArgs(tvDuplicateFields.Nodes, duplicateList);
        }


        /// <summary>
        /// Creates the duplicate checking args and marks off the ussed fields
        /// </summary>
        /// <param name="nodeList">List of nodes to set the args for</param>
        /// <param name="args">THe arguments</param>
        private void SetDuplicateCheckingArgs(TreeNodesCollection nodeList, List<string> args)
        {
            // Every leaf is set explicitly, checked or unchecked, so ticks from an earlier item
            // type or earlier args are cleared. A key must match an entry exactly to be checked.
            // Parent states are not set here.
            if (nodeList != null && nodeList.Count > 0)
            {
                UltraTreeNode node = null;
                for (int x = 0; x < nodeList.Count; x++)
                {
                    node = nodeList[x];
                    if (node.Nodes.Count > 0)
                        SetDuplicateCheckingArgs(node.Nodes, args);
                    else if (args != null && args.Contains(node.Key))
                        node.CheckedState = CheckState.Checked;
                    else
                        node.CheckedState = CheckState.Unchecked;
                }
            }
        }
        #endregion  // Event handlers

        #region Private methods

        /// <summary>
        /// Enables or disables the available controls for editing
        /// </summary>
        private void EnableControls()
        {
            // The settings are disabled only when the confirm check box is visible and unticked.
            Boolean isEnabled = !ShowConfirmCheckBox || chkFindDuplicates.Checked;

            splitContainerSettings.Enabled = isEnabled;

            if (isEnabled)
            {
                ImportMergeSettings mergeSettings = ImportMergeSettings;
                // Blank fields can only be chosen when inserting, with or without updating. While
                // the settings are disabled, this check box keeps its last enabled state.
                chkDupesAllowBlanks.Enabled = (mergeSettings == ImportMergeSettings.SkipExisting || mergeSettings == ImportMergeSettings.ModifyExisting);
            }

        }


        /// <summary>
        /// Handles the check changed event for the duplicate settings
        /// </summary>
        /// <param name="sender">Object firing the event</param>
        /// <param name="e">Arguments for the event</param>
        private void rdoModifyDupes_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
            FireChangeMade();
        }

        

        /// <summary>
        /// Determines whether the collection of nodes has a checked node
        /// </summary>
        /// <param name="nodeList">The node list to check</param>
        /// <returns>true if one node in the list is checked</returns>
        private bool HasCheckedNode(TreeNodesCollection nodeList)
        {
            // The search is depth-first and stops at the first checked node. A checked parent
            // counts even if none of its leaves is checked. An empty collection returns false.
            Boolean checkedNodeFound = false;
            UltraTreeNode curNode = null;
            for (int x = 0; x < nodeList.Count; x++)
            {
                curNode = nodeList[x];
                if (curNode.CheckedState == CheckState.Checked)
                    checkedNodeFound = true;
                else if (curNode.Nodes.Count > 0)
                    checkedNodeFound = HasCheckedNode(curNode.Nodes);

                if (checkedNodeFound)
                    break;
            }

            return checkedNodeFound;
        }


        /// <summary>
        /// Gets the list of available fields for the selected item type.
        /// </summary>
        /// <returns>The field list for the control</returns>
        private List<string> GetFieldList()
        {
            // Returns null when there are neither import objects nor saved settings that belong to
            // an import. Import objects take precedence. Only objects of the current item type
            // that have mappings are used, and only their mapped fields.
            List<string> fieldList = null;

            // if we have an value import object, we should use that instead of recalculating the field list.
            if (importObjects != null)
            {
                fieldList = new List<string>();
                ImportObjectNew curObject = null;
                FieldMap map = null;
                for (int x = 0; x < importObjects.Count; x++)
                {
                    curObject = importObjects[x];

                    // Make sure we only handle the properly selected types
                    if (curObject != null && curObject.ObjectType == itemType && curObject.HasFieldMappings())
                    {
                        for (int y = 0; y < curObject.FieldMappings.Count; y++)
                        {
                            map = curObject.FieldMappings[y];
                            if (map.IsMapped)
                                fieldList.Add(map.ToDupeCheckingArgs());
                        }
                    }
                }
            }
            else if (duplicateChecking != null && duplicateChecking.ImportId != Guid.Empty)
                fieldList = new List<string>(duplicateChecking.FieldList);
            return fieldList;
        }





        /// <summary>
        /// Fills the match criteria with the fields of the import (GetFieldList), keeping the ticks
        /// of the current arguments; without an import, the fields of the type's data view.
        /// </summary>
        private void LoadFieldTree()
        {
            List<string> fieldList = GetFieldList();
            if (fieldList == null)
            {
                LoadDataViewFields();
                return;
            }

            tvDuplicateFields.Nodes.Clear();
            foreach (string key in fieldList)
            {
                string[] args = key.Split(',');
                if (tvDuplicateFields.Nodes.Exists(key) || INVALIDITEMTYPES.Contains(args[args.Length - 1].ParseInteger(0)))
                    continue;
                FieldMap map = importObjects == null ? null
                    : importObjects.SelectMany(o => o.FieldMappings).FirstOrDefault(m => m.IsMapped && m.ToDupeCheckingArgs() == key);
                tvDuplicateFields.Nodes.Add(new UltraTreeNode(key) { Text = map == null ? key : map.DisplayName });
            }
            SetDuplicateCheckingArgs(tvDuplicateFields.Nodes, new List<string>((duplicateCheckingArguments ?? string.Empty).Split(';')));
        }

        /// <summary>
        /// Lists the object types that can be checked for duplicates and selects the item type
        /// set before the control was shown.
        /// </summary>
        private void LoadItemTypes()
        {
            if (DesignMode || cboItemType.Items.Count > 0)
                return;
            foreach (SchemaObject type in global::MesaApi.OutlookRequestManager.Instance.GetObjectTypeList(true))
            {
                if (!INVALIDITEMTYPES.Contains(type.Id))
                    cboItemType.Items.Add(type.Id, type.Name);
            }
            if (itemType > 0)
                cboItemType.Value = itemType;
        }

        /// <summary>
        /// Lists the fields of the item type's data view, one leaf a field keyed by its duplicate
        /// checking arguments, and ticks those of the current arguments.
        /// </summary>
        private void LoadDataViewFields()
        {
            if (itemType <= 0)
                return;
            System.Data.DataSet dataView = new System.Data.DataSet();
            bool isDefault = false;
            global::MesaApi.OutlookRequestManager.Instance.Get_DataView(itemType, ref dataView, ref isDefault);
            supressEvents = true;
            tvDuplicateFields.Nodes.Clear();
            if (dataView.Tables.Count > 0)
            {
                foreach (System.Data.DataRow row in dataView.Tables[0].Rows)
                {
                    FindObject.Field field = new FindObject.Field(row);
                    UltraTreeNode node = new UltraTreeNode(GetDuplicateCheckingArgs(field)) { Text = field.Label, Tag = field };
                    tvDuplicateFields.Nodes.Add(node);
                }
            }
            supressEvents = false;
            SetDuplicateCheckingArgs(duplicateCheckingArguments, false);
            FireChangeMade();
        }

        #endregion  // Private methods

        

        /// <summary>
        /// Fires the change made event
        /// </summary>
        private void FireChangeMade()
        {
            if (ChangeMade != null)
            {
                EventArgs e = new EventArgs();

                // Off the UI thread, the handlers are posted to the UI thread through the control;
                // on the UI thread, they run before this method returns.
                if (InvokeRequired)
                    BeginInvoke(ChangeMade, this, e);
                else
                    ChangeMade(this, e);
            }
        }


    }
}
