/*
 * A modal WinForms dialog that serves as the view half of a presenter pair for editing a roll-up
 * summary field: the parent type, the linked object type, the aggregate kind, the field to
 * aggregate and a stored query filter. The constructor registers itself with the presenter, and
 * Form Load forwards to the presenter's OnLoad. The public Load and Set methods fill and select
 * controls, and the change handlers write each user selection back into presenter properties, so
 * the presenter holds the edited values. The radio list maps the presenter's integer aggregate
 * constants to buttons in both directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FindObject;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Implements IFormulaRollupView; every control-to-presenter write goes through the event
    /// handlers in the Event Handlers region.
    /// </summary>
    public class FormulaRollupView : Form, IFormulaRollupView
    {
        /// <summary>
        /// The one presenter this view reports to; the handlers read StoredQueryId and
        /// LinkedObjectType from it and write the user's choices into it.
        /// </summary>
        private FormulaRollupPresenter _presenter;

        #region Constructor
        public FormulaRollupView(FormulaRollupPresenter presenter)
        {
            // The presenter gets its view reference before InitializeComponent runs, so a view
            // call made from inside the View setter would find the controls and the radio list
            // still null.
            presenter.View = this;
            _presenter = presenter;
            // Must run before the radio list is built, because the radio fields are assigned here;
            // radioSum is checked before its CheckedChanged handler is attached, so OnRollupType
            // never runs against a null list.
            InitializeComponent();

            // Map the radio buttons to their corresponding enum values
            _aggregateRadioList = new List<Radio>
            {
                new Radio { Value = FormulaRollupPresenter.AVERAGE, RadioButton = radioAverage },
                new Radio { Value = FormulaRollupPresenter.COUNT, RadioButton = radioCount },
                new Radio { Value = FormulaRollupPresenter.MAX, RadioButton = radioMax },
                new Radio { Value = FormulaRollupPresenter.MIN, RadioButton = radioMin },
                new Radio { Value = FormulaRollupPresenter.SUM, RadioButton = radioSum }
            };
        }
        #endregion

        /// <summary>
        /// Sets the parent object type on
        /// this dialog
        /// </summary>
        /// <param name="description">Description of the object type (full label)</param>
        /// <param name="image">The image that represents the type</param>
        public void SetParentObjectType(string description, Image image)
        {
            lblParentObjectType.Text = description;
            picParent.Image = image;
        }
        /// <summary>
        /// Sets the linked object type on the control (using the object type)
        /// </summary>
        /// <param name="objectType">The object type</param>
        public void SetLinkedObjectType(int objectType)
        {
            // Items are sorted ascending by the editor, so a type is found by its ObjectType and
            // not by its position in the loaded list; the loop does not break, so the last match
            // wins, and no match leaves the selection as it was.
            for (int i = 0; i < cbxObjectType.Items.Count; i++)
            {
                // Every item comes from AddObjectType, so each DataValue is the LinkedTypeInfo
                // that was added.
                LinkedTypeInfo selected = (LinkedTypeInfo) cbxObjectType.Items[i].DataValue;
                if (selected.ObjectType == objectType)
                {
                    cbxObjectType.SelectedIndex = i;
                }
            }
        }
        /// <summary>
        /// Loads the linked object types in the 
        /// linked items combobox
        /// </summary>
        /// <param name="objectTypes">List of objec ttypes to load</param>
        public void LoadLinkedObjects(List<LinkedTypeInfo> objectTypes)
        {
            // EndUpdate sits in finally so the editor resumes painting even if adding an item
            // throws.
            try
            {
                // Clear out the value list and
                cbxObjectType.BeginUpdate();
                // Clearing also drops any previous selection, so callers reselect with
                // SetLinkedObjectType after loading.
                cbxObjectType.Items.Clear();

                // Holds the value list items so we can initalize the list
                List<ValueListItem> items = new List<ValueListItem>();

                LinkedTypeInfo current = null;
                // Loop through all of the items tha twe need
                for (int i = 0; i < objectTypes.Count; i++)
                {
                    current = objectTypes[i];
                    ValueListItem item = AddObjectType(current);
                }
            }
            finally
            {
                cbxObjectType.EndUpdate();
            }
        }
        /// <summary>
        /// Sets the aggregate rollup type (based on the Aggregate enum).
        /// The UI elements will allow the user to select the type
        /// </summary>
        /// <param name="value">The aggreate enum value for the rollup type</param>
        public void SetAggregate(int value)
        {
            // Checking a radio unchecks its siblings in the same group box and raises
            // CheckedChanged, so OnRollupType copies the value back into the presenter; an unknown
            // value leaves the current check alone.
            foreach (var radio in _aggregateRadioList)
            {
                if (radio.Value == value)
                {
                    radio.RadioButton.Checked = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Sets the aggregate field to aggregate on
        /// </summary>
        /// <param name="fieldId">ID of the field that will be aggregating</param>
        public void SetAggregateField(string fieldId)
        {
            // Find Object.Field items are in the dropdown.
            // Find the correct one to set based on the fieldId
            for (int i = 0; i < cbFields.Items.Count; i++)
            {
                // LoadFields adds each Field as the DataValue of its item, which makes this cast
                // hold.
                Field item = (Field) cbFields.Items[i].DataValue;
                // Match is plain string equality on SimpleFieldID, so differing case does not
                // match.
                if (item.SimpleFieldID == fieldId)
                {
                    cbFields.SelectedIndex = i;
                    return;
                }
            }
            // If we didn't find a match, select the first item
            if (cbFields.Items.Count > 0)
            {
                cbFields.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Items here are StoredQueryInfo objects themselves, not value-list items; setting
        /// SelectedIndex raises SelectedIndexChanged, which writes the same id back to the
        /// presenter, and a miss leaves the selection unchanged.
        /// </summary>
        public void SetStoredQuery(int storedQueryId)
        {
            for (int i = 0; i < cboxStoredQuery.Items.Count; i++)
            {
                StoredQueryInfo item = (StoredQueryInfo)cboxStoredQuery.Items[i];
                if (item.QueryID == storedQueryId)
                {
                    cboxStoredQuery.SelectedIndex = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Gets the current stored query info (based on what the 
        /// user has selected)
        /// </summary>
        /// <returns>StoredQueryInfo of selected item</returns>
        public StoredQueryInfo GetStoredQueryInfo()
        {
            // Returns null when nothing is selected, for example before any queries are loaded or
            // when none matched.
            StoredQueryInfo info = null;
            if (cboxStoredQuery.SelectedItem != null)
            {
                info = (StoredQueryInfo)cboxStoredQuery.SelectedItem;
            }
            return info;
        }
        /// <summary>
        /// Loads the fields into the combobox for the aggregate field to exist on
        /// </summary>
        /// <param name="fields"></param>
        public void LoadFields(List<Field> fields)
        {
            // The editor's own width stays fixed; only its dropdown list is widened to fit the
            // longest field label.
            cbFields.BeginUpdate();
            cbFields.Items.Clear();

            // When loading the fields, we also want to adjust the width of the 
            // combobox so we can see them without having to widen whole dialog
            int maxWidth = cbFields.Width;
            using (Graphics g = cbFields.CreateGraphics())
            {
                // Load the fields as well as measure the width
                foreach (Field f in fields)
                {
                    cbFields.Items.Add(f);
                    SizeF size = new SizeF();
                    size = g.MeasureString(f.ToString(), cbFields.Font);
                    // Each label's measured width plus 20 pixels of padding is kept if wider: with
                    // the editor at 187 and a label measuring 250.4, the result is 250 + 20 = 270.
                    maxWidth = Math.Max(((int) size.Width) + 20, maxWidth);
                }
            }

            // Dont' let combobox extend off the max width of the dialog
            cbFields.DropDownListWidth = Math.Min(maxWidth, Width);
            cbFields.EndUpdate();
        }
        /// <summary>
        /// This function will enable or disable the specified aggregate type.
        /// Some roll-ups do not have certain types (example: field based roll-ups cannot have
        /// count types as this is a Person based aggregate only)
        /// </summary>
        /// <param name="aggregate">The aggregate type to enable/disable</param>
        public void EnableAggregateType(FormulaAggregate aggregate, bool enable)
        {
            // Unmapped enum values give null and do nothing; disabling a radio does not uncheck
            // it, so the presenter's Aggregate keeps its value.
            Control c = GetAggregateRadio(aggregate);
            if (c != null)
            {
                c.Enabled = enable;
            }
        }
        /// <summary>
        /// Gets the associated radio button from the aggregate enum
        /// </summary>
        /// <param name="aggregate">The aggregate enum</param>
        /// <returns></returns>
        private Control GetAggregateRadio(FormulaAggregate aggregate)
        {
            // This maps the FormulaAggregate enum, while _aggregateRadioList maps the presenter's
            // integer constants; a new aggregate kind must be added to both.
            switch (aggregate)
            {
                default:
                    return null;
                case FormulaAggregate.Average:
                    return radioAverage;
                case FormulaAggregate.Count:
                    return radioCount;
                case FormulaAggregate.Minimum:
                    return radioMin;
                case FormulaAggregate.Maximum:
                    return radioMax;
                case FormulaAggregate.Sum:
                    return radioSum;
            }
        }
        /// <summary>
        /// Loads the stored queries into the dropdown.  Given a list of 
        /// stored query items
        /// </summary>
        /// <param name="storedQueries">Collection of queries to load</param>
        public void LoadStoredQueries(List<StoredQueryInfo> storedQueries)
        {
            try
            {
                // Load the objects in the combobox
                cboxStoredQuery.BeginUpdate();
                cboxStoredQuery.Items.Clear();

                // Stays -1 when no query matches the presenter's StoredQueryId, leaving nothing
                // selected; with duplicates the last match wins.
                int selectedIndex = -1;
                for (int i = 0; i < storedQueries.Count; i++)
                {
                    StoredQueryInfo info = storedQueries[i];
                    if (info.QueryID == _presenter.StoredQueryId)
                    {
                        selectedIndex = i;
                    }
                    cboxStoredQuery.Items.Add(info);
                }
                // Selecting only after all items are added raises SelectedIndexChanged once,
                // writing the same id back to the presenter; if clearing raised it with nothing
                // selected, the handler's null check kept the presenter's id.
                if (selectedIndex >= 0 && cboxStoredQuery.Items.Count > selectedIndex)
                {
                    // Select the one that was found
                    cboxStoredQuery.SelectedIndex = selectedIndex;
                }
            }
            finally
            {
                cboxStoredQuery.EndUpdate();
            }
        }
        /// <summary>
        /// Enables or disables the aggregate fields.  This is the items that determine what
        /// the aggregates are based on.  
        /// </summary>
        /// <param name="enabled"></param>
        public void EnableAggregateFields(bool enabled)
        {
            cbFields.Enabled = enabled;
        }
        /// <summary>
        /// Converts LinkedObjectInfo to a ValueListItem and adds it to the combobox
        /// </summary>
        /// <param name="data">LinkedTypeInfo to add</param>
        /// <returns>ValueListItem added</returns>
        private ValueListItem AddObjectType(LinkedTypeInfo data)
        {
            // The item's DataValue is the LinkedTypeInfo itself, which the casts in
            // SetLinkedObjectType and OnLinkedObjectTypeChanged rely on.
            ValueListItem item = cbxObjectType.Items.Add(data);
            item.Appearance.Image = data.Image;
            return item;
        }

        #region Event Handlers
        private void OnLoad(object sender, EventArgs e)
        {
            // Wired to Form.Load in InitializeComponent, so the presenter fills the dialog just
            // before it first shows.
            _presenter.OnLoad();
        }
        void OnQueryBuilder(object sender, EventArgs e)
        {
            // The builder is created from the presenter's API and stored query object and disposed
            // when the using block ends; ShowDialog blocks until it closes.
            using (QueryBuilder builder = new QueryBuilder(_presenter.MesaApiUi, _presenter.StoredQueryObject))
            {
                builder.ShowDialog(this);
                // Focus goes to parent after query builder is closed, so refresh the stored queries in case
                // a new stored query was added.
                _presenter.LoadStoredQueries();
                // This is how we return query info from the dialog. The BuildQuery doesn't have a handle to the LinkedObject
                // form.
                if (builder.ObjectType == _presenter.LinkedObjectType &&
                    builder.QueryID >= 0)
                {
                    // Only a non-negative id from a builder set to the same linked object type is
                    // adopted; queries are reloaded first so the new id is in the list
                    // SetStoredQuery searches.
                    _presenter.StoredQueryId = builder.QueryID;
                    // Ensure that the stored query item is set
                    SetStoredQuery(_presenter.StoredQueryId);
                }
            }
        }
        /// <summary>
        /// All five radios share this handler, so it runs twice per change, once for the button
        /// losing its check and once for the one gaining it; both runs find the same checked button
        /// and write the same value.
        /// </summary>
        private void OnRollupType(object sender, EventArgs e)
        {
            // Determine which radio button is checked and set the value based on that
            foreach (Radio r in _aggregateRadioList)
            {
                if (r.RadioButton.Checked)
                {
                    _presenter.Aggregate = r.Value;
                    break;
                }
            }
        }
        private void OnAggregateFieldChanged(object sender, EventArgs e)
        {
            if (cbFields.SelectedItem != null)
            {
                // Both the field id and its full label go to the presenter, so the label can be
                // shown without another lookup.
                Field f = cbFields.SelectedItem.DataValue as Field;
                _presenter.AggregateFieldId = f.SimpleFieldID;
                _presenter.AggregateFieldName = f.FullLabel;
            }
        }
        /// <summary>
        /// btnOK has no DialogResult of its own, so this assignment is what closes the modal dialog
        /// with OK; Cancel closes through btnCancel's DialogResult.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // Set the result to OK so the parent knows it's changed
            this.DialogResult = DialogResult.OK;
        }
        private void OnStoredQueryChanged(object sender, EventArgs e)
        {
            if (cboxStoredQuery.SelectedItem != null)
            {
                StoredQueryInfo sqi = (StoredQueryInfo)cboxStoredQuery.SelectedItem;
                // Empty selection (for example while the list is cleared) is ignored, so the
                // presenter keeps its last id.
                _presenter.StoredQueryId = sqi.QueryID;
            }
        }
        private void OnLinkedObjectTypeChanged(object sender, EventArgs e)
        {
            if (cbxObjectType.SelectedItem != null)
            {
                LinkedTypeInfo l = (LinkedTypeInfo)cbxObjectType.SelectedItem.DataValue;
                // Only the object type number is passed on; the presenter's LinkedObjectType is
                // what OnQueryBuilder later compares against.
                _presenter.LinkedObjectType = l.ObjectType;
            }
        }
        #endregion
        #region Manually created widgets
        /// <summary>
        /// Holds value-list items whose DataValue is LinkedTypeInfo, sorted ascending.
        /// </summary>
        UltraComboEditor cbxObjectType;
        Label lblParentObjectType;
        PictureBox picParent;
        Infragistics.Win.Misc.UltraButton btnQueryBuilder;
        /// <summary>
        /// A standard ComboBox holding StoredQueryInfo objects directly, so SelectedItem is cast
        /// without DataValue.
        /// </summary>
        ComboBox cboxStoredQuery;
        /// <summary>
        /// Built in the constructor after InitializeComponent; SetAggregate and OnRollupType walk
        /// it in order.
        /// </summary>
        List<Radio> _aggregateRadioList;
        /// <summary>
        /// Holds value-list items whose DataValue is a Field; OnAggregateFieldChanged reads it.
        /// </summary>
        UltraComboEditor cbFields;
        #endregion

        #region Auto generated code from Visual Studio Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on explicit disposal; controls are
            // disposed through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.gbxRollup = new System.Windows.Forms.GroupBox();
            this.lblParentObjectType = new System.Windows.Forms.Label();
            this.picParent = new System.Windows.Forms.PictureBox();
            this.cbxObjectType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gbxType = new System.Windows.Forms.GroupBox();
            this.cbFields = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.radioSum = new System.Windows.Forms.RadioButton();
            this.radioMin = new System.Windows.Forms.RadioButton();
            this.radioMax = new System.Windows.Forms.RadioButton();
            this.radioCount = new System.Windows.Forms.RadioButton();
            this.radioAverage = new System.Windows.Forms.RadioButton();
            this.gbxStoredQuery = new System.Windows.Forms.GroupBox();
            this.btnQueryBuilder = new Infragistics.Win.Misc.UltraButton();
            this.cboxStoredQuery = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbxRollup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picParent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).BeginInit();
            this.gbxType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbFields)).BeginInit();
            this.gbxStoredQuery.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxRollup
            // 
            this.gbxRollup.Controls.Add(this.lblParentObjectType);
            this.gbxRollup.Controls.Add(this.picParent);
            this.gbxRollup.Controls.Add(this.cbxObjectType);
            this.gbxRollup.Controls.Add(this.label2);
            this.gbxRollup.Controls.Add(this.label1);
            this.gbxRollup.Location = new System.Drawing.Point(13, 18);
            this.gbxRollup.Name = "gbxRollup";
            this.gbxRollup.Size = new System.Drawing.Size(499, 111);
            this.gbxRollup.TabIndex = 1;
            this.gbxRollup.TabStop = false;
            this.gbxRollup.Text = "Roll-up: ";
            // 
            // lblParentObjectType
            // 
            this.lblParentObjectType.AutoSize = true;
            this.lblParentObjectType.Location = new System.Drawing.Point(83, 36);
            this.lblParentObjectType.Name = "lblParentObjectType";
            this.lblParentObjectType.Size = new System.Drawing.Size(0, 13);
            this.lblParentObjectType.TabIndex = 1;
            // 
            // picParent
            // 
            this.picParent.BackColor = System.Drawing.Color.Transparent;
            this.picParent.Location = new System.Drawing.Point(57, 34);
            this.picParent.Name = "picParent";
            this.picParent.Size = new System.Drawing.Size(16, 16);
            this.picParent.TabIndex = 3;
            this.picParent.TabStop = false;
            // 
            // cbxObjectType
            // 
            this.cbxObjectType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxObjectType.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this.cbxObjectType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbxObjectType.Location = new System.Drawing.Point(57, 80);
            this.cbxObjectType.Name = "cbxObjectType";
            this.cbxObjectType.Size = new System.Drawing.Size(187, 21);
            this.cbxObjectType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cbxObjectType.TabIndex = 3;
            this.cbxObjectType.ValueChanged += new System.EventHandler(this.OnLinkedObjectTypeChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(54, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Linked items:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Parent item:";
            // 
            // gbxType
            // 
            this.gbxType.Controls.Add(this.cbFields);
            this.gbxType.Controls.Add(this.label3);
            this.gbxType.Controls.Add(this.radioSum);
            this.gbxType.Controls.Add(this.radioMin);
            this.gbxType.Controls.Add(this.radioMax);
            this.gbxType.Controls.Add(this.radioCount);
            this.gbxType.Controls.Add(this.radioAverage);
            this.gbxType.Location = new System.Drawing.Point(13, 135);
            this.gbxType.Name = "gbxType";
            this.gbxType.Size = new System.Drawing.Size(499, 161);
            this.gbxType.TabIndex = 2;
            this.gbxType.TabStop = false;
            this.gbxType.Text = "Roll-up type: ";
            // 
            // cbFields
            // 
            this.cbFields.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbFields.Location = new System.Drawing.Point(253, 78);
            this.cbFields.Name = "cbFields";
            this.cbFields.ShowOverflowIndicator = true;
            this.cbFields.Size = new System.Drawing.Size(187, 21);
            this.cbFields.TabIndex = 6;
            this.cbFields.ValueChanged += new System.EventHandler(this.OnAggregateFieldChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(250, 59);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Field to aggregate:";
            // 
            // radioSum
            // 
            this.radioSum.AutoSize = true;
            this.radioSum.Checked = true;
            this.radioSum.Location = new System.Drawing.Point(53, 32);
            this.radioSum.Name = "radioSum";
            this.radioSum.Size = new System.Drawing.Size(46, 17);
            this.radioSum.TabIndex = 4;
            this.radioSum.TabStop = true;
            this.radioSum.Text = "Sum";
            this.radioSum.UseVisualStyleBackColor = true;
            this.radioSum.CheckedChanged += new System.EventHandler(this.OnRollupType);
            // 
            // radioMin
            // 
            this.radioMin.AutoSize = true;
            this.radioMin.Location = new System.Drawing.Point(53, 124);
            this.radioMin.Name = "radioMin";
            this.radioMin.Size = new System.Drawing.Size(42, 17);
            this.radioMin.TabIndex = 3;
            this.radioMin.Text = "Min";
            this.radioMin.UseVisualStyleBackColor = true;
            this.radioMin.CheckedChanged += new System.EventHandler(this.OnRollupType);
            // 
            // radioMax
            // 
            this.radioMax.AutoSize = true;
            this.radioMax.Location = new System.Drawing.Point(53, 101);
            this.radioMax.Name = "radioMax";
            this.radioMax.Size = new System.Drawing.Size(45, 17);
            this.radioMax.TabIndex = 2;
            this.radioMax.Text = "Max";
            this.radioMax.UseVisualStyleBackColor = true;
            this.radioMax.CheckedChanged += new System.EventHandler(this.OnRollupType);
            // 
            // radioCount
            // 
            this.radioCount.AutoSize = true;
            this.radioCount.Location = new System.Drawing.Point(53, 55);
            this.radioCount.Name = "radioCount";
            this.radioCount.Size = new System.Drawing.Size(53, 17);
            this.radioCount.TabIndex = 1;
            this.radioCount.Text = "Count";
            this.radioCount.UseVisualStyleBackColor = true;
            this.radioCount.CheckedChanged += new System.EventHandler(this.OnRollupType);
            // 
            // radioAverage
            // 
            this.radioAverage.AutoSize = true;
            this.radioAverage.Location = new System.Drawing.Point(53, 78);
            this.radioAverage.Name = "radioAverage";
            this.radioAverage.Size = new System.Drawing.Size(65, 17);
            this.radioAverage.TabIndex = 0;
            this.radioAverage.Text = "Average";
            this.radioAverage.UseVisualStyleBackColor = true;
            this.radioAverage.CheckedChanged += new System.EventHandler(this.OnRollupType);
            // 
            // gbxStoredQuery
            // 
            this.gbxStoredQuery.Controls.Add(this.btnQueryBuilder);
            this.gbxStoredQuery.Controls.Add(this.cboxStoredQuery);
            this.gbxStoredQuery.Location = new System.Drawing.Point(13, 302);
            this.gbxStoredQuery.Name = "gbxStoredQuery";
            this.gbxStoredQuery.Size = new System.Drawing.Size(499, 76);
            this.gbxStoredQuery.TabIndex = 3;
            this.gbxStoredQuery.TabStop = false;
            this.gbxStoredQuery.Text = "Stored query filter:  ";
            // 
            // btnQueryBuilder
            // 
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            this.btnQueryBuilder.Appearance = appearance4;
            this.btnQueryBuilder.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.btnQueryBuilder.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.btnQueryBuilder.Location = new System.Drawing.Point(262, 28);
            this.btnQueryBuilder.Name = "btnQueryBuilder";
            this.btnQueryBuilder.Size = new System.Drawing.Size(24, 23);
            this.btnQueryBuilder.TabIndex = 1;
            this.btnQueryBuilder.Text = "...";
            this.btnQueryBuilder.Click += new System.EventHandler(this.OnQueryBuilder);
            // 
            // cboxStoredQuery
            // 
            this.cboxStoredQuery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxStoredQuery.FormattingEnabled = true;
            this.cboxStoredQuery.Location = new System.Drawing.Point(53, 29);
            this.cboxStoredQuery.Name = "cboxStoredQuery";
            this.cboxStoredQuery.Size = new System.Drawing.Size(203, 21);
            this.cboxStoredQuery.TabIndex = 0;
            this.cboxStoredQuery.SelectedIndexChanged += new System.EventHandler(this.OnStoredQueryChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(355, 396);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(437, 396);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormulaRollupView
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(528, 431);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbxStoredQuery);
            this.Controls.Add(this.gbxType);
            this.Controls.Add(this.gbxRollup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormulaRollupView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Roll-up Summary Field";
            this.Load += new System.EventHandler(this.OnLoad);
            this.gbxRollup.ResumeLayout(false);
            this.gbxRollup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picParent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjectType)).EndInit();
            this.gbxType.ResumeLayout(false);
            this.gbxType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbFields)).EndInit();
            this.gbxStoredQuery.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region Radio Mapping Structure
        /// <summary>
        /// Pairs a presenter aggregate constant with the radio button that shows it, so one list
        /// serves both setting and reading the choice.
        /// </summary>
        class Radio
        {
            public int Value { get; set; }
            public RadioButton RadioButton { get; set; }
        }
        #endregion

        /// <summary>
        /// Designer controls declared outside the designer region; all are created and wired in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.GroupBox gbxRollup;
        private System.Windows.Forms.GroupBox gbxType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioSum;
        private System.Windows.Forms.RadioButton radioMin;
        private System.Windows.Forms.RadioButton radioMax;
        private System.Windows.Forms.RadioButton radioCount;
        private System.Windows.Forms.RadioButton radioAverage;
        private System.Windows.Forms.GroupBox gbxStoredQuery;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
