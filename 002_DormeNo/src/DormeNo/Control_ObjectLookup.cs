/*
 * A two-part lookup: a fixed list of object types (cbObjectTypes) and an editable combo
 * (cbObjects) that suggests objects of the chosen type from the server through the shared request
 * manager. Callers fill the types with LoadObjectTypes, can pass attachables through Initialize,
 * and read or set the choice through Value, which combines the selected type with _objectId and
 * _objectName. Each user edit restarts a 500 ms one-shot timer; when it fires, the typed text is
 * sent to GetSuggestions and the list is refilled. Opening the list instead shows matching
 * attachables under a header, then all matches. Changes of type or object raise ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;
using System.Timers;
using Domain;
using MesaApi;

namespace DormeNo
{
    public class Control_ObjectLookup : UserControl
    {
        private System.Windows.Forms.Timer autocompleteTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Shared request manager, used here both for the Lookup_MaxRows setting and for suggestion
        /// queries.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayout;
        private System.Windows.Forms.ComboBox cbObjectTypes;
        private System.Windows.Forms.ComboBox cbObjects;

        /// <summary>
        /// Raised through FireValueChanged whenever the type, the chosen object or the cleared text
        /// changes the value.
        /// </summary>
        public event EventHandler ValueChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public Mesa.MesaApiUi MesaApiUi { get { return _mesaApiUi; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public bool LoggedIn { get { return Mesa.MesaApi.ValidAPI(_mesaApiUi); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public MesaUtilities.NameGuidType Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The type is read from cbObjectTypes at call time; id and name come from the last
        /// selection or SetValue.
        /// </summary>
        public MesaUtilities.NameGuidType GetValue()
        {
            return new MesaUtilities.NameGuidType { Type = this.ObjectType, GuidId = _objectId, Name = _objectName };
        }

        /// <summary>
        /// Sets the type first because its setter can call ObjectTypeChanged, which clears
        /// _objectId and _objectName and fires ValueChanged; the id and name are assigned after
        /// that so they survive.
        /// </summary>
        public void SetValue(MesaUtilities.NameGuidType nameGuidType)
        {
            ObjectType = nameGuidType.Type;
            _objectId = nameGuidType.GuidId;
            _objectName = nameGuidType.Name;
            _isUserText = false;

            cbObjects.Items.Clear();
            cbObjects.Text = string.Empty;

            // Only a positive type with a non-empty id gets an entry; the displayed text falls
            // back to the Guid string when the name is empty.
            if (ObjectType > 0 && _objectId != Guid.Empty)
            {
                string value = !String.IsNullOrEmpty(_objectName) ? _objectName : _objectId.ToString();
                cbObjects.Items.Add(new CBKeyValuePair(_objectId.ToString(), value));
                cbObjects.SelectedIndex = 0;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                cbObjectTypes.Enabled = _isEnabled;
                // The object combo stays disabled until a type above 0 is selected, even when the
                // control is enabled.
                cbObjects.Enabled = _isEnabled && ObjectType > 0;
            }
        }

        /// <summary>
        /// One-shot debounce timer for typed text; it is created and wired in the constructor.
        /// </summary>
        private System.Timers.Timer _queryTimer { get; set; }
        /// <summary>
        /// Set when the text handler opens the list itself, so the DropDown handler skips reloading
        /// and does not overwrite the typed filter.
        /// </summary>
        private bool _skipNextDropDownEvent { get; set; }
        private Guid _objectId { get; set; }
        private string _objectName { get; set; }
        /// <summary>
        /// Last text the user typed in cbObjects; when empty, LoadObjects adds attachable
        /// suggestions.
        /// </summary>
        private string _userFilter { get; set; }
        private int _objectType;
        private Mesa.MesaApiUi _mesaApiUi = new Mesa.MesaApiUi();
        private bool _isEnabled = true;
        private bool _isUserText = true;
        private CBKeyValuePairCollection _dropdownItems;
        private List<Attachable> Attachables { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public int ObjectType
        {
            get
            {
                // Not cached: the value is whatever cbObjectTypes currently selects, parsed by
                // ParseInteger with -1 as its argument.
                return cbObjectTypes.SelectedValue.ParseInteger(-1);
            }
            set
            {
                // Assigning the current type again does nothing, so it neither clears the chosen
                // object nor raises ValueChanged.
                if (ObjectType != value)
                {
                    cbObjectTypes.SelectedValue = value;
                    ObjectTypeChanged();
                }
            }
        }

        public Control_ObjectLookup()
        {
            // AutoReset false makes the timer fire once per Start. SynchronizingObject = this runs
            // Elapsed on the UI thread, where the handler may touch cbObjects.
            _queryTimer = new System.Timers.Timer(500);
            _queryTimer.AutoReset = false;
            _queryTimer.SynchronizingObject = this;
            _queryTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnQueryTimerElapsed); ;

            InitializeComponent();
            // Member names bind to FieldInformation's Label and ObjectType in the type list, and
            // to the Key and Value of object items.
            cbObjectTypes.DisplayMember = "Label";
            cbObjectTypes.ValueMember = "ObjectType";
            cbObjects.ValueMember = "Key";
            cbObjects.DisplayMember = "Value";
            cbObjects.Enabled = false;
        }

        /// <summary>
        /// Because of the as-cast, an argument that is not a MesaApiUi leaves _mesaApiUi null.
        /// </summary>
        public void Initialize(object mesaApiUi, List<Attachable> attachables)
        {
            _mesaApiUi = mesaApiUi as Mesa.MesaApiUi;
            Attachables = attachables;
        }

        /// <summary>
        /// A chosen object belongs to the previous type, so id, name, text and filter are all reset
        /// and listeners are told.
        /// </summary>
        private void ObjectTypeChanged()
        {
            cbObjects.Enabled = ObjectType > 0;
            cbObjects.DataSource = null;
            cbObjects.Text = "";
            _objectId = Guid.Empty;
            _objectName = "";
            _userFilter = "";
            FireValueChanged();
        }

        /// <summary>
        /// Fills cbObjects when the list is opened: attachables of the current type under a header
        /// (only when nothing is typed), then a second header and the server matches.
        /// </summary>
        private void LoadObjects()
        {
            List<CBKeyValueDescription> items = new List<CBKeyValueDescription>();
            if (string.IsNullOrEmpty(_userFilter))
            {
                //there is no user filter, so let's use standard suggestions
                if (Attachables != null && Attachables.Count > 0)
                {
                    List<CBKeyValueDescription> attachedItems = new List<CBKeyValueDescription>();
                    // Caps attachable suggestions at the server's Lookup_MaxRows, with 100 passed
                    // to ParseInteger. i scans attachables and j counts matches, so 150 matching
                    // attachables with a cap of 100 yields 100.
                    int rows = _requestManager.GetServerSetting("Lookup_MaxRows").ParseInteger(100);
                    for (int i = 0, j = 0; i < Attachables.Count && j < rows; i++)
                    {
                        if (Attachables[i].ObjectType == ObjectType)
                        {
                            attachedItems.Add(new CBKeyValueDescription { Key = Attachables[i].Id.ToString(), Value = Attachables[i].Name });
                            j++;
                        }
                    }

                    if (attachedItems.Count > 0)
                    {
                        // Header rows have no Key, so picking one clears the value in
                        // cbObjects_SelectionChangeCommitted.
                        items.Add(new CBKeyValueDescription() { Value = "== Possible Matches ==" });
                        items.AddRange(attachedItems);
                    }
                }
            }

            int cursorPosition = cbObjects.SelectionStart;
            string text = cbObjects.Text;
            // With the caret at position 0 or with no text, the query becomes "*"; otherwise the
            // text is sent as typed, without the leading wildcard that the timer path adds.
            if (cursorPosition == 0) { text = "*"; } // get all objects matching query from * to end
            if (text == "") { text = "*"; } // get all objects

            var objects = getObjectsData(text);
            if (objects.Length > 0 && items.Count > 0)
            {
                // The second header is added only when both attachables and server matches are
                // present.
                items.Add(new CBKeyValueDescription() { Value = string.Format("== All {0} ==", cbObjectTypes.Text) });
            }

            cbObjects.Items.Clear();
            items.AddRange(objects);
            cbObjects.Items.AddRange(items.ToArray());
            // Items.Clear and AddRange can change the box text, so the typed filter is put back.
            cbObjects.Text = _userFilter;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        public void SetFocus()
        {
            if (cbObjects.Enabled)
            {
                cbObjects.SelectAll();
            }
            else
            {
                cbObjectTypes.Select();
            }
        }

        /// <summary>
        /// Off the UI thread, handlers run asynchronously through the delegate's BeginInvoke; on
        /// it, they run synchronously.
        /// </summary>
        private void FireValueChanged()
        {
            if (this.ValueChanged != null)
            {
                if (this.InvokeRequired)
                {
                    this.ValueChanged.BeginInvoke(this, new EventArgs(), null, null);
                }
                else
                {
                    this.ValueChanged(this, new EventArgs());
                }
            }
        }

        private void cbObjectTypes_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ObjectTypeChanged();
        }

        /// <summary>
        /// Wired to TextUpdate, which is raised for user edits and not for Text assignments from
        /// code, so the assignments below do not re-enter this handler.
        /// </summary>
        private void cbObjects_TextChanged(object sender, EventArgs e)
        {
            // Stopping first means each keystroke restarts the 500 ms wait, and a query runs only
            // after a pause in typing.
            _queryTimer.Stop();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            _userFilter = cbObjects.Text;
            if (!cbObjects.DroppedDown)
            {
                _skipNextDropDownEvent = true;
                cbObjects.DroppedDown = true;
                // Opening the list puts the first item that starts with the typed text in the box,
                // selected, so the next key would replace it: the typed text is put back.
                cbObjects.Text = _userFilter;
                cbObjects.Select(_userFilter.Length, 0);
            }

            // Empty text clears the chosen object and notifies listeners at once, with no server
            // query.
            if (cbObjects.Text.Length == 0)
            {
                cbObjects.DroppedDown = false;
                cbObjects.Items.Clear();
                _objectId = Guid.Empty;
                _objectName = "";
                FireValueChanged();
                return;
            }

            _queryTimer.Start();
        }

        /// <summary>
        /// Prefixes a wildcard, so a filter of "acm" is sent as "*acm", while "*acm" is sent
        /// unchanged.
        /// </summary>
        private void OnQueryTimerElapsed(object sender, ElapsedEventArgs e)
        {
            string text = _userFilter;
            if (text != null && !text.StartsWith("*"))
            {
                text = "*" + text; // wildcard at front
            }
            var objects = getObjectsData(text);
            // DataSource must be null before Items can be changed directly.
            cbObjects.DataSource = null;
            cbObjects.Items.Clear();
            cbObjects.Items.AddRange(objects);
            cbObjects.Text = _userFilter;
            // Puts the caret after the typed text, with nothing selected, so the next keystroke
            // appends instead of replacing.
            cbObjects.SelectionStart = _userFilter.Length;
            cbObjects.SelectionLength = 0;
        }

        /// <summary>
        /// Inserts a "Select..." entry at index 0 of the caller's own list, and only when that list
        /// has items; EndUpdate sits in finally so drawing resumes even if binding throws.
        /// </summary>
        public void LoadObjectTypes(List<FieldInformation> objectTypes)
        {
            try
            {
                cbObjectTypes.BeginUpdate();

                /* Always show a Select... as the first item in the Object Types for the Lookup */
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(objectTypes))
                {
                    objectTypes.Insert(0, new FieldInformation { Label = "Select..." });
                }
                cbObjectTypes.DataSource = objectTypes;
            }
            finally
            {
                cbObjectTypes.EndUpdate();
            }
        }

        /// <summary>
        /// Changes the type only when it appears in the bound list; an unknown type leaves the
        /// current selection untouched.
        /// </summary>
        public void SelectObjectType(int objectType)
        {
            List<FieldInformation> objectTypes = cbObjectTypes.DataSource as List<FieldInformation>;
            if (objectTypes != null)
            {
                for (int i = 0; i < objectTypes.Count; i++)
                {
                    if (objectTypes[i].ObjectType == objectType)
                    {
                        ObjectType = objectType;
                        return;
                    }
                }
            }
        }

        public void DisableObjectTypes()
        {
            cbObjectTypes.Enabled = false;
        }

        public FieldInformation GetSelectedObjectType()
        {
            return cbObjectTypes.SelectedItem as FieldInformation;
        }

        /// <summary>
        /// Turns each suggestion into a key/description pair, using the first Description entry as
        /// the text, or "" when there is none; an empty query returns an empty array without
        /// calling the server.
        /// </summary>
        private CBKeyValueDescription[] getObjectsData(string query)
        {
            List<CBKeyValueDescription> objectList = new List<CBKeyValueDescription>();
            Mesa.MesaApi.ValidAPI(_mesaApiUi);

            if (query != "")
            {
                var listItems = _requestManager.GetSuggestions(ObjectType, query, -1, 0);
                if (listItems != null)
                {
                    foreach (var item in listItems)
                    {
                        var val = item.Description.Count > 0 ? item.Description[0].Value.ToString() : "";
                        objectList.Add(new CBKeyValueDescription { Key = item.ItemId.ToString(), Value = val });
                    }
                }
            }

            return objectList.ToArray();
        }

        /// <summary>
        /// An item with a Key sets the id (via ParseGuid) and name; a key-less header row clears
        /// both; either way listeners are notified.
        /// </summary>
        private void cbObjects_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cbObjects.SelectedIndex >= 0)
            {
                CBKeyValueDescription item = cbObjects.SelectedItem as CBKeyValueDescription;
                if (item != null)
                {
                    if (!String.IsNullOrEmpty(item.Key))
                    {
                        _objectId = item.Key.ParseGuid();
                        _objectName = item.Value as string;
                    }
                    else
                    {
                        _objectId = Guid.Empty;
                        _objectName = string.Empty;
                    }
                    FireValueChanged();
                }
            }
        }

        /// <summary>
        /// Clears the list when it closes with no text; if that throws, the selection is reset and
        /// the items are cleared again.
        /// </summary>
        private void cbObjects_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                if (cbObjects.Text == "")
                {
                    cbObjects.Items.Clear();
                }
            }
            catch (Exception)
            {
                cbObjects.SelectedIndex = -1;
                cbObjects.Items.Clear();
            }
        }

        private void cbObjects_DropDown(object sender, EventArgs e)
        {
            if (!_skipNextDropDownEvent)
            {
                cbObjects.Items.Clear();
                LoadObjects();
            }
            // The skip flag is reset on every open, so it suppresses only the one opening caused
            // by typing.
            _skipNextDropDownEvent = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.cbObjects = new System.Windows.Forms.ComboBox();
            this.cbObjectTypes = new System.Windows.Forms.ComboBox();
            this.tableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayout
            // 
            this.tableLayout.ColumnCount = 2;
            this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayout.Controls.Add(this.cbObjects, 1, 0);
            this.tableLayout.Controls.Add(this.cbObjectTypes, 0, 0);
            this.tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayout.Location = new System.Drawing.Point(0, 0);
            this.tableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayout.Name = "tableLayout";
            this.tableLayout.RowCount = 1;
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayout.Size = new System.Drawing.Size(330, 21);
            this.tableLayout.TabIndex = 0;
            // 
            // cbObjects
            // 
            this.cbObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbObjects.FormattingEnabled = true;
            this.cbObjects.Location = new System.Drawing.Point(118, 0);
            this.cbObjects.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.cbObjects.Name = "cbObjects";
            this.cbObjects.Size = new System.Drawing.Size(212, 21);
            this.cbObjects.TabIndex = 1;
            this.cbObjects.DropDown += new System.EventHandler(this.cbObjects_DropDown);
            this.cbObjects.SelectionChangeCommitted += new System.EventHandler(this.cbObjects_SelectionChangeCommitted);
            this.cbObjects.TextUpdate += new System.EventHandler(this.cbObjects_TextChanged);
            this.cbObjects.DropDownClosed += new System.EventHandler(this.cbObjects_DropDownClosed);
            // 
            // cbObjectTypes
            // 
            this.cbObjectTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbObjectTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbObjectTypes.FormattingEnabled = true;
            this.cbObjectTypes.Location = new System.Drawing.Point(0, 0);
            this.cbObjectTypes.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.cbObjectTypes.Name = "cbObjectTypes";
            this.cbObjectTypes.Size = new System.Drawing.Size(112, 21);
            this.cbObjectTypes.TabIndex = 0;
            this.cbObjectTypes.SelectionChangeCommitted += new System.EventHandler(this.cbObjectTypes_SelectionChangeCommitted);
            // 
            // Control_ObjectLookup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayout);
            this.MaximumSize = new System.Drawing.Size(999999, 21);
            this.MinimumSize = new System.Drawing.Size(0, 21);
            this.Name = "Control_ObjectLookup";
            this.Size = new System.Drawing.Size(330, 21);
            this.tableLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
