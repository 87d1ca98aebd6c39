using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Domain;
using Mesa;
using MesaUtilities;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Infralution.Controls.VirtualTree;
using GartaTec;

namespace SolvoTro
{

	/// <summary>
	///  UserControl TabularViewBase, this class allows us to view Torlaro
	/// table data in tabular form. Data may be viewed in a grid, pseudo calendar,
	/// or pseudo spin form
	/// </summary>
	[Designer(typeof(TabularViewDesigner), typeof(IDesigner))]
	public partial class TabularViewBaseSlim : UserControl, IReportLoadingNotifiable
	{
		// the actual grid control which displays the data
		TabularVirtualTree _tabularVirtualTree = null;
		protected MesaApiUi _mesaApiUi = null;

		// type of data we are looking at
		protected int _objectType;

		// result set ID, all data viewed through this control pertains to the same result set
		Guid _resultsetID;

		/// <summary>
		/// While true, OnColumnChanged ignores column events, so columns built or changed by code
		/// are not saved back as user choices.
		/// </summary>
		bool _bInitializing = false;

		bool _enableSort = true;

		// Type of view, grid, calendar, spin
		MesaUtilities.TabularViewType _viewType = MesaUtilities.TabularViewType.DuplicatesWorkbench;
		// Size of view, large, condensed
		Mesa.MesaApi.TabularViewSize _viewSize = Mesa.MesaApi.TabularViewSize.Large;
		// Specifies if the CTRL +A selects all rows
		bool _enableSelectAll = true;
		// Specifies whether or not to show check boxes
		bool _checkBoxes = false;
		// Information about the view type
		protected TabularViewInfo _tabularViewInfo = new TabularViewInfo();
		private bool _allowMultiSelect = true;
		private bool _showScrollHint = false;

		/// <summary>
		/// Static, so all instances share one request manager.
		/// </summary>
		private static CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

		#region Constructor, Dispose

		/// <summary>
		/// Construct a base tabular view
		/// </summary>
		public TabularViewBaseSlim()
		{
			// This call is required by the Windows.Forms UserControl Designer.
			InitializeComponent();
			
			// Add abny constructor code after InitializeComponent call
		}

		/// <summary>
		///  Parameterized constructor to instantiate the control
		/// </summary>
		/// <param name="objectType">ObjectType of data we will view with this control</param>
		/// <param name="resultsetID">ResultSetID of the data</param>
		public TabularViewBaseSlim(MesaApiUi mesaApiUi, int objectType, Guid resultsetID) : this()
		{
			InitializeControl(mesaApiUi, objectType, resultsetID);
		}

