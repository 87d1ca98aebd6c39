/*
 * A popup form that lists the fields of one object type and lets the user pick one. On load,
 * LoadDropDownFields builds a FindObject for the object type given to the constructor, keeps only
 * the fields IsFieldAllowed accepts, and preselects the first row. A double-click or Enter on the
 * single selected row runs SelectField, which stores the field, raises Selected on the form's
 * thread and closes the form. Escape or a loss of activation closes the form without a selection.
 * WndProc answers non-client hit tests so that a bottom strip and its right corner act as resize
 * grips.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using FindObject;

using Infragistics.Win.UltraWinListView;
using SolvoTro;

namespace Mesa
{
  public delegate void HTMLEditorFieldSelected(FindObject.Field field);

	/// <summary>
	/// Summary description for HTMLEditorFields.
	/// </summary>
	public class HTMLEditorFields : System.Windows.Forms.Form
	{
    /// <summary>
    /// Win32 message ids handled in WndProc: non-client hit testing and activation changes of the
    /// non-client area.
    /// </summary>
    private const int WM_NCHITTEST = 0x0084;
    private const int WM_NCACTIVATE = 0x0086;

    private MesaApiUi _mesaApiUi;
    /// <summary>
    /// Object type whose fields are listed; it is read only when the list is loaded.
    /// </summary>
    private int _objectType;
    /// <summary>
    /// Stays null until SelectField succeeds; exposed through the Field property.
    /// </summary>
    private FindObject.Field _selectedField;
    private UltraListView cbFields;
    /// <summary>
    /// Raised with the chosen field just before the form closes.
    /// </summary>
    public event HTMLEditorFieldSelected Selected;
    
    private System.ComponentModel.IContainer components = null;

		public HTMLEditorFields(MesaApiUi mesaApiUi, int objectType)
		{
      _mesaApiUi = mesaApiUi;
      _objectType = objectType;
			InitializeComponent();
		}

    /// <summary>
    /// Specify whether or not we want a border by not filling out
    /// the capStyle parameter for the window.
    /// </summary>
    public bool Border
    {
      // Only false has an effect; setting true leaves the current border style unchanged.
      set
      {
        if (value == false)
        {
          this.FormBorderStyle = FormBorderStyle.None;
        }
      }
    }

    public Field Field
    {
      get
      {
        return _selectedField;
      }
    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ClassStyle &= ~(0x00C00000);
        return cp;
      }
    }

    /// <summary>
    /// A strip 16 pixels high along the bottom of the client area; with the 296x146 client size set
    /// in InitializeComponent it spans y 130 to 146.
    /// </summary>
    private Rectangle BottomGripBounds
    {
      get
      {
        Rectangle r = this.ClientRectangle;
        r.Y = r.Bottom - 16;
        r.Height = 16;
        return r;
      }
    }
    /// <summary>
    /// The rightmost 8 pixels of the bottom strip; the client rectangle starts at x 0, so Width - 8
    /// is its left edge, which is 288 for a width of 296.
    /// </summary>
    private Rectangle BottomRightGripBounds
    {
      get
      {
        Rectangle r = this.BottomGripBounds;
        r.X = r.Width - 8;
        r.Width = 8;
        return r;
      }
    }

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        // auto-close form if it is released (form.Deactivate sometimes doesn't work because of Dispose of HTML Control).
        case (WM_NCACTIVATE):
          // A zero wParam means the non-client area is being drawn inactive, that is, the form
          // lost activation, so it closes itself like a dropdown.
          if (m.WParam == (System.IntPtr)0)
          {
            this.Close();
          }
          break;
        // resize
        case WM_NCHITTEST:
          // For hit tests, lParam holds the cursor in screen coordinates; they are converted to
          // client coordinates before being compared with the grip rectangles.
          int x = WindowsHeader.LOWORD(m.LParam);
          int y = WindowsHeader.HIWORD(m.LParam);
          Point p = PointToClient(new Point(x, y));

          // Right Border, Grip = 17
          if (BottomRightGripBounds.Contains(p))
          {
            // The corner is tested first because it lies inside the bottom strip; 17 is the Win32
            // hit-test code for the bottom-right sizing corner, and returning here keeps
            // base.WndProc from replacing the result.
            m.Result = (System.IntPtr)17;
            return;
          }
          // Bottom Border, HeightGrip = 15
          if (BottomGripBounds.Contains(p))
          {
            // 15 is the bottom-edge hit-test code, so dragging here resizes the height only.
            m.Result = (System.IntPtr)15;
            return;
          }	
          break;
      }

      base.WndProc (ref m);
    }

    #region private
    /// <summary>
    /// Rejects item types 1, 2, 4, 5 and 6 outright. Otherwise a field with an empty Chain passes,
    /// and a chained field passes only if no comma-separated segment starts with '['. For example,
    /// a chain of "12,[7]" is rejected while "12,7" is kept.
    /// </summary>
    private bool IsFieldAllowed(FindObject.Field field)
    {
      // Link Fields ItemTypes are 1, 2, 5, 6 when used in non CS Linked object types
      // if they are known to be CS Linked then the item types are 8, 9, 10, 11
      // Link Collection fields are also never allowed
      if (field.ItemType == 1 || field.ItemType == 2 || field.ItemType == 5 || field.ItemType == 6 || field.ItemType == 4)
      {
        return false;
      }
      else
      {
        // allow straight fields
				if (field.Chain.Length == 0)
        {
          return true;
        }
        else
        {
					string[] arList = field.Chain.Split(',');
          foreach(string s in arList)
          {
            if (s.StartsWith("["))
            {
              return false;
            }
          }

          return true;
        }
      }
    }

    private void LoadDropDownFields()
    {
      // prevent selection changed event from firing while clearing the combo box
      cbFields.BeginUpdate();
      cbFields.Items.Clear();

      // Fields come from a FindObject built for the constructor's object type; each allowed field
      // is stored as its item's Value so that SelectField can read it back.
      FindObject.FindObject fo = new FindObject.FindObject(_objectType, _mesaApiUi);
      foreach (FindObject.Field field in fo.Fields)
      {
        if (IsFieldAllowed(field) == false)
        {
          continue;
        }
        UltraListViewItem i = new UltraListViewItem();

        i.Value = field;

        cbFields.Items.Add(i);
      }

      cbFields.EndUpdate();
      // Focusing the list and preselecting the first row lets Enter pick it at once; with no
      // allowed fields nothing is selected, and Enter then does nothing.
      cbFields.Select();
      if (cbFields.Items.Count > 0)
      {
        cbFields.SelectedItems.Add(cbFields.Items[0]);
      }
      
    }
    #endregion

    #region events
    private void OnLoad(object sender, EventArgs e)
    {
      LoadDropDownFields();
    }

    private void SelectField()
    {
      // SelectionType is Single, so this fails only when nothing is selected.
      if (cbFields.SelectedItems.Count == 1)
      {
        UltraListViewItem item = cbFields.SelectedItems[0];
        Field field = item.Value as FindObject.Field;
        if (field != null)
        {
          _selectedField = field;
          if (Selected != null)
          {
            // Invoke runs the handlers synchronously on the form's thread, before Close.
            this.Invoke(Selected, new object[] {field});
          }
          this.Close();
        }
      }
    }

    private void OnItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
    {
      SelectField();
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        SelectField();
      }
      // Escape closes without setting the selected field, so Field stays null.
      if (e.KeyCode == Keys.Escape)
      {
        this.Close();
      }
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbFields = new Infragistics.Win.UltraWinListView.UltraListView();
			((System.ComponentModel.ISupportInitialize)(this.cbFields)).BeginInit();
			this.SuspendLayout();
			// 
			// cbFields
			// 
			this.cbFields.Dock = System.Windows.Forms.DockStyle.Fill;
      this.cbFields.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
			this.cbFields.Location = new System.Drawing.Point(0, 0);
			this.cbFields.Name = "cbFields";
			this.cbFields.ShowGroups = false;
			this.cbFields.Size = new System.Drawing.Size(296, 146);
			this.cbFields.TabIndex = 1;
      this.cbFields.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
			this.cbFields.ViewSettingsDetails.AllowColumnMoving = false;
			this.cbFields.ViewSettingsDetails.ColumnsShowSortIndicators = false;
			this.cbFields.ViewSettingsDetails.FullRowSelect = true;
			this.cbFields.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
			this.cbFields.ViewSettingsList.MultiColumn = false;
			this.cbFields.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.cbFields.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.OnItemDoubleClick);
			// 
			// HTMLEditorFields
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(296, 146);
			this.ControlBox = false;
			this.Controls.Add(this.cbFields);
			this.ForeColor = System.Drawing.Color.Black;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HTMLEditorFields";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.cbFields)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
    #endregion
	}
}
