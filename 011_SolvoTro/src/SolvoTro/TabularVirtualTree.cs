/*
 * Shows a server result set in a VirtualTree, paging its rows through a VirtualRecordset, along
 * with a few small helper types. ReadColumnDetail turns the view's stored column detail into
 * columns, matching each detail to a ReportField that LoadFields gathered. LoadDataInBackgnd then
 * opens a VirtualRecordset for the fields of those columns and reads its first page on a worker
 * thread. When a window handle exists, OnRecordsetLoaded is marshalled back with BeginInvoke; it
 * binds the recordset as DataSource and restores a saved top row. Check marks are held as indices
 * into DataSource, so each load clears them. Sorting sorts the result set on the server and then
 * reloads it, keeping its id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;
using GartaTec;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
	/// <summary>
	/// Arguments of the ProcessItem event: the row an item was triggered on and how.
	/// </summary>
	public class ProcessItemEventArgs : EventArgs
	{
		public ProcessItemEventArgs(Row row, ProcessItemEventType eventType)
		{
			Row = row;
			EventType = eventType;
		}

		public Row Row { get; private set; }
		public ProcessItemEventType EventType { get; private set; }
		/// <summary>
		/// Null when Row is null or its item is not a DataRow, so handlers must check before use.
		/// </summary>
		public DataRow DataRow { get { return Row == null ? null : Row.Item as DataRow; } }
	}

	/// <summary>
	/// Which cell widget (and optional editor) a column of a TabularVirtualTree uses.
	/// </summary>
	public class TabularViewCellEditorInfo
	{
		public TabularViewCellEditorInfo(string columnName, Type editorType, Type cellWidgetType, object editorData)
		{
			ColumnName = columnName;
			EditorType = editorType;
			CellWidgetType = cellWidgetType;
			EditorData = editorData;
		}

		public string ColumnName { get; private set; }
		public Type EditorType { get; private set; }
		/// <summary>
		/// CreateCellWidget builds this type with Activator.CreateInstance(type, rowWidget,
		/// column), so it needs a constructor taking a RowWidget and a Column.
		/// </summary>
		public Type CellWidgetType { get; private set; }
		public object EditorData { get; private set; }
	}

	/// <summary>
	/// Value of a "from linked" cell: the name of the item a row was reached through.
	/// </summary>
	public class LinkedFromValue
	{
		public LinkedFromValue(string name, Guid id, int objectType, Icon icon)
		{
			Name = name;
			ID = id;
			ObjectType = objectType;
			Icon = icon;
		}

		public string Name { get; private set; }
		public Icon Icon { get; private set; }
		public Guid ID { get; private set; }
		public int ObjectType { get; private set; }

		/// <summary>
		/// Returning Name makes a cell that only formats the value show the linked item's name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Walks the data rows of the selected rows of a tree.
	/// </summary>
	public class SelectedItemsIterator : IExportIterator
	{
		private readonly List<DataRow> _rows = new List<DataRow>();
		/// <summary>
		/// Starts at -1 so that the first GetNext moves to index 0; GetFirst sets it back to -1 to
		/// restart the walk.
		/// </summary>
		private int _index = -1;

		/// <summary>
		/// The selection is copied once, here. Selected rows whose item is not a DataRow are
		/// skipped, so Count can be lower than SelectedRows.Count.
		/// </summary>
		public SelectedItemsIterator(Infralution.Controls.VirtualTree.VirtualTree tree)
		{
			for (int i = 0; i < tree.SelectedRows.Count; i++)
			{
				DataRow dataRow = tree.SelectedRows[i].Item as DataRow;
				if (dataRow != null)
					_rows.Add(dataRow);
			}
		}

		public int Count
		{
			get { return _rows.Count; }
		}

		public DataRow GetFirst()
		{
			_index = -1;
			return GetNext();
		}

		public DataRow GetNext()
		{
			_index++;
			// Past the last row it returns null, which is what ends a caller's loop.
			return _index < _rows.Count ? _rows[_index] : null;
		}
	}

	/// <summary>
	/// The grid of the tabular views: a VirtualTree over a GartaTec.VirtualRecordset that pages the
	/// rows of a result set from the server, with check boxes, per-row colours, icons and
	/// background painting, and the product's own row and cell widgets.
	/// </summary>
	public class TabularVirtualTree : Infralution.Controls.VirtualTree.VirtualTree
	{
		public delegate void ColumnChangedEventHandler(object sender, ListChangedEventArgs e);
		public delegate void ProcessItemEventHandler(object sender, ProcessItemEventArgs e);

		/// <summary>
		/// OnGetCellData, CreateCellWidget, UpdatePosition, OnVerticalScroll and the CheckBoxes
		/// setter all recognise the check column by this name.
		/// </summary>
		public const string CheckColumnName = "__checked";

		private Guid _resultsetID = Guid.Empty;
		/// <summary>The result set was given to the list (a search, a filter), not made by the server for its load.</summary>
		private bool _resultsetGiven;
		private Guid _relatedTo = Guid.Empty;
		private int _objectType;
		private bool _checkBoxes;
		private bool _showScrollHint;
		private VirtualRecordset _recordset;
		private Thread _loadThread;
		/// <summary>
		/// -1 means no top row is waiting to be restored; OnRecordsetLoaded uses a saved value once
		/// and then resets it.
		/// </summary>
		private int _savedTopRow = -1;
		/// <summary>
		/// Holds indices into the DataSource list, not row objects, so it is only valid for the
		/// recordset that is currently bound.
		/// </summary>
		private readonly HashSet<int> _checked = new HashSet<int>();
		private readonly ScrollHint _scrollHint = new ScrollHint();
		private readonly Dictionary<Column, TabularViewCellEditorInfo> _cellEditorInfo = new Dictionary<Column, TabularViewCellEditorInfo>();
		private readonly List<ReportField> _fields = new List<ReportField>();
		private readonly List<FindObject.Field> _findFields = new List<FindObject.Field>();
		/// <summary>
		/// A null icon is stored as well, for types with no image, so LinkedFrom finds the entry
		/// and does not ask ImageManager for that type again.
		/// </summary>
		private readonly Dictionary<int, Icon> _typeIcons = new Dictionary<int, Icon>();
		private Dictionary<string, TabularViewColumnDetail> _columnDetail = new Dictionary<string, TabularViewColumnDetail>();

		public event ColumnChangedEventHandler ColumnChanged;
		public event EventHandler ItemChecked;
		public event EventHandler LoadStarted;
		public event EventHandler LoadCompleted;
		public event EventHandler RowDoubleClick;
		public event MouseEventHandler RowRightMouseClick;
		public event ProcessItemEventHandler ProcessItem;
		public event EventHandler EnterKeyPressed;

		public TabularVirtualTree()
		{
			EnableSelectAll = true;
			// These are handed unchanged to the VirtualRecordset constructor; -1 and empty strings
			// are the settings for "none".
			StoredQueryID = -1;
			SortBy = string.Empty;
			SortOrder = string.Empty;
			ExcludeObjects = string.Empty;
			_scrollHint.Visible = false;
			Controls.Add(_scrollHint);
		}

		#region Properties

		public Mesa.MesaApiUi MesaApiUi { get; set; }
		public IReportLoadingNotifiable LoadingSubscriber { get; set; }
		public ITabularViewRowIcon RowIconSource { get; set; }
		public ITabularViewRowColorStyle RowColorStyle { get; set; }
		public IRowPaintBackground RowPaintBackground { get; set; }
		public bool EnableSelectAll { get; set; }
		public bool DisableSort { get; set; }
		public bool ShowFromLinked { get; set; }
		public bool TaskList { get; set; }
		public bool ReturnRelatedCount { get; set; }
		public int StoredQueryID { get; set; }
		public string SortBy { get; set; }
		public string SortOrder { get; set; }
		public string ExcludeObjects { get; set; }
		public Guid Criteria { get; set; }
		/// <summary>A given result set whose inactive items show (an activity filter that asks for them).</summary>
		public Guid InactiveResultsetID { get; set; }

		public Guid ResultsetID
		{
			get { return _resultsetID; }
			// A non-empty id marks the result set as given, so reloads reuse it. Setting
			// Guid.Empty lets the list make its own on each load.
			set { _resultsetID = value; _resultsetGiven = value != Guid.Empty; }
		}

		public Guid RelatedTo
		{
			get { return _relatedTo; }
			set { _relatedTo = value; }
		}

		public int ObjectType
		{
			get { return _objectType; }
			set { _objectType = value; }
		}

		public bool CheckBoxes
		{
			get { return _checkBoxes; }
			set
			{
				_checkBoxes = value;
				// Turning it on when the column already exists does nothing, so repeated sets
				// never add a second check column.
				Column check = FindColumn(CheckColumnName);
				if (value && check == null)
				{
					check = new Column();
					check.Name = CheckColumnName;
					check.Caption = string.Empty;
					check.Width = 22;
					check.Sortable = false;
					check.Movable = false;
					// The check column is inserted at index 0. OnVerticalScroll relies on that
					// position when it skips the column to find the first data column.
					Columns.Insert(0, check);
				}
				else if (!value && check != null)
					Columns.Remove(check);
			}
		}

		public bool ShowScrollHint
		{
			get { return _showScrollHint; }
			set { _showScrollHint = value; }
		}

		/// <summary>Cell widgets and editors by column, filled by the tabular view.</summary>
		public Dictionary<Column, TabularViewCellEditorInfo> CellEditorInfo
		{
			get { return _cellEditorInfo; }
		}

		/// <summary>The fields the user may choose as columns (LoadFields fills it).</summary>
		public List<ReportField> Fields
		{
			get { return _fields; }
		}

		public Dictionary<string, TabularViewColumnDetail> ColumnDetail
		{
			get { return _columnDetail; }
			// A null assignment becomes an empty dictionary, so the rest of the class never has to
			// test for null.
			set { _columnDetail = value ?? new Dictionary<string, TabularViewColumnDetail>(); }
		}

		public VirtualRecordset Recordset
		{
			get { return _recordset; }
		}

		/// <summary>Number of data rows.</summary>
		public int RowCount
		{
			get
			{
				// Returns 0 until the first load binds a recordset, since DataSource is not yet an
				// IList.
				IList list = DataSource as IList;
				return list == null ? 0 : list.Count;
			}
		}

		public bool IsBackgndThreadBusy
		{
			get { return _loadThread != null && _loadThread.IsAlive; }
		}

		public int CheckedCount
		{
			get { return _checked.Count; }
		}

		#endregion

		#region Columns

		private Column FindColumn(string name)
		{
			foreach (Column column in Columns)
				if (column.Name == name)
					return column;
			return null;
		}

		public void ClearColumns()
		{
			Columns.Clear();
			_cellEditorInfo.Clear();
			// Columns.Clear also removes the check column, so it is added back here when check
			// boxes are on.
			if (_checkBoxes)
				CheckBoxes = true;
		}

		/// <summary>Fills Fields with the reportable fields of the object type.</summary>
		public void LoadFields()
		{
			// Both lists stay empty when MesaApiUi is null. _findFields takes every field and is
			// passed to the recordset; _fields takes only fields with no chain, and none at all
			// for activities.
			_fields.Clear();
			_findFields.Clear();
			if (MesaApiUi == null)
				return;
			FindObject.FindObject find = new FindObject.FindObject(_objectType, MesaApiUi);
			foreach (FindObject.Field field in find.Fields)
			{
				_findFields.Add(field);
				if (field.Chain == string.Empty && _objectType != (int)Mesa.MesaApi.ObjectType.Activity)
					_fields.Add(new ReportField(field));
			}
			// Activities have the fixed columns of their view (TabularViewInfo).
			if (_objectType == (int)Mesa.MesaApi.ObjectType.Activity)
				TabularViewInfo.LoadActivityFields(_fields);
		}

		/// <summary>
		/// Reads the column detail of the view from the server and builds one column per field,
		/// in position order.
		/// </summary>
		public bool ReadColumnDetail(int tabularViewID, int objectType, int viewType, int viewSize)
		{
			_objectType = objectType;
			if (MesaApiUi == null)
				return false;
			DataSet dsDetail = new DataSet();
			// The detail rows are read into a new DataSet passed by ref. A null or table-less
			// result leaves details empty, and the Name fallback further down then applies.
			MesaApiUi.TabularViewGetDetail(tabularViewID, objectType, viewType, viewSize, ref dsDetail);
			List<TabularViewColumnDetail> details = new List<TabularViewColumnDetail>();
			if (dsDetail != null && dsDetail.Tables.Count > 0)
			{
				foreach (DataRow row in dsDetail.Tables[0].Rows)
					details.Add(new TabularViewColumnDetail(row));
			}
			details.Sort();
			// FindField needs _fields, so they are loaded on first use.
			if (_fields.Count == 0)
				LoadFields();

			ClearColumns();
			_columnDetail = new Dictionary<string, TabularViewColumnDetail>();
			foreach (TabularViewColumnDetail detail in details)
			{
				// After sorting, the first detail with a given key wins and any later duplicates
				// are dropped.
				if (_columnDetail.ContainsKey(detail.Key))
					continue;
				_columnDetail.Add(detail.Key, detail);
				ReportField field = FindField(detail);
				Column column = new Column();
				// A detail with no matching field still gets a column, named by ColumnNameFor and
				// captioned with that same name.
				column.Name = field != null ? field.ColumnName : ColumnNameFor(detail);
				column.Caption = field != null ? field.Name : column.Name;
				column.Sortable = !DisableSort;
				Columns.Add(column);
			}
			// A view with no stored columns shows the item's name, as a column of its detail (Choose Columns ticks it).
			if (_columnDetail.Count == 0)
			{
				foreach (ReportField field in _fields)
				{
					if (field.ItemType == (int)ObjectField.Name && field.ObjectType == _objectType)
					{
						TabularViewColumnDetail detail = new TabularViewColumnDetail(objectType, field.ObjectType, field.ParentItem, field.ItemType, field.Chain, 0, false, 0);
						_columnDetail.Add(detail.Key, detail);
						Column column = new Column();
						column.Name = field.ColumnName;
						column.Caption = field.Name;
						column.Sortable = !DisableSort;
						Columns.Add(column);
						break;
					}
				}
			}
			// Columns.Count includes the check column when CheckBoxes is on, so in that case this
			// returns true even with no data columns.
			return Columns.Count > 0;
		}

		private ReportField FindField(TabularViewColumnDetail detail)
		{
			foreach (ReportField field in _fields)
			{
				if (field.ObjectType == detail.FieldObjectType && field.ParentItem == detail.FieldParentItem &&
					field.ItemType == detail.ItemType)
					return field;
			}
			return null;
		}

		/// <summary>
		/// For example, field object type 3 and item 5 with no parent (-1) give "f_3_5"; with
		/// parent item 2 they give "f_3_2_5".
		/// </summary>
		private static string ColumnNameFor(TabularViewColumnDetail detail)
		{
			if (detail.FieldParentItem != -1)
				return string.Format("f_{0}_{1}_{2}", detail.FieldObjectType, detail.FieldParentItem, detail.ItemType);
			return string.Format("f_{0}_{1}", detail.FieldObjectType, detail.ItemType);
		}

		/// <summary>Gives each column detail the position of its column on screen.</summary>
		public void UpdatePosition()
		{
			// Counts only data columns in screen order, and counts a column even when no detail
			// matches it. A detail matches by its synthesized name or by its field's column name.
			int position = 0;
			foreach (Column column in Columns)
			{
				if (column.Name == CheckColumnName)
					continue;
				foreach (TabularViewColumnDetail detail in _columnDetail.Values)
				{
					if (ColumnNameFor(detail) == column.Name || (FindField(detail) != null && FindField(detail).ColumnName == column.Name))
						detail.Position = position;
				}
				position++;
			}
		}

		/// <summary>The column detail as the server stores it (TabularViewUpdateDetail).</summary>
		public string BuildDetailString()
		{
			// Run UpdatePosition first so that the details carry the on-screen positions this
			// string is built from.
			List<TabularViewColumnDetail> details = new List<TabularViewColumnDetail>(_columnDetail.Values);
			details.Sort();
			StringBuilder sb = new StringBuilder();
			foreach (TabularViewColumnDetail detail in details)
				sb.Append(detail.ToArgs());
			return sb.ToString();
		}

		protected override void OnColumnsChanged(object sender, ListChangedEventArgs e)
		{
			// The owner's ColumnChanged handler runs after the base tree has handled the change.
			base.OnColumnsChanged(sender, e);
			if (ColumnChanged != null)
				ColumnChanged(this, e);
		}

		#endregion

		#region Loading

		/// <summary>
		/// Fields come back in column order. The check column, and columns with no matching
		/// ReportField such as the synthesized f_ names, request nothing.
		/// </summary>
		private List<ReportField> RequestedFields()
		{
			List<ReportField> requested = new List<ReportField>();
			foreach (Column column in Columns)
			{
				foreach (ReportField field in _fields)
				{
					if (field.ColumnName == column.Name)
					{
						requested.Add(field);
						break;
					}
				}
			}
			return requested;
		}

		/// <summary>
		/// Opens a VirtualRecordset on the result set and loads its first page on a background
		/// thread; LoadStarted and LoadCompleted tell the owner.
		/// </summary>
		public void LoadDataInBackgnd()
		{
			LoadDataInBackgnd(false);
		}

		/// <summary>
		/// A reload makes the list's own result set anew, so that items saved since show; a result
		/// set the list was given (a search, a filter) or has just sorted is read again.
		/// </summary>
		private void LoadDataInBackgnd(bool keepResultset)
		{
			// A call made while a load is running is dropped, not queued; LoadStarted is not
			// raised for it either.
			if (MesaApiUi == null || IsBackgndThreadBusy)
				return;
			if (LoadStarted != null)
				LoadStarted(this, EventArgs.Empty);
			if (!_resultsetGiven && !keepResultset)
				_resultsetID = Guid.Empty;
			// Closing a recordset clears its server result set, so one that is read again is not closed.
			if (_recordset != null && _recordset.ResultsetID == _resultsetID)
				_recordset = null;
			// Closes the previous recordset and its server result set, unless the line above
			// dropped it because its result set is about to be read again.
			CloseRecordset();
			// The && binds tighter than ||. Inactive items are included when the user shows
			// inactive objects, or when a given result set is the one in InactiveResultsetID.
			VirtualRecordset recordset = new VirtualRecordset(MesaApiUi, _objectType, RequestedFields(), StoredQueryID, _findFields,
				Guid.Empty, _resultsetID, _relatedTo, ExcludeObjects, ShowFromLinked ? "1" : string.Empty, Criteria, Guid.Empty,
				DateTime.MinValue, DateTime.MaxValue, MesaApiUi.ShowInactiveObjects || _resultsetGiven && _resultsetID == InactiveResultsetID ? ActiveObjects.Both : ActiveObjects.Active,
				SortBy, SortOrder);
			recordset.LoadingSubscriber = LoadingSubscriber;
			recordset.ReturnRelatedCount = ReturnRelatedCount;
			// An exception is handed to CustomExceptionHandler, and OnRecordsetLoaded still runs,
			// so LoadCompleted fires even after a failed load.
			_loadThread = new Thread(() =>
			{
				try
				{
					recordset.Initialize();
					int count = recordset.Count;	// the first page is read here
				}
				catch (Exception ex)
				{
					CustomExceptionHandler.HandleException(ex);
				}
				// With a live handle, completion is posted to the UI thread. Otherwise it runs
				// directly on the worker thread.
				if (IsHandleCreated && !IsDisposed)
					BeginInvoke(new MethodInvoker(() => OnRecordsetLoaded(recordset)));
				else
					OnRecordsetLoaded(recordset);
			});
			_loadThread.IsBackground = true;
			_loadThread.Start();
		}

		private void OnRecordsetLoaded(VirtualRecordset recordset)
		{
			_recordset = recordset;
			// If the recordset reports no result set id, the previous id is kept.
			_resultsetID = recordset.ResultsetID == Guid.Empty ? _resultsetID : recordset.ResultsetID;
			_checked.Clear();
			DataSource = recordset;
			if (_savedTopRow >= 0)
			{
				// The saved row is clamped to the new data. For example, a saved 50 with 20 rows
				// gives 19, and with 0 rows it gives 0.
				TopRowIndex = Math.Min(_savedTopRow, Math.Max(0, RowCount - 1));
				_savedTopRow = -1;
			}
			if (LoadCompleted != null)
				LoadCompleted(this, EventArgs.Empty);
		}

		/// <summary>Waits for a running background load to end.</summary>
		public void StopLoading()
		{
			// Join returns once the worker has posted its completion. The posted OnRecordsetLoaded
			// still runs later, on the UI thread.
			if (IsBackgndThreadBusy)
				_loadThread.Join();
		}

		/// <summary>Reads the rows of the same result set again, in its sort, so that the server's current values show.</summary>
		public void SoftRefresh()
		{
			// Saving the top row lets OnRecordsetLoaded bring the scroll position back.
			// keepResultset keeps the list's own result set from being discarded.
			SaveTopRow();
			LoadDataInBackgnd(true);
		}

		public void SaveTopRow()
		{
			_savedTopRow = TopRowIndex;
		}

		public void CloseRecordset()
		{
			StopLoading();
			if (_recordset != null)
			{
				_recordset.Close();
				_recordset = null;
			}
		}

		public void UpdateCachedDataPages(Guid objectID, string columnName, object value)
		{
			// The new value is written into the recordset's cached pages and the rows are redrawn,
			// so the cell changes without reading from the server.
			if (_recordset != null)
				_recordset.UpdateCachedDataPages(objectID, columnName, value);
			UpdateRows();
		}

		#endregion

		#region Rows

		/// <summary>The object type of the row's item: its "objecttype" column, else the view's.</summary>
		public int GetObjectTypeFromRow(Row row)
		{
			DataRow dataRow = row == null ? null : row.Item as DataRow;
			if (dataRow != null)
			{
				// "objecttype" is tried before "type". A value that is not positive (unparsable
				// reads as -1) falls through to the next name, and finally to the view's type.
				foreach (string name in new[] { "objecttype", "type" })
				{
					if (dataRow.Table.Columns.Contains(name))
					{
						int type = MesaUtilsBase.ParseInteger(dataRow[name], -1);
						if (type > 0)
							return type;
					}
				}
			}
			return _objectType;
		}

		public void CheckAll()
		{
			// Checks indices 0 to RowCount-1 and raises ItemChecked once for the whole batch.
			for (int i = 0; i < RowCount; i++)
				_checked.Add(i);
			UpdateRows();
			OnItemChecked();
		}

		public void UncheckAll()
		{
			_checked.Clear();
			UpdateRows();
			OnItemChecked();
		}

		public bool IsChecked(Row row)
		{
			return row != null && _checked.Contains(DataIndex(row));
		}

		public void SetChecked(Row row, bool check)
		{
			int index = DataIndex(row);
			// A row not found in the list (index -1) changes nothing and raises no event.
			if (index < 0)
				return;
			if (check)
				_checked.Add(index);
			else
				_checked.Remove(index);
			UpdateRows();
			OnItemChecked();
		}

		private int DataIndex(Row row)
		{
			IList list = DataSource as IList;
			return list == null || row == null || row.Item == null ? -1 : list.IndexOf(row.Item);
		}

		private void OnItemChecked()
		{
			if (ItemChecked != null)
				ItemChecked(this, EventArgs.Empty);
		}

		public List<DataRow> GetCheckedItems()
		{
			List<DataRow> items = new List<DataRow>();
			IList list = DataSource as IList;
			// Items come back in ascending row order, because GetCheckedIndices sorts the set.
			foreach (int index in GetCheckedIndices())
			{
				DataRow dataRow = list[index] as DataRow;
				if (dataRow != null)
					items.Add(dataRow);
			}
			return items;
		}

		public List<int> GetCheckedIndices()
		{
			List<int> indices = new List<int>(_checked);
			indices.Sort();
			return indices;
		}

		public void FireRightMouseClick(Row row, MouseEventArgs e)
		{
			if (RowRightMouseClick != null)
				RowRightMouseClick(row, e);
		}

		public void FireRowDoubleClick(Row row, EventArgs e)
		{
			// RowDoubleClick gets the row itself as sender; ProcessItem is raised afterwards with
			// the tree as sender.
			if (RowDoubleClick != null)
				RowDoubleClick(row, e);
			if (ProcessItem != null)
				ProcessItem(this, new ProcessItemEventArgs(row, ProcessItemEventType.DoubleClick));
		}

		public void HideScrollHint()
		{
			_scrollHint.Visible = false;
		}

		#endregion

		#region Painting and widgets

		protected override void OnGetCellData(Row row, Column column, CellData cellData)
		{
			base.OnGetCellData(row, column, cellData);
			DataRow dataRow = row.Item as DataRow;
			if (dataRow == null)
				return;
			if (column.Name == CheckColumnName)
				cellData.Value = IsChecked(row) ? "\u2611" : "\u2610";
			else if (dataRow.Table.Columns.Contains(column.Name))
			{
				cellData.Value = dataRow[column.Name];
				TabularViewCellEditorInfo info;
				// Columns drawn by FromLinkedCellWidget get a LinkedFromValue in place of the raw
				// id.
				if (_cellEditorInfo.TryGetValue(column, out info) && info.CellWidgetType == typeof(FromLinkedCellWidget))
					cellData.Value = LinkedFrom(dataRow, column.Name);
			}
			// Applied to every cell of a data row, the check column included.
			if (RowColorStyle != null)
				RowColorStyle.Apply(cellData, dataRow);
		}

		/// <summary>
		/// The "from linked" value of a row: the linked item's id is in the column and its type in
		/// the column of the same name with "type" added, when the data has one.
		/// </summary>
		private LinkedFromValue LinkedFrom(DataRow dataRow, string columnName)
		{
			Guid id = MesaUtilsBase.ParseGuid(dataRow[columnName]);
			if (id == Guid.Empty)
				return null;
			// The type column is only a fallback. A successful name lookup replaces both the type
			// and the shown name; without one, the id's text is shown.
			int type = dataRow.Table.Columns.Contains(columnName + "type") ? MesaUtilsBase.ParseInteger(dataRow[columnName + "type"], -1) : -1;
			NameGuidType ngt = MesaApiUi == null ? null : MesaApiUi.MesaObjectGetNameType(id);
			if (ngt != null)
				type = ngt.Type;
			Icon icon = null;
			if (MesaApiUi != null && type > 0 && !_typeIcons.TryGetValue(type, out icon))
			{
				Bitmap image = MesaApiUi.ImageManager.GetImage(type, ImageSize.Sixteen) as Bitmap;
				// The icon is made once per type from the 16-pixel image and then served from
				// _typeIcons.
				icon = image == null ? null : Icon.FromHandle(image.GetHicon());
				_typeIcons[type] = icon;
			}
			return new LinkedFromValue(ngt != null ? ngt.Name : id.ToString(), id, type, icon);
		}

		protected override void OnGetRowData(Row row, RowData rowData)
		{
			base.OnGetRowData(row, rowData);
			DataRow dataRow = row.Item as DataRow;
			if (RowIconSource != null)
				rowData.Icon = RowIconSource.GetIcon(MesaApiUi, row);
			if (dataRow != null && RowColorStyle != null)
				RowColorStyle.Apply(rowData, dataRow);
		}

		protected override RowWidget CreateRowWidget(PanelWidget panelWidget, Row row)
		{
			return new TabularRowWidget(RowPaintBackground, panelWidget, row);
		}

		protected override CellWidget CreateCellWidget(RowWidget rowWidget, Column column)
		{
			if (column.Name == CheckColumnName)
				return new CheckCellWidget(rowWidget, column);
			TabularViewCellEditorInfo info;
			if (_cellEditorInfo.TryGetValue(column, out info) && info.CellWidgetType != null)
				return (CellWidget)Activator.CreateInstance(info.CellWidgetType, rowWidget, column);
			return base.CreateCellWidget(rowWidget, column);
		}

		protected override ColumnHeaderWidget CreateColumnHeaderWidget(Widget parentWidget, Column column)
		{
			return new CustomColumnHeaderWidget(parentWidget, column);
		}

		protected override void OnSortColumnChanged()
		{
			if (DisableSort || SortColumn == null)
				return;
			// The sort names the column's field as the server reads it (ToReportingArgs), an activity column by its name.
			ReportField sortField = _fields.Find(f => f.ColumnName == SortColumn.Name);
			// Activity columns, and columns with no matching field, sort by column name; other
			// columns use the field's reporting form.
			SortBy = sortField == null || _objectType == (int)Mesa.MesaApi.ObjectType.Activity ? SortColumn.Name : sortField.ToReportingArgs();
			SortOrder = SortColumn.SortDirection == ListSortDirection.Descending ? "desc" : "asc";
			// The server sorts the existing result set, and the reload keeps its id so the sorted
			// rows are read. Before the first load, only SortBy and SortOrder are stored.
			if (_recordset != null && MesaApiUi != null)
			{
				MesaApiUi.ReportingSortResults(_resultsetID, _objectType, SortBy, SortOrder);
				LoadDataInBackgnd(true);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Ctrl+A is swallowed when select-all is off, so the base tree never sees it.
			if (e.KeyCode == Keys.A && e.Control && !EnableSelectAll)
			{
				e.Handled = true;
				return;
			}
			// Space toggles the selected row's check mark instead of reaching the base tree.
			if (e.KeyCode == Keys.Space && _checkBoxes && SelectedRow != null)
			{
				SetChecked(SelectedRow, !IsChecked(SelectedRow));
				e.Handled = true;
				return;
			}
			// Enter raises EnterKeyPressed with the row as sender and is then still passed to the
			// base tree.
			if (e.KeyCode == Keys.Enter && SelectedRow != null && EnterKeyPressed != null)
				EnterKeyPressed(SelectedRow, EventArgs.Empty);
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// Raised on every key-up while a row is selected, including the navigation keys.
			if (SelectedRow != null && ProcessItem != null)
				ProcessItem(this, new ProcessItemEventArgs(SelectedRow, ProcessItemEventType.KeyUp));
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left && SelectedRow != null && ProcessItem != null)
				ProcessItem(this, new ProcessItemEventArgs(SelectedRow, ProcessItemEventType.MouseClick));
		}

		protected override void OnVerticalScroll(object sender, ScrollEventArgs e)
		{
			base.OnVerticalScroll(sender, e);
			if (!_showScrollHint)
				return;
			if (e.Type == ScrollEventType.ThumbTrack)
			{
				// The hint letter is the upper-cased first character of the first data column of
				// the row at NewValue + 1; the check column at index 0 is skipped.
				Row row = GetRow(e.NewValue + 1);
				DataRow dataRow = row == null ? null : row.Item as DataRow;
				string text = dataRow != null && Columns.Count > 0 && dataRow.Table.Columns.Contains(Columns[Columns.Count > 1 && _checkBoxes ? 1 : 0].Name)
					? Convert.ToString(dataRow[Columns[Columns.Count > 1 && _checkBoxes ? 1 : 0].Name]) : string.Empty;
				_scrollHint.Text = text.Length > 0 ? text.Substring(0, 1).ToUpper() : string.Empty;
				_scrollHint.Size = new Size(30, 20);
				// The top follows the thumb. For example, NewValue 250 with Height 400 and 1000
				// rows gives 100. Math.Max(1, RowCount) keeps an empty list from dividing by zero.
				_scrollHint.Location = new Point(Width - 60, Math.Max(0, e.NewValue * Height / Math.Max(1, RowCount)));
				_scrollHint.Visible = true;
				_scrollHint.BringToFront();
			}
			else if (e.Type == ScrollEventType.EndScroll)
				HideScrollHint();
		}

		/// <summary>The check box cell: a click toggles the row's check mark.</summary>
		private class CheckCellWidget : CellWidget
		{
			public CheckCellWidget(RowWidget rowWidget, Column column) : base(rowWidget, column)
			{
			}

			protected override void OnLeftMouseDown(MouseEventArgs e)
			{
				TabularVirtualTree tree = Tree as TabularVirtualTree;
				// Goes through SetChecked, so the click redraws the rows and raises ItemChecked
				// like the space key does.
				if (tree != null)
					tree.SetChecked(Row, !tree.IsChecked(Row));
			}
		}

		#endregion
	}
}