		/// <summary>
		/// Initialize the control with the passed info
		/// </summary>
		/// <param name="objectType">Object Type we are going to view</param>
		/// <param name="resultsetID">Resultset ID of the data we are viewing</param>
		public void InitializeControl(MesaApiUi mesaApiUi, int objectType, Guid resultsetID)
		{
			_mesaApiUi = mesaApiUi;
			_objectType = objectType;
			_resultsetID = resultsetID;
			// InitializeControl can run more than once; the previous grid is taken off the control
			// so only one docked grid is shown.
			this.Controls.Remove(_tabularVirtualTree);
			_tabularVirtualTree = new TabularVirtualTree();
			// Settings made before this call are held in fields and copied here. AllowMultiSelect
			// and ShowScrollHint reach the grid only at this point, so set them before
			// InitializeControl.
			_tabularVirtualTree.CheckBoxes = _checkBoxes;
			_tabularVirtualTree.EnableSelectAll = _enableSelectAll;
			_tabularVirtualTree.AllowMultiSelect = _allowMultiSelect;
			_tabularVirtualTree.ShowScrollHint = _showScrollHint;
			
			_tabularVirtualTree.HeaderContextMenu = new ContextMenuStrip();
			_tabularVirtualTree.ColumnChanged += new TabularVirtualTree.ColumnChangedEventHandler(OnColumnChanged);
			_tabularVirtualTree.ItemChecked += new EventHandler(OnItemChecked);
			_tabularVirtualTree.LoadStarted += OnLoadStarted;
			_tabularVirtualTree.LoadCompleted += OnLoadCompleted;
			_tabularVirtualTree.SelectionChanged += OnSelectionChanged;
			_tabularVirtualTree.RowDoubleClick += OnRowDoubleClick;
			// Reports loaded through the grid call OnLoadingReportInProgress and
			// OnLoadingReportDone on this control.
			_tabularVirtualTree.LoadingSubscriber = this;
			_tabularVirtualTree.AllowDrop = false;
			_tabularVirtualTree.ShowRootRow = false;
			_tabularVirtualTree.BorderStyle = BorderStyle.None;
			_tabularVirtualTree.ResultsetID = resultsetID;
			_tabularVirtualTree.MesaApiUi = mesaApiUi;
			this.Controls.Add(_tabularVirtualTree);
			_tabularVirtualTree.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Gets or sets whether or not multiple selection is enabled for this view.
		/// </summary>
		public bool AllowMultiSelect
		{
			get { return _allowMultiSelect; }
			set { _allowMultiSelect = value; }
		}

		/// <summary>
		/// Gets or sets whether a yellow letter oriented navigation hint window will show when someone is scrolling the vertical scrollbar.
		/// Defaults to false.
		/// 
		/// NOTE:  as of 9/20/11, the scrollbar button was removed from list views.
		/// </summary>
		public bool ShowScrollHint
		{
			get { return _showScrollHint; }
			set { _showScrollHint = value; }
		}

		/// <summary>
		/// Gets/sets the variable which indicates if data has to be shown from linked
		/// </summary>
		public Guid RelatedTo
		{
			// The grid must exist, so InitializeControl has to run before this is used.
			get { return _tabularVirtualTree.RelatedTo; }
			set { _tabularVirtualTree.RelatedTo = value; }
		}

		/// <summary>
		/// Gets /sets the variable which indicates if the data has to be shown from linked
		/// </summary>
		public bool ShowFromLinked
		{
			get { return _tabularVirtualTree.ShowFromLinked; }
			set{ _tabularVirtualTree.ShowFromLinked = value; }
		}

		public void Clear()
		{
			_tabularVirtualTree.CloseRecordset();
			_tabularVirtualTree.DataSource = null;
			_tabularVirtualTree.ClearColumns();
		}

		/// <summary>
		/// Event raised when the checked property of a VirtualTree item changes.
		/// </summary>
		[Description("Event raised when the checked property of a VirtualTree item changes.")]
		public event EventHandler ItemChecked;

		void OnItemChecked(object sender, EventArgs e)
		{
			if (ItemChecked != null)
				ItemChecked(sender, e);
		}

		/// <summary>
		/// Event raised when a row is double-clicked on
		/// </summary>
		[Description("Fired when a row is double clicked")]
		public event EventHandler RowDoubleClick;

		void OnRowDoubleClick(object sender, EventArgs e)
		{
			if (RowDoubleClick != null)
				RowDoubleClick(sender, e);
		}

		/// <summary>
		/// Tells our consumer(s) that we're done loading
		/// </summary>
		public event EventHandler LoadCompleted;

		/// <summary>
		/// Event raised when the selected rows changes.
		/// </summary>
		[Description("Fired following a change to the selected rows/items")]
		public event EventHandler SelectionChanged;

		void OnSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(sender, e);
		}

		#endregion

		#region Public Properties

		/// <summary>
		///  Gets/Sets sorting property
		/// </summary>
		[DefaultValue(true)]
		[Description("Specifies whether sort options should be enabled")]
		public bool EnableSort
		{
			get { return _enableSort; }
			set { _enableSort = value; }
		}

		/// <summary>
		///  Gets/Sets the way the Tabular Data will be viewed
		/// </summary>
		[DefaultValue(MesaUtilities.TabularViewType.DuplicatesWorkbench)]
		[Description("Specifies the type of view we are working with")]
		public MesaUtilities.TabularViewType ViewType
		{
			get { return _viewType; }
			set { _viewType = value; }
		}

