/*
 * Hosts a TabularView in panelMain below its own toolbar and shows either a stored custom view or
 * the results of an item search. The second constructor builds the view at once from a
 * TabularViewInfo and places the window. A search goes from QueryBuilder to DoSearch, which
 * rebuilds the view, merges the new conditions into _conditions and runs Find on a
 * BackgroundWorker. OnRunWorkerCompleted then loads the returned resultset through
 * LoadFromResultsID. UpdateToolbarOptions decides which buttons show from the view type, the
 * search, detail and history flags, the object type and export rights. The view's load and export
 * events disable and re-enable the toolbar around each load.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Mesa;
using MesaUtilities;
using GartaTec;
using FindObject;

namespace SolvoTro
{
	public partial class ItemListForm : Form
	{
		#region Enums

		/// <summary>
		/// Where the list window sits; SetInitialPosition maps each value to one of the ShowAs
		/// methods.
		/// </summary>
		public enum Position 
		{
			/// <summary>
			/// A top-level form with no MDI parent.
			/// </summary>
			Floating,
			/// <summary>
			/// An MDI child of _mainForm.
			/// </summary>
			Tabbed,
			/// <summary>
			/// Only checks the Docked menu item; the window's parenting is left as it is.
			/// </summary>
			Docked
		}

		#endregion

		#region Private members

		/// <summary>
		/// Ids compared with the GuidId of open MDI children in CloseDeletedMdiChildren and cleared
		/// at the end of that pass.
		/// </summary>
		private List<Guid> _selectedItemsToDelete = new List<Guid>();
		private BackgroundWorker _bkgndWorkerBatchDelete = null;
		/// <summary>
		/// Passed to BatchDelete, which is called only while this is not Guid.Empty.
		/// </summary>
		private Guid _batchResultsID = Guid.Empty;
		private bool _batchIsAllSelected = false;
		private ExportStatusForm _exportStatus = null;
		/// <summary>
		/// Conditions of the current search. PerformSearch builds the Find arguments from them, and
		/// while the list holds any, DoRefresh reruns the search instead of refreshing.
		/// </summary>
		List<Condition> _conditions = new List<Condition>();
		/// <summary>
		/// Copy of _conditions that DoSearch saves before rebuilding the view and restores into
		/// _conditions afterwards.
		/// </summary>
		List<Condition> _backConditions = new List<Condition>();
        public List<Condition> _searchConditions = new List<Condition>();
		private TabularView _tabularView;
		private Mesa.MesaApiUi _mesaApiUi;
		private int _objectType;
		private System.Windows.Forms.Form _mainForm;
		/// <summary>
		/// Drives tsbSave.Enabled in UpdateToolbarOptions; it is set true when the view being shown
		/// has id -1.
		/// </summary>
		private bool _dirty;
		private Position _initialPosition;
		private bool _expandFirstRow;
		/// <summary>
		/// Worker of the latest search; DoRefresh does nothing while it is busy.
		/// </summary>
		private BackgroundWorker _threadBackgnd;
		/// <summary>
		/// Both are filled by Find through ref on the worker thread and read after the worker
		/// completes.
		/// </summary>
		private Guid _resultsetID;
		private int _totalPages;
		private UltraToolbarsManager _toolbarsManager;
		private MesaObjectActionEventHandler _actionEventHandler;
		private MesaUtilities.TabularViewType _viewType;
		private Mesa.MesaApi.TabularViewSize _viewSize;
		/// <summary>
		/// Shows the search buttons for item-explorer lists.
		/// </summary>
		private bool _searchSection;
		/// <summary>
		/// When set before the view is created, sorting is disabled, and Refresh raises
		/// ActivityFilterApply instead of refreshing.
		/// </summary>
		private bool _historySection;
		/// <summary>
		/// Hides the search buttons; DoSearch clears it after starting each search.
		/// </summary>
		private bool _detail;
		#endregion

		#region Events
		
		/// <summary>
		/// Re-raised from the view's ProcessItem with the view as sender.
		/// </summary>
		public event TabularVirtualTree.ProcessItemEventHandler ProcessItem;

		/// <summary>
		/// Raised by OnRunWorkerCompleted after a search that did not fail; the view's own loads do
		/// not raise it.
		/// </summary>
		public event System.EventHandler LoadCompleted;

		public event System.EventHandler PropertiesChanged;

		public event System.EventHandler Deleted;
        /// <summary>
        /// Fires when one of our child forms fires an event stating that it has been clicked
        /// </summary>
        public event System.EventHandler PanelClicked;
		#endregion

		#region Constructor

		/// <summary>
		/// Creates no TabularView; one is built later by CreateTabularView, for example from
		/// DoSearch. _initialPosition is set to Docked, but SetInitialPosition is not called.
		/// </summary>
		public ItemListForm(MesaUtilities.TabularViewType viewType, Mesa.MesaApi.TabularViewSize viewSize, Mesa.MesaApiUi mesaApiUi, UltraToolbarsManager toolbarsManager, MesaObjectActionEventHandler mesaObjectAction)
		{
			this.InitializeComponent();
			_mesaApiUi = mesaApiUi;
			_viewSize = viewSize;
			_viewType = viewType;
			this.toolStrip.Renderer = new CBToolStripRenderer();
			this._initialPosition = Position.Docked;
			_toolbarsManager = toolbarsManager;
			_actionEventHandler = mesaObjectAction;
		}

		/// <summary>
		/// The view is built immediately. _objectType and _actionEventHandler must be assigned
		/// before CreateTabularViewControl, which passes them to the TabularView.
		/// SetInitialPosition comes last because Tabbed needs _mainForm. _historySection is still
		/// false here, so sorting stays enabled for lists built this way.
		/// </summary>
		public ItemListForm(Mesa.MesaApiUi mesaApiUi, int objectType, Mesa.MesaApi.TabularViewSize viewSize, TabularViewInfo tabularViewInfo, Dictionary<string, TabularViewColumnDetail> columnDetail, Form mainForm, UltraToolbarsManager toolbarsManager, MesaObjectActionEventHandler mesaObjectAction,  Position initialPosition)
		{
			this.InitializeComponent();
			// The info carries the view type as a number; Enum.ToObject turns it into the enum.
			this._viewType = (MesaUtilities.TabularViewType)Enum.ToObject(typeof(MesaUtilities.TabularViewType), tabularViewInfo.ViewType);
			this._viewSize = viewSize;
			this._mesaApiUi = mesaApiUi;
			_objectType = objectType;
			this._mainForm = mainForm;
			_initialPosition = initialPosition;
			_toolbarsManager = toolbarsManager;
			_actionEventHandler = mesaObjectAction;
			this.CreateTabularViewControl( tabularViewInfo, columnDetail, toolbarsManager);
			this.Text = tabularViewInfo.Name;
			this.SetInitialPosition();
		}

		#endregion

		#region Public properties

		public TabularView TabularView
		{
			get 
			{
				return this._tabularView;
			}
		}

		public void StopLoading()
		{
			if (this._tabularView != null)
			{
				this._tabularView.StopLoading();
			}
		}
		/// <summary>
		/// A custom view counts as a placeholder only while it has no TabularView. Any other type
		/// counts as one when its view exists but has no resultset; with no view at all it is not a
		/// placeholder.
		/// </summary>
		public bool IsPlaceHolder 
		{	
			get 
			{
				if (this._viewType == MesaUtilities.TabularViewType.CustomView)
				{
					return (this._tabularView == null);
				}
				if (this._tabularView != null)
				{
					if (this._tabularView.ResultsetID == Guid.Empty)
					{
						return true;
					}
				}
				return false;
			}
		}
		public bool SearchSection 
		{
			get 
			{
				return this._searchSection;
			}
			set 
			{
				this._searchSection = value;
			}
		}
		public System.Windows.Forms.Form MainForm
		{
			get 
			{
				return this._mainForm;
			}
			set 
			{
				this._mainForm = value;
			}
		}

		
		public bool HistorySection 
		{
			get 
			{
				return this._historySection;
			}
			set 
			{
				this._historySection = value;
			}
		}
		
		public bool Detail 
		{
			get 
			{
				return this._detail;
			}
			set 
			{
				this._detail = value;
			}
		}
		

		public MesaUtilities.TabularViewType ViewType
		{
			get 
			{
				return _viewType;
			}
		}

		/// <summary>
		/// The setter also pushes the size into the current view, when there is one.
		/// </summary>
		public Mesa.MesaApi.TabularViewSize ViewSize
		{
			get 
			{
				return _viewSize;
			}
			set 
			{
                _viewSize = value;
                if (_tabularView != null)
                {
                    _tabularView.ViewSize = _viewSize;
                }
			}
		}

		public TabularVirtualTree TabularVirtualTree 
		{	
			get 
			{
				if (_tabularView == null)
				{
					return null;
				}
				return _tabularView.TabularVirtualTree;
			}
		}

		/// <summary>
		/// 0 when no view exists, so callers need no null check.
		/// </summary>
		public int RowCount
		{	
			get
			{
				if (TabularVirtualTree == null)
				{
					return 0;
				}
				return TabularVirtualTree.RowCount;
			}
		}

		public void UpdateRowData(NameGuidType ngt)
		{
			if (_tabularView != null)
			{
				_tabularView.UpdateRows(ngt);
			}
		}

		/// <summary>
		/// The toolbar stays disabled until a handler such as OnLoadCompleted enables it again.
		/// </summary>
		public void SoftRefresh()
		{
			if (_tabularView != null)
			{
				this.toolStrip.Enabled = false;
				_tabularView.SoftRefresh();
			}
		}


		#endregion

		#region Private methods for searching

		/// <summary>
		/// BatchDelete runs only when a results id was set. After that, the loading indicator is
		/// hidden, the toolbar is enabled, the view is soft-refreshed and MDI children showing the
		/// deleted items are closed. _tabularView must exist here.
		/// </summary>
		private void BatchDeleteGetResultsIDCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			
			if (_batchResultsID != Guid.Empty)
			{
				_mesaApiUi.BatchDelete(this._objectType, this._batchResultsID, this._batchIsAllSelected);
			}
			_tabularView.ShowLoadingIndicator(false);
			toolStrip.Enabled = true;
			_tabularView.SoftRefresh();
			this.CloseDeletedMdiChildren();
		}

		private void CloseDeletedMdiChildren()
		{
			List<Form> openObjects = new List<Form>();
			// This needs _mainForm. Only MDI children that implement ISolvoTroForm and show this
			// list's object type are considered. Matching forms are collected first and closed in
			// a second pass.
			foreach (System.Windows.Forms.Form child in _mainForm.MdiChildren)
			{
				ISolvoTroForm solvoTroChild = child as ISolvoTroForm;
				if (solvoTroChild != null)
				{
					bool isMesaObjectType = solvoTroChild.ShowingNameType.Type == this._objectType;
					if (isMesaObjectType)
					{
						openObjects.Add(child);
					}
				}
			}

			for (int i = 0; i < _selectedItemsToDelete.Count; i++)
			{
				for (int j = 0; j < openObjects.Count; j++)
				{
					if ((openObjects[j] as ISolvoTroForm) != null && ((openObjects[j] as ISolvoTroForm).ShowingNameType.GuidId == _selectedItemsToDelete[i]))
					{
						openObjects[j].Close();
					}
				}
			}
			// Cleared so the next batch starts from an empty list.
			_selectedItemsToDelete.Clear();
		}

		public void UpdateViewSize()
		{
			if (_tabularView != null)
			{
				_tabularView.UpdateViewSize();
			}
		}

		/// <summary>
		/// Works only on loaded results, and refreshes only when the view reports that it actually
		/// removed the object.
		/// </summary>
		public void RemoveObject(Guid objectID)
		{
			if (this._tabularView != null && this._tabularView.ResultsetID != Guid.Empty)
			{
				bool removed = this._tabularView.RemoveObject(objectID);
				if (removed == true)
				{
					this._tabularView.SoftRefresh();
				}
			}
		}
		
		/// <summary>
		/// Same pattern as RemoveObject: refresh only when the view reports that packing changed
		/// something.
		/// </summary>
		public void PackResults()
		{
			if (this._tabularView != null && this._tabularView.ResultsetID != Guid.Empty)
			{
				bool packed = this._tabularView.PackResults();
				if (packed == true)
				{
					this._tabularView.SoftRefresh();
				}
			}
		}
		#endregion

		#region Public Methods

		private void SetInitialPosition()
		{
			switch (this._initialPosition)
			{
				case Position.Floating: 
					this.ShowAsFloatingWindow();
					break;
				case Position.Tabbed: 
					this.ShowAsTabbedWindow();
					break;
				case Position.Docked: 
					this.ShowAsDockedWindow();
					break;
			}
		}

		/// <summary>
		/// Returns true once the view is built and added to panelMain. Any exception goes to
		/// CustomExceptionHandler and false is returned. The LoadStarted, LoadCompleted and
		/// ExportCompleted subscriptions are what disable and enable this form's toolbar around the
		/// view's work.
		/// </summary>
		private bool CreateTabularViewControl( TabularViewInfo tabularViewInfo, Dictionary<string, TabularViewColumnDetail> columnDetail, UltraToolbarsManager toolbarsManager)
		{
			try
			{
				this._tabularView = new TabularView( this._mesaApiUi, (MesaUtilities.TabularViewType)tabularViewInfo.ViewType , _objectType, null,
					string.Empty, toolbarsManager, _actionEventHandler);
				// Depends on HistorySection being set before the view is created.
				if (_historySection)
				{
					this._tabularView.DisableSort = true;
				}
				// The view's own toolbar is hidden; this form's toolStrip stands in for it.
				this._tabularView.ShowToolbar = false;
				this._tabularView.Dock = System.Windows.Forms.DockStyle.Fill;
				this._tabularView.LoadStarted += new EventHandler(this.OnLoadStarted);
				this._tabularView.LoadCompleted += new EventHandler(this.OnLoadCompleted);
				_tabularView.ExportCompleted += new EventHandler(this.OnExportCompleted);
				this._tabularView.WinRegistrySection = "ItemList";
				this._tabularView.CopyColumnDetail(columnDetail);
				this._tabularView.ViewType = this._viewType;
				this._tabularView.TabularViewID = tabularViewInfo.ID;
				// A view on a stored query lists that query's items.
				this._tabularView.StoredQueryID = tabularViewInfo.StoredQueryID;
				this._tabularView.ViewSize = this._viewSize;
				this._tabularView.ZoomEnabled = true;
				this._tabularView.ProcessItem += new TabularVirtualTree.ProcessItemEventHandler(this.OnProcessItem);

				// Docked Fill inside panelMain, so the view takes all the space below panelUpper.
				this.panelMain.Controls.Add(this._tabularView);
				// An id of -1 marks a view not yet stored, for example the copy made by Save As,
				// so SetDirty enables Save and refreshes the toolbar.
				if (tabularViewInfo.ID == -1)
				{
					this.SetDirty(true);
				}
				return true;
			}
			catch(Exception e)
			{
				 CustomExceptionHandler.HandleException(e);
			}
			return false;
		}

		private void OnProcessItem(object sender, ProcessItemEventArgs e)
		{
			if (ProcessItem != null)
			{
				this.ProcessItem(sender, e);
			}
		}

		/// <summary>
		/// Reads the ItemExplorer view settings for the object type. When none are found it returns
		/// and leaves the current view in place. Otherwise it closes the old view without touching
		/// the toolbar and builds a new one with empty column detail.
		/// </summary>
		public void CreateTabularView( MesaUtilities.TabularViewType tabularViewType, int objectType, Form mainForm, UltraToolbarsManager toolbarsManager)
		{
			_objectType = objectType;
			_mainForm = mainForm;
			Dictionary<string, TabularViewColumnDetail> colDetail = new Dictionary<string, TabularViewColumnDetail>();
			List<ReportField> availFields = new List<ReportField>();
			TabularViewInfo tabularViewInfo;
			TabularViewInfo.ReadTabularViewInfo(_mesaApiUi, objectType, MesaUtilities.TabularViewType.ItemExplorer, this.ViewSize, out tabularViewInfo, availFields);
			if (tabularViewInfo == null)
			{
				return;
			}

			this.CloseTabularView(false);

			this.CreateTabularViewControl(tabularViewInfo, colDetail, toolbarsManager);
		}

		/// <summary>
		/// Removes the view from the panel and closes its recordset before dropping the reference.
		/// Toolbar options are recomputed only on request.
		/// </summary>
		public void CloseTabularView(bool updateToolbarOptions)
		{
			if (this._tabularView != null)
			{
				panelMain.Controls.Remove(this._tabularView);
				this._tabularView.CloseRecordset();
				this._tabularView = null;
			}
			if (updateToolbarOptions == true)
			{
				this.UpdateToolbarOptions();
			}
		}

		/// <param name="searchID"></param>
		/// <param name="expandFirstNode">Expands the first row in the order if true</param>
		public void LoadFromResultsID(Guid searchID, bool expandFirstNode)
		{
			// Needs an existing _tabularView; if it is null, the exception goes to
			// CustomExceptionHandler. Guid.Empty is passed by AskAndSearch when a new search has
			// no conditions.
			try
			{
				this._tabularView.SearchID = searchID;
				this._tabularView.Initialize();
				this._expandFirstRow = expandFirstNode;
				this.SetFormTitle();
				this.UpdateToolbarOptions();
			}
			catch (Exception e)
			{
				CustomExceptionHandler.HandleException(e);
			}
		}

		public Guid ResultsetID
		{
			get 
			{
				if (_tabularView == null)
				{
					return Guid.Empty;
				}
				return _tabularView.ResultsetID;
			}
			// Requires a view; unlike the getter, there is no null check.
			set 
			{
				_tabularView.ResultsetID = value;
			}
		}

		/// <summary>
		/// Returns null when the user cancels NewViewForm. Otherwise the new list is built from the
		/// dialog's object type, view info and column detail, and placed Docked.
		/// </summary>
		public static ItemListForm CreateNew(Form mainForm, Mesa.MesaApi.TabularViewSize viewSize, UltraToolbarsManager toolbarsManager, MesaObjectActionEventHandler actionHandler, Mesa.MesaApiUi mesaApiUI, int objectType)
		{
			ItemListForm list = null;

			using (NewViewForm newViewForm = new NewViewForm(mesaApiUI, objectType))
			{
				if (newViewForm.ShowDialog(mainForm) == DialogResult.OK)
				{
					list = new ItemListForm(mesaApiUI, newViewForm.ObjectType, viewSize, newViewForm.TabularViewInfo, newViewForm.ColumnDetail, mainForm, toolbarsManager, actionHandler, Position.Docked);
				}
			}
			return list;
		}

		public int ObjectType
		{
			get 
			{
				return _objectType;
			}
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Clears the row count and disables the toolbar while the view loads.
		/// </summary>
		private void OnLoadStarted(object sender, EventArgs e)
		{
			this.toolStripLabelRowCount.Text = string.Empty;
			this.EnableToolbarOptions(false);
		}

		private void OnLoadCompleted(object sender, EventArgs e)
		{
			this.EnableToolbarOptions(true);
		}

		public void OnViewSizeChanged(object sender, ViewSizeEventArgs e)
		{
			this.ViewSize = e.ViewSize;
		}

		/// <summary>
		/// Keeps the current title when the view's Text is null or empty.
		/// </summary>
		private void SetFormTitle()
		{
			// The view's Text is its name once its properties were edited.
			if (this._tabularView != null && !string.IsNullOrEmpty(this._tabularView.Text))
				this.Text = this._tabularView.Text;
		}

		/// <summary>
		/// Every item is hidden and then only the applicable ones are shown again, inside a layout
		/// suspension so the strip lays out once. tsbSave is never made visible here; only its
		/// Enabled state follows _dirty. Example: an item-explorer search list with no conditions
		/// shows Search, while after a search with conditions the split button offering New and
		/// Refine shows instead.
		/// </summary>
		private void UpdateToolbarOptions()
		{
			this.toolStrip.SuspendLayout();
			this.tsbSave.Visible = false;
			try
			{
				// First turn off all of the toolbar items so that they will be turned
				// on only in the cases where they are applicable.
				foreach (ToolStripItem item in this.toolStrip.Items)
				{
					item.Visible = false;
				}
				// With no view, Search is the only button that can show, and only when
				// SearchSection is set.
				if (this._tabularView == null)
				{
					this.tsbSearch.Visible = this._searchSection;
					return;
				}

				bool hasSecurityEditRights = _mesaApiUi.HasSecurityRights(UserPermissions.Export);
				this.toolStripLabelRowCount.Visible = true;
				this.tbsFontIncrease.Visible = true;
				this.tbsFontDecrease.Visible = true;

				// View types other than these two keep only the row count and font buttons.
				switch (this._tabularView.TabularViewType)
				{
					case MesaUtilities.TabularViewType.ItemExplorer:
						if (this._searchSection)
						{
							this.tsbSearch.Visible = (this._conditions.Count <= 0);
							this.tsbSearchOptions.Visible = !this.tsbSearch.Visible;
							this.tsbExport.Visible = hasSecurityEditRights;
							if (_detail)	// Remove search buttons if in detail mode
							{
								this.tsbSearch.Visible = false;
								this.tsbSearchOptions.Visible = false;
							}
					
						}
						this.tsbRefresh.Visible = true;
						this.tsbCustomizeCols.Visible = true;
						// The view's own filter button is hidden with its toolbar (activities
						// always show filter options), so the form's shows in its place.
						this.tsbActivityFilter.Visible = (this._objectType == 2);
						break;
					case MesaUtilities.TabularViewType.CustomView:
						this.tsbSaveAs.Visible = true;
						this.tsbDelete.Visible = true;
						this.tsbRefresh.Visible = true;
						this.tsbCustomizeCols.Visible = true;
						this.tsbProperties.Visible = true;
						this.tsbExport.Visible = hasSecurityEditRights;
						// For object type 2, Activity Filter takes the place of the Stored Query
						// button.
						this.tsbActivityFilter.Visible =  (this._objectType == 2 ? true : false);
						this.tsbStoredQuery.Visible = !this.tsbActivityFilter.Visible;
						break;
				}

				this.tsbSave.Enabled = this._dirty;
			}
			finally
			{
				this.toolStrip.ResumeLayout();
			}
		}

		/// <summary>
		/// Initializes the view once the form loads, which is when the first data load is
		/// triggered.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			if (this._tabularView != null)
			{
				this._tabularView.Initialize();
				this.SetFormTitle();
			}
			// We do the following to turn the proper toolbar options on
			this.UpdateToolbarOptions();
		}

		/// <summary>
		/// Looked up by name, so this returns null if the item is missing or is not a drop-down
		/// button.
		/// </summary>
		private ToolStripDropDownButton GetPositionDropDownButton()
		{
			if (!toolStrip.Items.ContainsKey("tsbWinPosition"))
			{
				return null;
			}
			return this.toolStrip.Items["tsbWinPosition"] as ToolStripDropDownButton;
		}
		private void ClearPositionMenuOptions()
		{
			ToolStripDropDownButton button = GetPositionDropDownButton();
			if (button == null)
			{
				return;
			}
			foreach (ToolStripMenuItem Item in button.DropDownItems)
			{
				Item.Checked = false;
			}
		}

		/// <summary>
		/// Floating means top-level with no MDI parent; IsTabbed checks only for an MDI parent.
		/// </summary>
		private bool IsFloating()
		{
			return (MdiParent == null && TopLevel == true);
		}

		private void ShowAsFloatingWindow()
		{
			this.ClearPositionMenuOptions();
			ToolStripDropDownButton button = GetPositionDropDownButton();
			if (button == null)
			{
				return;
			}
			if (button.DropDownItems.ContainsKey("floatingToolStripMenuItem"))
			{
				ToolStripMenuItem item = button.DropDownItems["floatingToolStripMenuItem"] as ToolStripMenuItem;
				if (item != null)
				{
					item.Checked = true;
				}
			}
			// Parent is cleared before TopLevel is set, because WinForms does not allow a
			// top-level form to sit inside a parent control.
			this.Parent = null;
			this.TopLevel = true;
			this.Dock = DockStyle.None;
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MdiParent = null;
		}

		private bool IsTabbed()
		{
			return (MdiParent != null);
		}

		private void ShowAsTabbedWindow()
		{
			this.ClearPositionMenuOptions();
			ToolStripDropDownButton button = GetPositionDropDownButton();
			if (button == null)
			{
				return;
			}
			if (button.DropDownItems.ContainsKey("tabbedToolStripMenuItem"))
			{
				ToolStripMenuItem item = button.DropDownItems["tabbedToolStripMenuItem"] as ToolStripMenuItem;
				if (item != null)
				{
					item.Checked = true;
				}
			}
			this.Parent = null;
			this.TopLevel = true;
			this.Dock = DockStyle.None;
			this.FormBorderStyle = FormBorderStyle.Sizable;
			// Makes the form an MDI child of _mainForm, so _mainForm must be an MDI container.
			this.MdiParent = _mainForm;
		}

		/// <summary>
		/// Only the Docked check mark changes; the form's parenting and borders are left to the
		/// owner.
		/// </summary>
		private void ShowAsDockedWindow()
		{
			this.ClearPositionMenuOptions();
			ToolStripDropDownButton button = GetPositionDropDownButton();
			if (button == null)
			{
				return;
			}
			if (button.DropDownItems.ContainsKey("tabbedToolStripMenuItem"))
			{
				ToolStripMenuItem item = button.DropDownItems["dockedToolStripMenuItem"] as ToolStripMenuItem;
				if (item != null)
				{
					item.Checked = true;
				}
			}
		}

		/// <summary>
		/// Does nothing when the form already has an MDI parent.
		/// </summary>
		private void OnListTabbed(object sender, System.EventArgs e)
		{
			if (this.IsTabbed())
			{
				return;
			}
			this.ShowAsTabbedWindow();
		}

		/// <summary>
		/// Does nothing when the form is already top-level without an MDI parent.
		/// </summary>
		private void OnListFloating(object sender, System.EventArgs e)
		{
			if (this.IsFloating())
			{
				return;
			}
			this.ShowAsFloatingWindow();
		}

		/// <summary>
		/// History lists ask the owner, through the action handler, to reapply the activity filter;
		/// other lists do a soft refresh.
		/// </summary>
		private void OnOptionRefresh(object sender, System.EventArgs e)
		{
			if (this.HistorySection == true)
			{
				MesaWorkEventArgs mesaArgs = new MesaWorkEventArgs(MesaWorkType.ActivityFilterApply, null);
				this.FireMesaObjAction(mesaArgs);
			}
			else
			{
				this.SoftRefresh();
			}
		}

		public void FireMesaObjAction(EventArgs mesaArgs)
		{
			if (this._actionEventHandler != null)
			{
				if (this.InvokeRequired)
				{
					this._actionEventHandler(this, mesaArgs);
				}
				else
				{
					this._actionEventHandler(this, mesaArgs);
				}
			}
		}

		private void OnDocked(object sender, System.EventArgs e)
		{
			this.ShowAsDockedWindow();
		}

		private void OnChooseColumns(object sender, System.EventArgs e)
		{
			this._tabularView.Customize();
		}

		private void OnActivityFilter(object sender, System.EventArgs e)
		{
			this._tabularView.ShowActivityFilter();
		}

		private void OnToolClose(object sender, System.EventArgs e)
		{
			this.Close();
		}
		private void SetDirty(bool trueFalse)
		{
			this._dirty = trueFalse;
			this.UpdateToolbarOptions();
		}
		
		/// <summary>
		/// Fires the Deleted() event
		/// </summary>
		private void FireDeleted()
		{
			if (this.Deleted != null)
			{
				this.Deleted(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Focus moves to the view first, and Update repaints the strip before its enabled state
		/// changes.
		/// </summary>
		private void EnableToolbarOptions(bool bEnable)
		{
			// Give focus to the tabular view, since this was previously hooked to the List.
			this.ActiveControl = _tabularView;
			this.toolStrip.Update();
			this.toolStrip.Enabled = (bEnable);
		}

		private void OnToolSave(object sender, EventArgs e)
		{
			_tabularView.Save();
		}

		/// <summary>
		/// The title and PropertiesChanged follow only when the dialog returns OK.
		/// </summary>
		private void OnToolProperties(object sender, EventArgs e)
		{
			if (_tabularView.EditProperties() == DialogResult.OK)
			{
				this.SetFormTitle();
				this.FirePropertiesChanged();
			}
		}

		/// <summary>
		/// Deletes the stored view once the user confirms, tells the owner (Deleted) and closes the
		/// list.
		/// </summary>
		private void OnToolDelete(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, string.Format("Delete the view '{0}'?", this.Text), "Delete",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			// TabularViewDelete returns error text; an empty or null result means the view was
			// deleted.
			string error = _mesaApiUi.TabularViewDelete(_tabularView.TabularViewID);
			if (!string.IsNullOrEmpty(error))
			{
				MesaUtils.ShowErrMsg(error);
				return;
			}
			this.FireDeleted();
			this.Close();
		}

		/// <summary>
		/// Saves a copy of the stored view, with the columns the list shows, under the name given
		/// in NewViewForm and opens it in a list of its own.
		/// </summary>
		private void OnToolSaveAs(object sender, EventArgs e)
		{
			// Read from the server rather than from memory, so the copy carries any name or
			// settings changed through Properties.
			TabularViewInfo copy = this.ReadStoredView();
			if (copy == null)
			{
				return;
			}
			// An id of -1 makes NewViewForm store a new view with the copy's settings.
			copy.ID = -1;
			using (NewViewForm newViewForm = new NewViewForm(_mesaApiUi, copy))
			{
				newViewForm.Text = "Save As";
				if (newViewForm.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
			}
			// Saves the list's current column layout for the copy at the current view size, then
			// opens the copy in a new list with this list's settings, under the same MDI parent
			// (null for a floating list).
			_mesaApiUi.TabularViewUpdateDetail(copy.ID, (int)_viewSize, this.TabularVirtualTree.BuildDetailString());
			ItemListForm list = new ItemListForm(_mesaApiUi, _objectType, _viewSize, copy, null, _mainForm, _toolbarsManager, _actionEventHandler, _initialPosition);
			list.MdiParent = this.MdiParent;
			list.Show();
		}

		/// <summary>
		/// Opens the query builder on the view's stored query. The query saved there becomes the
		/// view's (kept on the server) and the list shows its items.
		/// </summary>
		private void OnToolStoredQuery(object sender, EventArgs e)
		{
			TabularViewInfo view = this.ReadStoredView();
			if (view == null)
			{
				return;
			}
			// The builder opens on the view's current stored query. Its description comes from the
			// matching row of the query list, and an empty DataSet simply yields no rows.
			QueryObject query = new QueryObject(_mesaApiUi, _objectType);
			query.StoredQueryID = view.StoredQueryID;
			DataSet queries = new DataSet();
			_mesaApiUi.DataViewQueryList(_objectType, true, ref queries);
			foreach (DataRow row in (queries.Tables.Count == 0 ? new DataRow[0] : queries.Tables[0].Select("id = " + view.StoredQueryID)))
			{
				query.Description = new StoredQueryInfo(row).Name;
			}
			using (QueryBuilder builder = new QueryBuilder(_mesaApiUi, query))
			{
				// A cancelled dialog or a negative QueryID leaves the view unchanged.
				if (builder.ShowDialog(this) != DialogResult.OK || builder.QueryID < 0)
				{
					return;
				}
				view.StoredQueryID = builder.QueryID;
			}
			// Every field of the stored view is written back as read; only StoredQueryID has
			// changed.
			int id = view.ID;
			string error = _mesaApiUi.TabularViewUpdate(ref id, view.ViewType, view.ObjectType, view.Name, view.Description, view.StoredQueryID, view.ShowFromLinked,
				view.Public, view.Protected, view.Default, view.IsReadOnly, view.SortBy, view.SortOrder, view.FilterOptions, -1, string.Empty);
			if (!string.IsNullOrEmpty(error))
			{
				MesaUtils.ShowErrMsg(error);
				return;
			}
			// A hard refresh reloads the list from the new stored query.
			_tabularView.StoredQueryID = view.StoredQueryID;
			_tabularView.HardRefresh();
		}

		/// <summary>
		/// The list's stored view as the server keeps it now (Properties may have renamed it); null
		/// when the server no longer has it.
		/// </summary>
		private TabularViewInfo ReadStoredView()
		{
			// Filters the views of this object type and view type on the list's TabularViewID.
			// Anything other than exactly one match gives null.
			DataSet views = new DataSet();
			_mesaApiUi.TabularViewGet(_objectType, _viewType, true, false, ref views);
			DataRow[] rows = (views.Tables.Count == 0 ? new DataRow[0] : views.Tables[0].Select("id = " + _tabularView.TabularViewID));
			return (rows.Length == 1 ? new TabularViewInfo(rows[0]) : null);
		}

		private void FirePropertiesChanged()
		{
			if (this.PropertiesChanged != null)
			{
				this.PropertiesChanged(this, new System.EventArgs());
			}
		}

		private void OnExportCompleted(object sender, System.EventArgs e)
		{
			this.EnableToolbarOptions(true);
		}

		/// <summary>
		/// Adds in order after the conditions already held; nothing is removed here.
		/// </summary>
		private void AppendConditions(List<Condition> conditions)
		{
			foreach (Condition condition in conditions)
			{
				this._conditions.Add(condition);
			}
		}

		/// <summary>
		/// Checks run in this order: skip while either worker is busy, then reload a stored-query
		/// view, then rerun a search that has conditions, and otherwise soft-refresh. Example:
		/// after a search on two conditions, DoRefresh closes the recordset and calls DoSearch with
		/// a copy of those two conditions using Replace.
		/// </summary>
		public void DoRefresh()
		{
			if (this._threadBackgnd != null && this._threadBackgnd.IsBusy == true)
			{
				return;
			}
			if (this._tabularView != null)
			{
				if (this._tabularView.IsBackgndThreadBusy)
				{
					return;
				}
				if (this._tabularView.StoredQueryID != -1)
				{
					this._tabularView.HardRefresh();
					return;
				}

				if (this._conditions.Count > 0)
				{
					this._tabularView.CloseRecordset();

					//This is needed else the search thread will get the same conditions as the last search and not bring in the latest objects that have been added in the database
					List<Condition> backConditions = new List<Condition>();
					// A copy is passed because DoSearch clears _conditions for ResultActions.Replace
					// before appending the given list. Passing _conditions itself would empty it
					// and rerun the search with no conditions.
					this.CopyConditions(backConditions, this._conditions);
					this.DoSearch(this._objectType, backConditions, ResultActions.Replace);
				}
				else
				{
					this._tabularView.SoftRefresh();
				}
			}
		}

		
		#endregion

		#region Search methods

		/// <summary>
		/// Runs on the worker thread. Find writes _resultsetID and _totalPages through ref; the
		/// completion handler reads them.
		/// </summary>
		private void PerformSearch(object sender, DoWorkEventArgs e)
			{
				string args = FindObjectWorker.BuildArgumentList(this._objectType, _conditions);
				this._mesaApiUi.Find(args, string.Empty, 500, ref _resultsetID, ref _totalPages);
			}

			/// <summary>
			/// Runs on the UI thread once the worker finishes. An error is reported, the toolbar is
			/// re-enabled and no results are loaded.
			/// </summary>
			private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				try
				{
					if (e.Error != null)
					{
						CustomExceptionHandler.HandleException(e.Error);
						this.EnableToolbarOptions(true);
						return;
					}
					this.LoadFromResultsID(this._resultsetID, false);
				}
				catch (Exception err)
				{
					CustomExceptionHandler.HandleException(err);
				}
				finally
				{
					// The loading indicator is hidden even when loading the results fails, and
					// LoadCompleted is still raised afterwards unless the search itself failed.
					this._tabularView.ShowLoadingIndicator(false);
				}
                // Repaints before LoadCompleted, so handlers see the loaded list.
                this.Update();
				if (this.LoadCompleted != null)
				{
					this.LoadCompleted(this, new System.EventArgs());
				}
			}

			/// <summary>
			/// Same Find call as PerformSearch, with the sort detail passed as an empty string.
			/// </summary>
			private void PerformRefinement(object sender, DoWorkEventArgs e)
			{
				string args = FindObjectWorker.BuildArgumentList(this._objectType, _conditions);
				string sortDetail = string.Empty;
				this._mesaApiUi.Find(args, sortDetail, 500, ref _resultsetID, ref _totalPages);
			}

			private void OnSearchRefinementCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				try
				{
					this.LoadFromResultsID(this._resultsetID, false);

				}
				catch (Exception err)
				{
					CustomExceptionHandler.HandleException(err);
				}
				finally
				{
					this._tabularView.ShowLoadingIndicator(false);
				}
			}

			/// <summary>
			/// The target is cleared first, so target and source must be different lists.
			/// </summary>
			private void CopyConditions(List<Condition> target, List<Condition> source)
			{
				target.Clear();
				foreach (Condition condition in source)
				{
					target.Add(condition);
				}
			}

            /// <summary>
            /// Saves _conditions, rebuilds the view and restores them. With Replace they are then
            /// cleared; otherwise the new conditions are wrapped in one group when there are two or
            /// more, and the first is marked NarrowResults for Narrow. Example: refining X,Y with
            /// A,B,C gives X,Y,(A,B,C) with A.NarrowResults true. The caller's Condition objects
            /// are changed in place.
            /// </summary>
            public void DoSearch(int objectType, List<Condition> searchConditions, ResultActions refinement)
			{
				this._objectType = objectType;
				if (this._conditions.Count > 0)
				{
					this.CopyConditions(this._backConditions, this._conditions);
				}
				if (this._tabularView != null)
				{
					// Keeps the current view's size so the rebuilt view opens at the same size.
					this._viewSize = this._tabularView.ViewSize;
				}
				this.CreateTabularView(MesaUtilities.TabularViewType.ItemExplorer, objectType, this._mainForm, this._toolbarsManager);

				if (this._backConditions != null && this._backConditions.Count > 0)
				{
					this.CopyConditions(this._conditions, this._backConditions);
				}

				// No view is built when no ItemExplorer settings exist for the object type, and
				// the search stops there.
				if (this._tabularView == null)
				{
					return;
				}
				this._tabularView.ShowLoadingIndicator(true);
				if (refinement == ResultActions.Replace)
				{
					this._conditions.Clear();
				}
				else
				{
					if (searchConditions.Count > 1)
					{
						searchConditions[0].OpenedGroups = 1;
						searchConditions[searchConditions.Count -1].ClosedGroups = 1;
					}
					if (searchConditions.Count > 0)
					{
						searchConditions[0].NarrowResults = (refinement == ResultActions.Narrow ? true : false);
					}
				}

				this.AppendConditions(searchConditions);

				//The toolbar navigation gets enabled after loading is called, hence we need to set it to disabled again to prevent the user from using the buttons while loading

				this.toolStripLabelRowCount.Text = string.Empty;
				this.EnableToolbarOptions(false);

				// A new worker is made for each search; DoRefresh checks only the latest one.
				_threadBackgnd = new BackgroundWorker();
				_threadBackgnd.DoWork += new DoWorkEventHandler(this.PerformSearch);
				_threadBackgnd.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnRunWorkerCompleted);
				_threadBackgnd.RunWorkerAsync();
				// Cleared so the next toolbar update shows the search buttons again.
				this._detail = false;
			}

			/// <summary>
			/// Every search entry point except Refine goes through here and replaces the current
			/// conditions.
			/// </summary>
			private void NewSearch()
			{	
				this.AskAndSearch(ResultActions.Replace);
			}

			/// <summary>
			/// Asks for the conditions of a search of the list's object type and runs them as a new
			/// search or as a refinement of the current one.
			/// </summary>
			private void AskAndSearch(ResultActions action)
			{
				using (QueryBuilder builder = new QueryBuilder(this._mesaApiUi, this._objectType, true))
				{
					if (builder.ShowDialog(this) == DialogResult.OK)
					{
						List<Condition> conditions = builder.Conditions;
						// DoSearch runs conditions (DoRefresh calls it only with some); with none a new
						// search lists every item, as the list does before any search.
						if (conditions.Count > 0)
							this.DoSearch(this._objectType, conditions, action);
						else if (action == ResultActions.Replace)
						{
							this._conditions.Clear();
							this.LoadFromResultsID(Guid.Empty, false);
						}
					}
				}
			}
			#endregion

		#region Search options

		private void OnToolSearch(object sender, System.EventArgs e)
		{
			this.NewSearch();
		}

		private void OnNewSearch(object sender, System.EventArgs e)
		{
			this.NewSearch();
		}

		private void OnSearchSplitButton(object sender, System.EventArgs e)
		{
			this.NewSearch();
		}

		/// <summary>
		/// Narrow appends the new conditions, as a group, to the current ones.
		/// </summary>
		private void OnRefineSearch(object sender, System.EventArgs e)
		{
			this.AskAndSearch(ResultActions.Narrow);
		}

		#endregion

        /// <summary>
        /// Raised only for clicks on panelMain itself, not on the view inside it.
        /// </summary>
        private void OnPanelClick(object sender, System.EventArgs e)
        {
            if (PanelClicked != null)
            {
                PanelClicked(this, new System.EventArgs());
            }
        }

		/// <summary>
		/// Both font handlers need an existing view; the shortcut text lives in the button
		/// captions.
		/// </summary>
		private void OnFontDescreaseSize(object sender, System.EventArgs e)
		{
			this._tabularView.FontSizeDecrease();
		}

		private void OnFontIncreaseSize(object sender, System.EventArgs e)
		{
			this._tabularView.FontSizeIncrease();
		}

		#region Dispose method
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( this.components != null )
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
	}
}
