/*
 * Lets the user choose, order and size the columns of a virtual grid in a dialog. The form only
 * shows and edits list items, while a presenter reads and writes the saved settings. The form
 * creates its presenter, and the caller must call Initialize before showing it. The presenter then
 * reads each column's saved position, sorts the list and hands it back through LoadColumns. On OK,
 * the checked items in list order become the new positions, and a width is saved each time the
 * width box is validated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
	public class VirtualGridChooseColumns : Form, IVirtualGridChooseColumnsView
	{
		VirtualGridChooseColumnsPresenter _presenter;

		Label labelFormat;
		Label label4;
		TextBox textBoxWidth;
		Label labelWidth;
		Label labelDetails;
		ListView listView;
		ColumnHeader columnHeader1;
		Button buttonHide;
		Button buttonShow;
		Button buttonMoveDown;
		Button buttonMoveUp;
		Label labelSelect;
		Button buttonOK;
		Button buttonCancel;
		ComboBox cbxDateFormat;
		ComboBox cbxDateTimeFormat;
		private System.ComponentModel.IContainer components = null;

		public VirtualGridChooseColumns()
		{
			InitializeComponent();
			_presenter = new VirtualGridChooseColumnsPresenter( this );
		}

		public void Initialize( object mesaApi, List<VirtualGridColumn> columns, string gridID )
		{
			_presenter.Initialize( mesaApi, columns, gridID );
		}

		/// <summary>
		/// Each item's key is the column name and its Tag is the column object, which the handlers
		/// read back; a column starts checked when its Position is not -1.
		/// </summary>
		public void LoadColumns( List<VirtualGridColumn> columns )
		{
			foreach( VirtualGridColumn column in columns )
			{
				ListViewItem item = listView.Items.Add( column.Name, column.Caption, -1 );
				item.Checked = column.Position != -1;
				item.Tag = column;
			}
		}

		/// <summary>
		/// Items come out in the list's current order, including moves, so Save uses each column's
		/// index in this result as its new position.
		/// </summary>
		public List<VirtualGridColumn> GetSelectedColumns()
		{
			List<VirtualGridColumn> columns = new List<VirtualGridColumn>();

			foreach( ListViewItem item in listView.Items )
			{
				if( item.Checked )
				{
					VirtualGridColumn column = item.Tag as VirtualGridColumn;
					if( column != null )
						columns.Add( column );
				}
			}

			return columns;
		}

		public void SetColumnWidth( int columnWidth )
		{
			textBoxWidth.Text = columnWidth.ToString();
		}

		ListViewItem GetSelectedItem()
		{
			return listView.SelectedItems.Count > 0 ? listView.SelectedItems[ 0 ] : null;
		}

		int GetSelectedIndex()
		{
			ListViewItem item = GetSelectedItem();
			return ( item != null ) ? item.Index : -1;
		}

		/// <summary>
		/// Removing and reinserting the same item moves it up one slot; nothing moves at index 0 or
		/// when nothing is selected.
		/// </summary>
		void OnButtonMoveUp( object sender, EventArgs e )
		{
			int index = GetSelectedIndex();
			if( index > 0 )
			{
				ListViewItem itemDown = listView.Items[ index ];
				listView.Items.Remove( itemDown );
				listView.Items.Insert( index - 1, itemDown );
			}
			listView.Focus();
		}

		/// <summary>
		/// The index + 1 &lt; Count test keeps the last item in place; with 5 items, index 4 is
		/// left alone.
		/// </summary>
		void OnButtonMoveDown( object sender, EventArgs e )
		{
			int index = GetSelectedIndex();
			if( ( index != -1 ) && ( ( index + 1 ) < listView.Items.Count ) )
			{
				ListViewItem item = listView.Items[ index ];
				item.ImageIndex = listView.Items[ index + 1 ].ImageIndex;
				listView.Items.Remove( item );
				listView.Items.Insert( index + 1, item );
			}
			listView.Focus();
		}

		void CheckCurrentItem( bool bChecked )
		{
			ListViewItem item = GetSelectedItem();
			if( item != null )
			{
				item.Checked = bChecked;
				listView.Focus();
			}
		}

		void OnButtonShow( object sender, EventArgs e )
		{
			CheckCurrentItem( true );
		}

		void OnButtonHide( object sender, EventArgs e )
		{
			CheckCurrentItem( false );
		}

		/// <summary>
		/// Loads the newly selected column's saved width into the text box through the presenter.
		/// </summary>
		void OnSelectedIndexChanged( object sender, System.EventArgs e )
		{
			ListViewItem item = GetSelectedItem();
			if( item != null )
			{
				VirtualGridColumn column = item.Tag as VirtualGridColumn;
				if( column != null )
				{
					_presenter.SelectedColumnChanged( column.Name );
				}
			}
		}

		void OnOK( object sender, EventArgs e )
		{
			_presenter.Save();
		}

		/// <summary>
		/// Runs when focus leaves the width box and stores the typed text, unparsed, for the column
		/// that is selected at that moment.
		/// </summary>
		void OnWidthValidated( object sender, EventArgs e )
		{
			ListViewItem item = GetSelectedItem();
			if( item == null )
				return;

			VirtualGridColumn column = item.Tag as VirtualGridColumn;
			_presenter.SaveColumnWidth( column, textBoxWidth.Text );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.labelFormat = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxWidth = new System.Windows.Forms.TextBox();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelDetails = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeader1 = ( System.Windows.Forms.ColumnHeader )( new System.Windows.Forms.ColumnHeader() );
			this.buttonHide = new System.Windows.Forms.Button();
			this.buttonShow = new System.Windows.Forms.Button();
			this.buttonMoveDown = new System.Windows.Forms.Button();
			this.buttonMoveUp = new System.Windows.Forms.Button();
			this.labelSelect = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.cbxDateFormat = new System.Windows.Forms.ComboBox();
			this.cbxDateTimeFormat = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// labelFormat
			// 
			this.labelFormat.AutoSize = true;
			this.labelFormat.Location = new System.Drawing.Point( 23, 363 );
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.Size = new System.Drawing.Size( 42, 13 );
			this.labelFormat.TabIndex = 27;
			this.labelFormat.Text = "&Format:";
			this.labelFormat.Visible = false;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point( 26, 392 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 305, 2 );
			this.label4.TabIndex = 30;
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Location = new System.Drawing.Point( 212, 328 );
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size( 31, 20 );
			this.textBoxWidth.TabIndex = 26;
			this.textBoxWidth.Validated += new System.EventHandler( this.OnWidthValidated );
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Location = new System.Drawing.Point( 23, 332 );
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size( 176, 13 );
			this.labelWidth.TabIndex = 25;
			this.labelWidth.Text = "&Width of selected column (in pixels):";
			// 
			// labelDetails
			// 
			this.labelDetails.AutoSize = true;
			this.labelDetails.Location = new System.Drawing.Point( 23, 34 );
			this.labelDetails.Name = "labelDetails";
			this.labelDetails.Size = new System.Drawing.Size( 42, 13 );
			this.labelDetails.TabIndex = 17;
			this.labelDetails.Text = "Details:";
			// 
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1} );
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.Location = new System.Drawing.Point( 23, 54 );
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size( 220, 259 );
			this.listView.TabIndex = 18;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler( this.OnSelectedIndexChanged );
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Test";
			this.columnHeader1.Width = 180;
			// 
			// buttonHide
			// 
			this.buttonHide.Location = new System.Drawing.Point( 257, 139 );
			this.buttonHide.Name = "buttonHide";
			this.buttonHide.Size = new System.Drawing.Size( 75, 23 );
			this.buttonHide.TabIndex = 22;
			this.buttonHide.Text = "&Hide";
			this.buttonHide.UseVisualStyleBackColor = true;
			this.buttonHide.Click += new System.EventHandler( this.OnButtonHide );
			// 
			// buttonShow
			// 
			this.buttonShow.Location = new System.Drawing.Point( 257, 110 );
			this.buttonShow.Name = "buttonShow";
			this.buttonShow.Size = new System.Drawing.Size( 75, 23 );
			this.buttonShow.TabIndex = 21;
			this.buttonShow.Text = "&Show";
			this.buttonShow.UseVisualStyleBackColor = true;
			this.buttonShow.Click += new System.EventHandler( this.OnButtonShow );
			// 
			// buttonMoveDown
			// 
			this.buttonMoveDown.Location = new System.Drawing.Point( 257, 81 );
			this.buttonMoveDown.Name = "buttonMoveDown";
			this.buttonMoveDown.Size = new System.Drawing.Size( 75, 23 );
			this.buttonMoveDown.TabIndex = 20;
			this.buttonMoveDown.Text = "Move &Down";
			this.buttonMoveDown.UseVisualStyleBackColor = true;
			this.buttonMoveDown.Click += new System.EventHandler( this.OnButtonMoveDown );
			// 
			// buttonMoveUp
			// 
			this.buttonMoveUp.Location = new System.Drawing.Point( 257, 52 );
			this.buttonMoveUp.Name = "buttonMoveUp";
			this.buttonMoveUp.Size = new System.Drawing.Size( 75, 23 );
			this.buttonMoveUp.TabIndex = 19;
			this.buttonMoveUp.Text = "Move &Up";
			this.buttonMoveUp.UseVisualStyleBackColor = true;
			this.buttonMoveUp.Click += new System.EventHandler( this.OnButtonMoveUp );
			// 
			// labelSelect
			// 
			this.labelSelect.AutoSize = true;
			this.labelSelect.Location = new System.Drawing.Point( 23, 8 );
			this.labelSelect.Name = "labelSelect";
			this.labelSelect.Size = new System.Drawing.Size( 193, 13 );
			this.labelSelect.TabIndex = 16;
			this.labelSelect.Text = "Select the columns you want to display.";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point( 176, 409 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 75, 23 );
			this.buttonOK.TabIndex = 31;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler( this.OnOK );
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point( 257, 409 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 75, 23 );
			this.buttonCancel.TabIndex = 32;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// cbxDateFormat
			// 
			this.cbxDateFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDateFormat.FormattingEnabled = true;
			this.cbxDateFormat.Location = new System.Drawing.Point( 72, 359 );
			this.cbxDateFormat.Name = "cbxDateFormat";
			this.cbxDateFormat.Size = new System.Drawing.Size( 172, 21 );
			this.cbxDateFormat.TabIndex = 28;
			this.cbxDateFormat.Visible = false;
			// 
			// cbxDateTimeFormat
			// 
			this.cbxDateTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDateTimeFormat.FormattingEnabled = true;
			this.cbxDateTimeFormat.Location = new System.Drawing.Point( 72, 359 );
			this.cbxDateTimeFormat.Name = "cbxDateTimeFormat";
			this.cbxDateTimeFormat.Size = new System.Drawing.Size( 172, 21 );
			this.cbxDateTimeFormat.TabIndex = 29;
			this.cbxDateTimeFormat.Visible = false;
			// 
			// VirtualGridChooseColumns
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size( 355, 441 );
			this.Controls.Add( this.labelFormat );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.textBoxWidth );
			this.Controls.Add( this.labelWidth );
			this.Controls.Add( this.labelDetails );
			this.Controls.Add( this.listView );
			this.Controls.Add( this.buttonHide );
			this.Controls.Add( this.buttonShow );
			this.Controls.Add( this.buttonMoveDown );
			this.Controls.Add( this.buttonMoveUp );
			this.Controls.Add( this.labelSelect );
			this.Controls.Add( this.buttonOK );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.cbxDateFormat );
			this.Controls.Add( this.cbxDateTimeFormat );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VirtualGridChooseColumns";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Choose Columns";
			this.ResumeLayout( false );
			this.PerformLayout();

		}
	}

	/// <summary>
	/// _mesaApi and _gridID are set only in Initialize, so the other methods need Initialize to run
	/// first.
	/// </summary>
	class VirtualGridChooseColumnsPresenter
	{
		string _gridID;
		Mesa.MesaApi _mesaApi;
		IVirtualGridChooseColumnsView _view;
		List<VirtualGridColumn> _columns;

		public VirtualGridChooseColumnsPresenter( IVirtualGridChooseColumnsView view )
		{
			_view = view;
		}

		public void Initialize( object mesaApi, List<VirtualGridColumn> columns, string gridID )
		{
			// The as cast leaves _mesaApi null if the object is not a MesaApi, and the registry
			// call in the loop would then throw.
			_mesaApi = mesaApi as Mesa.MesaApi;
			_columns = columns;
			_gridID = gridID;
			string value = string.Empty;

			foreach( VirtualGridColumn column in columns )
			{
				// A column with no stored value keeps its current Position; stored text that does
				// not parse becomes -1, which means hidden.
				if( _mesaApi.RegistryGetKeyValue( _gridID, column.Name, ref value ) )
				{
					column.Position = MesaUtilities.MesaUtilsBase.ParseInteger( value, -1 );
				}
			}
			// Sorts the caller's list in place with CompareTo, so shown columns come first by
			// saved position and hidden ones follow by caption.
			_columns.Sort();

			_view.LoadColumns( _columns );
		}

		public void SelectedColumnChanged( string columnName )
		{
			Mesa.TorlaroUserRegistry ur = new Mesa.TorlaroUserRegistry( "VirtualGrid" );
			int width;
			// Widths come from a separate user registry under "VirtualGrid" rather than the API
			// used for positions; 100 is used when nothing is stored.
			if( !ur.GetRegistryKeyValue( _gridID, columnName, out width ) )
				width = 100;

			_view.SetColumnWidth( width );
		}

		public void Save()
		{
			// Works in two passes: every column is first written as -1, then each checked column
			// is rewritten with its index among the checked items. Example: with columns A, B, C
			// and only C then A checked in list order, the stored values are C=0, A=1, B=-1.
			List<VirtualGridColumn> selectedColumns = _view.GetSelectedColumns();

			// mark all columns as hidden
			string value = "-1";
			for( int index = 0; index < _columns.Count; index++ )
			{
				VirtualGridColumn column = _columns[ index ];
				_mesaApi.RegistrySetKeyValue( _gridID, column.Name, value );
			}

			// save all selected columns
			for( int index = 0; index < selectedColumns.Count; index++ )
			{
				VirtualGridColumn column = selectedColumns[ index ];
				_mesaApi.RegistrySetKeyValue( _gridID, column.Name, index.ToString() );
			}
		}

		/// <summary>
		/// Stores the raw text, so whatever the user typed is what SelectedColumnChanged later
		/// reads back.
		/// </summary>
		public void SaveColumnWidth( VirtualGridColumn column, string value )
		{
			Mesa.TorlaroUserRegistry ur = new Mesa.TorlaroUserRegistry( "VirtualGrid" );
			ur.SetRegistryKeyValue( _gridID, column.Name, value );
		}
	}

	public class VirtualGridColumn : System.IComparable
	{
		public VirtualGridColumn( string name, string caption )
		{
			Name = name;
			Caption = caption;
			Sortable = true;
			Position = -1;
			DefaultPos = -1;
		}

		public VirtualGridColumn( string name, string caption, int defaultPosition )
		{
			Name = name;
			Caption = caption;
			Sortable = true;
			Position = -1;
			DefaultPos = defaultPosition;
		}

		/// <summary>
		/// Example: Position 2 sorts before Position 5, and both sort before any column at -1; two
		/// columns at -1 are ordered by Caption. Null or any other type throws ArgumentException.
		/// </summary>
		public int CompareTo( object obj )
		{
			if( obj is VirtualGridColumn )
			{
				VirtualGridColumn other = ( VirtualGridColumn )obj;

				// Unchecked is bigger
				if( ( Position == -1 ) && ( other.Position > -1 ) )
					return 1;
				if( ( other.Position == -1 ) && ( Position > -1 ) )
					return -1;

				// Both checked, compare positions
				if( ( Position > -1 ) && ( other.Position > -1 ) )
					return Position.CompareTo( other.Position );

				// Both unchecked, just use caption
				return Caption.CompareTo( other.Caption );
			}
			else
			{
				throw new ArgumentException( "object is not a VirtualGridColumn" );
			}
		}

		public string Name
		{
			get;
			set;
		}

		public string Caption
		{
			get;
			set;
		}

		public bool Sortable
		{
			get;
			set;
		}

		public int Position
		{
			get;
			set;
		}

		public int DefaultPos
		{
			get;
			set;
		}

		public object Tag
		{
			get;
			set;
		}
	}
}