		/// <summary>
		/// The stored view shown where its object type has several of the view type (custom
		/// views); -1 for the one view of the type.
		/// </summary>
		public int TabularViewID { get; set; } = -1;

		/// <summary>
		/// Gets/Sets the size in which the data will be viewed
		/// </summary>
		[DefaultValue(Mesa.MesaApi.TabularViewSize.Large)]
		[Description("Specifies the size of the view we are working with")]
		public Mesa.MesaApi.TabularViewSize ViewSize
		{
			get { return _viewSize; }
			set { _viewSize = value; }
		}

		/// <summary>
		/// Gets/Sets the enable select flag, this flag tells whether or not to select all rows when ctrl+A is pressed
		/// </summary>
		[DefaultValue(true)]
		[Description("Specifies whether Ctrl+A will select all rows")]
		public bool EnableSelectAll
		{
			get { return _enableSelectAll; }
			set
			{
				_enableSelectAll = value;
				// If the grid does not exist yet, the value is applied when InitializeControl
				// creates it.
				if( _tabularVirtualTree != null )
					_tabularVirtualTree.EnableSelectAll = value;
			}
		}


		/// <summary>
		/// Gets or sets whether a check box appears next to each item in the control.
		/// </summary>
		[DefaultValue(false)]
		[Description("Specifies whether a check box appears next to each item in the control.")]
		public bool CheckBoxes
		{
			get { return _checkBoxes; }
			set
			{
				_checkBoxes = value;
				if( _tabularVirtualTree != null )
					_tabularVirtualTree.CheckBoxes = value;
			}
		}

		/// <summary>
		/// Gets number of row in the virtual tree
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public int RowCount
		{
			get { return _tabularVirtualTree.RowCount; }
		}

		/// <summary>
		/// Gets or sets the resultset id of the data being viewed
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Guid ResultSetID
		{
			get { return _resultsetID; }
			set
			{
				_resultsetID = value;
				// Before InitializeControl the value is kept here and passed on when the grid is
				// created.
				if( _tabularVirtualTree != null )
					_tabularVirtualTree.ResultsetID = _resultsetID;
			}
		}

		/// <summary>
		/// Per-row icon source delegate
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public ITabularViewRowIcon RowIconSource
		{
			get { return _tabularVirtualTree.RowIconSource; }
			set { _tabularVirtualTree.RowIconSource = value; }
		}

		/// <summary>
		/// Per-row color style delegate
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public ITabularViewRowColorStyle RowColorStyle
		{
			get { return _tabularVirtualTree.RowColorStyle; }
			set { _tabularVirtualTree.RowColorStyle = value; }
		}

		/// <summary>
		/// Per-row background paint delegate
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IRowPaintBackground RowPaintBackground
		{
			get { return _tabularVirtualTree.RowPaintBackground; }
			set { _tabularVirtualTree.RowPaintBackground = value; }
		}

		/// <summary>
		/// Gets/Sets the context menu strip associated with the grid.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public ContextMenuStrip GridContextMenuStrip
		{
			get { return _tabularVirtualTree.ContextMenuStrip; }
			set { _tabularVirtualTree.ContextMenuStrip = value; }
		}

		/// <summary>
		/// Gets the underlying tabular virtual tree for expert use.
		/// WARNING: For expert use only!
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public TabularVirtualTree VirtualTree
		{
			get { return _tabularVirtualTree; }
		}

		#endregion

		/// <summary>
		/// Gets the SelectedItems collection from the graphic control just as is implemented in the VirtualTree class
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList SelectedItems
		{
			get
			{
				// Null until InitializeControl has created the grid.
				IList selectedItems = null;

				if(_tabularVirtualTree != null)
					selectedItems = _tabularVirtualTree.SelectedItems;

				return selectedItems;
			}
		}

		/// <summary>
		/// Gets the SelectedRows colectionf rom the graphic control just as is implemente din the VirtualTree class
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowSelectionList SelectedRows
		{
			get { return _tabularVirtualTree.SelectedRows; }
		}

