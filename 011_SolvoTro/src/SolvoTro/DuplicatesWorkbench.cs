/*
 * Runs a duplicate search for one object type and import, shows the results in a tabular grid, and
 * lets the user group, ungroup or merge the listed items. The public constructor builds the grid
 * around a result set ID. On Load, an empty ID starts a background search through DuplicatesFind
 * with the current settings; otherwise the given set is loaded. Group and ungroup send the
 * selected object IDs, held in _selectedItems, to DuplicatesAction on a BackgroundWorker, with the
 * toolbar and buttons disabled until the completion handler refreshes the grid. Closing with any
 * result other than OK clears the server-side result set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SolvoTro.Properties;
using Infralution.Controls.VirtualTree;
using Microsoft.Win32;
using Mesa;
using MesaUtilities;
using System.ComponentModel;
using Domain;
using System.Linq;

namespace SolvoTro
{
    public class DuplicatesWorkbench : Form
    {
        /// <summary>
        /// Used only to look up the object type's display name for the title, the row-count label
        /// and the cancel prompt.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        private ContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// Object IDs captured on the UI thread just before a group or ungroup worker starts, and
        /// read by that worker; null when no row was selected.
        /// </summary>
        private List<Guid> _selectedItems;

        private MesaApiUi _mesaApiUi;
        /// <summary>
        /// Guid.Empty means no search has run yet. Each new search replaces this ID, and the
        /// previous set is cleared first.
        /// </summary>
        private Guid _resultsetID;
        /// <summary>
        /// Overwritten from the settings whenever a background search runs with valid settings.
        /// </summary>
        private Guid _importID;
        private int _objectType;
        /// <summary>
        /// Created lazily by GetDuplicateSettings and replaced by the Match Criteria dialog; while
        /// it is null, a background search does nothing.
        /// </summary>
        private DuplicateChecking _duplicateSettings;
        private MRUFormPosition _mruPosition;
        private TabularViewBaseSlim _tabularViewBase;
        private BackgroundWorker _threadLoad;
        private BackgroundWorker _threadOperation;
        /// <summary>
        /// One-shot flag: it is cleared on the first empty load, so later reloads do not ask again.
        /// </summary>
        private bool _promptWhenNotFound;
        /// <summary>
        /// Set only when the user picks the clear-import option in the cancel prompt; read by
        /// callers through ClearImport.
        /// </summary>
        private bool _clearImport = false;

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbCustomize;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.Button btnMatchCriteria;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
        private System.Windows.Forms.ToolStripButton tsbChooseCols;
        private System.Windows.Forms.ToolStripButton tsbGroup;
        private System.Windows.Forms.ToolStripButton tsbUngroup;
        private System.Windows.Forms.ToolStripLabel toolStripLabelRowCount;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A subgroupid holding this value does not, on its own, enable the ungroup button in
        /// CanUngroup.
        /// </summary>
        private const int UNGROUPED = 9999;

        /// <summary>
        /// InitializeComponent must run first because toolStrip is used below. The type lookup
        /// expects at least one schema object back, since it reads index 0.
        /// </summary>
        private DuplicatesWorkbench(MesaApiUi mesaApiUi, int objectType, Guid importID)
        {
            InitializeComponent();

            _mesaApiUi = mesaApiUi;
            _objectType = objectType;
            _importID = importID;
            toolStrip.Renderer = new CBToolStripRenderer();

            _mruPosition = new MRUFormPosition(this, "DuplicatesWorkbench");

            SchemaObject[] objType = _requestManager.GetObjectTypeList(true, new int[] { _objectType });
            string name = objType[0].Name;
            this.Text = String.Format("Duplicates Workbench - {0}", name);
        }

        /// <summary>
        /// The result set ID is stored before InitializeTabularView so the grid is built against
        /// it; passing Guid.Empty makes OnLoad start a search instead.
        /// </summary>
        public DuplicatesWorkbench(MesaApiUi mesaApiUi, int objectType, Guid resultsetID, Guid importID) : this(mesaApiUi, objectType, importID)
        {
            _resultsetID = resultsetID;
            InitializeTabularView();
        }

        /// <summary>
        /// Never null, because the getter creates the settings from the current fields on first
        /// use.
        /// </summary>
        public DuplicateChecking DuplicateSettings => GetDuplicateSettings();
        public Boolean ClearImport => this._clearImport;
        #region Tabular View

        /// <summary>
        /// Builds the grid with sorting off and workbench-specific icon, color and background
        /// providers, and hooks selection and load events. The context menu is kept in a field so
        /// HideBusyIndicator can restore it after ShowBusyIndicator removes it.
        /// </summary>
        private void InitializeTabularView()
        {
            _tabularViewBase = new TabularViewBaseSlim(_mesaApiUi, _objectType, _resultsetID);
            _tabularViewBase.EnableSort = false;
            // The icon source keeps the import ID as it is now, so a later change to _importID
            // made by a search does not reach it.
            _tabularViewBase.RowIconSource = new WorkbenchRowIconSource(_importID);
            _tabularViewBase.RowColorStyle = new WorkbenchRowColorStyle();
            _tabularViewBase.RowPaintBackground = new WorkbenchRowPaintBackgnd();
            _tabularViewBase.SelectionChanged += OnSelectionChanged;
            _tabularViewBase.LoadCompleted += OnLoadCompleted;
                DupWorkbenchCtxMnu dwcm = new DupWorkbenchCtxMnu();
                DupWorkbenchCtxMnuHandler dwcmHandler = new DupWorkbenchCtxMnuHandler(this);
            _contextMenuStrip = dwcm.CreateContextMenu(dwcmHandler);
            _tabularViewBase.GridContextMenuStrip = _contextMenuStrip;

            panelMain.Controls.Add(_tabularViewBase);
            _tabularViewBase.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// Runs after every grid load, including soft refreshes after group or ungroup. For
        /// example, 1234 rows of an object type named Contact with 56 groups gives "   1,234
        /// Contact and 56 groups", with N0 adding thousands separators in the current culture.
        /// </summary>
        private void OnLoadCompleted(object sender, EventArgs e)
        {
            TabularVirtualTree treeView = sender as TabularVirtualTree;
            if (treeView != null)
            {
                SchemaObject[] objType = _requestManager.GetObjectTypeList(true, new int[] { _objectType });
                string name = objType[0].Name;

                // Before a search there is no result set, and so no groups.
                int groupCount = _resultsetID == Guid.Empty ? 0 : _mesaApiUi.DuplicatesGroupCount(_resultsetID);
                toolStripLabelRowCount.Text = string.Format("{0}{1:N0} {2} and {3:N0} groups", "   ", treeView.RowCount, name, groupCount);
            }

            // The selection may have changed after a reload, so the group and ungroup buttons are
            // recomputed.
            UpdateToolbarOptions();

            // The flag is cleared before asking, because choosing new criteria reloads the grid
            // and comes back here; without the reset, an empty result would prompt again.
            if (treeView != null && treeView.RowCount == 0 && _promptWhenNotFound)
            {
                _promptWhenNotFound = false;
                DialogResult doMatchCriteria = MesaUtils.ShowMsgBoxQuestionYesNo("No duplicates were found. Do you want to specify a different match criteria?");
                if (doMatchCriteria == DialogResult.No)
                    Close();
                else
                    ShowMatchCriteria();
            }
        }
 
        #endregion

        /// <summary>
        /// Returns true at the first selected DataRow whose subgroupid is not UNGROUPED. An
        /// unparsable value becomes -1 and therefore counts. For example, subgroupids {9999, 3}
        /// give true, {9999} gives false, and an empty selection or a grid without that column
        /// gives false.
        /// </summary>
        public bool CanUngroup()
        {
            RowSelectionList slist = _tabularViewBase.VirtualTree.SelectedRows;
            for (int i = 0; i < slist.Count; i++)
            {
                Row row = slist[i];
                DataRow dataRow = row.Item as DataRow;
                if (dataRow != null && dataRow.Table.Columns.Contains("subgroupid"))
                {
                    int subgroup = MesaUtilsBase.ParseInteger(dataRow["subgroupid"], -1);
                    if (subgroup != UNGROUPED)
                        return true;
                }
            }

            return false;
        }

        private void UpdateToolbarOptions()
        {
            // Load and worker completion events can arrive off the UI thread, so the call is
            // marshalled back before the buttons are touched.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.UpdateToolbarOptions));
            }
            else
            {
                // Grouping needs at least two selected rows.
                tsbGroup.Enabled = SelectedRowsCount > 1;
                tsbUngroup.Enabled = CanUngroup();
            }

        }
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            UpdateToolbarOptions();
        }

        public int SelectedRowsCount
        {
            get
            {
                int selCount = _tabularViewBase.VirtualTree.SelectedRows.Count;
                return selCount;
            }
        }

        /// <summary>
        /// Chooses between running a new search and showing an existing result set. The null check
        /// covers a grid that was never built.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (_resultsetID == Guid.Empty)
            {
                PerformDuplicateCheckingAsync();
            }
            else
            {
                if (_tabularViewBase != null)
                {
                    _tabularViewBase.ResultSetID = _resultsetID;
                    _tabularViewBase.LoadData();
                }
            }
        }

        /// <summary>
        /// Each call creates a new worker. The loading indicator shown here is hidden again in
        /// OnDuplicateCheckingCompleted on both the error and success paths.
        /// </summary>
        private void PerformDuplicateCheckingAsync()
        {
            _tabularViewBase.ShowLoadingIndicator(true);

            _threadLoad = new BackgroundWorker();
            _threadLoad.DoWork += new DoWorkEventHandler(PerformDuplicateChecking);
            _threadLoad.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnDuplicateCheckingCompleted);
            _threadLoad.RunWorkerAsync();
        }

        #region Ungroup/Group in background

        /// <summary>
        /// Runs on the worker thread. The import ID is passed for ungrouping; the affected-row
        /// count and new item are discarded.
        /// </summary>
        private void PerformUngrouping(object sender, DoWorkEventArgs e)
        {
            int affectedRows = 0;
            Guid newItem = Guid.Empty;
            this._mesaApiUi.DuplicatesAction(this._resultsetID, Mesa.MesaApi.DuplicatesActionID.Ungroup, this._selectedItems, this._importID, out affectedRows, out newItem);
        }

        /// <summary>
        /// Same call as ungrouping but with the Group action and Guid.Empty in place of the import
        /// ID.
        /// </summary>
        private void PerformGrouping(object sender, DoWorkEventArgs e)
        {
            int affectedRows = 0;
            Guid newItem = Guid.Empty;
            this._mesaApiUi.DuplicatesAction(this._resultsetID, Mesa.MesaApi.DuplicatesActionID.Group, this._selectedItems, Guid.Empty, out affectedRows, out newItem);
        }

        #endregion

        /// <summary>
        /// Runs on the worker thread. The object type and import are taken from the settings so
        /// later lookups match the search. With a non-positive type or empty field arguments
        /// nothing happens and _resultsetID keeps its previous value.
        /// </summary>
        private void PerformDuplicateChecking(object sender, DoWorkEventArgs e)
        {
            if (_duplicateSettings != null)
            {
                _objectType = _duplicateSettings.ObjectType;
                _importID = _duplicateSettings.ImportId;
                String fieldArgs = _duplicateSettings.DuplicateFieldArgs;

                if (_objectType > 0 && !string.IsNullOrEmpty(fieldArgs))
                {
                    //if we have a resultsetID, clear it out so we don't leave an orphan set
                    if (_resultsetID != Guid.Empty)
                    {
                        _mesaApiUi.DuplicatesClearResults(_resultsetID);
                    }

                    string errorText = _mesaApiUi.DuplicatesFind(_importID, fieldArgs, out _resultsetID);
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        // Surfaces through e.Error in OnDuplicateCheckingCompleted, which shows
                        // the message and leaves the grid as it was.
                        throw new Exception(errorText);
                    }

                    _duplicateSettings.ResultSetId = _resultsetID;  // Make sure to update the settings with the latest resultsetID
                }
            }
        }

        /// <summary>
        /// On success, the settings and the grid are pointed at the ID the worker produced, and a
        /// fresh load is started. That load ends in OnLoadCompleted, which updates the counts and
        /// may raise the no-duplicates prompt.
        /// </summary>
        private void OnDuplicateCheckingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _tabularViewBase.ShowLoadingIndicator(false);
                MessageBox.Show(this, e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DuplicateChecking settings = GetDuplicateSettings();
            settings.ResultSetId = _resultsetID;
            _tabularViewBase.ResultSetID = _resultsetID;

            _tabularViewBase.ShowLoadingIndicator(false);
            if (_tabularViewBase != null)
            {
                _tabularViewBase.LoadData();
            }
        }

        /// <summary>
        /// Re-enables the UI, reloads the rows so the new grouping shows, and recomputes which
        /// buttons apply.
        /// </summary>
        private void OnUngroupingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideBusyIndicator();
            _tabularViewBase.SoftRefresh();
            UpdateToolbarOptions();
        }

        private void OnGroupingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideBusyIndicator();
            _tabularViewBase.SoftRefresh();
            UpdateToolbarOptions();
        }

        #region Support functions

        /// <summary>
        /// Returns null when nothing is selected. Rows without an objectid column are skipped, a
        /// missing name column leaves the name empty, and every item is given the grid's object
        /// type.
        /// </summary>
        private LookupData GetSelectedItems()
        {
            LookupData items = null;

            SelectedItemsIterator iter = new SelectedItemsIterator(_tabularViewBase.VirtualTree);
            DataRow dataRow = iter.GetFirst();
            if (dataRow != null)
            {
                items = new LookupData();
                Guid itemGuid = Guid.Empty;
                int itemObjType = _tabularViewBase.VirtualTree.ObjectType;
                string itemName = string.Empty;
                do
                {
                    if (dataRow.Table.Columns.Contains("objectid"))
                    {
                        itemName = string.Empty;
                        if (dataRow.Table.Columns.Contains("name"))
                        {
                            itemName = MesaUtilsBase.ParseString(dataRow["name"]);
                        }
                        itemGuid = MesaUtilsBase.ParseGuid(dataRow["objectid"]);
                        items.Add(itemGuid, itemObjType, itemName, 0);
                    }
                    dataRow = iter.GetNext();
                } while (dataRow != null);
            }
            return items;
        }

        /// <summary>
        /// Same walk as GetSelectedItems but collects only the object IDs. The result is null when
        /// nothing is selected and may be shorter than the selection if rows lack objectid.
        /// </summary>
        private List<Guid> GetSelectedItemsList()
        {
            List<Guid> items = null;

            SelectedItemsIterator iter = new SelectedItemsIterator(_tabularViewBase.VirtualTree);
            DataRow dataRow = iter.GetFirst();
            if (dataRow != null)
            {
                items = new List<Guid>(iter.Count);
                Guid itemGuid = Guid.Empty;
                do
                {
                    if (dataRow.Table.Columns.Contains("objectid"))
                    {
                        itemGuid = MesaUtilsBase.ParseGuid(dataRow["objectid"]);
                        items.Add(itemGuid);
                    }
                    dataRow = iter.GetNext();
                } while (dataRow != null);
            }
            return items;
        }

        /// <summary>
        /// Returns 0 when there is no API object instead of calling the server.
        /// </summary>
        public int GetGroupCount()
        {
            if (_mesaApiUi == null) { return 0; }
            return _mesaApiUi.DuplicatesGroupCount(_resultsetID);
        }

        /// <summary>
        /// The busy indicator is raised before the selection is captured and the worker started, so
        /// no second operation can begin. OnUngroupingCompleted lowers it again.
        /// </summary>
        public void UngroupSelected()
        {
            if (_mesaApiUi == null) { return; }

            ShowBusyIndicator();
            _selectedItems = GetSelectedItemsList();
            _threadOperation = new BackgroundWorker();
            _threadOperation.DoWork += new DoWorkEventHandler(PerformUngrouping);
            _threadOperation.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnUngroupingCompleted);
            _threadOperation.RunWorkerAsync();
        }

        /// <summary>
        /// Disables the toolbar, the grid's context menu and all three buttons so the user cannot
        /// start another action or close while _threadOperation runs.
        /// </summary>
        private void ShowBusyIndicator()
        {
            toolStrip.Enabled = false;
            _tabularViewBase.GridContextMenuStrip = null;
            EnableButtons(false);
            _tabularViewBase.ShowLoadingIndicator(true);
        }
        private void HideBusyIndicator()
        {
            toolStrip.Enabled = true;
            _tabularViewBase.GridContextMenuStrip = _contextMenuStrip;
            EnableButtons(true);
            _tabularViewBase.ShowLoadingIndicator(false);
        }
        private void EnableButtons(bool OnOff)
        {
            btnOK.Enabled = OnOff;
            btnMatchCriteria.Enabled = OnOff;
            btnCancel.Enabled = OnOff;
        }
        public void GroupSelected()
        {
            if (_mesaApiUi == null) { return; }

            ShowBusyIndicator();
            _selectedItems = GetSelectedItemsList();
            _threadOperation = new BackgroundWorker();
            _threadOperation.DoWork += new DoWorkEventHandler(PerformGrouping);
            _threadOperation.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnGroupingCompleted);
            _threadOperation.RunWorkerAsync();
        }
        /// <summary>
        /// Runs synchronously on the UI thread, replacing the listed items with the merged one in
        /// the result set. It uses a hard refresh rather than a soft one.
        /// </summary>
        public void ReplaceWithMerged(List<Guid> itemList, Guid newItem)
        {
            if (_mesaApiUi == null) { return; }

            int affectedRows = 0;
            Guid dummy = Guid.Empty;
            _mesaApiUi.DuplicatesAction(_resultsetID, Mesa.MesaApi.DuplicatesActionID.ReplaceWithMerged, itemList, newItem, out affectedRows, out dummy);
            _tabularViewBase.HardRefresh();
        }
        /// <summary>
        /// MergeObjects takes the list by ref, so the IDs to replace are read from itemList after
        /// the call. For example, three selected items merged into a valid result have all three
        /// IDs replaced by merged.GuidId. When nothing is selected, only the toolbar is updated.
        /// </summary>
        public void MergeSelectedItems()
        {
            if (_mesaApiUi == null) { return; }

            LookupData itemList = GetSelectedItems();
            if (itemList != null)
            {
                NameGuidType merged = _mesaApiUi.MergeObjects(true, ref itemList);
                if (merged != null && merged.IsValid)
                {
                    List<Guid> oldItems = new List<Guid>(itemList.Count);
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        oldItems.Add(itemList[i].GuidId);
                    }
                    ReplaceWithMerged(oldItems, merged.GuidId);
                }
            }
            UpdateToolbarOptions();
        }

        /// <summary>
        /// The first call takes a snapshot of the current result set, import and object type. Later
        /// calls return the same object until the Match Criteria dialog replaces it.
        /// </summary>
        private DuplicateChecking GetDuplicateSettings()
        {
            if (_duplicateSettings == null)
            {
                _duplicateSettings = new DuplicateChecking();
                _duplicateSettings.ResultSetId = _resultsetID;
                _duplicateSettings.ImportId = _importID;
                _duplicateSettings.ObjectType = _objectType;
            }

            return _duplicateSettings;
        }

        /// <summary>
        /// Set by the caller before the form is shown, so the first empty load offers new match
        /// criteria.
        /// </summary>
        public Boolean PromptWhenNotFound
        {
            get { return _promptWhenNotFound; }
            set { _promptWhenNotFound = value; }
        }
        #endregion

        #region Button handlers

        private void OnRefresh(object sender, EventArgs e)
        {
            _tabularViewBase.SoftRefresh();
        }

        private void OnChooseColumns(object sender, EventArgs e)
        {
            _tabularViewBase.ChooseColumns();
        }

        /// <summary>
        /// Asks for the fields to match on; on OK they become the workbench's settings and the
        /// search runs again with them.
        /// </summary>
        private void ShowMatchCriteria()
        {
            // The dialog is built in code and disposed by the using block whether it is accepted
            // or cancelled.
            using (Form dialog = new Form { Text = "Match Criteria", ClientSize = new Size(720, 420), StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                DuplicateCriteriaControl criteria = new DuplicateCriteriaControl { Dock = DockStyle.Fill, ShowItemType = false, ShowConfirmCheckBox = false, ShowSettings = false };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button ok = new Button { Text = "&OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel };
                // With a right-to-left flow the first control sits at the far right, so Cancel is
                // rightmost and OK is to its left.
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                dialog.Controls.Add(criteria);
                dialog.Controls.Add(buttons);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                criteria.ImportId = _importID;
                criteria.SetDuplicateChecking(GetDuplicateSettings());
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                DuplicateChecking chosen = criteria.GetDuplicateCheckingSettings();
                // The new settings carry the ID of the set still on screen until the search
                // started below replaces it.
                chosen.ResultSetId = _resultsetID;
                _duplicateSettings = chosen;
                PerformDuplicateCheckingAsync();
            }
        }

        private void OnMatchCriteria(object sender, EventArgs e)
        {
            ShowMatchCriteria();
        }

        private void OnGroup(object sender, EventArgs e)
        {
            GroupSelected();
        }

        private void OnUngroup(object sender, EventArgs e)
        {
            UngroupSelected();
        }

        /// <summary>
        /// With rows shown for an import, the user confirms cancelling. Accepting the prompt keeps
        /// Cancel and may set _clearImport. Dismissing it sets DialogResult.None, which keeps the
        /// form open. In every other case the form closes as Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult = DialogResult.Cancel;
            if (_tabularViewBase != null && _tabularViewBase.RowCount > 0)
            {
                DuplicateChecking duplicateSettings = GetDuplicateSettings();
                if (duplicateSettings != null && duplicateSettings.ImportId != Guid.Empty)
                {
                    SchemaObject[] objType = _requestManager.GetObjectTypeList(true, new int[] { _objectType });
                    string name = objType[0].Name;

                    using (ImportCancelPrompt cancelDlg = new ImportCancelPrompt(name))
                    {
                        if (cancelDlg.ShowDialog(this) == DialogResult.OK)
                        {
                            ImportCancelPrompt.ImportCancelDuplicateOptions result = cancelDlg.GetCancelOptions();
                            if (result == ImportCancelPrompt.ImportCancelDuplicateOptions.ClearImport)
                            {
                                _clearImport = true;
                            }
                        }
                        else
                        {
                            dialogResult = DialogResult.None;
                        }
                    }
                }
            }

            this.DialogResult = dialogResult;
        }

        /// <summary>
        /// Also runs for the close box and for Close() after the no-duplicates prompt, so those
        /// paths clear the result set as well. OK keeps the set for the caller.
        /// </summary>
        private void DuplicatesWorkbench_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != System.Windows.Forms.DialogResult.OK && _resultsetID != Guid.Empty)
            {
                //if the user didn't explicitly hit OK and there is a resultsetID present, clear it out before getting rid of the dialog
                _mesaApiUi.DuplicatesClearResults(_resultsetID);
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Only the Cancel, Match Criteria and toolbar buttons get click handlers here. OK closes
        /// through its DialogResult alone, and Load and FormClosing are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DuplicatesWorkbench));
            this.panelTop = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbChooseCols = new System.Windows.Forms.ToolStripButton();
            this.tsbUngroup = new System.Windows.Forms.ToolStripButton();
            this.tsbGroup = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelRowCount = new System.Windows.Forms.ToolStripLabel();
            this.tsbCustomize = new System.Windows.Forms.ToolStripButton();
            this.panelMain = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.btnMatchCriteria = new System.Windows.Forms.Button();
            this.panelTop.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.toolStrip);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(657, 25);
            this.panelTop.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh,
            this.tsbChooseCols,
            this.tsbUngroup,
            this.tsbGroup,
            this.toolStripLabelRowCount});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(657, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRefresh.Image = global::SolvoTro.Properties.Resources.Refresh;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.OnRefresh);
            // 
            // tsbChooseCols
            // 
            this.tsbChooseCols.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbChooseCols.Image = global::SolvoTro.Properties.Resources.CustomizeCols;
            this.tsbChooseCols.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChooseCols.Name = "tsbChooseCols";
            this.tsbChooseCols.Size = new System.Drawing.Size(23, 22);
            this.tsbChooseCols.Text = "Choose Columns";
            this.tsbChooseCols.Click += new System.EventHandler(this.OnChooseColumns);
            // 
            // tsbUngroup
            // 
            this.tsbUngroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbUngroup.Enabled = false;
            this.tsbUngroup.Image = ((System.Drawing.Image)(resources.GetObject("tsbUngroup.Image")));
            this.tsbUngroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbUngroup.Name = "tsbUngroup";
            this.tsbUngroup.Size = new System.Drawing.Size(23, 22);
            this.tsbUngroup.Text = "Not a Duplicate";
            this.tsbUngroup.Click += new System.EventHandler(this.OnUngroup);
            // 
            // tsbGroup
            // 
            this.tsbGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGroup.Enabled = false;
            this.tsbGroup.Image = ((System.Drawing.Image)(resources.GetObject("tsbGroup.Image")));
            this.tsbGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbGroup.Name = "tsbGroup";
            this.tsbGroup.Size = new System.Drawing.Size(23, 22);
            this.tsbGroup.Text = "Group As Duplicates";
            this.tsbGroup.Click += new System.EventHandler(this.OnGroup);
            // 
            // toolStripLabelRowCount
            // 
            this.toolStripLabelRowCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabelRowCount.Name = "toolStripLabelRowCount";
            this.toolStripLabelRowCount.Size = new System.Drawing.Size(0, 22);
            // 
            // tsbCustomize
            // 
            this.tsbCustomize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCustomize.Image = global::SolvoTro.Properties.Resources.CustomizeCols;
            this.tsbCustomize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCustomize.Name = "tsbCustomize";
            this.tsbCustomize.Size = new System.Drawing.Size(23, 22);
            this.tsbCustomize.Text = "Choose Columns";
            // 
            // panelMain
            // 
            this.panelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMain.BackColor = System.Drawing.SystemColors.Window;
            this.panelMain.Location = new System.Drawing.Point(0, 25);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(657, 282);
            this.panelMain.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(489, 322);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(570, 322);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::SolvoTro.Properties.Resources.CustomizeCols;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "toolStripButton1";
            // 
            // btnMatchCriteria
            // 
            this.btnMatchCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMatchCriteria.Location = new System.Drawing.Point(12, 322);
            this.btnMatchCriteria.Name = "btnMatchCriteria";
            this.btnMatchCriteria.Size = new System.Drawing.Size(99, 23);
            this.btnMatchCriteria.TabIndex = 1;
            this.btnMatchCriteria.Text = "&Match Criteria...";
            this.btnMatchCriteria.UseVisualStyleBackColor = true;
            this.btnMatchCriteria.Click += new System.EventHandler(this.OnMatchCriteria);
            // 
            // DuplicatesWorkbench
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(657, 357);
            this.Controls.Add(this.btnMatchCriteria);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panelTop);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "DuplicatesWorkbench";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Duplicates Workbench";
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DuplicatesWorkbench_FormClosing);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public static Color ColorLightBlue = Color.FromArgb(216, 228, 248);
        public static Color ColorNotADuplicate = Color.LightYellow;
    }

    #region WorkbenchRowIconSource

    /// <summary>
    /// Chooses each row's icon by whether the row belongs to the import the workbench was opened
    /// with.
    /// </summary>
    internal class WorkbenchRowIconSource : ITabularViewRowIcon
    {
        public WorkbenchRowIconSource(Guid importID)
        {
            _importID = importID;
        }

        /// <summary>
        /// A row that is not a DataRow gets the database icon. The new-item icon is used only when
        /// an importid column exists, the stored import ID is not empty, and the row's value equals
        /// it. With an empty import ID every row gets the database icon.
        /// </summary>
        public Icon GetIcon(MesaApiUi mesaApiUi, Row row)
        {
            DataRow dataRow = row.Item as DataRow;
            if (dataRow == null)
            {
                return Resources.database;
            }

            if (dataRow.Table.Columns.Contains("importid") && _importID != Guid.Empty
                    && MesaUtilsBase.ParseGuid(dataRow["importid"]) == _importID)
            {
                return Resources.newitem;
            }

            return Resources.database;
        }

        private Guid _importID;

        private static ComponentResourceManager resources = new ComponentResourceManager(typeof(DuplicatesWorkbench));
    }

    #endregion
}
