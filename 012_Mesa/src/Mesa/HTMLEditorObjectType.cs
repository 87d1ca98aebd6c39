/*
 * A modal picker that lists the object types that may be designed and returns the chosen type id.
 * The constructor fills the list at once from the shared request manager, keeps only types for
 * which CanDesign is true, and preselects type 4. A double-click or Enter stores the selected
 * row's key as ObjectType and closes with OK; Escape closes with Cancel. ObjectType stays -1 if no
 * single row was selected, even when the result is OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Domain;
using FindObject;

using SolvoTro;

using Infragistics.Win.UltraWinListView;
using MesaApi;
using System.Linq;
using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Summary description for SelectObjectTypeDlg.
	/// </summary>
	public class HtmlEditorObjectType : System.Windows.Forms.Form
	{
    private MesaApiUi _mesaApiUi;
    private UltraListView ultraListView;

    /// <summary>
    /// Type ids that CanDesign excludes unless they are custom items.
    /// </summary>
    private static readonly int[] _filteredObjectTypes = { 16, 18, 14, 17, 1, 5, 53, 7, 58 };

    private System.ComponentModel.IContainer components = null;
    private Domain.CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
    /// <summary>
    /// Remains -1 when no row was selected or the key does not parse, including after an OK result.
    /// </summary>
    private int _selObjectType = -1;

    public HtmlEditorObjectType(MesaApiUi mesaApiUi)
		{
      _mesaApiUi = mesaApiUi;
			InitializeComponent();
      LoadObjectTypes();
		}

    /// <summary>
    /// Some ObjectTypes should not be shown or editable within the editor
    /// as they are filtered on the server and can lead to memory errors
    /// </summary>
    /// <param name="objectType"></param>
    /// <returns></returns>
    public static bool CanDesign(int objectType)
    {
      // Custom items pass regardless of the list; any other id must be positive and absent from
      // _filteredObjectTypes, so 0 and 16 fail while 4 passes.
      if (MesaSchema.IsCustomItem(objectType))
      {
        return true;
      }
      return objectType > 0 && Array.IndexOf<int>(_filteredObjectTypes, objectType) == -1;
    }

    #region private
    private void LoadObjectTypes()
    {
      // get the object types from the api
      List<SchemaObject> objectTypes = _requestManager.GetObjectTypeList(ObjectVisibility.All, true).ToList();

      // sort the types, so that they are shown correctly
      objectTypes.Sort();
      // The order comes from SchemaObject's own comparison; the 16-pixel image list is attached
      // before items are added so that their image indexes resolve against it.
      ultraListView.ViewSettingsList.ImageList = _mesaApiUi.ImageManager.GetImageList(ImageSize.Sixteen);
      SchemaObject objectType = null;
      for (int cnt = 0; cnt < objectTypes.Count; cnt++)
      {
        objectType = objectTypes[cnt];
        if (CanDesign(objectType.Id))
        {
          // The key is the id as a string, which SetObjectType parses back; the text is the type's
          // ToString.
          UltraListViewItem item = this.ultraListView.Items.Add(objectType.Id.ParseString(), objectType.ToString());
          int imageIndex = _mesaApiUi.ImageManager.GetImageIndex(objectType.Id, ImageSize.Sixteen);
          item.Appearance.Image = imageIndex;
          // Type 4 is the default choice; if it is absent or filtered out, no row starts selected.
          if (objectType.Id == 4)
          {
            this.ultraListView.SelectedItems.Add(item);
            item.Activate();
          }
        }
      }
    }

    #endregion

    #region properties
    public int ObjectType
    {
      get
      {
        return _selObjectType;
      }
    }

    /// <summary>
    /// This gets called to set the ObjectType when one is selected and the dialog is closed
    /// </summary>
    private void SetObjectType()
    {
      if (ultraListView.SelectedItems.Count == 1)
      {
        // The key is parsed with -1 as the fallback, which matches the unselected value.
        _selObjectType = ((string)((KeyedSubObjectBase)ultraListView.SelectedItems[0]).Key).ParseInteger(-1);
      }
    }
    #endregion

    #region events
    /// <summary>
    /// Fires on any double-click in the list, including empty space, so OK can be returned with
    /// ObjectType still -1.
    /// </summary>
    private void OnListDoubleClick(object sender, EventArgs e)
    {
      SetObjectType();
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
      if (e.KeyCode == Keys.Return)
      {
        SetObjectType();
        this.DialogResult = DialogResult.OK;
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
            this.ultraListView = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraListView
            // 
            this.ultraListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraListView.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ultraListView.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.ultraListView.Location = new System.Drawing.Point(0, 0);
            this.ultraListView.Name = "ultraListView";
            this.ultraListView.Size = new System.Drawing.Size(279, 202);
            this.ultraListView.TabIndex = 2;
            this.ultraListView.Text = "ultraListView";
            this.ultraListView.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ultraListView.ViewSettingsDetails.FullRowSelect = true;
            this.ultraListView.ViewSettingsList.MultiColumn = false;
            this.ultraListView.DoubleClick += new System.EventHandler(this.OnListDoubleClick);
            this.ultraListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            // 
            // SelectObjectTypeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(279, 202);
            this.Controls.Add(this.ultraListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectObjectTypeDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select item type";
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
    #endregion
	}
}