		/// <summary>
		/// Gets number of checked items
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CheckedCount
		{
			get
			{
				if(_tabularVirtualTree != null)
					return _tabularVirtualTree.CheckedCount;
				else
					return 0;
			}
		}
		
		/// <summary>
		///  Select all the rows in the tabular control
		/// </summary>
		public void SelectAllRows()
		{
			if(_tabularVirtualTree != null)
				_tabularVirtualTree.SelectAllRows();
		}

		/// <summary>
		/// Unselect all the rows in the tabular control
		/// </summary>
		public void UnSelectAllRows()
		{
			if(_tabularVirtualTree != null)
				_tabularVirtualTree.SelectedRows.Clear();
		}

		/// <summary>
		/// Check all the checkbox
		/// </summary>
		public void CheckAll()
		{
			if(_tabularVirtualTree != null)
				_tabularVirtualTree.CheckAll();
		}

		/// <summary>
		/// Uncheck all the checkbox
		/// </summary>
		public void UncheckAll()
		{
			if(_tabularVirtualTree != null)
				_tabularVirtualTree.UncheckAll();
		}

		/// <summary>
		/// Get all the rows being checked
		/// </summary>
		/// <returns>Returns a list containing all the rows checked</returns>
		public List<DataRow> GetCheckedItems()
		{
			if(_tabularVirtualTree != null)
				return _tabularVirtualTree.GetCheckedItems();
			else
				return new List<DataRow>();
		}

		/// <summary>
		/// Get all the indices of rows being checked
		/// </summary>
		/// <returns>Returns a list containing all the indices of the checked rows</returns>
		public List<int> GetCheckedIndices()
		{
			if(_tabularVirtualTree != null)return _tabularVirtualTree.GetCheckedIndices();
			else
				return new List<int>();
		}
		/// <summary>
		/// Updates all the rows of data on this view, this method also sorts the data present in the control and selects the null row
		/// </summary>
		public void UpdateRowData()
		{
			_tabularVirtualTree.UpdateRowData();
		}
		/// <summary>
		/// Refreshes the tabular control, also sorts the data present in the control
		/// </summary>
		public void SoftRefresh()
		{
			_tabularVirtualTree.SoftRefresh();
		}

		/// <summary>
		/// Hard refresh all the data present in the control
		/// </summary>
		public void HardRefresh()
		{
			// Remembers the top row so the scroll position can be restored after the background
			// reload.
			_tabularVirtualTree.SaveTopRow();
			_tabularVirtualTree.LoadDataInBackgnd();
		}

		/// <summary>
		/// Fills the tabular view, with new data, to be called whenever a new data needs to be loaded into the TabularView
		/// </summary>
		/// <param name="resultSetId"></param>
		/// <param name="objectType"></param>
		public void LoadData(Guid resultSetId, int objectType)
		{
			_objectType = objectType;
			ResultSetID = resultSetId;
			// Drops the previous view info so ReadTabularViewInfo queries the server for the new
			// object type.
			_tabularViewInfo = new TabularViewInfo();
			
			LoadData();
		}

		/// <summary>
		/// Loads a normal view into the tabular control
		/// </summary>
		public void LoadData()
		{
			// Runs outside the try, so a server failure here reaches the caller instead of
			// CustomExceptionHandler.
			ReadTabularViewInfo();
			try
			{
				_tabularVirtualTree.SuspendLayout();
				ReadColumns(_tabularViewInfo.ID, _objectType,(int) _viewType, (int)_viewSize);
				SetSortable(_enableSort);
				_tabularVirtualTree.LoadDataInBackgnd();

			}
			catch(Exception exc)
			{
				CustomExceptionHandler.HandleException(exc);
			}

			finally
			{
				_tabularVirtualTree.ResumeLayout();
			}
		}

