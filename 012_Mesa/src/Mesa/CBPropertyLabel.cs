/*
 * Shows one built-in property of an object in a bordered label that can never be edited. The
 * property can be its created or modified date, its creator or owner name, or its active status.
 * SetValue keeps the object passed in and turns it into display text according to PropertyField,
 * which is stored in the inherited _itemType. Initialize links the label to a form view and, if no
 * field id is set yet, works out the item type from the control's Name through the shared request
 * manager and builds the field id from it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ElneVik;
using MesaUtilities;

namespace Mesa
{
    public class CBPropertyLabel : FieldLabel, ICBControl
    {
        #region Members

        private ElneVik.IFormView _view;
        /// <summary>
        /// Every instance uses the same OutlookRequestManager.Instance singleton.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;
        /// <summary>
        /// Passed to CBDateFormat.Parse when a date is shown. Changing it does not redraw text that
        /// is already shown until Value is set again.
        /// </summary>
        private CBDateFormatValue _dateFormat = 0;
        /// <summary>
        /// The value shown, as the model gave it, so that comparing it with the model's finds no change.
        /// </summary>
        private object _value;
        #endregion

        #region Initializers

        /// <summary>
        /// Contructor
        /// </summary>
        public CBPropertyLabel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CBPropertyLabel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Border = true;
            this.BorderColor = System.Drawing.Color.Silver;
            this.Name = "CBPropertyLabel";
            this.Size = new System.Drawing.Size(145, 64);
            this.ResumeLayout(false);
        }
        #endregion

        #region Externals

        public bool IsDateProperty
        {
            get
            {
                // Only Created and Modified count as dates, the same two cases SetValue formats as
                // DateTime.
                switch (PropertyField)
                {
                    case ObjectField.Created:
                    case ObjectField.Modified:
                        return true;
                }
                return false;
            }
        }

        [Description("The format to use when displaying the date."), DefaultValue(CBDateFormatValue.Default)]
        public CBDateFormatValue DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }

        [Description("Specifies whether the control is editable."), DefaultValue(true)]
        public Boolean ReadOnly
        {
            // Always true, and the setter ignores its value, so callers can set ReadOnly without
            // effect.
            get { return true; }
            set { /* do nothing */ }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ElneVik.IFormView View
        {
            get { return _view; }
            set { _view = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        /// <summary>
        /// An unrecognized field, or a value of the wrong type, shows empty text. Value reads back
        /// the object that was passed in, not the displayed text.
        /// </summary>
        private void SetValue(object val)
        {
            _value = val;
            string text = string.Empty;
            switch (PropertyField)
            {
                case ObjectField.Created:
                case ObjectField.Modified:
                    if (val is DateTime)
                    {
                        DateTime date = (DateTime)val;
                        // When Parse returns null, the short date pattern of the current culture
                        // is used.
                        CBDateFormat dateFormat = CBDateFormat.Parse(_dateFormat);
                        if (dateFormat != null)
                            text = date.ToString(dateFormat.FormatString);
                        else
                            text = date.ToShortDateString();
                    }
                    break;
                case ObjectField.Creator:
                case ObjectField.Owner:
                    if (val is NameGuidType)
                        text = ((NameGuidType)val).Name;
                    break;
                case ObjectField.Status:
                    // Both branches set text, so Status never shows empty: a value that
                    // ParseBoolean yields as true reads "Inactive", anything else "Active".
                    if (MesaUtilsBase.ParseBoolean(val, false))
                        text = "Inactive";
                    else
                        text = "Active";
                    break;
            }
            Text = text;
        }

        public bool CanSave
        {
            // Always false, so this label never takes part in saving.
            get { return false; }
        }

        public void Clear()
        {
            _value = null;
            Text = string.Empty;
        }

        [Description("The property field associated with this label"), DefaultValue(ObjectField.None)]
        public ObjectField PropertyField
        {
            // Reads back through _itemType, so PropertyField and the item type found in Initialize
            // stay a single stored value.
            get { return MesaUtilities.MesaUtilsBase.ParseEnumerator<ObjectField>(_itemType, ObjectField.None); }
            set { _itemType = (Int32)value; }
        }

        public virtual void Initialize(IFormView view, Int32 objectType, object dataObject)
        {
            _view = view;

            // Runs only for a label that has no field id yet, so a second call changes only the
            // view.
            if (string.IsNullOrEmpty(_fieldId))
            {
                if (_itemType <= 0)
                    _itemType = _requestManager.ItemTypeByCtrlName(this.Name, objectType);

                FieldId = MesaSchema.Instance.BuildFieldId(objectType, _itemType);
                // Round-trips _itemType through the enum. Afterwards _itemType holds the int of
                // whatever ParseEnumerator returned.
                PropertyField = MesaUtilities.MesaUtilsBase.ParseEnumerator<ObjectField>(_itemType, ObjectField.None);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Forwards the interface's Validating event to the control's own Validating event.
        /// </summary>
        event CancelEventHandler ElneVik.ICBControl.Validating
        {
            add { Validating += value; }
            remove { Validating -= value; }
        }
        #endregion
    }
}
