/*
 * A user control where the user picks a data source: all items of an object type or one stored
 * query, or, for object type 2, an activity filter edited through a dialog. Initialize supplies
 * the API UI object; until it is given and logged in, the title falls back to "items" and the
 * query list stays empty. Setting ObjectType re-lays out the controls and reloads the title and
 * query list, and LoadQueryList preselects the query whose id is held in _storedQueryId. Changes
 * to the radio choice, the query selection, the query builder or an accepted activity filter raise
 * SourceChanged.
 */
#region Namespace Inclusions

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;

#endregion Namespace Inclusions

namespace SolvoTro {
    [DefaultEvent("SourceChanged")]
    public class SourceCtrl : UserControl {
        #region Private Fields
        private GroupBox groupSource;
        private RadioButton radioAllItems;
        private RadioButton radioStoredQuery;
        private ComboBox cboxStoredQuery;
        private UltraButton btnQueryBuilder;
        /// <summary>
        /// LoadQueryList lists nothing while this is 0 or below.
        /// </summary>
        private int _objectType = 0;
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        /// <summary>
        /// The query to preselect on the next list load, -1 for none; the live selection is read
        /// through StoredQueryId.
        /// </summary>
        private int _storedQueryId = -1;
        /// <summary>
        /// Null until a filter is set or accepted in the dialog.
        /// </summary>
        private ActivityFilter _activityFilter = null;
        private UltraButton btnActivityFilter;
        private Mesa.MesaApiUi _mesaApiUi = null;
        #endregion Private Fields

        #region Public Members
        public event EventHandler SourceChanged;