		/// <summary>
		/// Relationship, Filter and unknown view types share an empty key. ItemList is split by
		/// size so large and condensed widths are kept apart.
		/// </summary>
		private string GetColWidthRegistryKey()
		{
			switch (_viewType)
			{
					//Convert the enumeration into a string for the registry
				case MesaUtilities.TabularViewType.RelatedTab:
					return "RelatedTabs";
				case MesaUtilities.TabularViewType.ItemExplorer:
					if( _viewSize == Mesa.MesaApi.TabularViewSize.Large)
						return "ItemListLarge";
					else
						return "ItemListCondensed";
				case MesaUtilities.TabularViewType.TaskList:
					return "TaskList";
				case MesaUtilities.TabularViewType.Lookup:
					return "";
				case MesaUtilities.TabularViewType.DuplicatesWorkbench:
					return "DupWorkbench";
				default:
					return "";

			}
		}
		#region Read Column Fields

		void GetFieldFromColumnID(string columnID, ref string field)
		{
			// For object type 2 the whole column ID is the field. Otherwise only a four-part ID
			// yields a field, its last part, e.g. Contact_2_10_42 gives 42. Other shapes leave
			// field unchanged.
			if(_objectType == 2)
				field = columnID;
				//allow side 2 columnID, ColumnIDs are of the format Contact_2_10_42.. Contact_side#_tabularviewid_field
			else
			{
				string[] vals = columnID.Split('_');
				if(vals.Length == 4)
					field = vals[3].ParseString();
			}
		}

		void ReadColumnsWidth(int objectType)
		{
			// A single column is auto-fitted; stored widths are applied only when there are two or
			// more columns.
			_tabularVirtualTree.AutoFitColumns = (_tabularVirtualTree.Columns.Count == 1);
			if (_tabularVirtualTree.Columns.Count > 1)
			{
				TorlaroUserRegistry reg = new TorlaroUserRegistry(GetColWidthRegistryKey());
				for (int i = 0; i < _tabularVirtualTree.Columns.Count; i++)
				{
					// Width lookup order: the user's value for this object type and column name
					// (Choose Columns, a resized column), the server value, then a default for the
					// full column name, then a default for the field part. A missing or unparsable
					// value gives -1 and falls through; if all fail, the width from
					// ReadColumnDetail stays.
					string userWidth;
					reg.GetRegistryKeyValue(_objectType.ToString(), _tabularVirtualTree.Columns[i].Name, out userWidth);
					int width = userWidth.ParseInteger(-1);
					if (width <= 0)
						width = _requestManager.GetServerRegistryValue(_objectType.ToString(), _tabularVirtualTree.Columns[i].Name, "").ParseInteger(-1);
					if (width > 0)
						_tabularVirtualTree.Columns[i].Width = width;
					else
					{
						// Check for user-specific defaults
						int pregenWidth = TabularViewWidthDefaults.SingleInstance.GetColWidthDefault(_mesaApiUi, _tabularVirtualTree.Columns[i].Name);
						if (pregenWidth != -1)
						{
							//we will be here when user-selected columns,try to serach for the registry table
							_tabularVirtualTree.Columns[i].Width = pregenWidth;
						}
						else
						{
							//System columns are machine-level so get the defaults
							//Setting the right widths for all the columns including system columns
							string field = string.Empty;
							GetFieldFromColumnID(_tabularVirtualTree.Columns[i].Name, ref field);
							pregenWidth = TabularViewWidthDefaults.SingleInstance.GetColWidthDefault(_mesaApiUi, field);
							if (pregenWidth != -1)
							{
								_tabularVirtualTree.Columns[i].Width = pregenWidth;
							}
						}
					}
				}
			}
		}

		// Get the field ID from the Column name/id
		int GetFieldFromColumnID(string columnID)
		{
			// Three parts give the third, e.g. X_10_42 gives 42; four parts give the fourth; any
			// other shape or non-number gives -1.
			string[] vals = columnID.Split('_');
			if(vals.Length == 3)
				return vals[2].ParseInteger(-1);
			if(vals.Length == 4)
					// this is for a side 2 table
				return vals[3].ParseInteger(-1);
			return -1;
		}

