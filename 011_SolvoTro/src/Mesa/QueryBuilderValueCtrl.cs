/*
 * Hosts one value editor for a query-builder row by stacking a combo box, a date selector, a class
 * picker and a lookup control in the same area and showing one at a time. The DateSelector,
 * DropDownSelector, ClassSelector and LookupField setters switch modes through visibility. The
 * owner and active-status modes reuse the combo box with their own lists, and flags tell GetRoleID
 * and GetActiveStatus how to read its selection. Every editor's change event is routed into the
 * virtual OnValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Infragistics.Win.UltraWinListView;
using Infragistics.Shared;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;


using MesaApi;
using MesaUtilities;
using SolvoTro;
using ElneVik;

namespace Mesa
{
    public partial class QueryBuilderValueCtrl : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Mode flags read by the getters and by Text; the owner and active-status flags are set
        /// only by their Load methods and cleared by ResetDropDown.
        /// </summary>
        private bool _bOwnerSelector;
        private bool _bDateSelector;
        private bool _bActiveStatusSelector;
        private bool _bClassSelector;
        private bool _bDropDownSelector;
        private bool _bLookupField;
        /// <summary>
        /// Setting true shows the date selector and hides the combo box and class picker; setting
        /// false only hides the date selector without showing another editor, so none may be
        /// visible afterwards.
        /// </summary>
        public bool DateSelector
        {
            get { return _bDateSelector; }
            set
            {
                _bDateSelector = value;
                dateSelector.Visible = value;
                if (_bDateSelector)
                {
                    comboValue.Visible = false;
                    classesControl.Visible = false;
                }
            }
        }
        /// <summary>
        /// Same pattern as DateSelector but also hides the lookup control; LoadItemValues and
        /// LoadBooleanValues set it after filling the list.
        /// </summary>
        public bool DropDownSelector
        {
            get { return _bDropDownSelector; }
            set
            {
                _bDropDownSelector = value;
                comboValue.Visible = value;
                if (_bDropDownSelector)
                {
                    dateSelector.Visible = false;
                    classesControl.Visible = false;
                    _lookupCtrl.Visible = false;
                }
            }
        }
        public bool ClassSelector
        {
            get { return _bClassSelector; }
            set
            {
                _bClassSelector = value;
                classesControl.Visible = value;
                if (_bClassSelector)
                {
                    dateSelector.Visible = false;
                    comboValue.Visible = false;
                    _lookupCtrl.Visible = false;
                }
            }
        }
        public bool LookupField
        {
            get { return _bLookupField; }
            set
            {
                _bLookupField = value;
                _lookupCtrl.Visible = value;
                if (_bLookupField)
                {
                    dateSelector.Visible = false;
                    comboValue.Visible = false;
                    classesControl.Visible = false;
                }
            }
        }

        /// <summary>
        /// Created in the constructor rather than by the designer; DropDownSelector, ClassSelector
        /// and LookupField dereference it, so they rely on construction having finished.
        /// </summary>
        LookupCtrl _lookupCtrl;

        public void LoadLookupControl
        (
            MesaApiUi mesaApiUi,
            FindObject.Field field
        )
        {
            _lookupCtrl.FieldId = field.FieldId;
            _lookupCtrl.Initialize(null, field.ObjectType, mesaApiUi);
        }

        public void LoadClassControl
        (
            MesaApiUi mesaApiUi,
            int objecttype
        )
        {
            // The current selection is serialized before the class list is reloaded for the object
            // type, then handed back to FromArgs so the reload does not discard it.
            string args = classesControl.ToArgs();
            classesControl.SetApi(mesaApiUi);
            classesControl.LoadClasses(objecttype);
            classesControl.FromArgs(args);
        }

        private List<SchemaItemValue> _itemValues;
        public List<SchemaItemValue> ItemValues
        {
            get { return _itemValues; }
            set { _itemValues = value; }
        }


        public QueryBuilderValueCtrl()
        {
            _itemValues = null;
            // Event hookups come after InitializeComponent because the child editors exist only
            // once it has run.
            InitializeComponent();

            this.dateSelector.DateChanged += new DateChangeEventHandler(this.OnValueChanged);
            this.comboValue.TextChanged += new System.EventHandler(this.OnValueChanged);
            classesControl.ValueChanged += new ClassChangeEventHandler(this.OnValueChanged);
            _bOwnerSelector = false;
            _bDateSelector = false;
            _bClassSelector = false;
            _bActiveStatusSelector = false;
            _bDropDownSelector = false;

            // Docked to fill the same area as the other editors and hidden at first, with linked,
            // hierarchy and goto options off; its ValueChanged joins the same OnValueChanged
            // route.
            _lookupCtrl = new LookupCtrl();

            _lookupCtrl.Dock = DockStyle.Fill;
            _lookupCtrl.Visible = false;
            _lookupCtrl.ValueChanged += new EventHandler(this.OnValueChanged);
            _lookupCtrl.AllowFromLinked = false;
            _lookupCtrl.AllowHierarchy = false;
            _lookupCtrl.AllowGoto = false;

            Controls.Add(_lookupCtrl);


        }


        /// <summary>
        /// Returns the combo box to editable DropDown style and clears the owner, date,
        /// active-status and lookup flags; the fields are written directly, so no editor's
        /// visibility changes and the class and drop-down flags keep their values.
        /// </summary>
        public void ResetDropDown()
        {
            comboValue.ImageList = null;
            comboValue.DropDownStyle = DropDownStyle.DropDown;
            comboValue.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;

            _bOwnerSelector = false;
            _bDateSelector = false;
            _bActiveStatusSelector = false;
            _bLookupField = false;
        }

        public bool LoadDropDownStatus()
        {
            // Captured before Items.Clear so the choice can be restored after the list is rebuilt.
            ValueListItem sv = comboValue.SelectedItem;

            comboValue.DropDownButtonDisplayStyle = ButtonDisplayStyle.WhenFocused;
            comboValue.DropDownStyle = DropDownStyle.DropDownList;

            comboValue.Items.Clear();
            comboValue.Items.Add(ActiveObjects.Active, "Active");
            comboValue.Items.Add(ActiveObjects.Inactive, "Inactive");
            comboValue.Items.Add(ActiveObjects.Both, "Both");


            // Only a previous status value is restored; anything else falls through to the first
            // item. Example: Inactive selected before stays Inactive, while an owner Guid selected
            // before ends on Active.
            if (sv != null && sv.DataValue is ActiveObjects)
            {
                SelectActiveStatus((int)sv.DataValue);
            }

            if (comboValue.SelectedItem == null && comboValue.Items.Count > 0)
            {
                comboValue.SelectedIndex = 0;
            }

            _bActiveStatusSelector = true;
            return true;
        }


        public bool LoadDropDownUsers(MesaApiUi mesaApiUi)
        {
            // Returns false without touching the combo box when no API is given.
            if (mesaApiUi == null)
            {
                return false;
            }
            ValueListItem sv = comboValue.SelectedItem;

            comboValue.DropDownButtonDisplayStyle = ButtonDisplayStyle.WhenFocused;
            comboValue.DropDownStyle = DropDownStyle.DropDownList;
            // The reselect below expects these items to carry Guid data values.
            mesaApiUi.FillOwnerList(comboValue);

            if (sv != null && sv.DataValue is Guid)
            {
                SelectOwnerID((Guid)sv.DataValue);
            }

            if (comboValue.SelectedItem == null && comboValue.Items.Count > 0)
            {
                comboValue.SelectedIndex = 0;
            }

            _bOwnerSelector = true;
            return true;
        }

        public bool OwnerSelector
        {
            get { return _bOwnerSelector; }
        }

        public bool ActiveStatusSelector
        {
            get { return _bActiveStatusSelector; }
        }

        /// <summary>
        /// Guid.Empty stands for no owner, returned outside owner mode or with nothing selected.
        /// </summary>
        public Guid GetRoleID()
        {
            if (!_bOwnerSelector)
            {
                return Guid.Empty;
            }

            ValueListItem sv = comboValue.SelectedItem;
            if (sv != null)
            {
                return (Guid)sv.DataValue;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// -1 stands for no status, the same value SelectActiveStatus rejects, so passing this
        /// result back selects nothing.
        /// </summary>
        public int GetActiveStatus()
        {
            if (!_bActiveStatusSelector)
            {
                return -1;
            }

            ValueListItem sv = comboValue.SelectedItem;
            if (sv != null)
            {
                return (int)sv.DataValue;
            }

            return -1;
        }
        /// <summary>
        /// Returns the ToArgs string, the format SelectClasses and LoadClassControl pass back to
        /// FromArgs; empty outside class mode.
        /// </summary>
        public string GetSelectedClasses()
        {
            if (!_bClassSelector)
            {
                return string.Empty;
            }


            return classesControl.ToArgs();
        }

        public Guid GetSelectedLookupID()
        {
            if (!_bLookupField)
            {
                return Guid.Empty;
            }

            return _lookupCtrl.ValueId;
        }

        /// <summary>
        /// Rebuilds the combo list from the ItemValues labels, skipping null entries, and writes
        /// the earlier value back. It returns false when there are no labels or the combo box is
        /// not visible; Control.Visible also reads false while any parent is hidden.
        /// </summary>
        public bool LoadItemValues()
        {

            if (ItemValues == null || ItemValues.Count <= 0)
            {
                return false;
            }

            if (!comboValue.Visible)
            {
                return false;
            }

            SchemaItemValue itemValue = null;
            object value = comboValue.Value;
            comboValue.Items.Clear();

            for (int i = 0; i < ItemValues.Count; i++)
            {
                itemValue = ItemValues[i];
                if (itemValue != null)
                {
                    comboValue.Items.Add(itemValue.Label);
                }
            }
            comboValue.DropDownButtonDisplayStyle = ButtonDisplayStyle.WhenFocused;
            comboValue.DropDownStyle = DropDownStyle.DropDown;
            if (value != null)
            {
                comboValue.Value = value;
            }

            DropDownSelector = true;
            return true;
        }

        /// <summary>
        /// Same rebuild as LoadItemValues with the two boolean values as items; it needs the combo
        /// box visible but no ItemValues.
        /// </summary>
        public bool LoadBooleanValues()
        {
            if (!comboValue.Visible)
            {
                return false;
            }

            object value = comboValue.Value;
            comboValue.Items.Clear();

            comboValue.Items.Add(true);
            comboValue.Items.Add(false);
            comboValue.DropDownButtonDisplayStyle = ButtonDisplayStyle.WhenFocused;
            comboValue.DropDownStyle = DropDownStyle.DropDown;
            if (value != null)
            {
                comboValue.Value = value;
            }

            DropDownSelector = true;
            return true;
        }

        /// <summary>
        /// Reads false outside date mode; setting true switches to date mode, while setting false
        /// clears the wildcard and leaves the mode unchanged.
        /// </summary>
        public bool IsDateWildcard
        {
            get
            {
                if (!DateSelector)
                {
                    return false;
                }

                return this.dateSelector.IsDateWildcard;
            }
            set
            {
                if (value)
                {
                    DateSelector = true;
                }
                this.dateSelector.IsDateWildcard = value;
            }
        }

        /// <summary>
        /// Reads the active editor's text in a fixed order: date, class via ToString, lookup, then
        /// the combo box. Writes are ignored in date mode and otherwise go to the combo box in
        /// editable style, even while another editor shows.
        /// </summary>
        public override string Text
        {
            get
            {
                if (DateSelector)
                {
                    return dateSelector.Text;
                }
                else if (ClassSelector)
                {
                    return classesControl.ToString();
                }
                else if (LookupField)
                {
                    return _lookupCtrl.Text;
                }


                return comboValue.Text;
            }
            set
            {
                if (!DateSelector)
                {
                    comboValue.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
                    comboValue.Value = value;
                }
            }
        }

        /// <summary>
        /// Guid.Empty is rejected without searching. Otherwise the first item whose data equals the
        /// Guid is selected; with no match the selection is unchanged and false is returned.
        /// </summary>
        public bool SelectOwnerID(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                return false;
            }

            foreach (ValueListItem item in comboValue.Items)
            {
                if (((Guid)item.DataValue) == guid)
                {
                    comboValue.SelectedItem = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search on integer status values, with -1 rejected as the no-status value.
        /// </summary>
        public bool SelectActiveStatus(int status)
        {
            if (status == -1)
            {
                return false;
            }

            foreach (ValueListItem item in comboValue.Items)
            {
                if (((int)item.DataValue) == status)
                {
                    comboValue.SelectedItem = item;
                    return true;
                }
            }

            return false;
        }

        public void SelectClasses(string classes)
        {
            classesControl.FromArgs(classes);
        }

        public void SetLookupID(NameGuidType ngt)
        {
            _lookupCtrl.Value = ngt;
        }

        #region date control properties

        public int Month
        {
            get { return this.dateSelector.Month; }
            set { this.dateSelector.Month = value; }
        }

        public int Day
        {
            get { return this.dateSelector.Day; }
            set { this.dateSelector.Day = value; }
        }

        public int Year
        {
            get { return this.dateSelector.Year; }
            set { this.dateSelector.Year = value; }
        }

        /// <summary>
        /// Invalid outside date mode whatever the selector holds; CurrentDateRange is the
        /// write-only counterpart.
        /// </summary>
        public DateRange DateRange
        {
            get { return (_bDateSelector ? this.dateSelector.CurrentDateRange : DateRange.Invalid); }
        }

        public DateTime StartDate
        {
            get { return this.dateSelector.StartDate.Value; }
            set { this.dateSelector.StartDate = value; }
        }

        public DateTime EndDate
        {
            get { return this.dateSelector.EndDate.Value; }
            set { this.dateSelector.EndDate = value; }
        }

        public DateRange CurrentDateRange
        {
            set { this.dateSelector.CurrentDateRange = value; }
        }

        public CustomDateDirection CustomDateDirection
        {
            get { return this.dateSelector.CustomDateDirection; }
            set { this.dateSelector.CustomDateDirection = value; }
        }

        public int CustomDateAmount
        {
            get { return this.dateSelector.CustomDateAmount; }
            set { this.dateSelector.CustomDateAmount = value; }
        }

        public DateUnits CustomDateUnit
        {
            get { return this.dateSelector.CustomDateUnit; }
            set { this.dateSelector.CustomDateUnit = value; }
        }

        /// <summary>
        /// For ThisDay the wildcard is set on the selector before the range update, bypassing the
        /// IsDateWildcard setter, so this control does not enter date mode.
        /// </summary>
        public void UpdateDate(DateRange dateRange)
        {
            if (dateRange == DateRange.ThisDay)
            {
                this.dateSelector.IsDateWildcard = true;
            }
            this.dateSelector.UpdateDate(dateRange);
        }


        #endregion

        #region private methods

        /// <summary>
        /// Walks up the parent chain and returns the nearest DataGridView ancestor, or null if
        /// none.
        /// </summary>
        private DataGridView GetDataGridView(Control control)
        {
            Control parent = null;
            for (parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is DataGridView)
                {
                    return (DataGridView)parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the cell at index 3 of the current row as the operator; a null grid gives null.
        /// </summary>
        private FindObject.Operator GetCurrentOperator(DataGridView grid)
        {
            if (grid == null)
            {
                return null;
            }

            return ((FindObject.Operator)grid.CurrentRow.Cells[3].Value);
        }

        #endregion

        #region events

        /// <summary>
        /// The base does nothing; subclasses override it to react to edits in any of the four
        /// editors.
        /// </summary>
        protected virtual void OnValueChanged(object sender, System.EventArgs e)
        {
        }

        #endregion

    }
}
