/*
 * A modal picker dialog that lists object types in a single-select view and returns the chosen
 * type through ObjectType, with DialogResult OK. The constructor builds the controls and creates a
 * presenter that gets this form as its view. Initialize forwards the API object to that presenter,
 * and LoadObjectTypes fills the list and preselects an entry. Enter, double-click and the OK
 * button all go through SelectedObjectType, while Escape and Cancel close the dialog with Cancel.
 */
using CBMailMerge;
using ElneVik;
using Infragistics.Win.UltraWinListView;
using Mesa;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
	/// <summary>
	/// Object Picker Dialog
	/// </summary>
	public class ObjectTypePicker : Form, IObjectTypePickerView
	{
		#region Events/Delegates

		public delegate void SelectedEventHandler( int objectType );

		#endregion


		#region Private data

		private int _objectType;
		private Mesa.MRUFormPosition _mruSize;
		private ObjectTypePickerPresenter _presenter;

		private System.ComponentModel.IContainer components = null;
		private UltraListView ultraListView;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		#endregion

		/// <summary>
		/// Object Picker Dialog
		/// </summary>
		public ObjectTypePicker()
		{
			// -1 means no type was chosen, and it stays -1 when the dialog is cancelled.
			_objectType = -1;
			InitializeComponent();

			_mruSize = new MRUFormPosition( this, "OutlookAddin_ObjectType" );
			// The saved location is ignored, so StartPosition CenterScreen decides where the form
			// opens.
			_mruSize.IgnoreLocation = true; 
			_presenter = new ObjectTypePickerPresenter( this );


			//register for some events
			this.ultraListView.KeyDown += OnListViewKeyDown;
			this.ultraListView.DoubleClick += OnListViewDoubleClick;
		}

		#region Properties

		public int ObjectType
		{
			get{ return _objectType; }
			set{ _objectType = value; }
		}

		#endregion

		#region Event Handlers

		private void OnListViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Enter )
			{
				SelectedObjectType();
			}
			if( e.KeyCode == Keys.Escape )
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		void OnListViewDoubleClick( object sender, EventArgs e )
		{
			SelectedObjectType();
		}

		#endregion
		
		private void SelectedObjectType()
		{
			// With no item selected, Enter and double-click leave the dialog open and ObjectType
			// unchanged.
			if( this.ultraListView.SelectedItems.Count == 1 )
			{
				// Value holds the ObjectTypeInfo that LoadObjectTypes stored on the item.
				ObjectTypeInfo oi = this.ultraListView.SelectedItems[0].Value as ObjectTypeInfo;
				_objectType = oi.ObjectType;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		#region IObjectTypePickerView

		public void Initialize( object mesaApi )
		{
			_presenter.Initialize( mesaApi as MesaApiUi );
		}

		public void LoadObjectTypes( List<ObjectTypeInfo> objTypes, int selObjType )
		{
			this.ultraListView.Items.Clear();

			List<UltraListViewItem> items = new List<UltraListViewItem>();
			// For example, types 3, 5 and 7 with selObjType 5 select the second item. If nothing
			// matches, such as -1, the first item is selected, and an empty list selects nothing.
			// With duplicate types, the last match wins.
			UltraListViewItem selItem = null;
			for( int i = 0 ; i < objTypes.Count ; ++i )
			{
				ObjectTypeInfo oi = objTypes[i];
				UltraListViewItem item = new UltraListViewItem();
				item.Value = oi;
				item.Appearance.Image = oi.Image;
				items.Add( item );
				if( oi.ObjectType == selObjType )
				{
					selItem = item;
				}
			}
			this.ultraListView.Items.AddRange( items.ToArray() );
			if( selItem != null )
			{
				this.ultraListView.SelectedItems.Clear();
				this.ultraListView.SelectedItems.Add( selItem );
			}
			else if( this.ultraListView.Items.Count > 0 )
			{
				this.ultraListView.SelectedItems.Add( this.ultraListView.Items[0] );
			}
			// Focusing the list lets Enter and Escape reach OnListViewKeyDown at once.
			this.ultraListView.Focus();
			this.ActiveControl = this.ultraListView;
		}

		#endregion

		private void OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
		}

		private void OnOK(object sender, EventArgs e)
		{
			SelectedObjectType();
		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.ultraListView = new Infragistics.Win.UltraWinListView.UltraListView();
			this.label = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			( (System.ComponentModel.ISupportInitialize)( this.ultraListView ) ).BeginInit();
			this.SuspendLayout();
			// 
			// ultraListView
			// 
			this.ultraListView.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.ultraListView.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
			this.ultraListView.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
			this.ultraListView.Location = new System.Drawing.Point( 12, 30 );
			this.ultraListView.Name = "ultraListView";
			this.ultraListView.Size = new System.Drawing.Size( 304, 161 );
			this.ultraListView.TabIndex = 1;
			this.ultraListView.Text = "ultraListView";
			this.ultraListView.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
			this.ultraListView.ViewSettingsDetails.AllowColumnMoving = false;
			this.ultraListView.ViewSettingsDetails.AllowColumnSizing = false;
			this.ultraListView.ViewSettingsDetails.FullRowSelect = true;
			this.ultraListView.ViewSettingsList.MultiColumn = false;
			this.ultraListView.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler( this.OnItemSelectionChanged );
			// 
			// label
			// 
			this.label.AutoSize = true;
			this.label.Location = new System.Drawing.Point( 12, 9 );
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size( 85, 13 );
			this.label.TabIndex = 0;
			this.label.Text = "Select item type:";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point( 160, 205 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler( this.OnOK );
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 241, 205 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler( this.OnCancel );
			// 
			// ObjectTypePicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 328, 240 );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.label );
			this.Controls.Add( this.ultraListView );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ObjectTypePicker";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Torlaro - New Item";
			( (System.ComponentModel.ISupportInitialize)( this.ultraListView ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
