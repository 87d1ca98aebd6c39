/*
 * Grid over VirtualTree that an IVirtualGridPresenter drives. Initialize hands the API object and
 * grid ID to the presenter, CreateColumns builds columns and restores saved widths, SetDataSource
 * binds rows, and OnGetCellData reads each cell from a DataRow by column name. Sort and
 * column-move events go back to the presenter, and width changes are stored per grid ID under the
 * "VirtualGrid" user registry. Loading and LoadingDidFinish run on the UI thread and toggle a
 * loading panel hosted on the parent control. _presenter is not set here, so the code that uses it
 * needs it assigned first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using Infralution.Controls.VirtualTree;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
	public class VirtualGrid : Infralution.Controls.VirtualTree.VirtualTree, IVirtualGridView
	{
		/// <summary>
		/// Registry subkey for column widths and the ID given to the presenter; grids left at
		/// "Default" read and write the same width keys.
		/// </summary>
		protected string _gridID = "Default";
		protected IVirtualGridPresenter _presenter;
		protected object _mesaApi;
		private System.Windows.Forms.Control _parentControl;

		// Loading indicator
		private Panel _panelLoading;
		private System.Windows.Forms.PictureBox _picLoading;
		private System.Windows.Forms.Label _lblLoading;
		/// <summary>
		/// True while CreateColumns rebuilds the columns, so that OnColumnsChanged ignores the
		/// change events this raises.
		/// </summary>
		private bool _bInitializing;

		/// <summary>
		/// parentForm must be non-null: it hosts the loading panel that CreateLoadingIndicator adds
		/// to it.
		/// </summary>
		public VirtualGrid(Control parentForm) : base()
		{
			_parentControl = parentForm;
			ShowRootRow = false;
			AllowMultiSelect = false;
			TrackVertScroll = false;

			CreateLoadingIndicator();
		}

		// Loading indicator
		private void CreateLoadingIndicator()
		{
			this._panelLoading = new System.Windows.Forms.Panel();
			this._panelLoading.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this._panelLoading.BackColor = System.Drawing.Color.LightYellow;
			this._panelLoading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._panelLoading.Controls.Add(this._picLoading);
			this._panelLoading.Controls.Add(this._lblLoading);
			this._panelLoading.ForeColor = System.Drawing.SystemColors.ControlText;
			// Placed once from the grid's position at construction, offset by (10, 50): a grid at
			// (0, 0) puts the panel at (10, 50) in the parent.
			this._panelLoading.Location = new System.Drawing.Point(this.Location.X + 10, this.Location.Y + 50);
			this._panelLoading.Name = "panelLoading";
			this._panelLoading.Size = new System.Drawing.Size(102, 21);
			this._panelLoading.Visible = false;

			this._picLoading = new System.Windows.Forms.PictureBox();
			this._picLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
			this._picLoading.BackColor = System.Drawing.Color.Transparent;
			this._picLoading.Image = global::SolvoTro.Properties.Resources.flower;
			this._picLoading.Location = new System.Drawing.Point(5, 2);
			this._picLoading.Name = "picLoading";
			this._picLoading.Size = new System.Drawing.Size(19, 19);
			this._picLoading.TabStop = false;

			this._lblLoading = new System.Windows.Forms.Label();
			this._lblLoading.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._lblLoading.AutoSize = true;
			this._lblLoading.Location = new System.Drawing.Point(30, 3);
			this._lblLoading.Name = "lblLoading";
			this._lblLoading.Size = new System.Drawing.Size(54, 13);
			this._lblLoading.Text = "Loading...";

			this._panelLoading.Controls.Add(this._picLoading);
			this._panelLoading.Controls.Add(this._lblLoading);

			// The panel goes on the parent rather than on the grid so it can overlap the grid, and
			// BringToFront keeps it above its siblings.
			_parentControl.Controls.Add(this._panelLoading);

			_panelLoading.BringToFront();
		}

		/// <summary>
		/// If no presenter is set yet, only the API object is stored.
		/// </summary>
		public void Initialize(object mesaApi)
		{
			_mesaApi = mesaApi;
			if (_presenter != null)
			{
				_presenter.Initialize(mesaApi, _gridID);
			}
		}

		public void CloseResults()
		{
			_presenter.CloseResults();
		}

		/// <summary>
		/// Stops at the first column whose Position is -1 or less, so hidden columns must come
		/// after every shown one: positions 0, 1, -1, 2 give two columns.
		/// </summary>
		public void CreateColumns(List<VirtualGridColumn> columns)
		{
			_bInitializing = true;
			Columns.Clear();
			try
			{
				foreach (var column in columns)
				{
					if (column.Position <= -1)
					{
						break;
					}
					Column col = new Column();
					col.Name = column.Name;
					col.Caption = column.Caption;
					col.Sortable = column.Sortable;
					if (!this.Columns.Contains(col))
					{
						this.Columns.Add(col);
					}
				}

				// Saved widths are applied inside the guarded block, so their change events are
				// not saved straight back.
				ReadColumnsWidth();
			}
			finally
			{
				_bInitializing = false;
			}
		}

		/// <summary>
		/// Rebuilt from the grid's current columns with only name and caption, in collection order.
		/// </summary>
		public List<VirtualGridColumn> GetVisibleColumns()
		{
			List<VirtualGridColumn> vColumns = new List<VirtualGridColumn>();

			foreach (Column col in Columns)
			{
				VirtualGridColumn column = new VirtualGridColumn(col.Name, col.Caption);
				vColumns.Add(column);
			}

			return vColumns;
		}

		public void SetDataSource(IList dataSource)
		{
			DataSource = dataSource;			
		}

		/// <summary>
		/// Only the first criterion is used; the column with the matching name gets its direction,
		/// where Descending maps to descending and any other value to ascending.
		/// </summary>
		public void SetSortColumn(List<TorlaroSortCriteria> criteria)
		{
			if (criteria.Count == 0)
			{
				return;
			}
			
			foreach (Column column in Columns)
			{
				// Look for the one in the criteria
				TorlaroSortCriteria sortCriteria = criteria[0];
				if (criteria != null &&
					column.Name == sortCriteria.SortColumn)
				{
                    column.SortDirection = sortCriteria.SortDirection == MesaUtilities.SortDirection.Descending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
                    SortColumn = column;
				}
			}
		}

		/// <summary>
		/// When called off the UI thread, Invoke re-enters this method on it. Grid and scrollbar
		/// are disabled before DoEvents so that pending messages are processed without user input
		/// reaching the grid, and Update then paints the panel at once.
		/// </summary>
		public void Loading()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.Loading));
			}
			else
			{
				base.VertScrollBarPanel.Enabled = false;
				this.Enabled = false;
				System.Windows.Forms.Application.DoEvents();
				if (!_panelLoading.Visible)
				{
					_panelLoading.Show();
				}
				_panelLoading.Update();
			}
		}

		public void LoadingDidFinish()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.LoadingDidFinish));
			}
			else
			{
				// The parent control may already be gone when this runs after loading; only continue while it exists.
				if (!_parentControl.IsHandleCreated)
				{
					return;
				}

				_panelLoading.Hide();
				base.VertScrollBarPanel.Enabled = true;
				this.Enabled = true;
				// Must set selected row
				Select();
                if (SelectedRow == null)
                {
                    // With nothing selected, the row at index 1 is selected.
                    SelectedRow = GetRow(1);
                }
				this.Update();
			}
		}

		/// <summary>
		/// Cells stay unset when the item is not a DataRow or its table lacks the column; only a C#
		/// null becomes "Empty", and DBNull.Value passes through.
		/// </summary>
		protected override void OnGetCellData(Infralution.Controls.VirtualTree.Row row, Infralution.Controls.VirtualTree.Column column, CellData cellData)
		{
			System.Data.DataRow dataRow = row.Item as System.Data.DataRow;
			if (dataRow == null)
			{
				return;
			}

			string columnName = column.Name;
			if (dataRow != null && dataRow.Table.Columns.Contains(columnName))
			{
				cellData.Value = dataRow[columnName];
				if (cellData.Value == null)
				{
					cellData.Value = "Empty";
				}
			}
		}

		/// <summary>
		/// Empty override, so no header context menu appears.
		/// </summary>
		public override void ShowHeaderContextMenu(Infralution.Controls.VirtualTree.Column column)
		{
		}


		protected override void OnSortColumnChanged()
		{
			// Sends whether Shift is held, the column name and whether the sort is descending;
			// needs a presenter and a non-null SortColumn.
			_presenter.SortColumnChanged((Control.ModifierKeys & Keys.Shift) != 0, SortColumn.Name, SortColumn.SortDirection == System.ComponentModel.ListSortDirection.Descending);
		}

		protected override void OnColumnsChanged(object sender, ListChangedEventArgs e)
		{
			// Disable saving column size during initialization - call to add columns fires events
			if (_bInitializing)
			{
				// Returns before the base call, so during initialization the base handler does not
				// see these events either.
				return;
			}

			switch(e.ListChangedType)
			{
				case ListChangedType.ItemMoved:
					// Column moves go to the presenter; width and other item changes rewrite the
					// stored widths of all columns.
					_presenter.ColumnDidMove();
					break;
				case ListChangedType.ItemChanged:
					// Save column width
					SaveColumnWidth();
					break;
			}

			base.OnColumnsChanged(sender, e);
		}

		/// <summary>
		/// Writes each column's width as text under grid ID and column name: a column "Name" 120
		/// wide stores "120".
		/// </summary>
		private void SaveColumnWidth()
		{
			TorlaroUserRegistry userReg = new TorlaroUserRegistry("VirtualGrid");

			for (int i = 0; i < base.Columns.Count; i++)
			{
				userReg.SetRegistryKeyValue(_gridID, base.Columns[i].Name, this.Columns[i].Width.ToString());
			}
		}

		/// <summary>
		/// With one column the grid auto-fits and stored widths are ignored; with none nothing is
		/// read; otherwise each stored width is applied where one exists.
		/// </summary>
		private void ReadColumnsWidth()
		{
			// Fit to size if only 1 column
			AutoFitColumns = (Columns.Count == 1);

			if (Columns.Count > 1)
			{
				TorlaroUserRegistry userReg = new TorlaroUserRegistry("VirtualGrid");

				for (int i = 0; i < this.Columns.Count; i++)
				{
					int nWidth;
					if (userReg.GetRegistryKeyValue(_gridID, base.Columns[i].Name, out nWidth))
					{
						this.Columns[i].Width = nWidth;
					}
				}
			}
		}

		protected override ColumnHeaderWidget CreateColumnHeaderWidget(Infralution.Controls.Widget parentWidget, Infralution.Controls.VirtualTree.Column column)
		{
			// The header widget receives the presenter's sort criteria, so a presenter must be set
			// before headers are created.
			var headerWidget = new VirtualGridHeaderWidget(parentWidget, column, _presenter.SortCriteria);
			return headerWidget;
		}


		/// <summary>
		/// Called when the vertical scroll bar is scrolled
		/// </summary>
		protected override void OnVerticalScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Grab focus so if grid not active, currently active control will not be left with a highlight
			Focus();

			// ok update
			switch (e.Type)
			{
				// Small steps and First or Last move the top row at once and repaint; large steps
				// only repaint.
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.SmallIncrement:
				case ScrollEventType.First:
				case ScrollEventType.Last:
					// these update every 1 row - with large datasets this could be too much
					TopRowIndex = e.NewValue;
					this.Update();
					break;
				case ScrollEventType.LargeDecrement:
				case ScrollEventType.LargeIncrement:
					this.Update();
					break;
				case ScrollEventType.ThumbPosition:
					break;
				// No row change while dragging the thumb; EndScroll applies the final position
				// once.
				case ScrollEventType.ThumbTrack:
					// nothing needed here
					break;
				case ScrollEventType.EndScroll:
					if (TopRowIndex != e.NewValue)
					{
						TopRowIndex = e.NewValue;
					}
					break;
			}
		}
	}
}