		// Setup the cell editors
		TabularViewCellEditorInfo GetTabularViewEditorInfo(Column column)
		{
			TabularViewCellEditorInfo tveInfo = null;
			// Only CreatedBy and ModifiedBy (user widget) and FromLinked get an editor; other
			// columns get none.
			switch (GetFieldFromColumnID(column.Name))
			{
				case (int)TVField.CreatedBy:
				case (int)TVField.ModifiedBy:
					tveInfo = new TabularViewCellEditorInfo(column.Name, null, typeof(UserCellWidget), null);
					break;
				case (int)TVField.FromLinked:
					tveInfo = new TabularViewCellEditorInfo(column.Name, null, typeof(FromLinkedCellWidget), null);
					break;
			}
			return tveInfo;
		}

		bool LoadCellEditorInfo()
		{
			// Cleared first so editors of columns that are no longer shown do not remain.
			_tabularVirtualTree.CellEditorInfo.Clear();
			for (int i = 0; i < _tabularVirtualTree.Columns.Count; i++)
			{
				Column column = (Column)_tabularVirtualTree.Columns[i];
				TabularViewCellEditorInfo tveInfo = GetTabularViewEditorInfo(column);
				if (tveInfo != null)
				{
					_tabularVirtualTree.CellEditorInfo.Add(column, tveInfo);
				}
			}

			return true;
		}

		private bool ReadColumns(int tabularViewID, int objectType, int viewType, int viewSize)
		{
			// Set before ReadColumnDetail so the columns it creates and the widths applied below
			// do not trigger a save.
			_bInitializing = true;
			// Read the column detail.
			bool bReturn = _tabularVirtualTree.ReadColumnDetail(tabularViewID, objectType, viewType,viewSize);
			try
			{
				LoadCellEditorInfo();
				ReadColumnsWidth(objectType);
			}
			catch(Exception exception)
			{
				CustomExceptionHandler.HandleException(exception);
			}
			finally
			{
				_bInitializing = false;
			}

			return bReturn;
		}
		#endregion
		
		/// <summary>
		/// Reads the tabular view info from the server
		/// </summary>
		private void ReadTabularViewInfo()
		{
			// The view info is fetched only while ID is -1; after that the cached value is used.
			if(_tabularViewInfo.ID != -1)
				return;
			if(_mesaApiUi == null)
				return;
			DataSet dsResult = new DataSet();
			_mesaApiUi.TabularViewGet(_objectType, _viewType, false, false, ref dsResult);
			// With no stored view for this object type and view type, a default record is created
			// with id -1 and then read again.
			if(dsResult.Tables[0].Rows.Count == 0)
			{
				int id = -1;
				_mesaApiUi.TabularViewUpdate(ref id, (int)_viewType, _objectType, "", "", -1, false, 
					false, false, false, false, "", "", "", -1, "");
				_mesaApiUi.TabularViewGet(_objectType, _viewType, false, false, ref dsResult);
			}
			// Only exactly one row (of TabularViewID, where set) is accepted; otherwise ID stays -1
			// and the next call queries again.
			DataRow[] rows = SelectView(dsResult.Tables[0]);
			if(rows.Length == 1)
				_tabularViewInfo = new TabularViewInfo(rows[0]);
		}

		/// <summary>
		/// The rows of a TabularViewGet table that are this list's view: the row of TabularViewID
		/// where set, otherwise all.
		/// </summary>
		internal DataRow[] SelectView(DataTable views)
		{
			return views.Select(TabularViewID == -1 ? string.Empty : "id = " + TabularViewID);
		}

