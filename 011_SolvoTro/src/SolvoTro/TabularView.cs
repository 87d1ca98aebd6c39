/*
 * Wraps a TabularViewBase grid in a user control that adds a toolbar and a small "Loading..."
 * overlay, and passes most properties and commands straight through to that grid. The constructor
 * builds the designer controls, docks a new grid into the bottom panel, picks the odd-row colour
 * and visible buttons by object type, and subscribes to the grid's events so it can re-raise them
 * to this control's own subscribers. Initialize runs LoadOptions, which applies saved sort,
 * show-from-linked and filter settings, and then LoadData, which starts the grid loading. The
 * overlay is shown when a load or refresh starts and hidden when the grid reports completion. The
 * report-loading callbacks can also show or hide it, and they marshal to the UI thread first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using Mesa;
using Infralution.Controls.VirtualTree;
using MesaUtilities;
using Infragistics.Win.UltraWinToolbars;


namespace SolvoTro
{
	public class TabularView : UserControl, GartaTec.IReportLoadingNotifiable
	{
		/// <summary>
		/// When true, DoRefresh returns without doing anything; HardRefresh and SoftRefresh do not
		/// check it.
		/// </summary>
		private bool _suspendRefresh = false;
		private MesaApiUi _mesaApiUi;
		/// <summary>
		/// Chooses the row colour, the toolbar buttons and the context menu, and selects which
		/// saved settings LoadOptions reads.
		/// </summary>
		private int _objectType = 0;
		/// <summary>
		/// May be null; _relatedToId and _relatedToType turn null into Guid.Empty and -1 before
		/// anything reaches the grid.
		/// </summary>
		private NameGuidType _relatedTo = null;
		private string _excludeObjects = null;
		/// <summary>
		/// Filled from saved options in LoadOptions or from the ShowFromLinked property, and passed
		/// to the grid on each LoadData.
		/// </summary>
		private bool _showFromLinked = false;
		/// <summary>
		/// Cleared when an export completes; while it is set, OnLoadingReportInProgress leaves the
		/// overlay alone.
		/// </summary>
		private bool _exporting = false;

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created in the constructor rather than in InitializeComponent, and hosted in panelBottom
		/// next to panelLoading.
		/// </summary>
		private TabularViewBase tabularViewBase;
		private System.Windows.Forms.PictureBox picLoading;
		private System.Windows.Forms.Label lblLoading;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton tsbRefresh;
		private System.Windows.Forms.ToolStripButton tsbCustomize;
		private System.Windows.Forms.ToolStripButton tsbSort;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolStripButton tsbShowFromLinked;
		private System.Windows.Forms.Panel panelLoading;
		private System.Windows.Forms.ToolStripButton tbsFilter;
		private System.Windows.Forms.ToolStripLabel tslabelCounter;
		private System.Windows.Forms.ToolStripButton tsbCreateNew;
		private System.Windows.Forms.ToolStripButton tsbExport;

		public event EventHandler SelectionChanged;
		public event EventHandler LoadStarted;
		public event EventHandler LoadCompleted;
		public event EventHandler ExportCompleted;
		public event EventHandler NonRowDoubleClick = null;
        public event TabularVirtualTree.ProcessItemEventHandler ProcessItem = null;
		public event ProgressChangedEventHandler ExportProgressChanged = null;

		public TabularView(MesaApiUi mesaApiUi, MesaUtilities.TabularViewType viewType, int objectType, NameGuidType relatedTo, string excludeObjects,
            UltraToolbarsManager toolbarsManager, MesaObjectActionEventHandler mesaObjectAction)
		{
			_mesaApiUi = mesaApiUi;
			_objectType = objectType;
			_relatedTo = relatedTo;
			_excludeObjects = excludeObjects;

			// This must run first, because the steps below use toolStrip, panelBottom and
			// tsbCreateNew, which it creates.
			InitializeComponent();

			SuspendLayout();

			this.tabularViewBase = new TabularViewBase(this);
			tabularViewBase.Dock = DockStyle.Fill;
			// The grid reports report-loading progress back through the IReportLoadingNotifiable
			// methods further down.
			tabularViewBase.LoadingSubscriber = this;
            tabularViewBase.MesaObjectAction = mesaObjectAction;
			panelBottom.Controls.Add(tabularViewBase); 

            toolStrip.Renderer = new CBToolStripRenderer();

			this.tabularViewBase.ViewType = viewType;

			// Create new button is only visible for some tabs
			tsbCreateNew.Visible = false;

			// Documents and the three create-new types keep the grid's default odd-row colour, and
			// only those three show the New button. Any type not listed gets light blue.
			switch (objectType)
			{
				case EvidenceDefinition.ObjClass:
					this.tabularViewBase.RowOddBackColor = Color.LightYellow;
					break;
				case IssueDefinition.ObjClass:
					this.tabularViewBase.RowOddBackColor = Color.Linen;
					break;
				case DocumentDefinition.ObjClass:
					break;
				case qsProposalDefinition.ObjClass:
					this.tabularViewBase.RowOddBackColor = Color.Lavender;
					break;
                case ActivityDefinition.ObjClass:
                    this.tabularViewBase.RowOddBackColor = Color.FromArgb(240, 240, 240);
                    // Always show filter options for activities
                    ShowFilterOption(true);
                    break;
                case DataChartDefinition.ObjClass:
                case ResultsetDefinition.ObjClass:
				case FormDefinition.ObjClass:
					tsbCreateNew.Visible = true;
					break;
				default:
					this.tabularViewBase.RowOddBackColor = Color.FromArgb(216, 228, 248);
					break;
			}

			// Enter and double-click share one handler, which ignores any sender that is not a
			// grid Row.
			tabularViewBase.RowDoubleClick += new EventHandler(OnRowDoubleClick);
			tabularViewBase.EnterKeyPressed += new EventHandler(OnRowDoubleClick);
			tabularViewBase.SelectionChanged += new EventHandler(OnSelectionChanged);
			tabularViewBase.LoadCompleted += new EventHandler(OnLoadCompleted);
			tabularViewBase.LoadStarted += new EventHandler(OnLoadStarted);
			tabularViewBase.ViewModified += new EventHandler(OnViewModified);
			tabularViewBase.ExportProgressChanged += new ProgressChangedEventHandler(OnExportProgressChanged);
			tabularViewBase.ExportCompleted += new EventHandler(OnExportCompleted);
            tabularViewBase.ProcessItem += new TabularVirtualTree.ProcessItemEventHandler(OnProcessItem);
			tabularViewBase.NonRowDoubleClick += new EventHandler(OnNonRowDoubleClick);
			
			// hide export if not authorized
			this.tsbExport.Visible = _mesaApiUi.HasSecurityRights(UserPermissions.Export);

			tabularViewBase.ToolbarManager = toolbarsManager;

			// Every view type except RelatedTab gets the context menu; related tabs get one only
			// when they list activities.
			if (viewType != MesaUtilities.TabularViewType.RelatedTab ||
				_objectType == ActivityDefinition.ObjClass)
			{
				CreateRelatedTabContextMenu();
			}

			ResumeLayout(false);
		}

		public void FontSizeIncrease()
		{
			tabularViewBase.FontSizeIncrease();
		}

		public void FontSizeDecrease()
		{
			tabularViewBase.FontSizeDecrease();
		}

		public void StopLoading()
		{
			// The grid may not have a tree yet, so the call is skipped when it is null.
			if (this.TabularVirtualTree != null)
				this.TabularVirtualTree.StopLoading();
		}

		public void ScheduleHardRefresh()
		{
			tabularViewBase.ScheduleHardRefresh();
		}

		public Mesa.MesaApi.TabularViewSize ViewSize
		{
			get { return tabularViewBase.ViewSize; }
			set { tabularViewBase.ViewSize = value; }
		}

		public MesaUtilities.TabularViewType ViewType
		{
			get { return tabularViewBase.ViewType; }
			set { tabularViewBase.ViewType = value; }
		}

		public int TabularViewID
		{
			get { return tabularViewBase.TabularViewID; }
			set { tabularViewBase.TabularViewID = value; }
		}

		public string CounterText
		{
			get { return tslabelCounter.Text; }
			set { tslabelCounter.Text = value; }
		}

		public TabularVirtualTree TabularVirtualTree
		{
			get { return tabularViewBase.TabularVirtualTree; }
		}

		public bool DisableSort
		{
			get { return tabularViewBase.DisableSort; }
			set { tabularViewBase.DisableSort = value; }
		}

		public void AddTask()
		{
			tabularViewBase.AddTask();
		}

		public void UpdateCachedDataPages(Guid objectid, string columnName, object value)
		{
			try
			{
				// Failures are reported through the shared exception handler and are not passed to
				// the caller.
				tabularViewBase.UpdateCachedDataPages(objectid, columnName, value);
			}
			catch(Exception ex)
			{
				Mesa.CustomExceptionHandler.HandleException(ex, true);
			}
		}


		public void ReconnectDataSource()
		{
			tabularViewBase.ReconnectDataSource();
		}

		public bool IsAllSelected
		{
			get { return tabularViewBase.IsAllSelected; }
		}

		public int SelectedCount
		{
			get { return tabularViewBase.SelectedCount; }
		}

		private void OnProcessItem(object sender, ProcessItemEventArgs e)
		{
			if (this.ProcessItem != null)
				this.ProcessItem(sender, e);
		}

		public Guid ResultsetID
		{
			get 
			{ 
				// Guards against calls made before the grid exists, returning Guid.Empty in that
				// case.
				if (tabularViewBase != null)
					return tabularViewBase.ResultsetID;
				return Guid.Empty;
			}
			set 
			{ 
				if (tabularViewBase != null)
					tabularViewBase.ResultsetID = value; 
			}
		}

		private void OnViewModified(object sender, EventArgs e)
		{
			// Any change the grid reports to its layout is saved at once.
			Save();
		}

		public int ObjectType
		{
			get	{ return _objectType; }
		}

		public int StoredQueryID
		{
			get{return tabularViewBase.StoredQueryID; }
			set{tabularViewBase.StoredQueryID = value; }
		}

		public bool IsBackgndThreadBusy
		{
			get { return this.tabularViewBase.IsBackgndThreadBusy; }
		}

		public void HardRefresh()
		{
			// While the grid's background thread is busy, the request is dropped and the overlay
			// is left as it is.
			if (this.tabularViewBase.IsBackgndThreadBusy) return;

			this.ShowLoadingIndicator(true);
			tabularViewBase.HardRefresh();
		}

		public void ReloadColumns()
		{
			tabularViewBase.AppendColumns();
		}

		public void SoftRefresh()
		{
			// With no result set there is nothing to re-query, so the method returns without
			// showing the overlay.
			if (ResultsetID == Guid.Empty) return;

			this.ShowLoadingIndicator(true);

			try
			{
				tabularViewBase.SoftRefresh();
			}
			finally
			{
				// Repaints in finally so the control is redrawn even if SoftRefresh throws.
				this.Update();
			}
		}

		public bool SuspendRefresh
		{
			get { return _suspendRefresh; }
			set { _suspendRefresh = value; }
		}

		public void DoRefresh()
		{
			if (_suspendRefresh) return;

			tabularViewBase.DoRefresh();
		}

		public void UpdateViewSize()
		{
			tabularViewBase.UpdateViewSize();
		}

		public bool RemoveObject(Guid objectID)
		{
			return tabularViewBase.RemoveObject(objectID);
		}

		public bool PackResults()
		{
			return tabularViewBase.PackResults();
		}

		private void UpdateSelectedRows()
		{
			tabularViewBase.UpdateSelectedRows();
		}

		public void UpdateRows(NameGuidType ngt)
		{
			tabularViewBase.UpdateRows(ngt);
		}

		public void Save()
		{
			tabularViewBase.Save();
		}

		public void CreateNew()
		{
			tabularViewBase.CreateNew();
		}

		public bool CreateNewNote()
		{
			return tabularViewBase.CreateNewNote();
		}

		public DialogResult EditProperties()
		{
			return tabularViewBase.EditProperties();
		}

		public void ShowFilterOption(bool showHide)
		{
			tbsFilter.Visible = showHide;
		}

		public void Customize()
		{
			this.tabularViewBase.ChooseColumns();
		}

		public MesaUtilities.TabularViewType TabularViewType
		{
			get{ return tabularViewBase.ViewType;}
		}

		public bool ShowToolbar
		{
			get { return this.panelTop.Visible; }
			set { this.panelTop.Visible = value; }
		}

		public string WinRegistrySection
		{
			get { return tabularViewBase.WinRegistrySection; }
			set { tabularViewBase.WinRegistrySection = value; }
		}

		public void CopyColumnDetail(Dictionary<string,TabularViewColumnDetail> columnDetail)
		{
			// A null dictionary is ignored, and the grid keeps its current column settings.
			if (columnDetail == null) return;
			
			this.tabularViewBase.CopyColumnDetail(columnDetail);
		}

		protected virtual void OnSelectionChanged(object sender, EventArgs e)
		{
			if (this.SelectionChanged != null)
				this.SelectionChanged(sender, e);
		}

		protected virtual void OnLoadCompleted(object sender, EventArgs e)
		{
			// Hides the overlay before notifying listeners, and raises LoadCompleted with this
			// control as sender, where the other forwarded events pass the grid's sender.
			this.OnLoadingReportDone();
			this.FireLoadCompleted();
		}

		private void FireLoadCompleted()
		{
			if (this.LoadCompleted != null)
				this.LoadCompleted(this, new EventArgs());
		}

		protected virtual void OnLoadStarted(object sender, EventArgs e)
		{
			// Shows the overlay before subscribers run, so it is already visible while they handle
			// the start.
			ShowLoadingIndicator(true);
			if (this.LoadStarted != null)
				this.LoadStarted(sender, e);
		}

		private void CreateRelatedTabContextMenu()
		{
			var gridContextMenuStrip = new TabularViewContextMenuBuilder(tabularViewBase, _objectType);
			// _relatedToType is -1 when there is no related object.
			tabularViewBase.GridContextMenuStrip = gridContextMenuStrip.CreateContextMenu(_mesaApiUi, _relatedToType);
		}

		protected virtual void OnRowDoubleClick(object sender, EventArgs e)
		{
			// Only a Row whose Item is a DataRow is opened; any other sender, including an Enter
			// press with no row, does nothing.
			Infralution.Controls.VirtualTree.Row gridRow = sender as Infralution.Controls.VirtualTree.Row;

			if (gridRow == null) 
			{
				return;
			}

			DataRow dr = gridRow.Item as DataRow;
			if (dr==null)
			{
				return;
			}

			// Holding Alt opens the property editor for any object type, instead of the
			// type-specific action below.
			if ((Control.ModifierKeys & Keys.Alt) != 0)
			{
				tabularViewBase.ShowProperties();	// Alt-Double-Click opens the property editor for all objects.
				return;
			}


			Cursor saveCursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The action depends on this row's own object type, not on _objectType. In a mixed
				// list an activity row opens the activity, a document row opens its attachment,
				// and any other row uses OpenItem.
				int currentRowObjectType = TabularVirtualTree.GetObjectTypeFromRow(gridRow);
				switch (currentRowObjectType)
				{
					case ActivityDefinition.ObjClass:
						this.tabularViewBase.OpenActivity();
						break;
					case DocumentDefinition.ObjClass:
						this.tabularViewBase.OpenAttachment();
						break;
					default:
						this.tabularViewBase.OpenItem();
						break;
				}
			}
			catch(Exception ex)
			{
                Mesa.CustomExceptionHandler.HandleException(ex, true);
			}
			finally
			{
				// Restores the cursor that was current before the wait cursor, even when opening
				// fails.
				Cursor.Current = saveCursor;
			}		
		}

		// Event to allow clients to hook double-click events that are not triggered by standard
		// double-click behaviors (like other things breaking the event chain)
		protected virtual void OnNonRowDoubleClick(object sender, EventArgs e)
		{
			if (this.NonRowDoubleClick != null)
				this.NonRowDoubleClick(sender, e);
		}

		#region GartaTec.IReportLoadingNotifiable interface
		/// <summary>
		/// May be called from the grid's loading thread; Invoke re-enters this method synchronously
		/// on the UI thread.
		/// </summary>
		public void OnLoadingReportInProgress()
		{
			if (_exporting) return;

			if (InvokeRequired)
				Invoke(new MethodInvoker(OnLoadingReportInProgress));
			else
			{	
				ShowLoadingIndicator(true);
			}
		}

		public void OnLoadingReportDone()
		{
			// Like OnLoadingReportInProgress this marshals to the UI thread, but it hides the
			// overlay even during an export.
			if (InvokeRequired)
				Invoke(new MethodInvoker(OnLoadingReportDone));
			else
			{	
				ShowLoadingIndicator(false);
			}
		}
		#endregion

		private void CheckShowFromLinked(bool bOnOff)
		{
			// Searches nested items too, and only ticks the button when exactly one item has that
			// name. It never clears the tick.
			ToolStripItem[] items = this.toolStrip.Items.Find("tsbShowFromLinked",true);
			if (items.Length == 1)
			{
				ToolStripButton tsb = items[0] as ToolStripButton;
				tsb.Checked = bOnOff;
			}
		}

		/// <summary>
		/// Settings apply only when exactly one table with exactly one row (of the list's
		/// TabularViewID, where set) comes back. Otherwise sort, show-from-linked and filter text
		/// keep their current values, and the filter text stays empty.
		/// </summary>
		private void LoadOptions()
		{
            string filterOption = string.Empty;

			// Load tab options into tab first
			DataSet dsQ = new DataSet();
			_mesaApiUi.TabularViewGet(_objectType, tabularViewBase.ViewType, false, false, ref dsQ);

			try
			{
				// Any table count other than one gives an empty array, so nothing below is
				// applied.
				DataRow[] rows = dsQ.Tables.Count == 1 ? tabularViewBase.SelectView(dsQ.Tables[0]) : new DataRow[0];
				if (rows.Length == 1)
				{
					DataRow tvRow = rows[0];
					// Show-from-linked is read only for related tabs, and the button is ticked
					// only when the saved value is true.
					if (tabularViewBase.ViewType == MesaUtilities.TabularViewType.RelatedTab)
					{
						_showFromLinked = MesaUtilsBase.ParseBoolean(tvRow["showfromlinked"],false);
						if (_showFromLinked)
							this.CheckShowFromLinked(true);
					}

					tabularViewBase.SortBy = MesaUtilsBase.ParseString(tvRow["sortby"]);
					tabularViewBase.SortOrder = MesaUtilsBase.ParseString(tvRow["sortorder"]);

					filterOption = MesaUtilsBase.ParseString(tvRow["filteroptions"]);					
				}
			}
			catch(Exception ex)
			{
                // An error here is reported, and the method still goes on to the activity-filter
                // step.
                Mesa.CustomExceptionHandler.HandleException(ex, true);
			}

			// A filter that is already set wins, whether from SetActivityFilter or an earlier
			// load. Only a list without one gets a filter built from the saved text, which may be
			// empty.
			if (ActivityDefinition.ObjClass == _objectType && tabularViewBase.ActivityFilter == null) 
			{
				var activityFilter = new ActivityFilter(filterOption);
				tabularViewBase.ActivityFilter = activityFilter;
			}
		}

		public void SetActivityFilter(ActivityFilter filter)
		{
			tabularViewBase.ActivityFilter = filter;
		}

		public ActivityFilter GetActivityFilter()
		{
			return tabularViewBase.ActivityFilter;
		}

		/// <summary>
		/// Edits the list's activity filter and, on OK, lists the activities the server finds for
		/// it. Shared by the view's filter button and the list form's.
		/// </summary>
		public void ShowActivityFilter()
		{
			// When the list has no filter, a new default one is edited instead. After OK, that
			// same object is stored as the list's filter.
			ActivityFilter filter = GetActivityFilter() ?? new ActivityFilter();
			using (ActivityFilterForm form = new ActivityFilterForm(_mesaApiUi, filter))
			{
				if (form.ShowDialog(this) != DialogResult.OK)
					return;
			}
			SetActivityFilter(filter);
			Guid resultsId;
			string error = _mesaApiUi.ReportingRunActivitiesCriteriaEx(filter.FindInactive, filter.FindCompleted, filter.UserIDs,
				filter.SubtypeFilter, filter.PriorityFilter, filter.StartDateTime, filter.EndDateTime, out resultsId);
			// A non-empty error string leaves the result set and grid unchanged, though the edited
			// filter has already been stored.
			if (error.Length > 0)
				return;
			// The grid loads the result set named by ResultsetID.
			ResultsetID = resultsId;
			// The inactive result set is set to the same id only when inactive activities were
			// requested, and is cleared otherwise.
			TabularVirtualTree.InactiveResultsetID = filter.FindInactive ? resultsId : Guid.Empty;
			// Reloads options and data; because the filter is now set, LoadOptions keeps it rather
			// than rebuilding it from saved text.
			Initialize();
		}

		public Guid SearchID
		{
			get {return tabularViewBase.SearchID;}
			set {tabularViewBase.SearchID = value;}
		}


		public bool TaskList
		{
			// Goes through the grid's tree directly, so it needs that tree to exist, unlike the
			// null-guarded StopLoading.
			get { return tabularViewBase.TabularVirtualTree.TaskList; }
			set { tabularViewBase.TabularVirtualTree.TaskList = value; }
		}

		public NameGuidType RelatedTo
		{
			get { return _relatedTo; }
			set 
			{ 
				_relatedTo = value;
				// Only the id reaches the grid here; the related type is passed on the next
				// LoadData.
				if (tabularViewBase != null)
					tabularViewBase.RelatedTo = _relatedToId;
			}
		}

		public void LoadData()
		{
			ShowLoadingIndicator(true);
			// Shows the overlay first; it is hidden again when the grid raises LoadCompleted or
			// reports the report is done.
			tabularViewBase.LoadData(_mesaApiUi, _objectType, _relatedToId, _relatedToType, _excludeObjects, _showFromLinked);
		}

        public bool ReturnRelatedCount
        {
            set { this.TabularVirtualTree.ReturnRelatedCount = value; }
        }


        public void Initialize()
        {
            // Options load first, so the saved sort and show-from-linked values are in effect when
            // the data request starts.
            this.LoadOptions();
            this.LoadData();
        }


		public void CloseRecordset()
		{
			tabularViewBase.CloseRecordset();
		}


        public void ExpandNode()
        {
            tabularViewBase.ExpandNode();
        }


		private Guid _relatedToId
		{
			get { return ( _relatedTo == null ? Guid.Empty : _relatedTo.GuidId); }
		}
		private int _relatedToType
		{
			get { return ( _relatedTo == null ? -1 : _relatedTo.Type ); }
		}
		
		public bool ShowFromLinked
		{
			get { return _showFromLinked; }
			set {_showFromLinked = value;}
		}

		public void ShowLoadingIndicator(bool bOnOff)
		{
			this.panelLoading.Visible = bOnOff;
			// Invalidate and Update repaint right away, so the overlay appears before long work
			// that runs on the UI thread.
			this.panelLoading.BringToFront();
			this.picLoading.Invalidate();
			this.picLoading.Update();

			this.Update();
		}

		public bool ZoomEnabled
		{
			get { return tabularViewBase.ZoomEnabled; }
			set { tabularViewBase.ZoomEnabled = value; }
		}


		private void OnShowFromLinked(object sender, System.EventArgs e)
		{
			// Clicks are ignored while the grid is loading, so the button's tick cannot change
			// partway through a load.
			if (this.tabularViewBase.IsBackgndThreadBusy) return;

			ToolStripButton sender1 = (ToolStripButton) sender;
			sender1.Checked = !sender1.Checked;
			// The new tick state goes to the grid, the related id is re-sent, and a hard refresh
			// reloads the rows.
			tabularViewBase.ShowFromLinked = sender1.Checked;
			tabularViewBase.UpdateShowFromLinked();
			tabularViewBase.RelatedTo = _relatedToId;
			this.HardRefresh();
		}

		private void OnCustomize(object sender, System.EventArgs e)
		{
			this.tabularViewBase.ChooseColumns();
		}


		private bool IsShowFromLinkedChecked()
		{
			// Returns false unless exactly one item with that name is found.
			ToolStripItem[] items = this.toolStrip.Items.Find("tsbShowFromLinked",true);
			if (items.Length == 1)
			{
				ToolStripButton sender1 = items[0] as ToolStripButton;
				return sender1.Checked;
			}
			return false;
		}


		private void OnRefresh(object sender, EventArgs e)
		{
			this.SoftRefresh();
		}

		private void OnSorting(object sender, EventArgs e)
		{

		}


		public void New()
		{
			// save for possible undo
			if (tabularViewBase != null)
				tabularViewBase.SaveCurrentForm();

			using (QuickNew createItem = new QuickNew(_objectType, _relatedTo))
			{
				createItem.Initialize(_mesaApiUi);
				// The list is refreshed only on OK, and HardRefresh itself still skips the refresh
				// while the grid is busy.
				if (createItem.ShowDialog(this) == DialogResult.OK)
				{	
					// refresh the list if successfully created
					this.HardRefresh();
				}
			}
		}

		private void OnCreateNew(object sender, System.EventArgs e)
		{
			this.New();
		}


		private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (this.ExportProgressChanged != null)
				this.ExportProgressChanged(sender, e);
		}

		private void OnExportCompleted(object sender, EventArgs e)
		{
			// Cleared before listeners run, so a load they start can show the overlay again.
			_exporting = false;
			if (this.ExportCompleted != null)
				this.ExportCompleted(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			// components holds the image list; base.Dispose then disposes the child controls,
			// including the grid.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Designer layout. panelLoading sits at the top right of panelBottom and starts hidden.
		/// tsbSort and tbsFilter also start hidden, and the constructor shows the filter button for
		/// activity lists.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabularView));
			this.picLoading = new System.Windows.Forms.PictureBox();
			this.lblLoading = new System.Windows.Forms.Label();
			this.panelTop = new System.Windows.Forms.Panel();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbShowFromLinked = new System.Windows.Forms.ToolStripButton();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.tsbCustomize = new System.Windows.Forms.ToolStripButton();
			this.tsbSort = new System.Windows.Forms.ToolStripButton();
			this.tbsFilter = new System.Windows.Forms.ToolStripButton();
			this.tslabelCounter = new System.Windows.Forms.ToolStripLabel();
			this.tsbCreateNew = new System.Windows.Forms.ToolStripButton();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelLoading = new System.Windows.Forms.Panel();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tsbExport = new System.Windows.Forms.ToolStripButton();
			((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
			this.panelTop.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.panelLoading.SuspendLayout();
			this.SuspendLayout();
			// 
			// picLoading
			// 
			this.picLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.picLoading.BackColor = System.Drawing.Color.Transparent;
			this.picLoading.Image = global::SolvoTro.Properties.Resources.flower;
			this.picLoading.Location = new System.Drawing.Point(5, 2);
			this.picLoading.Name = "picLoading";
			this.picLoading.Size = new System.Drawing.Size(19, 19);
			this.picLoading.TabIndex = 5;
			this.picLoading.TabStop = false;
			// 
			// lblLoading
			// 
			this.lblLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblLoading.AutoSize = true;
			this.lblLoading.Location = new System.Drawing.Point(30, 3);
			this.lblLoading.Name = "lblLoading";
			this.lblLoading.Size = new System.Drawing.Size(54, 13);
			this.lblLoading.TabIndex = 6;
			this.lblLoading.Text = "Loading...";
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.toolStrip);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(655, 25);
			this.panelTop.TabIndex = 8;
			// 
			// toolStrip
			// 
			this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbShowFromLinked,
			this.tsbRefresh,
			this.tsbCustomize,
			this.tsbSort,
			this.tbsFilter,
			this.tslabelCounter,
			this.tsbExport,
			this.tsbCreateNew});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
			this.toolStrip.Size = new System.Drawing.Size(655, 25);
			this.toolStrip.TabIndex = 11;
			this.toolStrip.Text = "toolStrip1";
			// 
			// tsbShowFromLinked
			// 
			this.tsbShowFromLinked.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbShowFromLinked.Image = ((System.Drawing.Image)(resources.GetObject("tsbShowFromLinked.Image")));
			this.tsbShowFromLinked.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbShowFromLinked.Name = "tsbShowFromLinked";
			this.tsbShowFromLinked.Size = new System.Drawing.Size(23, 22);
			this.tsbShowFromLinked.Text = "Show from linked";
			this.tsbShowFromLinked.Click += new System.EventHandler(this.OnShowFromLinked);
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
			this.tsbRefresh.Text = "Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.OnRefresh);
			// 
			// tsbCustomize
			// 
			this.tsbCustomize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCustomize.Image = ((System.Drawing.Image)(resources.GetObject("tsbCustomize.Image")));
			this.tsbCustomize.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbCustomize.Name = "tsbCustomize";
			this.tsbCustomize.Size = new System.Drawing.Size(23, 22);
			this.tsbCustomize.Text = "Choose Columns";
			this.tsbCustomize.Click += new System.EventHandler(this.OnCustomize);
			// 
			// tsbSort
			// 
			this.tsbSort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSort.Image = ((System.Drawing.Image)(resources.GetObject("tsbSort.Image")));
			this.tsbSort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSort.Name = "tsbSort";
			this.tsbSort.Size = new System.Drawing.Size(23, 22);
			this.tsbSort.Text = "Sorting";
			this.tsbSort.Visible = false;
			this.tsbSort.Click += new System.EventHandler(this.OnSorting);
			// 
			// tbsFilter
			// 
			this.tbsFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbsFilter.Image = ((System.Drawing.Image)(resources.GetObject("tbsFilter.Image")));
			this.tbsFilter.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.tbsFilter.Name = "tbsFilter";
			this.tbsFilter.Size = new System.Drawing.Size(23, 22);
			this.tbsFilter.Text = "Activity Filter";
			this.tbsFilter.Visible = false;
			this.tbsFilter.Click += new System.EventHandler(delegate { ShowActivityFilter(); });
			// 
			// tslabelCounter
			// 
			this.tslabelCounter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tslabelCounter.Name = "tslabelCounter";
			this.tslabelCounter.Size = new System.Drawing.Size(0, 22);
			// 
			// tsbCreateNew
			// 
			this.tsbCreateNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCreateNew.Image = global::SolvoTro.Properties.Resources.CreateNew;
			this.tsbCreateNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbCreateNew.Name = "tsbCreateNew";
			this.tsbCreateNew.Size = new System.Drawing.Size(23, 22);
			this.tsbCreateNew.Text = "New...";
			this.tsbCreateNew.Click += new System.EventHandler(this.OnCreateNew);
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.Color.Transparent;
			this.panelBottom.Controls.Add(this.panelLoading);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBottom.Location = new System.Drawing.Point(0, 25);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(655, 167);
			this.panelBottom.TabIndex = 9;
			// 
			// panelLoading
			// 
			this.panelLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelLoading.BackColor = System.Drawing.Color.LightYellow;
			this.panelLoading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelLoading.Controls.Add(this.picLoading);
			this.panelLoading.Controls.Add(this.lblLoading);
			this.panelLoading.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelLoading.Location = new System.Drawing.Point(523, 34);
			this.panelLoading.Name = "panelLoading";
			this.panelLoading.Size = new System.Drawing.Size(102, 21);
			this.panelLoading.TabIndex = 7;
			this.panelLoading.Visible = false;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageList.Images.SetKeyName(0, "Save.bmp");
			// 
			// tsbExport
			// 
			this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbExport.Image")));
			this.tsbExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbExport.Name = "tsbExport";
			this.tsbExport.Size = new System.Drawing.Size(23, 22);
			this.tsbExport.Text = "Export";
			// 
			// TabularView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.DoubleBuffered = true;
			this.Name = "TabularView";
			this.Size = new System.Drawing.Size(655, 192);
			((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panelBottom.ResumeLayout(false);
			this.panelLoading.ResumeLayout(false);
			this.panelLoading.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Professional toolstrip renderer with square corners instead of rounded ones.
	/// </summary>
	public class CBToolStripRenderer : ToolStripProfessionalRenderer 
	{
		public CBToolStripRenderer()
		{
			base.RoundedEdges = false;
		}

		/// <summary>
		/// Left empty so the toolbar is drawn without a border.
		/// </summary>
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}
	}
}
