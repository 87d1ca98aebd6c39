/*
 * Wraps a TabularVirtualTree grid for a TabularView. It forwards the tree's events, exposes the
 * tree's settings as properties, and turns user commands into server calls or into
 * MesaWorkEventArgs raised through the MesaObjectAction handler. Commands that change data end in
 * HardRefresh so the grid reloads, and ScheduleHardRefresh merges a burst of refresh requests into
 * one. Row commands work on the tree's selected rows and read the item id from the row's data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Infralution.Controls.VirtualTree;
using GartaTec;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
	/// <summary>
	/// The grid of a TabularView: TabularViewBaseSlim plus the item actions (open, delete,
	/// properties, attachments, notes), the view options (sort, font size, activity filter, show
	/// from linked) and the events the TabularView forwards.
	/// </summary>
	public class TabularViewBase : TabularViewBaseSlim
	{
		/// <summary>
		/// May be null; CreateNew and EditProperties then leave the owner alone.
		/// </summary>
		private readonly TabularView _owner;
		/// <summary>
		/// Keeps the last value given, which the setter also pushes to the tree's row style.
		/// </summary>
		private Color _rowOddBackColor = Color.White;
		private ActivityFilter _activityFilter;
		/// <summary>
		/// True while a refresh is queued, so requests made in that time add nothing.
		/// </summary>
		private bool _refreshScheduled;

		public event EventHandler EnterKeyPressed;
		public event EventHandler LoadStarted;
		public event EventHandler ViewModified;
		public event EventHandler NonRowDoubleClick;
		public event EventHandler ExportCompleted;
		public event ProgressChangedEventHandler ExportProgressChanged;
		public event TabularVirtualTree.ProcessItemEventHandler ProcessItem;

		public TabularViewBase(TabularView owner)
		{
			_owner = owner;
			// The control is initialized empty before the handlers are hooked up; data comes later
			// through LoadData.
			InitializeControl(null, 0, Guid.Empty);
			// Each tree event is raised again with the tree as sender, and only when someone
			// listens.
			VirtualTree.LoadStarted += delegate(object sender, EventArgs e) { if (LoadStarted != null) LoadStarted(sender, e); };
			VirtualTree.ProcessItem += delegate(object sender, ProcessItemEventArgs e) { if (ProcessItem != null) ProcessItem(sender, e); };
			VirtualTree.EnterKeyPressed += delegate(object sender, EventArgs e) { if (EnterKeyPressed != null) EnterKeyPressed(sender, e); };
			VirtualTree.MouseDoubleClick += delegate(object sender, MouseEventArgs e)
			{
				// Raised only when no row is selected at the time of the double click, with this
				// control as the sender.
				if (VirtualTree.SelectedRow == null && NonRowDoubleClick != null)
					NonRowDoubleClick(this, EventArgs.Empty);
			};
		}

		#region Properties

		public TabularVirtualTree TabularVirtualTree
		{
			get { return VirtualTree; }
		}

		public IReportLoadingNotifiable LoadingSubscriber
		{
			get { return VirtualTree.LoadingSubscriber; }
			set { VirtualTree.LoadingSubscriber = value; }
		}

		public MesaObjectActionEventHandler MesaObjectAction { get; set; }
		public UltraToolbarsManager ToolbarManager { get; set; }
		public string WinRegistrySection { get; set; }
		public bool ZoomEnabled { get; set; }

		public Color RowOddBackColor
		{
			get { return _rowOddBackColor; }
			set
			{
				_rowOddBackColor = value;
				VirtualTree.RowEvenStyle.BackColor = value;
			}
		}

		public bool DisableSort
		{
			get { return VirtualTree.DisableSort; }
			set
			{
				// The tree's flag and the base's EnableSort are kept opposite, so sorting is
				// switched off in both places together.
				VirtualTree.DisableSort = value;
				EnableSort = !value;
			}
		}

		/// <summary>The result set the grid shows: the one set here, or the one the server made for its load.</summary>
		public Guid ResultsetID
		{
			get { return VirtualTree.ResultsetID; }
			// Writes the base's ResultSetID, which the next LoadData passes to the tree. Reading
			// asks the tree, so after a load it can return the set the server created.
			set { ResultSetID = value; }
		}

		public int StoredQueryID
		{
			get { return VirtualTree.StoredQueryID; }
			set { VirtualTree.StoredQueryID = value; }
		}

		/// <summary>The result set of a search, which the grid loads (ItemListForm.LoadFromResultsID).</summary>
		public Guid SearchID
		{
			get { return ResultsetID; }
			set { ResultsetID = value; }
		}

		public string SortBy
		{
			get { return VirtualTree.SortBy; }
			set { VirtualTree.SortBy = value; }
		}

		public string SortOrder
		{
			get { return VirtualTree.SortOrder; }
			set { VirtualTree.SortOrder = value; }
		}

		public ActivityFilter ActivityFilter
		{
			get { return _activityFilter; }
			set { _activityFilter = value; }
		}

		public bool IsBackgndThreadBusy
		{
			get { return VirtualTree.IsBackgndThreadBusy; }
		}

		public bool IsAllSelected
		{
			// An empty grid never counts as all selected, even though 0 selected equals 0 rows.
			get { return RowCount > 0 && SelectedCount == RowCount; }
		}

		public int SelectedCount
		{
			get { return VirtualTree.SelectedRows.Count; }
		}

		public int SelectedRowsCount
		{
			get { return SelectedCount; }
		}

		public int ObjectType
		{
			get { return _objectType; }
		}

		#endregion

		#region Loading

		/// <summary>Loads the rows of objectType related to relatedTo into the grid.</summary>
		public void LoadData(MesaApiUi mesaApiUi, int objectType, Guid relatedTo, int relatedToType, string excludeObjects, bool showFromLinked)
		{
			// The API is stored here and on the tree. UpdateViewSize and the row commands test
			// this field to see whether a load has happened.
			_mesaApiUi = mesaApiUi;
			VirtualTree.MesaApiUi = mesaApiUi;
			VirtualTree.ObjectType = objectType;
			VirtualTree.RelatedTo = relatedTo;
			// A null exclusion list is sent as an empty string.
			VirtualTree.ExcludeObjects = excludeObjects ?? string.Empty;
			VirtualTree.ShowFromLinked = showFromLinked;
			// Loads with the result set id set earlier through ResultsetID, or whatever the base
			// already holds.
			LoadData(ResultSetID, objectType);
		}

		public void ScheduleHardRefresh()
		{
			// Calls made before the queued refresh runs are merged into it; for example, three
			// calls in a row give one HardRefresh.
			if (_refreshScheduled)
				return;
			_refreshScheduled = true;
			BeginInvokeWhenReady(delegate
			{
				// Cleared before refreshing, so a request made during the refresh queues a new
				// one.
				_refreshScheduled = false;
				HardRefresh();
			});
		}

		private void BeginInvokeWhenReady(MethodInvoker action)
		{
			// BeginInvoke needs a window handle and throws without one, so before the handle
			// exists the action runs at once on the calling thread.
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}

		public void DoRefresh()
		{
			HardRefresh();
		}

		public void AppendColumns()
		{
			LoadData();
		}

		public void UpdateViewSize()
		{
			// Does nothing until the first LoadData has supplied an API.
			if (_mesaApiUi != null)
				LoadData();
		}

		public void ReconnectDataSource()
		{
			// Rebinds the tree to the recordset it already holds.
			VirtualTree.DataSource = VirtualTree.Recordset;
		}

		public void CloseRecordset()
		{
			VirtualTree.CloseRecordset();
		}

		public void UpdateCachedDataPages(Guid objectid, string columnName, object value)
		{
			VirtualTree.UpdateCachedDataPages(objectid, columnName, value);
		}

		public void CopyColumnDetail(Dictionary<string, TabularViewColumnDetail> columnDetail)
		{
			// A new dictionary is made so later changes to the caller's dictionary do not reach
			// the tree; the detail objects themselves are shared.
			VirtualTree.ColumnDetail = new Dictionary<string, TabularViewColumnDetail>(columnDetail);
		}

		public void UpdateShowFromLinked()
		{
			// A view id of -1 means the view is not stored, so nothing is sent.
			if (_mesaApiUi != null && _tabularViewInfo.ID != -1)
				_mesaApiUi.TabularViewUpdateShowFromLinked(_tabularViewInfo.ID, (int)ViewSize, ShowFromLinked);
		}

		public new void Save()
		{
			base.Save();
		}

		public void FontSizeIncrease()
		{
			// Grows by one point up to 24; for example, 8.25 becomes 9.25 and 23.5 stops at 24.
			VirtualTree.Font = new Font(VirtualTree.Font.FontFamily, Math.Min(VirtualTree.Font.Size + 1, 24f));
		}

		public void FontSizeDecrease()
		{
			// Shrinks by one point down to 6; for example, 6.5 becomes 6.
			VirtualTree.Font = new Font(VirtualTree.Font.FontFamily, Math.Max(VirtualTree.Font.Size - 1, 6f));
		}

		public void ExpandNode()
		{
			if (VirtualTree.SelectedRow != null)
				VirtualTree.SelectedRow.Expand();
		}

		#endregion

		#region Rows

		internal List<DataRow> SelectedDataRows()
		{
			List<DataRow> rows = new List<DataRow>();
			// Selected rows whose item is not a DataRow are skipped, so the list can be shorter
			// than SelectedCount.
			for (int i = 0; i < VirtualTree.SelectedRows.Count; i++)
			{
				DataRow dataRow = VirtualTree.SelectedRows[i].Item as DataRow;
				if (dataRow != null)
					rows.Add(dataRow);
			}
			return rows;
		}

		internal static Guid RowId(DataRow dataRow)
		{
			// Columns are tried in this order, so a table with both objectid and guidid gives the
			// objectid value.
			foreach (string name in new[] { "id", "objectid", "guidid" })
				if (dataRow.Table.Columns.Contains(name))
					return MesaUtilsBase.ParseGuid(dataRow[name]);
			// Without any of those columns the first column is used; a table with no columns gives
			// Guid.Empty.
			return dataRow.Table.Columns.Count > 0 ? MesaUtilsBase.ParseGuid(dataRow[0]) : Guid.Empty;
		}

		private NameGuidType SelectedItem()
		{
			Row row = VirtualTree.SelectedRow;
			DataRow dataRow = row == null ? null : row.Item as DataRow;
			if (dataRow == null)
				return null;
			Guid id = RowId(dataRow);
			if (_mesaApiUi != null)
			{
				// The server's name and type come first. Without an API or a server answer, an
				// entry is built with an empty name and the row's object type.
				NameGuidType ngt = _mesaApiUi.MesaObjectGetNameType(id);
				if (ngt != null)
					return ngt;
			}
			return new NameGuidType(string.Empty, id, VirtualTree.GetObjectTypeFromRow(row), 0, false);
		}

		private void FireAction(MesaWorkType workType, object data)
		{
			// With no subscriber the action is silently dropped.
			if (MesaObjectAction != null)
				MesaObjectAction(this, new MesaWorkEventArgs(workType, data));
		}

		public int GetSelectedRowObjectType()
		{
			return VirtualTree.SelectedRow == null ? -1 : VirtualTree.GetObjectTypeFromRow(VirtualTree.SelectedRow);
		}

		private bool SelectedRowFlag(string column)
		{
			Row row = VirtualTree.SelectedRow;
			DataRow dataRow = row == null ? null : row.Item as DataRow;
			// No selection, a non-data row or a missing column counts as false.
			if (dataRow == null || !dataRow.Table.Columns.Contains(column))
				return false;
			object value = dataRow[column];
			if (value == null || value == DBNull.Value)
				return false;
			// A date counts as set when it is later than DateTime.MinValue. Other values go
			// through ParseBoolean, with false as the fallback.
			if (value is DateTime)
				return (DateTime)value > DateTime.MinValue;
			return MesaUtilsBase.ParseBoolean(value, false);
		}

		public bool IsSelectedRowComplete()
		{
			return SelectedRowFlag("completiondate") || SelectedRowFlag("completed");
		}

		public bool IsSelectedRowActive()
		{
			// With no row selected this reports active, because the missing flag reads as false.
			return !SelectedRowFlag("inactive");
		}

		public int GetBatchDeletionThreshold()
		{
			return 50;
		}

		public void OpenItem()
		{
			NameGuidType ngt = SelectedItem();
			if (ngt != null)
				FireAction(MesaWorkType.OpenObject, ngt);
		}

		public void OpenActivity()
		{
			OpenItem();
		}

		public void OpenAttachment()
		{
			OpenItem();
		}

		public void ShowProperties()
		{
			NameGuidType ngt = SelectedItem();
			if (ngt != null)
				FireAction(MesaWorkType.ShowObjectProperties, ngt);
		}

		/// <summary>Edits the view's own name, description and public flag (NewViewForm) and
		/// gives the view that name as its Text.</summary>
		public DialogResult EditProperties()
		{
			using (NewViewForm form = new NewViewForm(_mesaApiUi, _tabularViewInfo))
			{
				DialogResult result = form.ShowDialog(this);
				// NewViewForm changes this same TabularViewInfo object on OK, so its Name here is
				// already the new one.
				if (result == DialogResult.OK && _owner != null)
					_owner.Text = _tabularViewInfo.Name;
				return result;
			}
		}

		public void AddTask()
		{
			// Sent even when nothing is selected, with null as the data.
			FireAction(MesaWorkType.ScheduleActivity, SelectedItem());
		}

		public void CreateNew()
		{
			if (_owner != null)
				_owner.New();
		}

		public void New()
		{
			CreateNew();
		}

		/// <summary>Asks for a new activity of the class (appointment or task).</summary>
		public void AddActivity(int activityClass)
		{
			// Guid.Empty marks a new item; the activity class travels in the fourth slot of the
			// NameGuidType.
			FireAction(MesaWorkType.Added, new NameGuidType(string.Empty, Guid.Empty, ActivityFields.ObjectType, activityClass, false));
		}

		public bool CreateNewNote()
		{
			FireAction(MesaWorkType.Added, new NameGuidType(string.Empty, Guid.Empty, _objectType, 0, false));
			// Reports only whether a handler was attached, not whether a note was created.
			return MesaObjectAction != null;
		}

		public void AddNewAttachment()
		{
			CreateNew();
		}

		/// <summary>Asks for a file name (the attachment's own offered) and writes the selected attachment's file there.</summary>
		public void SaveAttachment()
		{
			NameGuidType ngt = SelectedItem();
			if (ngt == null || _mesaApiUi == null)
				return;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// Reads the attachment from the server to offer its stored file name without the
				// folder; an attachment with no path offers an empty name.
				dialog.FileName = System.IO.Path.GetFileName(AttachmentFilePath(ngt.GuidId));
				dialog.Filter = "All files (*.*)|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					_mesaApiUi.DownloadAttachment(ngt.GuidId, dialog.FileName);
			}
		}

		/// <summary>Asks for a file and uploads it onto the selected attachment (as its form's Replace Attachment does), then reloads.</summary>
		public void ReplaceAttachment()
		{
			NameGuidType ngt = SelectedItem();
			if (ngt == null || _mesaApiUi == null)
				return;
			// A non-empty return reloads the grid; an empty one leaves it as it is.
			if (Plugin_Attachment.ReplaceAttachment(this, _mesaApiUi, ngt.GuidId, AttachmentFilePath(ngt.GuidId)).Length > 0)
				HardRefresh();
		}

		/// <summary>The file path stored on the attachment; empty when it has none.</summary>
		private string AttachmentFilePath(Guid attachmentId)
		{
			PrivaNo.ItemsModel attachment = new PrivaNo.ItemsModel();
			attachment.Initialize(_mesaApiUi);
			// GetDataWait loads the item before GetValue reads it, which costs one server round
			// trip per call.
			attachment.GetDataWait(attachmentId);
			return MesaUtilsBase.ParseString(attachment.GetValue(AttachmentFields.FilePath));
		}

		public void SetAs(int value)
		{
			FireAction(MesaWorkType.MenuCommand, value);
		}

		public void SaveCurrentForm()
		{
			FireAction(MesaWorkType.Save, null);
		}

		/// <summary>Deletes the selected items after the user confirms, then reloads.</summary>
		public void DeleteItem()
		{
			List<DataRow> rows = SelectedDataRows();
			if (rows.Count == 0 || _mesaApiUi == null)
				return;
			// One confirmation covers all the selected rows, with their count shown in the
			// question.
			if (MessageBox.Show(this, string.Format("Delete the {0} selected item(s)?", rows.Count), "Delete",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			foreach (DataRow dataRow in rows)
			{
				Guid id = RowId(dataRow);
				string error = _mesaApiUi.MesaObjectDelete(id);
				if (!string.IsNullOrEmpty(error))
				{
					MesaUtils.ShowErrMsg(error);
					// The first error stops the loop. Items deleted before it stay deleted and
					// were announced, and later ones are not tried; for example, with three rows
					// and a failure on the second, only the first is gone.
					break;
				}
				// Each successful delete is announced through FireObjectDeleted before the next
				// one is tried.
				_mesaApiUi.FireObjectDeleted(id);
			}
			// The grid reloads even after an error, so the deletes that did succeed are shown.
			HardRefresh();
		}

		public bool RemoveObject(Guid objectID)
		{
			// Without an API or a result set there is nothing to remove from, and false is
			// returned.
			if (_mesaApiUi == null || ResultsetID == Guid.Empty)
				return false;
			// Removes the item from the server result set only; the object itself is not deleted.
			_mesaApiUi.FindRemoveItems(ResultsetID, new List<Guid> { objectID });
			HardRefresh();
			return true;
		}

		public bool PackResults()
		{
			if (_mesaApiUi == null || ResultsetID == Guid.Empty)
				return false;
			bool modified;
			_mesaApiUi.ReportingPackResults(ResultsetID, out modified);
			// Reloads only when the server reports that packing changed the set.
			if (modified)
				HardRefresh();
			return modified;
		}

		public void UpdateSelectedRows()
		{
			VirtualTree.UpdateRows();
		}

		public void UpdateRows(NameGuidType ngt)
		{
			VirtualTree.UpdateRows();
		}

		#endregion
	}
}