		/// <summary>
		/// Opens the columns chooser UI dialog and allows the user to choose columns to be displayed in the tabular control
		/// </summary>
		public void ChooseColumns()
		{
			if(_mesaApiUi == null)
				return;
			// Loads the field list before the dialog so it offers the current fields.
			_tabularVirtualTree.LoadFields();
			using (TabularViewChooseColumns dialog = new TabularViewChooseColumns(_mesaApiUi, 
				_tabularViewInfo, _tabularVirtualTree.Fields, _viewSize, _tabularVirtualTree.ColumnDetail,
				false, string.Empty, string.Empty, string.Empty))
			{
				dialog.ViewType = _viewType;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						// Suspend the layout for performance
						this.SuspendLayout();
						// Rebuilds columns and reloads data so the result of the dialog is shown.
						LoadData();
					}
					finally
					{
						// Resume the layout when done updating all the controls
						this.ResumeLayout();
					}
				}
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether this tabular view custom view has been saved into the server, -1 indicates it hasn't
		/// </summary>
		private bool HasNeverBeenSaved()
		{
			// A null info or an ID of -1 both count as never saved.
			if (_tabularViewInfo == null || _tabularViewInfo.ID == -1)
			{
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Sets columns in the tabular control as sortable or not
		/// </summary>
		/// <param name="onOff"></param>
		private void SetSortable(bool onOff)
		{
			// Need to set _bInitializing to make sure the list changed event doesn't
			// pay attention to these operations
			_bInitializing = true;
			//set all the columns of the control as the sortable or not
			try
			{
				foreach (Column column in _tabularVirtualTree.Columns)
				{
					column.Sortable = onOff;
				}
			}
			finally
			{
				_bInitializing = false;
			}
		}

		/// <summary>
		/// Saves the column width for the new user handling for the user controlled section
		/// </summary>
		private void SaveColWidth()
		{
			// Widths are stored only for positive object types, one value per column name under
			// the view's key.
			if( _objectType > 0 )
			{
				TorlaroUserRegistry reg = new TorlaroUserRegistry(GetColWidthRegistryKey());
				for (int i = 0; i < _tabularVirtualTree.Columns.Count; i++)
				{
					reg.SetRegistryKeyValue(_objectType.ToString(), _tabularVirtualTree.Columns[i].Name, _tabularVirtualTree.Columns[i].Width.ToString());
				}
			}
		}

		protected void Save()
		{
			if(_mesaApiUi == null)
				return;
			if(_objectType <= 0)
				return;
			// May create the server record, so ID is valid before the update.
			ReadTabularViewInfo();
			int id = _tabularViewInfo.ID;
			_mesaApiUi.TabularViewUpdate(ref id, (int)_viewType, _objectType, 
				string.Empty, string.Empty, -1, false, false, false, false, false,
				string.Empty, string.Empty, string.Empty, (int)_viewSize, _tabularVirtualTree.BuildDetailString());
			// Keeps the id returned by the server so later saves update the same record.
			_tabularViewInfo.ID = id;
		}

		/// <summary>
		/// Shows  a visual indicator that we're loading data.  The basic behavior here
		/// is to centralize the functionality so all implementors have the same result with no duplication of
		/// management code
		/// </summary>
		/// <param name="bOnOff">Boolean indicating whether or not the indicator should be displayed.</param>
		public void ShowLoadingIndicator(bool bOnOff)
		{
			// Hidden so the scroll hint does not overlap the indicator.
			_tabularVirtualTree.HideScrollHint();
			panelLoading.Visible = bOnOff;
			// The grid is added after the panel in InitializeControl and docked to fill, so
			// without this the indicator would stay hidden behind it.
			panelLoading.BringToFront();
			// Paints at once, because the message loop may not run until the load finishes.
			this.picLoading.Refresh();
			this.Update();
		}

		private void HideLoadingIndicator()
		{
			// LoadStarted, LoadCompleted and the report callbacks may arrive off the UI thread, so
			// the panel is only touched after marshalling with Invoke.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(HideLoadingIndicator));
			}
			else
			{
				ShowLoadingIndicator(false);
			}
		}

		private void ShowLoadingIndicator()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowLoadingIndicator));
			}
			else
			{
				ShowLoadingIndicator(true);
			}
		}

		/// <summary>
		/// Hides the UI indicator for loading (as needed) and raises the LoadCompleted event
		/// </summary>
		private void OnLoadCompleted(object sender, EventArgs e)
		{
			// The indicator is hidden before consumers are told the load is done.
			HideLoadingIndicator();
			if (LoadCompleted != null)
				LoadCompleted(_tabularVirtualTree, e);
		}

		/// <summary>
		/// Handler for the TabularViewVirtualTree.LoadStarted event which triggers showing the loading UI indicator, as needed.
		/// </summary>
		private void OnLoadStarted(object sender, EventArgs e)
		{
			ShowLoadingIndicator();
		}

		/// <summary>
		/// Subscriber method for all the changes occuring on the tabular view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnColumnChanged(object sender, ListChangedEventArgs e)
		{
			if (_bInitializing)
				return;

			switch (e.ListChangedType)
			{
				case ListChangedType.ItemChanged:
					{
						// if this is initial layout, dont' save tabular info
						if (HasNeverBeenSaved())
							return;
						SaveColWidth();

						break;
					}
				case ListChangedType.ItemMoved:
					{
						// Positions and refresh come first so BuildDetailString reflects the new
						// column order.
						_tabularVirtualTree.UpdatePosition();
						_tabularVirtualTree.UpdateRows();

						// A view not stored yet is created whole; a stored one gets only its columns,
						// so its name, description and Public flag stay.
						if (HasNeverBeenSaved())
						{
							Save();
						}
						else
						{
							_mesaApiUi.TabularViewUpdateDetail(_tabularViewInfo.ID, (int)_viewSize, _tabularVirtualTree.BuildDetailString());
						}

						break;
					}
				default:
					break;
			}
		}
		
		#region APIs to perform graphical operations

		/// <summary>
		/// Selects the first available row in the tabular control.
		/// Uses infralution methods, might change later
		/// </summary>
		public void SelectFirstRow()
		{
			if(_tabularVirtualTree != null && _tabularVirtualTree.RowCount > 0)
			{
				_tabularVirtualTree.SuspendLayout();

				_tabularVirtualTree.SelectedRows.Clear();			
				// ShowRootRow is false, so row 0 is the hidden root and row 1 is the first data
				// row.
				Row row = _tabularVirtualTree.GetRow(1);
				if(row != null)
				{
					row.Selected = true;
				}

				_tabularVirtualTree.ResumeLayout();
			}
		}
		#endregion
		/// <summary>
		/// Shows the loading indicator while a report is being loaded
		/// </summary>
		public void OnLoadingReportInProgress()
		{
			ShowLoadingIndicator();
		}

		/// <summary>
		/// Hides the loading indicator when the report has been loaded
		/// </summary>
		public void OnLoadingReportDone()
		{
			HideLoadingIndicator();
		}
	}
	
	/// <summary>
	/// This designer draws a dashed border around the control at design time
	/// when the control has no border of its own
	/// </summary>
	internal class TabularViewDesigner: ControlDesigner
	{
		TabularViewBaseSlim tabularView;
		Color BorderColor
		{
			get
			{
				Color back = this.Control.BackColor;
				// Dark backgrounds get a lighter border and light backgrounds a darker one, so the
				// border stays visible.
				if (back.GetBrightness() < .5)
					return ControlPaint.Light(back);
				else
					return ControlPaint.Dark(back);
			}
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			tabularView = component as TabularViewBaseSlim;
		}

		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			DrawBorder(pe, Point.Empty);
			base.OnPaintAdornments (pe);
		}

		internal void DrawBorder(PaintEventArgs pe, Point borderOrigin)
		{
			// Null when the designed component is not a TabularViewBaseSlim.
			if (tabularView == null) return;

			// Only borderless views get the dashed outline.
			if (tabularView.BorderStyle != BorderStyle.None)
				return;

			using (Pen p = new Pen(BorderColor))
			{
				p.DashStyle = DashStyle.Dash;
				Rectangle r = new Rectangle(borderOrigin, Control.ClientSize);
				// DrawRectangle covers width+1 by height+1 pixels, so a 224x150 client is outlined
				// from 0,0 to 223,149.
				r.Width -= 1;
				r.Height -= 1;
				pe.Graphics.DrawRectangle(p, r);
			}
		}
	}
}