        [Description("The type of object we are listing")]
        [DefaultValue(0)]
        public int ObjectType {
            get { return _objectType; }
            // Layout runs before the reload; each change re-reads the type name and the query
            // list.
            set {
                _objectType = value;
                LayoutControls();
                LoadSchemaInformation();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int StoredQueryId {
            // Returns -1 when All items is checked or no query is selected.
            get {
                return (radioStoredQuery.Checked) ? GetSelectedStoredQueryID() : -1;
            }
            set {
                _storedQueryId = value;
                // If the radio was not already checked, this raises OnSourceOptionChanged and
                // fires SourceChanged before the list reloads; LoadQueryList then selects the
                // matching query or falls back to All items.
                radioStoredQuery.Checked = true;
                LoadQueryList();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StoredQueryName {
            get {
                // The name is the StoredQueryInfo's ToString text, the same text the combo box
                // shows.
                return (StoredQueryId >= 0) ? GetSelectedStoredQueryName() : string.Empty;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivityFilter ActivityFilter {
            get { return _activityFilter; }
            set { _activityFilter = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ActivityFilterXml {
            get { return (_activityFilter != null) ? _activityFilter.ToXml() : string.Empty; }
            // Any string, including an empty one, creates a new filter object; the getter returns
            // an empty string only while the filter is null.
            set { _activityFilter = new ActivityFilter(value); }
        }
        #endregion Public Members

        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public SourceCtrl() {
            InitializeComponent();
            // Runs after InitializeComponent so the type-dependent visibility and docking override
            // the designer's layout.
            LayoutControls();
        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Until this is called, every load skips the API calls, so the title stays "All items" and
        /// the list stays empty.
        /// </summary>
        public void Initialize(Mesa.MesaApiUi mesaApiUi) {
            _mesaApiUi = mesaApiUi;
            LoadSchemaInformation();
        }

        public void SetActivityFilter(string activityFilterXml) {
            ActivityFilterXml = activityFilterXml;
            // Setting ObjectType to 2 shows the filter button and hides the source group.
            ObjectType = 2; // Activity
        }

        public void SetObjectType(int objectType, int storedQueryId) {
            // Stored before ObjectType is set, because that setter reloads the list and
            // preselection reads _storedQueryId.
            _storedQueryId = storedQueryId;
            ObjectType = objectType;
        }

        #endregion Public Methods

        #region Events

        #region Private Events
        private void btnQueryBuilder_Click(object sender, EventArgs e) {
            // Opens the builder on the selected query, or on a blank one for this object type.
            Mesa.QueryObject queryObject = GetSelectedStoredQueryObject();

            using (Mesa.QueryBuilder b = new Mesa.QueryBuilder(_mesaApiUi, queryObject)) {
                b.ShowDialog(this);
                // The builder's query id is adopted only when it is for this object type and not
                // negative; the list is reloaded either way so new or edited queries appear, and
                // SourceChanged fires whatever the dialog result.
                if ((b.ObjectType == _objectType) && (b.QueryID >= 0)) {
                    _storedQueryId = b.QueryID;
                }

                LoadQueryList();
            }

            FireSourceChanged();
        }

        private void btnActivityFilter_Click(object sender, EventArgs e) {
            // Opens on the current filter, or on a new one. The filter is kept and SourceChanged
            // fires only on OK.
            ActivityFilter filter = _activityFilter ?? new ActivityFilter();
            using (ActivityFilterForm form = new ActivityFilterForm(_mesaApiUi, filter)) {
                if (form.ShowDialog(this) != DialogResult.OK) {
                    return;
                }
            }
            _activityFilter = filter;
            FireSourceChanged();
        }

        /// <summary>
        /// Setting SelectedIndex inside LoadQueryList also lands here, so a reload can raise
        /// SourceChanged.
        /// </summary>
        private void cboxStoredQuery_SelectedIndexChanged(object sender, EventArgs e) {
            FireSourceChanged();
        }

        /// <summary>
        /// Both radio buttons share this handler, so switching between them fires SourceChanged
        /// twice, once for the button being unchecked and once for the one being checked.
        /// </summary>
        private void OnSourceOptionChanged(object sender, EventArgs e) {
            EnableControls();
            FireSourceChanged();
        }
        #endregion Private Events

        #region Raise Events
        private void FireSourceChanged() {
            if (SourceChanged != null) {
                // Off the UI thread the event is posted with BeginInvoke and runs later on the
                // control's thread; on the UI thread it runs at once.
                if (InvokeRequired) {
                    BeginInvoke(SourceChanged, this, new EventArgs());
                }
                else {
                    SourceChanged(this, new EventArgs());
                }
            }
        }
        #endregion Raise Events
        #endregion Events

        #region Supporting Methods
        private void LayoutControls() {
            btnActivityFilter.Visible = (_objectType == 2); // Activity
            groupSource.Visible = !(_objectType == 2);

            // Both controls sit at the origin; only one is visible at a time, and the group fills
            // the control.
            btnActivityFilter.Location = new Point(0, 0);
            groupSource.Location = new Point(0, 0);
            groupSource.Dock = DockStyle.Fill;
        }

        private void LoadSchemaInformation() {
            string title = string.Empty;
            if (_mesaApiUi != null && _mesaApiUi.LoggedIn) {
                MesaUtilities.SchemaObject[] objects = _requestManager.GetObjectTypeList(true, _objectType);
                title = objects[0].Name;
            }

            if (string.IsNullOrEmpty(title)) {
                title = "items";
            }

            // The first schema object's name becomes the label: a name of "Contacts" gives "&All
            // contacts", with & marking Alt+A as the mnemonic.
            radioAllItems.Text = string.Format("&All {0}", title.ToLower());
            LoadQueryList();
        }

        private void LoadQueryList() {
            try {
                cboxStoredQuery.BeginUpdate();
                cboxStoredQuery.Items.Clear();

                // With no API object, no login or an object type of 0 or below, the list stays
                // cleared and radio state is left alone; EnableControls below then moves to All
                // items if Stored query was checked.
                if (_mesaApiUi != null && _mesaApiUi.LoggedIn && _objectType > 0) {
                    DataSet ds = new DataSet();
                    _mesaApiUi.DataViewQueryList(_objectType, true, ref ds);
                    if (ds.Tables.Count > 0) {
                        MesaUtilities.StoredQueryInfo queryInfo;
                        DataTable table = ds.Tables[0];
                        DataRow row = null;

                        int index = -1;
                        for (int i = 0; i < table.Rows.Count; i++) {
                            row = table.Rows[i];
                            queryInfo = new MesaUtilities.StoredQueryInfo(row);
                            // With ids 5, 9 and 12 and _storedQueryId 9, index 1 is selected and
                            // Stored query is checked; with no match the selection stays empty and
                            // All items is checked.
                            if (queryInfo.QueryID == _storedQueryId) {
                                index = i;
                            }

                            cboxStoredQuery.Items.Add(queryInfo);
                        }

                        if ((index >= 0) && (cboxStoredQuery.Items.Count > index)) {
                            cboxStoredQuery.SelectedIndex = index;
                            radioStoredQuery.Checked = true;
                        }
                        else {
                            radioAllItems.Checked = true;
                        }
                    }
                }
            }
            finally {
                cboxStoredQuery.EndUpdate();
            }

            EnableControls();
        }

        private void EnableControls() {
            // Stored query can only be chosen while the list has entries, and the combo box is
            // usable only while that option is checked.
            radioStoredQuery.Enabled = cboxStoredQuery.Items.Count > 0;

            // If all queries are disabled, ensure we are on "All Items"
            if (!radioStoredQuery.Enabled && radioStoredQuery.Checked) {
                radioAllItems.Checked = true;
            }

            cboxStoredQuery.Enabled = radioStoredQuery.Checked;
        }

        private int GetSelectedStoredQueryID() {
            MesaUtilities.StoredQueryInfo queryInfo = GetSelectedStoredQueryInfo();
            return (queryInfo != null) ? queryInfo.QueryID : -1;
        }

        private string GetSelectedStoredQueryName() {
            MesaUtilities.StoredQueryInfo queryInfo = GetSelectedStoredQueryInfo();
            return (queryInfo != null) ? queryInfo.ToString() : string.Empty;
        }

        private Mesa.QueryObject GetSelectedStoredQueryObject() {
            Mesa.QueryObject queryObject = new Mesa.QueryObject(_mesaApiUi, _objectType);

            MesaUtilities.StoredQueryInfo queryInfo = GetSelectedStoredQueryInfo();
            // Without a selection the builder gets only the object type.
            if (queryInfo != null) {
                queryObject.StoredQueryID = queryInfo.QueryID;
                queryObject.Description = queryInfo.ToString();
            }

            return queryObject;
        }

        private MesaUtilities.StoredQueryInfo GetSelectedStoredQueryInfo() {
            return (cboxStoredQuery.SelectedItem as MesaUtilities.StoredQueryInfo);
        }

        #endregion Supporting Methods

        #region Component Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourceCtrl));
            this.groupSource = new System.Windows.Forms.GroupBox();
            this.btnQueryBuilder = new Infragistics.Win.Misc.UltraButton();
            this.cboxStoredQuery = new System.Windows.Forms.ComboBox();
            this.radioStoredQuery = new System.Windows.Forms.RadioButton();
            this.radioAllItems = new System.Windows.Forms.RadioButton();
            this.btnActivityFilter = new Infragistics.Win.Misc.UltraButton();
            this.groupSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupSource
            // 
            this.groupSource.Controls.Add(this.btnQueryBuilder);
            this.groupSource.Controls.Add(this.cboxStoredQuery);
            this.groupSource.Controls.Add(this.radioStoredQuery);
            this.groupSource.Controls.Add(this.radioAllItems);
            this.groupSource.Location = new System.Drawing.Point(0, 0);
            this.groupSource.Name = "groupSource";
            this.groupSource.Size = new System.Drawing.Size(331, 100);
            this.groupSource.TabIndex = 0;
            this.groupSource.TabStop = false;
            this.groupSource.Text = "Source:";
            // 
            // btnQueryBuilder
            // 
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
            this.btnQueryBuilder.Appearance = appearance3;
            this.btnQueryBuilder.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3DAutoFlat;
            this.btnQueryBuilder.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.btnQueryBuilder.Location = new System.Drawing.Point(241, 68);
            this.btnQueryBuilder.Name = "btnQueryBuilder";
            this.btnQueryBuilder.Size = new System.Drawing.Size(24, 23);
            this.btnQueryBuilder.TabIndex = 3;
            this.btnQueryBuilder.Text = "...";
            this.btnQueryBuilder.Click += new System.EventHandler(this.btnQueryBuilder_Click);
            // 
            // cboxStoredQuery
            // 
            this.cboxStoredQuery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxStoredQuery.FormattingEnabled = true;
            this.cboxStoredQuery.Location = new System.Drawing.Point(32, 69);
            this.cboxStoredQuery.Name = "cboxStoredQuery";
            this.cboxStoredQuery.Size = new System.Drawing.Size(203, 21);
            this.cboxStoredQuery.TabIndex = 2;
            this.cboxStoredQuery.SelectedIndexChanged += new System.EventHandler(this.cboxStoredQuery_SelectedIndexChanged);
            // 
            // radioStoredQuery
            // 
            this.radioStoredQuery.AutoSize = true;
            this.radioStoredQuery.Location = new System.Drawing.Point(11, 47);
            this.radioStoredQuery.Name = "radioStoredQuery";
            this.radioStoredQuery.Size = new System.Drawing.Size(88, 17);
            this.radioStoredQuery.TabIndex = 1;
            this.radioStoredQuery.Text = "Stored &query:";
            this.radioStoredQuery.UseVisualStyleBackColor = true;
            this.radioStoredQuery.CheckedChanged += new System.EventHandler(this.OnSourceOptionChanged);
            // 
            // radioAllItems
            // 
            this.radioAllItems.AutoSize = true;
            this.radioAllItems.Checked = true;
            this.radioAllItems.Location = new System.Drawing.Point(11, 24);
            this.radioAllItems.Name = "radioAllItems";
            this.radioAllItems.Size = new System.Drawing.Size(63, 17);
            this.radioAllItems.TabIndex = 0;
            this.radioAllItems.TabStop = true;
            this.radioAllItems.Text = "&All items";
            this.radioAllItems.UseVisualStyleBackColor = true;
            this.radioAllItems.CheckedChanged += new System.EventHandler(this.OnSourceOptionChanged);
            // 
            // btnActivityFilter
            // 
            appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
            this.btnActivityFilter.Appearance = appearance4;
            this.btnActivityFilter.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.btnActivityFilter.Location = new System.Drawing.Point(0, 0);
            this.btnActivityFilter.Name = "btnActivityFilter";
            this.btnActivityFilter.Size = new System.Drawing.Size(113, 27);
            this.btnActivityFilter.TabIndex = 0;
            this.btnActivityFilter.Text = "Ac&tivity Filter...";
            this.btnActivityFilter.Visible = false;
            this.btnActivityFilter.Click += new System.EventHandler(this.btnActivityFilter_Click);
            // 
            // SourceCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.btnActivityFilter);
            this.Controls.Add(this.groupSource);
            this.Name = "SourceCtrl";
            this.Size = new System.Drawing.Size(334, 103);
            this.groupSource.ResumeLayout(false);
            this.groupSource.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Component Code
    } // SourceCtrl

}
