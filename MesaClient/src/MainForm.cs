/*
 * Hosts the desktop client: an MDI window whose object type list and Lists and Charts menus are
 * filled after login, and whose menus open lists, records, activities, imports, formulas and tool
 * dialogs. PromptLogin loops on the login dialog, Login opens the request manager's REST session
 * before the API's own, and LoadObjectTypes then fills the type list and menus. One MesaApiUi is
 * shared with every screen; it calls back through IMainForm and raises MesaApiWork, which
 * refreshes the open lists. Non-modal forms are tracked so that logging out or closing can close
 * them along with the MDI children.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElneVik;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Mesa;
using Mesa.Config;
using MesaApi;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// The main window of the desktop client: an MDI container with a menu of the client's
    /// screens, the object types of the schema on the left and the session in the status bar.
    /// It logs in through the login dialog and serves the IMainForm calls of the screens.
    /// </summary>
    public class MainForm : Form, IMainForm
    {
        /// <summary>
        /// The single API object that every screen here receives; the constructor makes this form
        /// its main form and listens to its notifications.
        /// </summary>
        private readonly MesaApiUi _mesaApiUi;
        /// <summary>
        /// One toolbars manager is shared by all item lists.
        /// </summary>
        private readonly UltraToolbarsManager _toolbarsManager = new UltraToolbarsManager();
        /// <summary>
        /// Owned, non-MDI windows opened through ShowNonModal or registered with
        /// NonModalFormOpened; MdiChildren does not include them, so CloseAllWindows closes them
        /// from here.
        /// </summary>
        private readonly List<Form> _nonModalForms = new List<Form>();
        private readonly MenuStrip menuStrip = new MenuStrip();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel lblSession = new ToolStripStatusLabel();
        private readonly ListBox lstObjectTypes = new ListBox();
        private readonly ToolStripMenuItem mnuLists = new ToolStripMenuItem("&Lists");
        private readonly ToolStripMenuItem mnuCharts = new ToolStripMenuItem("&Charts");
        private readonly ToolStripMenuItem mnuShowInactive = new ToolStripMenuItem("Show &Inactive Items") { CheckOnClick = true };
        /// <summary>
        /// The last user and server are kept to fill in the login dialog again.
        /// </summary>
        private string _userName = string.Empty;
        /// <summary>
        /// Holds the typed password only between the dialog and a successful login; a failed
        /// attempt keeps it, so the next dialog is prefilled.
        /// </summary>
        private string _userPassword;
        private string _server = string.Empty;

        public MainForm(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            // The API reaches the IMainForm calls through this, such as reconnecting, exiting and
            // opening items.
            _mesaApiUi.MainForm = this;
            _mesaApiUi.MesaApiWork += OnMesaApiWork;
            Text = "Torlaro";
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;
            ClientSize = new Size(1000, 700);

            ToolStripMenuItem mnuFile = new ToolStripMenuItem("&File");
            mnuFile.DropDownItems.Add("Change &Password...", null, OnChangePassword);
            mnuFile.DropDownItems.Add("&Log Out", null, delegate { LogMeOut(); });
            mnuFile.DropDownItems.Add(new ToolStripSeparator());
            mnuFile.DropDownItems.Add("E&xit", null, delegate { Exit(); });

            ToolStripMenuItem mnuItem = new ToolStripMenuItem("&Item");
            mnuItem.DropDownItems.Add("&New...", null, delegate { NewItem(SelectedObjectType()); });
            mnuItem.DropDownItems.Add("New &List View...", null, OnNewListView);
            // Opens an e-mail with no related items, recipient or subject.
            mnuItem.DropDownItems.Add("&E-mail...", null, delegate { SendEmail(new List<Guid>(), null, string.Empty); });
            mnuItem.DropDownItems.Add("Copy &To...", null, OnCopyTo);

            ToolStripMenuItem mnuTools = new ToolStripMenuItem("&Tools");
            mnuTools.DropDownItems.Add("&Data Views...", null, delegate { ShowNonModal(new DataViewForm(_mesaApiUi)); });
            mnuTools.DropDownItems.Add("&Audit Log...", null, OnAuditLog);
            mnuTools.DropDownItems.Add("Audit Log &Settings...", null, OnAuditLogSettings);
            mnuTools.DropDownItems.Add("D&uplicates Workbench...", null, OnDuplicatesWorkbench);
            mnuTools.DropDownItems.Add("&Global Replace...", null, OnGlobalReplace);
            mnuTools.DropDownItems.Add("&Rollup Formula...", null, OnFormulaRollup);
            mnuTools.DropDownItems.Add("&Formula...", null, OnFormula);
            mnuTools.DropDownItems.Add("&Import...", null, delegate { ShowNonModal(new ImportForm(_mesaApiUi, SelectedObjectType())); });
            mnuTools.DropDownItems.Add(new ToolStripSeparator());
            mnuTools.DropDownItems.Add("Mail &Merge...", null, delegate { ShowNonModal(new MailMergeWizard(_mesaApiUi)); });
            mnuTools.DropDownItems.Add("Mail Merge &Templates...", null, delegate
            {
                // A template chosen in the modal picker opens in a non-modal HTML editor.
                using (OpenTemplateView view = new OpenTemplateView(_mesaApiUi))
                    if (view.ShowDialog(this) == DialogResult.OK)
                        ShowNonModal(new HtmlEditor(view.SelectedTemplateId) { MesaApiUi = _mesaApiUi });
            });
            mnuTools.DropDownItems.Add("&HTML Template Editor...", null, delegate { ShowNonModal(new HtmlEditor { MesaApiUi = _mesaApiUi }); });
            mnuTools.DropDownItems.Add(new ToolStripSeparator());
            mnuTools.DropDownItems.Add("&Mobile Layout Options...", null, OnMobileLayoutOptions);
            mnuTools.DropDownItems.Add("Add &Object Type...", null, OnAddObjectType);
            mnuTools.DropDownItems.Add("&Copy Map...", null, delegate { using (CopyMapView form = new CopyMapView(_mesaApiUi)) form.ShowDialog(this); });

            ToolStripMenuItem mnuView = new ToolStripMenuItem("&View");
            mnuView.DropDownItems.Add(mnuShowInactive);
            mnuShowInactive.Click += OnShowInactive;

            ToolStripMenuItem mnuWindow = new ToolStripMenuItem("&Window");
            // The Window menu lists the open MDI children.
            menuStrip.MdiWindowListItem = mnuWindow;
            menuStrip.Items.AddRange(new ToolStripItem[] { mnuFile, mnuItem, mnuView, mnuLists, mnuCharts, mnuTools, mnuWindow });
            // The menus of MDI children merge into this strip.
            MainMenuStrip = menuStrip;

            statusStrip.Items.Add(lblSession);
            lstObjectTypes.Dock = DockStyle.Left;
            lstObjectTypes.Width = 180;
            lstObjectTypes.IntegralHeight = false;
            // Double-clicking a type opens its list; nothing happens when no type is selected.
            lstObjectTypes.DoubleClick += delegate { OpenList(SelectedObjectType()); };
            // Custom views are read each time the Lists menu opens, so new ones show without a new
            // login.
            mnuLists.DropDownOpening += delegate { LoadListViews(); };

            // The strips are added after the list, so they dock first and span the full width, and
            // the list sits between them.
            Controls.Add(lstObjectTypes);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
        }

        /// <summary>
        /// Shows the login dialog until a login succeeds (true) or the user cancels (false). A
        /// failed login shows its error and the dialog again; a server address typed in for the
        /// attempt is taken out of the settings again.
        /// </summary>
        public bool PromptLogin(bool reconnect)
        {
            // The assembly's version and the file's last write time are shown in the dialog.
            Assembly assembly = Assembly.GetExecutingAssembly();
            while (true)
            {
                // The splash is stopped before each dialog so it does not cover it.
                SplashManager.Splash_Stop();
                using (LoginForm frmLogin = new LoginForm())
                {
                    frmLogin.ListAvailableServers();
                    frmLogin.AvailableServer = _server;
                    frmLogin.VersionInfo = String.Format("{0} - {1}", assembly.GetName().Version.ToString(), File.GetLastWriteTime(assembly.Location));
                    frmLogin.ShowReConnectMsg = reconnect;
                    if (!string.IsNullOrEmpty(_userName))
                        frmLogin.UserName = _userName;
                    if (_userPassword != null)
                        frmLogin.UserPassword = _userPassword;
                    // Cancel ends the loop with false; the caller decides whether to show the
                    // window or exit.
                    if (frmLogin.ShowDialog() != DialogResult.OK)
                        return false;

                    _userName = frmLogin.UserName;
                    _userPassword = frmLogin.UserPassword;
                    // Records the address, the user and, when asked, the password; a non-null
                    // result is a server entry created for this attempt.
                    CbServerInfo newServerConfig = ClientConfig.UpdateConfiguration(frmLogin.AvailableServer, _userName, _userPassword, frmLogin.SavePassword);
                    // The settings name the server as ClientConfig recorded it, which may differ
                    // from the text typed into the dialog.
                    _server = ClientConfig.Instance.LastOutlookServer;

                    Program.ShowSplash();
                    // An empty message means both sessions opened; otherwise it is the error to
                    // show.
                    string loginMessage = Login(_userPassword);
                    SplashManager.Splash_Stop();
                    if (string.IsNullOrEmpty(loginMessage))
                    {
                        // The settings are written only after a successful login.
                        ClientConfig.Instance.Save();
                        // The password is no longer kept once the sessions are open.
                        _userPassword = null;
                        LoadObjectTypes();
                        return true;
                    }
                    // A failed attempt removes the server entry it added, and the loop then shows
                    // the dialog again.
                    if (newServerConfig != null)
                        ClientConfig.RemoveServerFromConfiguration(newServerConfig);
                    MesaUtils.ShowErrMsg(loginMessage);
                }
            }
        }

        /// <summary>
        /// Opens both sessions against the same machine, the way the Outlook add-in does: the REST
        /// session of the request manager first, then the API's own login.
        /// </summary>
        private string Login(string password)
        {
            try
            {
                // Any earlier session is closed first, so a reconnect or a second login starts
                // with none open.
                _mesaApiUi.Logout();
                bool shouldPromptForLogin = false;
                Guid virtualWorkspaceId;
                // The server setting resolves to a machine, and the request manager uses that
                // machine's endpoint.
                string bindingAddress = _mesaApiUi.GetMachineName(_server);
                OutlookRequestManager.Instance.ServerAddress = OutlookRequestManager.GetEndpointAddress(bindingAddress);
                OutlookRequestManager.Instance.Login(_userName, password, "WinClient", "Torlaro Client", out virtualWorkspaceId);
                // The API may change the user name and server through ref, and LoadObjectTypes
                // then shows those values in the session label.
                return _mesaApiUi.Login(ref _userName, password, ref _server, "All", false, ref shouldPromptForLogin);
            }
            catch (Exception ex)
            {
                // Errors from either login are handled and returned as the message, so PromptLogin
                // shows them and asks again.
                CustomExceptionHandler.HandleException(ex);
                return ex.Message;
            }
        }

        private void LoadObjectTypes()
        {
            // Everything below is rebuilt, so this can run again after an object type is added or
            // after a new login.
            lblSession.Text = String.Format("{0} on {1}", _userName, _server);
            mnuShowInactive.Checked = _mesaApiUi.ShowInactiveObjects;
            lstObjectTypes.Items.Clear();
            mnuLists.DropDownItems.Clear();
            // The type list and the first entries of the Lists menu are filled in the same order,
            // and LoadListViews counts on that.
            foreach (SchemaObject type in OutlookRequestManager.Instance.GetObjectTypeList(true))
            {
                lstObjectTypes.Items.Add(type);
                // Copied per type so each menu entry opens its own type.
                int objectType = type.Id;
                mnuLists.DropDownItems.Add(type.Name, null, delegate { OpenList(objectType); });
            }
            mnuCharts.DropDownItems.Clear();
            try
            {
                // Homepage chart pages are listed before dashboards.
                foreach (ChartPageType pageType in new[] { ChartPageType.Homepage, ChartPageType.Dashboard })
                {
                    foreach (ChartPage page in _mesaApiUi.GetChartPages(pageType))
                    {
                        // Copied per page so each menu entry opens its own page.
                        ChartPage chartPage = page;
                        mnuCharts.DropDownItems.Add(page.Name, null, delegate { OpenChartPage(chartPage); });
                    }
                }
            }
            catch (Exception ex)
            {
                // Without its chart pages the window still opens; the failure is logged.
                CustomExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns -1 when no type is selected; callers treat any value of 0 or below as none.
        /// </summary>
        private int SelectedObjectType()
        {
            SchemaObject type = lstObjectTypes.SelectedItem as SchemaObject;
            return type != null ? type.Id : -1;
        }

        private ItemListForm ActiveList()
        {
            return ActiveMdiChild as ItemListForm;
        }

        #region Screens

        private ItemListForm CreateList(int objectType)
        {
            // The list's object actions come back to OnMesaObjectAction.
            ItemListForm list = new ItemListForm(TabularViewType.ItemExplorer, Mesa.MesaApi.TabularViewSize.Large, _mesaApiUi, _toolbarsManager, OnMesaObjectAction);
            list.SearchSection = true;
            list.CreateTabularView(TabularViewType.ItemExplorer, objectType, this, _toolbarsManager);
            // The window is titled with the type's name.
            list.Text = OutlookRequestManager.Instance.GetObjectTypeList(true, objectType)[0].Name;
            // The list is made an MDI child but not shown; callers call Show, and ShowFindResults
            // loads its results after that.
            list.MdiParent = this;
            return list;
        }

        private void OpenList(int objectType)
        {
            // Without a type, no list opens.
            if (objectType <= 0)
                return;
            CreateList(objectType).Show();
        }

        /// <summary>
        /// The Lists menu ends with the stored custom views of each type (the user's own and the
        /// public ones), read again each time it opens; each opens in its own list.
        /// </summary>
        private void LoadListViews()
        {
            // Every entry past the type entries is removed first. Example: with 5 types and 8
            // entries, the entry at index 5 is removed three times.
            while (mnuLists.DropDownItems.Count > lstObjectTypes.Items.Count)
                mnuLists.DropDownItems.RemoveAt(lstObjectTypes.Items.Count);
            foreach (SchemaObject type in lstObjectTypes.Items)
            {
                DataSet views = new DataSet();
                // A non-empty result is an error message; the remaining types get no views this
                // time, while the views already added stay.
                if (!string.IsNullOrEmpty(_mesaApiUi.TabularViewGet(type.Id, TabularViewType.CustomView, true, false, ref views)))
                    return;
                foreach (DataRow row in views.Tables[0].Rows)
                {
                    TabularViewInfo view = new TabularViewInfo(row);
                    // A single separator goes in, only before the first view.
                    if (mnuLists.DropDownItems.Count == lstObjectTypes.Items.Count)
                        mnuLists.DropDownItems.Add(new ToolStripSeparator());
                    mnuLists.DropDownItems.Add(String.Format("{0} ({1})", view.Name, type.Name), null, delegate
                    {
                        // Each view opens as a docked MDI child list of the view's own object
                        // type.
                        new ItemListForm(_mesaApiUi, view.ObjectType, Mesa.MesaApi.TabularViewSize.Large, view, null, this, _toolbarsManager, OnMesaObjectAction, ItemListForm.Position.Docked) { MdiParent = this }.Show();
                    });
                }
            }
        }

        private void OnNewListView(object sender, EventArgs e)
        {
            ItemListForm list = ItemListForm.CreateNew(this, Mesa.MesaApi.TabularViewSize.Large, _toolbarsManager, OnMesaObjectAction, _mesaApiUi, SelectedObjectType());
            // A null result, as when no new view is made, opens nothing.
            if (list == null)
                return;
            list.MdiParent = this;
            list.Show();
        }

        private void OnMesaObjectAction(object sender, EventArgs e)
        {
            // Anything other than MesaWorkEventArgs, and every other work type, is ignored.
            MesaWorkEventArgs mesaArgs = e as MesaWorkEventArgs;
            // A list's Open, and its Properties: the item's own form.
            if (mesaArgs != null && (mesaArgs.WorkType == MesaWorkType.OpenObject || mesaArgs.WorkType == MesaWorkType.ShowObjectProperties) && mesaArgs.Data is NameGuidType)
                OpenItem((NameGuidType)mesaArgs.Data);
            // A list's Add Note (and the like) asks for a new item of its type; Add Appointment and Add Task for an activity of the class.
            else if (mesaArgs != null && mesaArgs.WorkType == MesaWorkType.Added && mesaArgs.Data is NameGuidType && ((NameGuidType)mesaArgs.Data).GuidId == Guid.Empty)
                AddNew((NameGuidType)mesaArgs.Data, null);
        }

        /// <summary>A new item of the type asked for (an activity of its class), linked to linkTo when one is given.</summary>
        internal void AddNew(NameGuidType item, NameGuidType linkTo)
        {
            // An activity with a known class opens its form directly; one with no class goes
            // through NewItem, which asks for the class.
            if (item.Type == ActivityFields.ObjectType && item.SubType > 0)
                ShowActivity(Guid.Empty, item.SubType, linkTo);
            else
                NewItem(item.Type, linkTo);
        }

        /// <summary>
        /// The API's notifications: a changed data view or quick field list reloads the open
        /// lists of its type; an added object type reloads the types.
        /// </summary>
        private void OnMesaApiWork(object sender, EventArgs e)
        {
            MesaWorkEventArgs mesaArgs = e as MesaWorkEventArgs;
            if (mesaArgs == null)
                return;
            // For these two work types the data is the type's number.
            if (mesaArgs.WorkType == MesaWorkType.DataViewChanged || mesaArgs.WorkType == MesaWorkType.QuickFieldsChanged)
                RefreshLists((int)mesaArgs.Data);
            else if (mesaArgs.WorkType == MesaWorkType.ObjectTypeAdded)
                LoadObjectTypes();
        }

        private void NewItem(int objectType, NameGuidType linkTo = null)
        {
            // Without a type, nothing is created.
            if (objectType <= 0)
                return;
            if (objectType == ActivityFields.ObjectType)
            {
                // The activity's class (appointment or task) picks the form of the new activity.
                ContextMenuStrip classes = new ContextMenuStrip();
                // One menu entry is made per activity class, its key parsed as the class number.
                foreach (CBKeyValuePair activityClass in OutlookRequestManager.Instance.GetSubTypesForObjectType(objectType, -1, false))
                {
                    int subType = MesaUtilsBase.ParseInteger(activityClass.Key, 0);
                    // subType is declared inside the loop, so each entry keeps its own class.
                    classes.Items.Add(activityClass.Value, null, delegate { ShowActivity(Guid.Empty, subType, linkTo); });
                }
                // With no classes defined a task is created; otherwise the class menu opens at the
                // mouse pointer, and the chosen entry creates the activity.
                if (classes.Items.Count == 0)
                    ShowActivity(Guid.Empty, ActivityFields.ClassTask, linkTo);
                else
                    classes.Show(Cursor.Position);
                return;
            }
            // Other types are made in the quick-new dialog; a cancelled dialog returns null.
            NameGuidType created = LinkNewItem(objectType, linkTo);
            if (created == null)
                return;
            // The lists of the type are refreshed before the new item opens.
            RefreshLists(objectType);
            OpenItem(created);
        }

        /// <summary>The open lists of the type read their items again.</summary>
        internal void RefreshLists(int objectType)
        {
            foreach (Form child in MdiChildren)
                if (child is ItemListForm && ((ItemListForm)child).ObjectType == objectType)
                    ((ItemListForm)child).TabularView.HardRefresh();
        }

        /// <summary>
        /// View > Show Inactive Items: lists and searches ask for inactive items too (the API tells
        /// the server); the open lists read their items again.
        /// </summary>
        private void OnShowInactive(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked when Click runs, so the new state is what
            // gets passed on.
            _mesaApiUi.ShowInactiveObjects = mnuShowInactive.Checked;
            // All open lists are refreshed, whatever their type.
            foreach (Form child in MdiChildren)
                if (child is ItemListForm)
                    ((ItemListForm)child).TabularView.HardRefresh();
        }

        private void OnAuditLog(object sender, EventArgs e)
        {
            AuditLogForm form = new AuditLogForm();
            form.Initialize(_mesaApiUi);
            ShowNonModal(form);
        }

        private void OnAuditLogSettings(object sender, EventArgs e)
        {
            using (AuditLogSettingsForm form = new AuditLogSettingsForm())
            {
                form.Initialize(_mesaApiUi);
                form.ShowDialog(this);
            }
        }

        /// <summary>The workbench's OK and Cancel close it through their DialogResult, so it is shown modally.</summary>
        private void OnDuplicatesWorkbench(object sender, EventArgs e)
        {
            int objectType = SelectedObjectType();
            // Without a selected type, nothing opens.
            if (objectType <= 0)
                return;
            // The workbench starts with no item ids given.
            using (DuplicatesWorkbench form = new DuplicatesWorkbench(_mesaApiUi, objectType, Guid.Empty, Guid.Empty) { PromptWhenNotFound = true })
                form.ShowDialog(this);
            // A merge changes and removes items: the open lists of the type read their rows again.
            foreach (Form child in MdiChildren)
                if (child is ItemListForm && ((ItemListForm)child).ObjectType == objectType)
                    ((ItemListForm)child).SoftRefresh();
        }

        /// <summary>Replaces a field's value on the rows selected in the active list.</summary>
        private void OnGlobalReplace(object sender, EventArgs e)
        {
            ItemListForm list = ActiveList();
            // Needs an active list with at least one selected row.
            if (list == null || list.TabularVirtualTree == null || list.TabularVirtualTree.SelectedRows.Count == 0)
                return;
            LookupData selected = new LookupData();
            for (int i = 0; i < list.TabularVirtualTree.SelectedRows.Count; i++)
            {
                DataRow dataRow = list.TabularVirtualTree.SelectedRows[i].Item as DataRow;
                // Rows that are not data rows, or that have no objectid column, are skipped.
                if (dataRow == null || !dataRow.Table.Columns.Contains("objectid"))
                    continue;
                // A missing name column gives an empty name.
                string name = dataRow.Table.Columns.Contains("name") ? MesaUtilsBase.ParseString(dataRow["name"]) : string.Empty;
                selected.Add(MesaUtilsBase.ParseGuid(dataRow["objectid"]), list.ObjectType, name, 0);
            }
            // Without any usable row the dialog is not opened.
            if (selected.Count == 0)
                return;
            using (GlobalReplace form = new GlobalReplace(_mesaApiUi))
            {
                form.ObjectType = list.ObjectType;
                form.SelectedObjects = selected;
                form.ShowDialog(this);
            }
            // The list reads its rows again after the dialog closes, whatever the dialog's result.
            list.SoftRefresh();
        }

        /// <summary>
        /// The numeric field of the type that a formula computes into, as the user picks it; -1
        /// when none is picked.
        /// </summary>
        private int PickFormulaField(int objectType)
        {
            return MesaUtilsBase.ParseInteger(AskForValue("Formula Field", delegate(UltraComboEditor cbxField)
            {
                // Only the type's own numeric fields are offered; fields reached through a chain
                // to another type are left out.
                foreach (FindObject.Field field in new FindObject.FindObject(objectType, _mesaApiUi).Fields)
                    if (field.ObjectType == objectType && field.Chain.Length == 0 && field.IsNumeric())
                        cbxField.Items.Add(field.ItemType, field.ToString());
            }), -1);
        }

        private void OnFormulaRollup(object sender, EventArgs e)
        {
            int objectType = SelectedObjectType();
            // Without a type or a picked field, nothing opens.
            int itemType = objectType > 0 ? PickFormulaField(objectType) : -1;
            if (itemType <= 0)
                return;
            FormulaRollupPresenter rollup = new FormulaRollupPresenter(objectType, itemType, _mesaApiUi);
            using (FormulaRollupView form = new FormulaRollupView(rollup))
            {
                // Cancel saves nothing; the presenter's values are read after the form is gone.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The rollup is saved as a formula of its one field, the way the formula editor saves
            // a rollup it holds ("type:item,..." is the chain to the aggregated field).
            FormulaArgumentModel argument = new FormulaArgumentModel { Ordinal = 0, Aggregate = rollup.Aggregate, StoredQueryId = rollup.StoredQueryId,
                FieldChain = new List<FormulaFieldChainModel>() };
            // Example: "3:12,5:7" gives links at position 0 (type 3, item 12) and position 1 (type
            // 5, item 7). A piece without exactly one colon is skipped but still uses up its
            // position.
            string[] chain = rollup.AggregateFieldId.Split(',');
            for (int i = 0; i < chain.Length; i++)
            {
                string[] keys = chain[i].Split(':');
                if (keys.Length == 2)
                    argument.FieldChain.Add(new FormulaFieldChainModel { Position = i, ObjectType = MesaUtilsBase.ParseInteger(keys[0], -1), ItemType = MesaUtilsBase.ParseInteger(keys[1], -1) });
            }
            Guid processingHandle;
            // The formula is just the single argument of ordinal 0.
            _mesaApiUi.FormulaSave(new FormulaModel { ObjectType = objectType, ItemType = itemType, Formula = "[A0]", Arguments = new List<FormulaArgumentModel> { argument } }, out processingHandle);
            // A non-empty handle is passed to the progress dialog, which is shown modally.
            if (processingHandle != Guid.Empty)
            {
                using (FormulaProgress progress = new FormulaProgress(_mesaApiUi, processingHandle))
                    progress.ShowDialog(this);
            }
        }

        private void OnFormula(object sender, EventArgs e)
        {
            int objectType = SelectedObjectType();
            int itemType = objectType > 0 ? PickFormulaField(objectType) : -1;
            if (itemType <= 0)
                return;
            using (FormulaEditorView form = new FormulaEditorView(new FormulaEditorPresenter(_mesaApiUi, objectType, itemType)))
                form.ShowDialog(this);
        }

        /// <summary>The dialog's Cancel closes it through its DialogResult, so it is shown modally.</summary>
        private void OnMobileLayoutOptions(object sender, EventArgs e)
        {
            using (MobileLayout.OptionsView form = new MobileLayout.OptionsView(_mesaApiUi))
                form.ShowDialog(this);
        }

        private void OnAddObjectType(object sender, EventArgs e)
        {
            using (AddObjectForm form = new AddObjectForm(true, _mesaApiUi))
            {
                // The type list and menus are rebuilt after an object type is added.
                if (form.ShowDialog(this) == DialogResult.OK)
                    LoadObjectTypes();
            }
        }

        /// <summary>Copy To on the row selected in the active list.</summary>
        private void OnCopyTo(object sender, EventArgs e)
        {
            ItemListForm list = ActiveList();
            if (list == null || list.TabularVirtualTree == null || list.TabularVirtualTree.SelectedRows.Count == 0)
                return;
            // Only the first selected row is copied.
            DataRow dataRow = list.TabularVirtualTree.SelectedRows[0].Item as DataRow;
            // The id is read from the ObjectListColumns.Id column position and turned into the
            // item's name and type.
            if (dataRow != null)
                CopyTo(_mesaApiUi.MesaObjectGetNameType(MesaUtilsBase.ParseGuid(dataRow[(int)ObjectListColumns.Id])));
        }

        /// <summary>
        /// Copy To: asks for the target type (the types shown for Copy To), fills a new item of it
        /// from the source through the saved copy map, and opens the item once it is saved.
        /// </summary>
        public void CopyTo(NameGuidType source)
        {
            // Nothing is copied without a saved source item.
            if (source == null || source.GuidId == Guid.Empty)
                return;
            int targetType = MesaUtilsBase.ParseInteger(AskForValue("Copy To", delegate(UltraComboEditor cbxType)
            {
                // The target list holds the types offered for new related items.
                _mesaApiUi.FillObjectTypeList(ref cbxType, false, HideModes.Default, ShowModes.AllowNewRelated);
            }), -1);
            if (targetType <= 0)
                return;
            CopyToProcess process = new CopyToProcess();
            // The handler is attached before Initialize, so it is in place when the copy map's
            // values are loaded.
            process.DataLoaded += delegate
            {
                using (QuickNew form = new QuickNew(targetType, (NameGuidType)null))
                {
                    form.Initialize(_mesaApiUi);
                    foreach (KeyValuePair<string, object> value in process.Values)
                    {
                        int objectType, itemType, parentItem;
                        // Each key names a field as an object type, an item type and a parent
                        // item.
                        OutlookRequestManager.Instance.ParseFieldId(value.Key, out objectType, out itemType, out parentItem);
                        // Only non-null values of fields directly on the target are set; values
                        // with a parent item are skipped.
                        if (parentItem <= 0 && value.Value != null)
                            form.SetValue(itemType, value.Value);
                    }
                    // The new item opens only when the dialog saves it.
                    if (form.ShowDialog(this) == DialogResult.OK)
                        OpenItem(form.CreatedItem);
                }
            };
            process.Initialize(_mesaApiUi, targetType, source);
        }

        /// <summary>
        /// A small dialog that asks for one entry of a list (filled by fill): the entry's value, or
        /// null when the dialog is cancelled or no entry is picked.
        /// </summary>
        private object AskForValue(string title, Action<UltraComboEditor> fill)
        {
            using (Form form = new Form { Text = title, ClientSize = new Size(260, 80), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                UltraComboEditor cbxValue = new UltraComboEditor { DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList };
                cbxValue.SetBounds(12, 12, 236, 21);
                // The caller fills the list before the dialog is laid out and shown.
                fill(cbxValue);
                Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
                btnOK.SetBounds(92, 45, 75, 23);
                Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                btnCancel.SetBounds(173, 45, 75, 23);
                form.Controls.AddRange(new Control[] { cbxValue, btnOK, btnCancel });
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                // OK with nothing picked counts as no answer.
                if (form.ShowDialog(this) == DialogResult.OK && cbxValue.SelectedItem != null)
                    return cbxValue.SelectedItem.DataValue;
            }
            return null;
        }

        private void OnChangePassword(object sender, EventArgs e)
        {
            using (ChangePasswordForm form = new ChangePasswordForm())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // A failed change shows its error; the dialog has already closed and is not
                    // shown again.
                    _mesaApiUi.ChangePassword(form.OldPassword, form.NewPassword);
                }
                catch (Exception ex)
                {
                    MesaUtils.ShowErrMsg(ex.Message);
                }
            }
        }

        /// <summary>
        /// An activity in its task or appointment form: a new one of the class newSubType starting
        /// now when the id is empty, linked to linkTo when one is given; the open lists show what the form saved.
        /// </summary>
        private void ShowActivity(Guid activityId, int newSubType = ActivityFields.ClassTask, NameGuidType linkTo = null)
        {
            // Cancel is the default, so the lists are refreshed only when the form reports OK.
            DialogResult result = DialogResult.Cancel;
            string error;
            if (activityId == Guid.Empty)
            {
                using (MesaActivityBaseForm form = ActivityForm(newSubType))
                {
                    // An empty id is used when there is nothing to link to.
                    form.RelatedActivity = linkTo == null ? Guid.Empty : linkTo.GuidId;
                    // New activities start now and last one hour.
                    error = form.CreateNew(this, string.Empty, string.Empty, DateTime.Now, DateTime.Now.AddHours(1), false, string.Empty, false, 0, DateTime.MaxValue, ref result);
                }
            }
            else
            {
                NameGuidType item = _mesaApiUi.MesaObjectGetNameType(activityId);
                // The stored item's class picks the form; an item that cannot be found passes -1.
                using (MesaActivityBaseForm form = ActivityForm(item != null ? item.SubType : -1))
                    error = form.OpenActivity(this, activityId, ref result);
            }
            // An error from either form is shown, and a result of OK still refreshes the lists.
            if (!string.IsNullOrEmpty(error))
                MesaUtils.ShowErrMsg(error);
            // All open lists read their items again, not only the lists of activities.
            if (result == DialogResult.OK)
                foreach (Form child in MdiChildren)
                    if (child is ItemListForm)
                        ((ItemListForm)child).TabularView.HardRefresh();
        }

        /// <summary>The appointment form for an appointment class, the task form for the others.</summary>
        private MesaActivityBaseForm ActivityForm(int subType)
        {
            return MesaActivityWorker.ActivitySubTypeIsAppointmentType(_mesaApiUi, subType) ? (MesaActivityBaseForm)new MesaAppointmentForm(_mesaApiUi) : new MesaTaskForm(_mesaApiUi);
        }

        /// <summary>A chart page: its charts, loaded through the chart page presenter.</summary>
        private void OpenChartPage(ChartPage page)
        {
            // Each chart page opens in its own MDI child, as a scrolling flow of 400 by 300
            // charts.
            Form window = new Form { Text = page.Name, MdiParent = this };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            window.Controls.Add(panel);
            ChartPageHelper helper = new ChartPageHelper(_mesaApiUi, this, window, false, true);
            foreach (Guid chartId in _mesaApiUi.GetChartPageContents(page.ID))
            {
                ChartView chart = new ChartView { ChartId = chartId, Size = new Size(400, 300) };
                panel.Controls.Add(chart);
                helper.AddChart(chart);
            }
            // The charts are loaded only after the window is shown.
            window.Show();
            helper.ReloadCharts();
        }

        private void ShowNonModal(Form form)
        {
            // The form is registered before it is shown, so CloseAllWindows can reach it; Show
            // with this makes the main window its owner.
            NonModalFormOpened(form);
            form.Show(this);
        }

        #endregion

        #region IMainForm

        public void LogMeOut()
        {
            // Windows are closed before the session ends.
            CloseAllWindows();
            _mesaApiUi.Logout();
            lblSession.Text = string.Empty;
            lstObjectTypes.Items.Clear();
            // The main window stays hidden while the login dialog is open; cancelling the dialog
            // exits.
            Hide();
            if (PromptLogin(false))
                Show();
            else
                Exit();
        }

        /// <summary>
        /// Called by the API when the server no longer knows the session: the login dialog, with
        /// its reconnect message, opens a new one. A refused or cancelled dialog leaves the API
        /// logged out, and the API then calls Exit.
        /// </summary>
        public void DoReconnect()
        {
            // The API may call from another thread; the call is marshalled to the UI thread, and
            // Invoke waits for it to finish.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DoReconnect));
                return;
            }
            PromptLogin(true);
        }

        public void Exit()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Exit));
                return;
            }
            // Closing runs OnFormClosing, which closes the other windows and logs out.
            Close();
        }

        public void OpenItem(NameGuidType itemToOpen)
        {
            if (itemToOpen == null || itemToOpen.GuidId == Guid.Empty)
                return;
            // An item that is already open is brought to the front instead of being opened twice.
            foreach (Form child in MdiChildren)
            {
                ISolvoTroForm open = child as ISolvoTroForm;
                if (open != null && open.ShowingNameType != null && open.ShowingNameType.GuidId == itemToOpen.GuidId)
                {
                    child.Activate();
                    return;
                }
            }
            // Activities open in their task or appointment form, not as MDI children.
            if (itemToOpen.Type == ActivityFields.ObjectType)
            {
                ShowActivity(itemToOpen.GuidId);
                return;
            }
            RecordForm form = new RecordForm(_mesaApiUi, this, itemToOpen);
            form.MdiParent = this;
            form.Show();
        }

        public NameGuidType LinkNewItem(int objectType, NameGuidType objectToLinkTo)
        {
            using (QuickNew form = new QuickNew(objectType, objectToLinkTo))
            {
                form.Initialize(_mesaApiUi);
                // Returns the created item, or null when the dialog is cancelled.
                if (form.ShowDialog(this) == DialogResult.OK)
                    return form.CreatedItem;
            }
            return null;
        }

        public void SendEmail(List<Guid> relations, EmailRecipient recipient, string subject)
        {
            // When this returns true, no e-mail form opens.
            if (_mesaApiUi.ShowMailNotConfiguredError())
                return;
            EMailForm2 form = new EMailForm2(_mesaApiUi);
            if (recipient != null)
                form.AddRecipient(recipient);
            form.Subject = subject;
            // A null list adds no related items.
            if (relations != null)
                form.ObjectsToRelate.AddRange(relations);
            ShowNonModal(form);
        }

        public void NonModalFormOpened(Form openedForm)
        {
            // A form that is already tracked is skipped, so its FormClosed handler is attached
            // only once.
            if (openedForm == null || _nonModalForms.Contains(openedForm))
                return;
            _nonModalForms.Add(openedForm);
            // Closing a form takes it out of the list again.
            openedForm.FormClosed += delegate { _nonModalForms.Remove(openedForm); };
        }

        public void ShowFindResults(int objectType, Guid resultSetId)
        {
            ItemListForm list = CreateList(objectType);
            list.Show();
            // Results load after the list is shown.
            list.LoadFromResultsID(resultSetId, false);
        }

        #endregion

        private void CloseAllWindows()
        {
            // A copy is enumerated, since each Close removes the form from the list through its
            // FormClosed handler.
            foreach (Form form in _nonModalForms.ToArray())
                form.Close();
            // MdiChildren returns an array, so closing children inside the loop does not disturb
            // the enumeration.
            foreach (Form child in MdiChildren)
                child.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call raises FormClosing; when a handler cancels, the windows and the
            // session stay open.
            base.OnFormClosing(e);
            if (e.Cancel)
                return;
            CloseAllWindows();
            _mesaApiUi.Logout();
        }
    }
}
