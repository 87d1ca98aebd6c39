/*
 * Collects the details of a new object type in a WinForms user control: singular and plural names,
 * an icon, a track-deletion flag, optional auto-naming text, and a checkbox list of places where
 * the object shows. Initialize looks up an existing schema object through the shared request
 * manager and fills the names. It also fills the list through LoadShowModes, which turns show and
 * hide bit masks into checked items; ShowMode and HideMode turn the checked state back into masks.
 * The icon comes from embedded GIF resources keyed by imageKey. Edits to the names and the icon
 * are reported through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Domain;
using MesaUtilities;
using MesaApi;

namespace Mesa
{
	/// <summary>
	/// Control for entering the details of a new object type.
	/// </summary>
	public class AddObjectControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Default image key
		/// </summary>
		private const string defaultImageKey = "0";

		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtNamePlural;
		private Infragistics.Win.Misc.UltraLabel ultraLabel2;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtNameSingular;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.Misc.UltraLabel ultraLabel12;
		/// <summary>
		/// Each item carries a ShowModes or HideModes value in its Tag. The checked states are the
		/// only place the current modes are held, and they are read back only when ShowMode or
		/// HideMode is asked for.
		/// </summary>
		private CBListView lvShow;

		/// <summary>
		/// Fired when the singular name is changed
		/// </summary>
		[Description("Fired when the singular name is changed")]
		public event EventHandler NameSingularChanged;

		/// <summary>
		/// Fired when the plural name is changed
		/// </summary>
		[Description("Fired when the plural name is changed")]
		public event EventHandler NamePluralChanged;

		#region Properties

		/// <summary>
		/// The singular name for an object being added
		/// </summary>
		public string NameSingular
		{
			get { return txtNameSingular.Text; }
			set { txtNameSingular.Text = value; }
		}

		/// <summary>
		/// The plural name for an object being added
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string NamePlural
		{
			get { return txtNamePlural.Text; }
			set { txtNamePlural.Text = value; }
		}

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TrackDeletion
		{
			get { return this.chkTrackDeletion.Checked; }
			set { this.chkTrackDeletion.Checked = value; }
		}

		/// <summary>
		/// The chosen image key
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageKey
		{
			get { return imageKey; }
			set 
			{ 
				// Loads the image at once but raises no ImageChanged. If the key has no matching
				// resource, the default key ends up stored, so the getter may not return the value
				// that was set.
				LoadImage(value);
			}
		}

		/// <summary>
		/// The show mode for an object
		/// </summary>
		public int ShowMode
		{
			get { return GetShowMode(); }
		}

		/// <summary>
		/// Gets the combined show mode by iterating the list and adding the show mode
		/// of each item that is checked
		/// </summary>
		/// <returns>The combined show mode value</returns>
		private int GetShowMode()
		{
			// Sums the Tag values of checked items holding ShowModes; hide-mode items fail the
			// type test and are skipped. For example, checked items tagged with modes of values 1
			// and 16 give 17, and an empty or fully unchecked list gives 0.
			int showMode = 0;
			ListViewItem li = null;

			for (int i = 0; i < lvShow.Items.Count; i++)
			{
				li = lvShow.Items[i];
				if (li.Checked)
				{
					if (li.Tag is ShowModes)
						showMode += (int)li.Tag;
				}
			}
			return showMode;
		}

        /// <summary>
        /// The hide mode for an object
        /// </summary>
        public int HideMode
        {
            get { return GetHideMode(); }
        }

        /// <summary>
        /// Gets the combined hide mode by iterating the list and adding the hide mode
        /// of each item that is not checked
        /// </summary>
        /// <returns>The combined hide mode value</returns>
        private int GetHideMode()
        {
            int hideMode = 0;
            ListViewItem li = null;

            for (int i = 0; i < lvShow.Items.Count; i++)
            {
                li = lvShow.Items[i];
                // This is the reverse of GetShowMode: an unchecked hide-mode item means the object
                // is hidden there, so its value is added. With LoadShowModes this round-trips,
                // because a bit set in its hideModes argument leaves the item unchecked and is
                // added back here.
                if (!li.Checked)
                {
                    if (li.Tag is HideModes)
                        hideMode += (int)li.Tag;
                }
            }
            return hideMode;
        }


        /// <summary>
        /// Set by the ObjectType property and by Initialize, and handed to the image picker in
        /// btnIcon_Click.
        /// </summary>
        private int objectType = 0;
		/// <summary>
		/// Specifies the object type of the object we are working with
		/// </summary>
        [DefaultValue(0), Description("Specifies the object type of the object we are working with")]
		public int ObjectType
		{
			get 
			{
				return this.objectType; 
			}
			set			
			{
				this.objectType = value;
				// Keeps the auto-naming box in step with the type. The auto-naming group is shown
				// only for a positive type, so zero or a negative value hides it.
				this.txtAutoNaming.ObjectType = this.objectType;
				this.gbxAutoName.Visible = (this.objectType > 0);
			}
		}
		
		/// <summary>
		/// Specifies the auto naming text
		/// </summary>
		[DefaultValue(""), Description("Specifies the auto naming text")]
		public string AutoNameText
		{
			get
			{
				return this.txtAutoNaming.Text;
			}
			set
			{
				this.txtAutoNaming.Text = value;
			}
		}

		/// <summary>
		/// Specifies whether auto naming is enabled 
		/// </summary>
		[DefaultValue(false), Description("Specifies whether auto naming is enabled")]
		public bool AutoNameEnabled
		{
			// Reads true only when the box is checked and the text passes txtAutoNaming.IsValid(),
			// so setting true can still read back false.
			get { return this.chkAutoName.Checked && this.txtAutoNaming.IsValid(); }
			set { this.chkAutoName.Checked = value; }
		}

		/// <summary>
		/// Captures the shared OutlookRequestManager instance once, when the control is
		/// constructed.
		/// </summary>
		private readonly Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;

		/// <summary>
		/// Gets the related CBRestRequestManager
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Domain.CBRestRequestManager RequestManager
		{
			get { return _requestManager; }
		}


		#endregion //Properties

		public AddObjectControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// With type 0 and no schema this takes the else branch of Initialize, so the names
			// start empty and the list uses the fixed default mask. LoadImage then shows the
			// default icon, because imageKey starts as the default key.
			this.Initialize(0, null);

            LoadImage();
        }

        /// <summary>
        /// Load show modes
        /// </summary>
        /// <param name="objectType">Object Type</param>
        /// <param name="showModes">Show Mode</param>
        /// <param name="hideModes">Hide Mode</param>
        public void LoadShowModes(int objectType, int showModes, int hideModes) {
            // Redrawing is held off until EndUpdate. Clearing first keeps repeated calls from
            // stacking duplicate items.
            this.lvShow.BeginUpdate();
			this.lvShow.Items.Clear();

			List<ShowModes> showModeList = MesaUtilsBase.GetEnumList<ShowModes>();
			ShowModes sm;
			ListViewItem li = null;
			String modeName = String.Empty;
			
			//iterate through each availalbe ShowMode and check if the argument showMode includes the mode
			for (int i = 0; i < showModeList.Count; i++)
			{
			    sm = showModeList[i];
			    // A mode with an empty name gets no item, so GetShowMode and GetHideMode can never
			    // report it even if the incoming mask had its bit set.
			    modeName = GetShowModeName(sm, objectType);
			    if (!String.IsNullOrEmpty(modeName))
			    {
			        li = this.lvShow.Items.Add(modeName);
			        li.Tag = sm;
			        // A show-mode item is checked when its bit is present; with showModes 5, a
			        // mode of value 4 is checked and a mode of value 2 is not.
			        li.Checked = ((showModes & (int) sm) > 0);
			    }
			}

			List<HideModes> hideModeList = MesaUtilsBase.GetEnumList<HideModes>();
			HideModes hm;
			
			//iterate through each availalbe HideMode and check if the argument hideMode includes the mode
			for (int i = 0; i < hideModeList.Count; i++)
			{
				hm = hideModeList[i];
				modeName = GetShowModeName(hm, objectType);
				if (!String.IsNullOrEmpty(modeName))
				{
					li = this.lvShow.Items.Add(modeName);
					li.Tag = hm;
					// A hide-mode item is checked when its bit is absent, since the list asks
					// where the item should show.
					li.Checked = ((hideModes & (int)hm) == 0);
				}
			}
			this.lvShow.EndUpdate();
		}

		/// <summary>
		/// Converts a show or hide mode to its display name
		/// </summary>
		/// <param name="mode">The object to convert</param>
		/// <param name="objectType">Object Type</param>
		/// <returns>The show mode name</returns>
		private string GetShowModeName(object mode, int objectType)
		{
			string retVal = String.Empty;
			ShowModes sm = 0;
			HideModes hm = 0;

			// A mode of neither enum type, or a zero value, leaves both locals at 0 and yields the
			// empty string.
			if (mode is ShowModes) sm = (ShowModes)mode;
			else if (mode is HideModes) hm = (HideModes)mode;

			if (sm != 0)
			{
				// Link and Resource types drop New Menu and Copy to; DataHound, DataList and
				// Planner drop those too and, below, Search. Only the four captions set here can
				// be returned, so every other mode is left out of the list.
				switch (objectType)
				{
					case (int)MesaUtilities.ObjectTypes.Link:
					case (int)MesaUtilities.ObjectTypes.Resource:
						if (sm == ShowModes.AllowNew || sm == ShowModes.AllowNewRelated) return string.Empty;
						break;

					case (int)MesaUtilities.ObjectTypes.DataHound:
					case (int)MesaUtilities.ObjectTypes.DataList:
					case (int)MesaUtilities.ObjectTypes.Planner:
						if (sm == ShowModes.AllowNew || sm == ShowModes.AllowNewRelated) return string.Empty;
						break;
				}

				switch (sm)
				{
					case ShowModes.AllowNew:
						retVal = "New Menu";
						break;

					case ShowModes.AllowNewRelated:
						retVal = "Copy to";
						break;
				}
			}
			else if (hm != 0)
			{
				switch (objectType)
				{
					case (int)MesaUtilities.ObjectTypes.DataHound:
					case (int)MesaUtilities.ObjectTypes.DataList:
					case (int)MesaUtilities.ObjectTypes.Planner:
						if (hm == HideModes.FindWindow) return string.Empty;
						break;
				}

				switch (hm)
				{
					case HideModes.FindWindow:
						retVal = "Search";
						break;

					case HideModes.RelatedList:
						retVal = "Linked Items";
						break;
				}
			}
			return retVal;
		}

        /// <summary>
        /// Initialize Show Mode
        /// </summary>
        /// <param name="objectType">Object Type</param>
        /// <param name="schema">Mesa Schema</param>
        public void Initialize(int objectType, MesaSchema schema)
        {
            // Assigns the field rather than the ObjectType property, so the auto-naming box and
            // its group visibility are not updated here.
            this.objectType = objectType;
			SchemaObject dso = null;

            // The schema only gates the lookup, which goes through RequestManager by type. A null
            // schema or a type of 0 or less falls to the else branch.
            if (schema != null && objectType > 0)
				dso = this.RequestManager.GetSchemaObject(objectType);

			if (dso != null)
            {
                this.NameSingular = dso.SingularName;
                this.NamePlural = dso.Name;
                // The schema object's Id, not the objectType argument, decides which captions are
                // filtered out.
                this.LoadShowModes(dso.Id, dso.ShowMode, dso.HideMode);
            }
            else
            {
                this.NameSingular = String.Empty;
                this.NamePlural = String.Empty;
                this.LoadShowModes(0, 145, 0);
            }
		}

        /// <summary>
        /// Initialize AddObjectControl
        /// </summary>
        public void Initialize(MesaApiUi mesaApiUi)
        {
			// Only hands the UI object to the auto-naming box; it is independent of the other
			// overload and may be called in either order.
			this.txtAutoNaming.MesaApiUi = mesaApiUi;
		}

        /// <summary>
        /// Clear name and show mode
        /// </summary>
		public void Clear()
		{
            this.NameSingular = String.Empty;
            this.NamePlural = String.Empty;
            this.ClearImage();
			// Walks backwards because unchecking removes the item from CheckedItems, and a forward
			// walk would skip entries. Auto-naming and track deletion are left untouched.
			for (int i = this.lvShow.CheckedItems.Count - 1; i >= 0; i--)
				this.lvShow.CheckedItems[i].Checked = false;
		}

        /// <summary>
        /// Clear Image
        /// </summary>
        public void ClearImage()
        {
            // Raises no ImageChanged, unlike a pick made through btnIcon_Click.
            LoadImage(defaultImageKey);
        }

		private void FireNameSingularChanged() {
			if (this.NameSingularChanged != null) 
			{
				EventArgs e = new EventArgs();
				// Off the UI thread the handlers are posted to the UI thread through the control's
				// BeginInvoke, so the caller does not wait for them.
				if (this.InvokeRequired)	this.BeginInvoke(this.NameSingularChanged, this, e);
				else						this.NameSingularChanged(this, e);
			}
		}

		private void FireNamePluralChanged() {
			if (this.NamePluralChanged != null) 
			{
				EventArgs e = new EventArgs();
				if (this.InvokeRequired)	this.BeginInvoke(this.NamePluralChanged, this, e);
				else						this.NamePluralChanged(this, e);
			}
		}

		/// <summary>
		/// Fired when the image changes
		/// </summary>
		[Description("Fired when the image is changed")]
		public event EventHandler ImageChanged;

		private void FireImageChanged()
		{
			if (this.ImageChanged != null)
			{
				EventArgs e = new EventArgs();
				if (this.InvokeRequired) this.BeginInvoke(this.ImageChanged, this, e);
				else this.ImageChanged(this, e);
			}
		}
        private void LoadImage(string imageKey)
        {
            this.imageKey = imageKey;
            LoadImage();
        }

        private void LoadImage()
        {
            // A null or empty key is replaced by the default key and stored.
            if (imageKey == null || imageKey.Length <= 0) imageKey = defaultImageKey;
            Assembly asm = Assembly.GetAssembly(typeof(MesaApiUi));
            // The key is followed by 32, so key "0" gives Mesa.MesaTypeImages.032.gif, looked up
            // in the assembly that defines MesaApiUi.
            string path = string.Format("Mesa.MesaTypeImages.{0}32.gif", imageKey);
			
            Stream stream = asm.GetManifestResourceStream(path);
            if (stream != null)
            {
                // The bytes are copied into a MemoryStream because a GDI+ image needs its source
                // stream to stay open, and the resource stream is closed just after this.
                this.picIcon.Image = Image.FromStream(new MemoryStream(new BinaryReader(stream).ReadBytes((int)stream.Length)));
                stream.Close();
                stream.Dispose();
            }
            else if (imageKey != defaultImageKey)
                //load default image in case there was an issue with the image specified
                LoadImage(defaultImageKey);
        }

        private void txtNameSingular_ValueChanged(object sender, EventArgs e)
		{
			this.FireNameSingularChanged();
		}

		private void txtNamePlural_ValueChanged(object sender, EventArgs e)
		{
			this.FireNamePluralChanged();
		}

		#region Image picker
		/// <summary>
		/// Key of the icon currently shown, shared by both LoadImage overloads and the image
		/// picker.
		/// </summary>
		private string imageKey = defaultImageKey;
		private Infragistics.Win.Misc.UltraButton btnIcon;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox picIcon;
		private System.Windows.Forms.CheckBox chkAutoName;
		private MergeTextBoxCtrl txtAutoNaming;
		private System.Windows.Forms.CheckBox chkTrackDeletion;
		private System.Windows.Forms.GroupBox gbxAutoName;
		
        /// <summary>
        /// Also wired to picIcon.DoubleClick. The picker opens on the current key; Cancel leaves
        /// the image unchanged and raises no event.
        /// </summary>
        private void btnIcon_Click(object sender, EventArgs e)
        {
            ImagePicker imagePicker = new ImagePicker(objectType);
            imagePicker.ImageId = this.imageKey;
            if (imagePicker.ShowDialog(this) == DialogResult.OK)
            {
                LoadImage(imagePicker.ImageId);
                this.FireImageChanged();
            }
        }
		#endregion

		private void chkAutoName_CheckedChanged(object sender, System.EventArgs e)
		{
			// txtAutoNaming starts disabled in InitializeComponent, so it is editable only while
			// the box is checked.
			this.txtAutoNaming.Enabled = chkAutoName.Checked;
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddObjectControl));
			this.txtNamePlural = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
			this.txtNameSingular = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel12 = new Infragistics.Win.Misc.UltraLabel();
			this.btnIcon = new Infragistics.Win.Misc.UltraButton();
			this.picIcon = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.chkAutoName = new System.Windows.Forms.CheckBox();
			this.chkTrackDeletion = new System.Windows.Forms.CheckBox();
			this.gbxAutoName = new System.Windows.Forms.GroupBox();
			this.txtAutoNaming = new MergeTextBoxCtrl();
			this.lvShow = new CBListView();
			((System.ComponentModel.ISupportInitialize)(this.txtNamePlural)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNameSingular)).BeginInit();
			this.gbxAutoName.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtNamePlural
			// 
			this.txtNamePlural.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtNamePlural.Location = new System.Drawing.Point(93, 29);
			this.txtNamePlural.Name = "txtNamePlural";
			this.txtNamePlural.Size = new System.Drawing.Size(221, 21);
			this.txtNamePlural.TabIndex = 3;
			this.txtNamePlural.ValueChanged += new System.EventHandler(this.txtNamePlural_ValueChanged);
			// 
			// ultraLabel2
			// 
			appearance1.TextVAlignAsString = "Middle";
			this.ultraLabel2.Appearance = appearance1;
			this.ultraLabel2.Location = new System.Drawing.Point(0, 27);
			this.ultraLabel2.Name = "ultraLabel2";
			this.ultraLabel2.Size = new System.Drawing.Size(87, 23);
			this.ultraLabel2.TabIndex = 2;
			this.ultraLabel2.Text = "Plural name:";
			// 
			// txtNameSingular
			// 
			this.txtNameSingular.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtNameSingular.Location = new System.Drawing.Point(93, 3);
			this.txtNameSingular.Name = "txtNameSingular";
			this.txtNameSingular.Size = new System.Drawing.Size(221, 21);
			this.txtNameSingular.TabIndex = 1;
			this.txtNameSingular.ValueChanged += new System.EventHandler(this.txtNameSingular_ValueChanged);
			// 
			// ultraLabel1
			// 
			appearance2.TextVAlignAsString = "Middle";
			this.ultraLabel1.Appearance = appearance2;
			this.ultraLabel1.Location = new System.Drawing.Point(0, 0);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(87, 23);
			this.ultraLabel1.TabIndex = 0;
			this.ultraLabel1.Text = "Singular name:";
			// 
			// ultraLabel12
			// 
			this.ultraLabel12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			appearance3.BackColor = System.Drawing.Color.Transparent;
			appearance3.BackColor2 = System.Drawing.Color.Transparent;
			appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			appearance3.BorderAlpha = Infragistics.Win.Alpha.Opaque;
			appearance3.ForegroundAlpha = Infragistics.Win.Alpha.Opaque;
			appearance3.TextHAlignAsString = "Left";
			appearance3.TextVAlignAsString = "Middle";
			this.ultraLabel12.Appearance = appearance3;
			this.ultraLabel12.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
			this.ultraLabel12.Location = new System.Drawing.Point(0, 161);
			this.ultraLabel12.Name = "ultraLabel12";
			this.ultraLabel12.Size = new System.Drawing.Size(249, 21);
			this.ultraLabel12.TabIndex = 8;
			this.ultraLabel12.Text = "Select where you would like the item to show:";
			this.ultraLabel12.WrapText = false;
			// 
			// btnIcon
			// 
			this.btnIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance4.ImageVAlign = Infragistics.Win.VAlign.Middle;
			this.btnIcon.Appearance = appearance4;
			this.btnIcon.ImageSize = new System.Drawing.Size(48, 48);
			this.btnIcon.Location = new System.Drawing.Point(323, 54);
			this.btnIcon.Name = "btnIcon";
			this.btnIcon.Size = new System.Drawing.Size(75, 23);
			this.btnIcon.TabIndex = 6;
			this.btnIcon.Text = "Set Icon...";
			this.btnIcon.Click += new System.EventHandler(this.btnIcon_Click);
			// 
			// picIcon
			// 
			this.picIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picIcon.BackColor = System.Drawing.Color.Transparent;
			this.picIcon.BorderShadowColor = System.Drawing.Color.Empty;
			this.picIcon.Image = resources.GetObject("picIcon.Image");
			this.picIcon.Location = new System.Drawing.Point(344, 10);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(32, 32);
			this.picIcon.TabIndex = 5;
			this.picIcon.DoubleClick += new System.EventHandler(this.btnIcon_Click);
			// 
			// chkAutoName
			// 
			this.chkAutoName.AutoSize = true;
			this.chkAutoName.Location = new System.Drawing.Point(6, 19);
			this.chkAutoName.Name = "chkAutoName";
			this.chkAutoName.Size = new System.Drawing.Size(120, 17);
			this.chkAutoName.TabIndex = 0;
			this.chkAutoName.Text = "Enable auto-naming";
			this.chkAutoName.UseVisualStyleBackColor = true;
			this.chkAutoName.CheckedChanged += new System.EventHandler(this.chkAutoName_CheckedChanged);
			// 
			// chkTrackDeletion
			// 
			this.chkTrackDeletion.AutoSize = true;
			this.chkTrackDeletion.Location = new System.Drawing.Point(3, 58);
			this.chkTrackDeletion.Name = "chkTrackDeletion";
			this.chkTrackDeletion.Size = new System.Drawing.Size(119, 17);
			this.chkTrackDeletion.TabIndex = 4;
			this.chkTrackDeletion.Text = "Track deleted items";
			this.chkTrackDeletion.UseVisualStyleBackColor = true;
			// 
			// gbxAutoName
			// 
			this.gbxAutoName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxAutoName.Controls.Add(this.chkAutoName);
			this.gbxAutoName.Controls.Add(this.txtAutoNaming);
			this.gbxAutoName.Location = new System.Drawing.Point(0, 83);
			this.gbxAutoName.Name = "gbxAutoName";
			this.gbxAutoName.Size = new System.Drawing.Size(398, 72);
			this.gbxAutoName.TabIndex = 7;
			this.gbxAutoName.TabStop = false;
			this.gbxAutoName.Text = "Auto-naming";
			this.gbxAutoName.Visible = false;
			// 
			// txtAutoNaming
			// 
			this.txtAutoNaming.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAutoNaming.BackColor = System.Drawing.SystemColors.Window;
			this.txtAutoNaming.Enabled = false;
			this.txtAutoNaming.Location = new System.Drawing.Point(6, 42);
			this.txtAutoNaming.MesaApiUi = null;
			this.txtAutoNaming.Name = "txtAutoNaming";
			this.txtAutoNaming.Size = new System.Drawing.Size(386, 21);
			this.txtAutoNaming.TabIndex = 1;
			// 
			// lvShow
			// 
			this.lvShow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lvShow.CheckBoxes = true;
			this.lvShow.ColumnText = "Where to Show";
			this.lvShow.FullRowSelect = true;
			this.lvShow.Location = new System.Drawing.Point(0, 188);
			this.lvShow.Name = "lvShow";
			this.lvShow.Size = new System.Drawing.Size(398, 113);
			this.lvShow.TabIndex = 9;
			this.lvShow.UseCompatibleStateImageBehavior = false;
			this.lvShow.View = System.Windows.Forms.View.Details;
			// 
			// AddObjectControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbxAutoName);
			this.Controls.Add(this.chkTrackDeletion);
			this.Controls.Add(this.picIcon);
			this.Controls.Add(this.btnIcon);
			this.Controls.Add(this.ultraLabel12);
			this.Controls.Add(this.txtNamePlural);
			this.Controls.Add(this.ultraLabel2);
			this.Controls.Add(this.txtNameSingular);
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.lvShow);
			this.MinimumSize = new System.Drawing.Size(255, 144);
			this.Name = "AddObjectControl";
			this.Size = new System.Drawing.Size(398, 301);
			((System.ComponentModel.ISupportInitialize)(this.txtNamePlural)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNameSingular)).EndInit();
			this.gbxAutoName.ResumeLayout(false);
			this.gbxAutoName.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
