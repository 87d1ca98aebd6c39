/*
 * Wraps six child editors (number, time, calendar combo, text, memo and yes/no) in one control and
 * shows at most one of them, chosen by a FieldType that comes from the constructor, the
 * ControlType setter or the schema during Initialize. Initialize always runs the same sequence:
 * hide every editor, show and dock the one for the current type, apply schema formatting, size it
 * in design mode, fill drop-down values, then Clear, which also resets the baseline that Modified
 * compares against. Value and Text route reads and writes through GetValue and SetValue to the
 * editor that matches the type. GetDesignerControl and GetFieldControl convert between this
 * control and form-designer components by type name, copying the properties listed in an embedded
 * XML resource. Every child editor's ValueChanged is forwarded as this control's ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Domain;
using MesaUtilities;
using MesaApi;
using ElneVik;
using System.Reflection;
using System.IO;
using System.Xml;
using GotDotNet.XPath;

namespace Mesa
{
    /// <summary>
    /// Control to display all the CB data fields
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class CBFieldControl : CBControlBase
    {
        /// <summary>
        /// Raised when the control's value has changed.
        /// </summary>
        [Description("Raised when the control's value has changed.")]
        public event EventHandler ValueChanged = null;

        /// <summary>
        /// Shared singleton used for every schema lookup here: the item type from the control name,
        /// schema items, field types and default date formats.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;
        private bool _alwaysReadOnly = false;
        private MesaUtilities.FieldType _controlType = MesaUtilities.FieldType.Text;
        private CBDateFormatValue _dateFormat = CBDateFormatValue.Default;
        /// <summary>
        /// Baseline for Modified. SetValue, Clear and the Modified setter assign it, and SetValue
        /// stores the raw incoming value before any conversion.
        /// </summary>
        private object originalValue = null;

        /// <summary>
        /// Initializes a new empty instance of the CBFieldControl class.
        /// </summary>
        public CBFieldControl() : this(MesaUtilities.FieldType.Text) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the CBFieldControl class for the given field type.
        /// </summary>
        public CBFieldControl(MesaUtilities.FieldType controlType)
        {
            // The type must be stored before Initialize, because Initialize picks the visible
            // editor from it. InitializeComponent must run first so that the child editors exist.
            _controlType = controlType;
            InitializeComponent();
            Initialize();
            // Wheel events from these five editors go through one handler so that
            // DisableScrollWheel can stop them from changing values. The yes/no box is not hooked.
            txtEditor.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
            memoControl.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
            numControl.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
            calendarCombo.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
            timeControl.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
        }

        #region Properties

            /// <summary>
            /// Gets or sets the maximum size of the tree element
            /// </summary>
            /// <remarks>Overridden so that the designer doesn't add this to the resources file
            /// for the show form schedule aggregate</remarks>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public override Size MaximumSize 
            {
                get 
                {
                    return base.MaximumSize;
                }
                set 
                {
                    base.MaximumSize = value;
                }
            }

            /// <summary>
            /// Gets or sets the minimum size of the tree element
            /// </summary>
            /// <remarks>Overridden so that the designer doesn't add this to the resources file
            /// for the show form schedule aggregate</remarks>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public override Size MinimumSize 
            {
                get 
                {
                    return base.MinimumSize;
                }
                set 
                {
                    base.MinimumSize = value;
                }
            }

            /// <summary>
            /// Specifies whether the options toolbar while be visible or not.
            /// </summary>
            [Browsable(true)]
            [Category("Information")]
            [DisplayName("Show Options Toolbar")]
            [Description("Specifies whether the options toolbar is visible or not.")]
            public bool ShowOptionsToolbar { get; set; }

            /// <summary>
            /// Specifies whether the control is ever editable.
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether the control is ever editable.")]
            public bool AlwaysReadOnly
            {
                get { return _alwaysReadOnly; }
                set
                {
                    _alwaysReadOnly = value;
                    // The ReadOnly setter ignores false while _alwaysReadOnly is true, so clearing
                    // this flag passes false and unlocks the editors, while setting it locks them
                    // all.
                    this.ReadOnly = _alwaysReadOnly; // if we are enabling of never read only, this will disable
                }
            }

            /// <summary>
            /// Specifies whether the control is currently editable.
            /// </summary>
            [Description("Specifies whether the control is currently editable.")]
            [DefaultValue(false)]
            public override bool ReadOnly
            {
                // Reports only the text editor's state. The setter writes all six editors alike,
                // so they stay in step unless an editor is changed directly.
                get { return this.txtEditor.ReadOnly; }
                set
                {
                    // With AlwaysReadOnly true, ReadOnly = false fails this test and changes
                    // nothing, while ReadOnly = true always gets through.
                    if (!this._alwaysReadOnly || value)
                    {
                        this.numControl.ReadOnly = value;
                        this.timeControl.ReadOnly = value;
                        this.txtEditor.ReadOnly = value;
                        this.memoControl.ReadOnly = value;
                        this.calendarCombo.ReadOnly = value;
                        this.yesNoBox.ReadOnly = value;
                    }
                }
            }

            /// <summary>
            /// Returns the text editor whatever the current ControlType is.
            /// </summary>
            public Control Control
            {
                get { return this.txtEditor; }
            }

            /// <summary>
            /// Gets or sets the type of control
            /// </summary>
            [Description("Gets or sets the type of control")]
            [DefaultValue(MesaUtilities.FieldType.Text)]
            public MesaUtilities.FieldType ControlType
            {
                get { return _controlType; }
                set
                {
                    _controlType = value;
                    // Re-runs the parameterless Initialize, which reselects the editor and clears
                    // the value, so ControlType has to be set before Value.
                    Initialize();
                }
            }

            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool DisableScrollWheel
            {
                // The flag lives on the text editor, but OnMouseWheelHandler reads it for every
                // hooked editor.
                get { return txtEditor.DisableScrollWheel; }
                set { txtEditor.DisableScrollWheel = value; }
            }
            /// <summary>
            /// Gets or sets the decimal places
            /// </summary>
            [DefaultValue(2)]
            [Description("The number of digits to the right of the decimal point.")]
            public int DecimalPlaces
            {
                get
                {
                    return numControl.NumbersRight;
                }
                set
                {
                    numControl.NumbersRight = value;
                }
            }

            /// <summary>
            /// Gets or sets whether to show a thousands separator.
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether to show the thousands separator (,)")]
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool ShowThousandsSeparator
            {
                // Default counts as showing the separator. The setter can only choose
                // ThousandsSeparator or Number, so Default cannot be restored through this
                // property.
                get { return numControl.Format == CBNumberControl.NumericFormat.ThousandsSeparator || numControl.Format == CBNumberControl.NumericFormat.Default; }
                set
                {
                    if (value) numControl.Format = CBNumberControl.NumericFormat.ThousandsSeparator;
                    else numControl.Format = CBNumberControl.NumericFormat.Number;
                }
            }

            /// <summary>
            /// Gets or sets the format provider
            /// </summary>
            [Editor(typeof(Infragistics.Win.FormatProviderEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(CountryTypeConverter))]
            [Description("The culture ID of the country whose currency is being displayed.")]
            [DefaultValue(null)]
            public IFormatProvider Country
            {
                get { return numControl.Country; }
                set { numControl.Country = value; }
            }

            [DefaultValue(CBNumberControl.NumericFormat.Default)]
            [Description("The format of the value to display.")]
            public CBNumberControl.NumericFormat NumberFormat
            {
                get { return numControl.Format; }
                set { numControl.Format = value; }
            }

            [DefaultValue(CBDateFormatValue.Default)]
            [Description("The format to use when displaying the date.")]
            public CBDateFormatValue DateFormat
            {
                get { return _dateFormat; }
                set 
                { 
                    _dateFormat = value;
                    // When Parse returns null the calendar keeps its current format.
                    // FormatControls applies the schema default only while this is Default, so an
                    // explicit choice wins over the schema.
                    CBDateFormat cbDateFormat = CBDateFormat.Parse(_dateFormat);
                    if (cbDateFormat != null) calendarCombo.Format = cbDateFormat.FormatString;
                }
            }

            // properties regarding the yes/no box
            [DefaultValue(YesNoBox.CheckBoxStyle.CheckBox)]
            [Description("Specifies the style of the yes/no box.")]

            public YesNoBox.CheckBoxStyle Style
            {
                get { return this.yesNoBox.Style; }
                set { this.yesNoBox.Style = value; }
            }

            [DefaultValue("Yes")]
            [Description("The text for the true indicator.")]
            public string YesText
            {
                get { return this.yesNoBox.YesText; }
                set { this.yesNoBox.YesText = value; }
            }

            [DefaultValue("No")]
            [Description("The text for the false indicator.")]
            public string NoText
            {
                get { return this.yesNoBox.NoText; }
                set { this.yesNoBox.NoText = value; }
            }       

            /// <summary>
            /// Gets the text value of the editor. If the date is empty or blank it'll return null.
            /// </summary>
            [Description("Gets or sets the current text in the editor")]
            [Browsable(true)]
            public override string Text
            {
                // Reads go through Value and ParseString. Writes pass the string to SetValue, so
                // the parsing rules of the current type apply, for example the decimal parsing for
                // Numeric.
                get { return MesaUtilsBase.ParseString(this.Value); }
                set { this.Value = value; }
            }

            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public override object Value
            {
                get 
                {
                    return GetValue();
                }
                set
                {
                    SetValue(value);
                }
            }

            /// <summary>
            /// Types with no case here, such as Lookup, PhoneNumber or EmailAddress, return null.
            /// </summary>
            private object GetValue()
            {
                object val = null;
                switch (this.ControlType)
                {
                    case MesaUtilities.FieldType.Numeric:
                        val = this.numControl.Value;
                        break;
                    case MesaUtilities.FieldType.Date:
                    case MesaUtilities.FieldType.DateTime:
                        val = this.calendarCombo.Value;
                        break;
                    case MesaUtilities.FieldType.Memo:
                        val = this.memoControl.Value;
                        break;
                    case MesaUtilities.FieldType.Text:
                    case MesaUtilities.FieldType.URL:
                        val = this.txtEditor.Value;
                        break;
                    case MesaUtilities.FieldType.YesNo:
                        val = this.yesNoBox.Value;
                        break;
                }
                return val;
            }

            private void SetValue(object val)
            {
                // The baseline is recorded before conversion, so it holds exactly what the caller
                // passed in.
                originalValue = val;

                string str = String.Empty;
                // Null and DBNull both become an empty string, which the memo and text cases then
                // store.
                if (val != null && val != DBNull.Value)
                {
                    str = val.ToString();
                }
                switch (this._controlType)
                {
                    case MesaUtilities.FieldType.Numeric:
                        bool success = false;
                        // If parsing fails, the numeric editor is cleared rather than left holding
                        // its previous number.
                        decimal num = MesaUtilsBase.ParseDecimal(val, out success);
                        if (success) this.numControl.Value = num;
                        else numControl.Clear();
                        break;                        
                    case MesaUtilities.FieldType.Date:
                    case MesaUtilities.FieldType.DateTime:
                        DateTime date = MesaUtilsBase.ParseDate(val);
                        // A MinValue result from ParseDate is treated as "no date" and blanks the
                        // calendar, so a real MinValue date cannot be shown.
                        if (date == DateTime.MinValue) this.calendarCombo.Value = null;
                        else this.calendarCombo.Value = date;
                        break;
                    case MesaUtilities.FieldType.Memo:
                        this.memoControl.Value = str;
                        break;                        
                    case MesaUtilities.FieldType.URL:
                    case MesaUtilities.FieldType.Text:
                        this.txtEditor.Value = str;
                        break;
                    case MesaUtilities.FieldType.YesNo:
                        // The yes/no box gets the raw value, not the string form.
                        this.yesNoBox.Value = val;
                        break;
                }
            }

            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool Modified
            {
                get 
                {
                    object val = this.Value;
                    // When the current value is null, the control counts as modified only if the
                    // baseline is not null. Otherwise the two are compared with Equals.
                    if (val == null) return originalValue != null;
                    else return !val.Equals(originalValue);
                }
                set 
                {
                    // A fresh Guid is never equal to any editor value, so Modified stays true
                    // until it is reset. Setting false snapshots the current value as the new
                    // baseline.
                    if (value) originalValue = Guid.NewGuid(); // set to guid so value can never = original
                    else originalValue = this.Value;
                }
            }

        #endregion

        #region Methods

        /// <summary>
        /// When DisableScrollWheel is set, marks the wheel event handled so the editor keeps its
        /// value, and raises this control's own mouse-wheel handling instead. An open calendar
        /// drop-down keeps the wheel so the user can scroll its list. When the flag is off, the
        /// editor handles the wheel normally.
        /// </summary>
        private void OnMouseWheelHandler(object sender, MouseEventArgs e)
        {
            if (this.DisableScrollWheel)
            {
                bool passToParent = true;
                // check if the combo is displayed at this point
                if (sender == calendarCombo) passToParent = !calendarCombo.DroppedDown;
                if (passToParent)
                {
                    // Only HandledMouseEventArgs carries a Handled flag. Other argument types are
                    // passed on without it.
                    HandledMouseEventArgs hme = e as HandledMouseEventArgs;
                    if (hme != null) hme.Handled = true;
                    this.OnMouseWheel(e);
                }
            }
        }


        /// <summary>
        /// Resets all six editors whatever the type, then snapshots Value so that Modified reads
        /// false afterwards.
        /// </summary>
        public override void Clear()
        {
            this.numControl.Clear();
            this.timeControl.Clear();
            this.calendarCombo.Value = null;
            this.txtEditor.Clear();
            this.memoControl.Value = String.Empty;
            this.yesNoBox.Clear();
            originalValue = this.Value;
        }

        /// <summary>
        /// Gets the designer control for this control
        /// </summary>
        /// <param name="host"></param>
        public Control GetDesignerControl(System.ComponentModel.Design.IDesignerHost host)
        {
            // Reuses a component of the same name that is already in the designer container, and
            // creates one only when none exists.
            Control ctrl = host.Container.Components[this.Name] as Control;
            if (ctrl == null)
            {
                string typeString = String.Empty;
                // Types with no case here, such as Label, leave the string empty. When no
                // component exists yet, null is returned.
                switch (this._controlType)
                {
                    case MesaUtilities.FieldType.Date:
                        typeString = "TorlaroFormDesigner.Date";
                        break;
                    case MesaUtilities.FieldType.DateTime:
                        typeString = "TorlaroFormDesigner.DateTimeEditor";
                        break;
                    case MesaUtilities.FieldType.Lookup:
                        typeString = "TorlaroFormDesigner.Lookup";
                        break;
                    case MesaUtilities.FieldType.PhoneNumber:
                        typeString = "TorlaroFormDesigner.PhoneEditor";
                        break;
                    case MesaUtilities.FieldType.EmailAddress:
                        typeString = "TorlaroFormDesigner.EmailEditor";
                        break;
                    case MesaUtilities.FieldType.Text:
                        typeString = "TorlaroFormDesigner.Text";
                        break;
                    case MesaUtilities.FieldType.Memo:
                        typeString = "TorlaroFormDesigner.TextEditor";
                        break;
                    case MesaUtilities.FieldType.URL:
                        typeString = "TorlaroFormDesigner.URL";
                        break;
                    case MesaUtilities.FieldType.Numeric:
                        typeString = "TorlaroFormDesigner.Numeric";
                        break;
                    case MesaUtilities.FieldType.YesNo:
                        typeString = "TorlaroFormDesigner.CheckBox";
                        break;
                }
                if (!String.IsNullOrEmpty(typeString))
                {
                    // use reflection to create the instance so that the reference
                    // to TorlaroFormDesigner is at runtime, not design time. This makes
                    // it work both for Participant (which doesn't include the designer)
                    // as well as in manager/mesa where it will have the designer.
                    System.Reflection.Assembly ayy = System.Reflection.Assembly.GetCallingAssembly();
                    // Looks the designer type up by its full name in the calling assembly.
                    Type type = ayy.GetType(typeString);
                    ctrl = host.CreateComponent(type, this.Name) as Control;
                }
            }
            // Whether the component was found or created, this control's listed properties are
            // copied onto it.
            if (ctrl != null) CopyProperties(this, ctrl);
            return ctrl;
        }

        /// <summary>
        /// Maps designer type names back to field types. Generic maps to Text and Mask maps to
        /// Numeric. Any other name leaves fld null, CopyProperties ignores a null destination, and
        /// null is returned, as it is for a null argument.
        /// </summary>
        public static CBFieldControl GetFieldControl(Control designerControl)
        {
            CBFieldControl fld = null;
            if (designerControl != null)
            {
                switch (designerControl.GetType().ToString())
                {
                    case "TorlaroFormDesigner.Date":
                        fld = new CBFieldControl(MesaUtilities.FieldType.Date);
                        break;
                    case "TorlaroFormDesigner.DateTimeEditor":
                        fld = new CBFieldControl(MesaUtilities.FieldType.DateTime);
                        break;
                    case "TorlaroFormDesigner.Text":
                    case "TorlaroFormDesigner.Generic":
                        fld = new CBFieldControl(MesaUtilities.FieldType.Text);
                        break;
                    case "TorlaroFormDesigner.TextEditor":
                        fld = new CBFieldControl(MesaUtilities.FieldType.Memo);
                        break;
                    case "TorlaroFormDesigner.URL":
                        fld = new CBFieldControl(MesaUtilities.FieldType.URL);
                        break;
                    case "TorlaroFormDesigner.Numeric":
                    case "TorlaroFormDesigner.Mask":
                        fld = new CBFieldControl(MesaUtilities.FieldType.Numeric);
                        break;
                    case "TorlaroFormDesigner.CheckBox":
                        fld = new CBFieldControl(MesaUtilities.FieldType.YesNo);
                        break;
                }
                CopyProperties(designerControl, fld);
            }
            return fld;
        }

        /// <summary>
        /// Copies Name, then each property listed for the type in the Properties.xml resource,
        /// provided both types expose a public property of that name and the entry's serializable
        /// attribute does not parse as false. True is the fallback passed to ParseBoolean.
        /// </summary>
        private static void CopyProperties(Control sourceControl, Control destinationControl)
        {
            if (sourceControl != null && destinationControl != null)
            {
                destinationControl.Name = sourceControl.Name;
                Type sourceType = sourceControl.GetType();
                Type destinationType = destinationControl.GetType();

                // if the destination type is in TorlaroFormDesigner, we are copying from
                // this control to the designer, so we want to get the serialize status from
                // the destination control. If going from the designer to the control,
                // we get it from the sourceControl.
                Type tmpType = sourceType;
                // The designer type decides which XML entry and which assembly's resource are
                // used, in both copy directions.
                if (destinationType.Namespace == "TorlaroFormDesigner") tmpType = destinationType;

                
                string xPath = string.Format("FormDesigner/Object[@type='{0}']", tmpType.ToString());
                // The resource is read from the assembly of the type chosen above.
                Stream entryStream = tmpType.Assembly.GetManifestResourceStream("TorlaroFormDesigner.Resources.Properties.xml");

                // Streams forward to the first Object element whose type attribute matches.
                XPathReader xpr = new XPathReader(new StreamReader(entryStream), xPath);
                if (xpr.ReadUntilMatch())
                {
                    // Marks the matched Object's depth. The loop reads its child property elements
                    // and stops at the first node back at this depth. For example, if the Object
                    // is at depth 1, its properties at depth 2 are read and the next node at depth
                    // 1 ends the loop.
                    int depth = xpr.Depth;

                    PropertyInfo srcProp = null, destProp = null;
                    string propName = String.Empty;
                    object val = null;

                    while (xpr.Read())
                    {
                        if (xpr.Depth == depth)
                        {
                            break;
                        }
                        else if (xpr.NodeType == XmlNodeType.Element &&
                            MesaUtilsBase.ParseBoolean(xpr["serializable"], true))
                        {
                            propName = xpr["name"];

                            srcProp = sourceType.GetProperty(propName);
                            destProp = destinationType.GetProperty(propName);
                            if (srcProp != null && destProp != null)
                            {
                                // The value is copied as is through reflection, with no
                                // conversion, so the two properties need compatible types.
                                val = srcProp.GetValue(sourceControl, null);
                                destProp.SetValue(destinationControl, val, null);
                            }
                        }
                    }
                }
                xpr.Close();
            }
        }

        // The initialize method for design-time. The other methods will
        // be called by the presenter after the display code has been generated
        public void Initialize()
        {
            // Passes a null view and data object, so the schema branch is skipped and only the
            // stored object type is used.
            Initialize(null, _objectType, null);
        }

        public override void Initialize(IFormView view, int objectType, object dataObject)
        {
            // Base initialization runs before the schema lookups below.
            base.Initialize(view, objectType, dataObject);
            MesaApiUi cmiUI = dataObject as MesaApiUi; 
            MesaSchema schema = null;
            if (cmiUI != null)
            {
                schema = cmiUI.Schema;
                // When no field id is set, derives one from this control's name and the object
                // type, but only if the lookup returns a positive item type.
                if (string.IsNullOrEmpty(_fieldId))
                {
                    // try to determine it automatically if not already defined
                    int itemType = _requestManager.ItemTypeByCtrlName(this.Name, objectType);
                    if (itemType > 0)
                        FieldId = MesaSchema.Instance.BuildFieldId(objectType, itemType);
                }
                // Both ids must be positive to take the field type from the schema. Otherwise the
                // current _controlType stays.
                if (_objectType > 0 && _itemType > 0)
                {
                    // Item types below 100 are resolved through the schema item and its type, and
                    // are forced read-only. Types of 100 and above ask the request manager
                    // directly. For example, item type 5 ends read-only and item type 150 does
                    // not.
                    if (_itemType < 100)
                    {
                        SchemaItem item = _requestManager.ItemGet(_objectType, _itemType);
                        Type type = schema.ItemCtsTypeGet(_objectType, _itemType);
                        _controlType = MesaUtilities.MesaUtilsBase.FieldTypeGet(0, (ItemCtrlType)item.CtrlType, type, item.Validations);
                        AlwaysReadOnly = true;
                    }
                    else
                    {
                        _controlType = _requestManager.FieldTypeGet(_objectType, _itemType);
                    }
                }
            }
            // The order matters: everything is hidden before one editor is shown, formatting
            // follows the choice, and Clear runs last so the new editor starts empty with a
            // matching baseline.
            HideControls();
            ShowAppropriateControl();
            FormatControls(schema);
            SetHeight();
            SetDropDownValues();
            Clear();
        }

        // Set's all the visible properties to "false" we do this
        // raher than just set every property in ShowAppropriateControl
        // because this way if new types are added, we don't need to
        // update this method as well.
        private void HideControls()
        {
            // Resets visibility first, so ShowAppropriateControl only ever has to turn one editor
            // on.
            this.numControl.Visible = false;
            this.timeControl.Visible = false;
            this.calendarCombo.Visible = false;
            this.txtEditor.Visible = false;
            this.memoControl.Visible = false;
            this.yesNoBox.Visible = false;
        }

        /// <summary>
        /// Types without a case leave every editor hidden. The time editor is never made visible
        /// here.
        /// </summary>
        private void ShowAppropriateControl()
        {
            Control ctrl = null;
            switch (_controlType)
            {
                case MesaUtilities.FieldType.Numeric:
                    ctrl = numControl;
                    break;
                case MesaUtilities.FieldType.Date:
                case MesaUtilities.FieldType.DateTime:
                    ctrl = calendarCombo;
                    break;
                case MesaUtilities.FieldType.Memo:
                    // Looks up the memo's label by FieldId. If no item is found, the label and
                    // toolbar setting are left as they are. ShowOptionsToolbar is copied only
                    // here, so a later change needs another Initialize.
                    SchemaItem item = _requestManager.ItemGetFromFieldId(FieldId);
                    if (item != null)
                    {
                        memoControl.FieldLabel = item.Label;
                        memoControl.ShowOptionsToolbar = ShowOptionsToolbar;
                    }
                    ctrl = memoControl;
                    break;
                case MesaUtilities.FieldType.URL:
                case MesaUtilities.FieldType.Text:
                    ctrl = txtEditor;
                    break;
                case MesaUtilities.FieldType.YesNo:
                    ctrl = yesNoBox;
                    break;
            }
            if (ctrl != null)
            {
                ctrl.Visible = true;
                // Fill docking makes the single visible editor take up the whole control.
                ctrl.Dock = DockStyle.Fill;
            }
        }

        private void FormatControls(MesaSchema schema)
        {
            // Text and URL share the text editor, and IsURLControl is what tells them apart.
            txtEditor.Multiline = false;
            txtEditor.IsURLControl = _controlType == MesaUtilities.FieldType.URL;

            SchemaItem item = null;
            CBDateFormat cbDateFormat = null;
            if (schema != null)
            {
                item = _requestManager.ItemGet(_objectType, _itemType);
                // The schema's default format is applied only while DateFormat is still Default.
                if (_dateFormat == CBDateFormatValue.Default)
                {
                    cbDateFormat = _requestManager.GetDefaultDateFormat(_objectType, _itemType);
                    if (cbDateFormat != null) calendarCombo.Format = cbDateFormat.FormatString;
                }
            }
            if (item != null)
            {
                // A Percent validation switches the number editor to percent format, overriding
                // any NumberFormat set earlier.
                if (MesaUtilsBase.EnumHasSetting<MesaItemValueValidation>(item.Validations, MesaItemValueValidation.Percent))
                {
                    numControl.PercentDouble = true;
                    numControl.Format = CBNumberControl.NumericFormat.Percent;
                }
            }
            // The control stays enabled only when a schema item was found or _itemType equals
            // 1026. With no schema, as in the parameterless Initialize, item is null, so the
            // control is disabled unless that item type matches.
            this.Enabled = (_itemType == 1026) || (item != null);
        }



        /// <summary>
        /// Fills the textbox and numbox with dropdown values, if found, one time
        /// </summary>
        internal void SetDropDownValues()
        {
            // Needs a view, so the design-time path with a null view skips filling.
            if (View != null)
            {
                // Both the text and number editors are filled, whichever one is visible.
                List<SchemaItemValue> vals = View.Controller.GetDropDownValues(ObjectType, ItemType);

                // will no-op if no values
#pragma warning disable CS0618 // Type or member is obsolete
                txtEditor.FillCombo(vals);
                numControl.FillCombo(vals);
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        /// <summary>
        /// Determines if a control can have a droopdown or not
        /// </summary>
        /// <param name="type">The control type</param>
        /// <returns>True if the control can display a dropdown, else false.</returns>
        private bool CanDropDown(MesaUtilities.FieldType type)
        {
            // True only for the types whose editors receive drop-down values in SetDropDownValues.
            return (type == MesaUtilities.FieldType.Numeric || type == MesaUtilities.FieldType.Text || type == MesaUtilities.FieldType.URL);
        }

        private void SetHeight()
        {
            // Only changes size limits in design mode. At run time the size is left alone.
            if (DesignMode)
            {
                if (_controlType != MesaUtilities.FieldType.Memo)
                {
                    this.Size = new Size(this.Width, numControl.Height);
                    // The 21-pixel floor matches the height the editors are given in
                    // InitializeComponent.
                    this.MinimumSize = new Size(0, 21);
                    this.MaximumSize = new Size(999999, numControl.Height);
                }
                else
                {
                    // A zero size lifts the limit in WinForms, so a memo field can be sized
                    // freely.
                    this.MinimumSize = new Size(0, 0);
                    this.MaximumSize = new Size(0, 0);
                }
            }
        }

        public override void KeyChange(object sender, KeyEventArgs e)
        {
            // Acts only on the Control key, and only while the text editor is the visible one.
            if (e.KeyCode == Keys.ControlKey && txtEditor.Visible)
            {
                txtEditor.AdjustCursor();
            }
        }

        #endregion

        #region Events

            // Value Changed Handler
            // Requires handling the ValueChanged property on all sub controls
            // that will raise a ValueChanged event.
            private void OnValueChanged(object sender, EventArgs e)
            {
                if (this.ValueChanged != null)
                {
                    // Off the UI thread the event is queued with BeginInvoke, so handlers run
                    // later on the UI thread rather than during this call.
                    if (this.InvokeRequired) this.BeginInvoke(this.ValueChanged, this, e);
                    else this.ValueChanged(this, e);

                }
            }

        #endregion


        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append(base.ToString());
            // Only the field id is appended, giving the base text followed by " - " and FieldId.
            str.AppendFormat(" - {1}", this.Text, this.FieldId);
            return str.ToString();
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // class release the rest.
            if ( disposing && components != null )
            {
                components.Dispose ( );
            }
            base.Dispose ( disposing );
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The six editors are all created and added to Controls at once. Initialize decides which
        /// one is visible for the current field type.
        /// </summary>
        private CBTextControl txtEditor;
        private YesNoBox yesNoBox;
        private TimeControl timeControl;
        private CBNumberControl numControl;
        private CBMemoControl memoControl;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarCombo calendarCombo;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton1 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
            this.calendarCombo = new Infragistics.Win.UltraWinSchedule.UltraCalendarCombo();
            this.numControl = new Mesa.CBNumberControl();
            this.timeControl = new Mesa.TimeControl();
            this.yesNoBox = new Mesa.YesNoBox();
            this.txtEditor = new Mesa.CBTextControl();
            this.memoControl = new Mesa.CBMemoControl();
            ((System.ComponentModel.ISupportInitialize)(this.calendarCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // calendarCombo
            // 

            this.calendarCombo.BackColor = System.Drawing.SystemColors.Window;
            this.calendarCombo.DateButtons.Add(dateButton1);
            this.calendarCombo.Location = new System.Drawing.Point(0, 55);
            this.calendarCombo.Name = "calendarCombo";
            this.calendarCombo.NonAutoSizeHeight = 21;
            this.calendarCombo.Size = new System.Drawing.Size(144, 21);
            this.calendarCombo.TabIndex = 5;
            this.calendarCombo.Value = "";
            this.calendarCombo.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // numControl
            // 
            this.numControl.Country = null;
            this.numControl.Location = new System.Drawing.Point(0, 0);
            this.numControl.MaximumSize = new System.Drawing.Size(99999, 21);
            this.numControl.MinimumSize = new System.Drawing.Size(0, 21);
            this.numControl.Name = "numControl";
            this.numControl.Size = new System.Drawing.Size(144, 21);
            this.numControl.TabIndex = 4;
            this.numControl.Value = new decimal(new int[] {
                                                             0,
                                                             0,
                                                             0,
                                                             131072});
            this.numControl.ValueDecimal = new decimal(new int[] {
                                                             0,
                                                             0,
                                                             0,
                                                             131072});
            this.numControl.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // timeControl
            // 
            this.timeControl.Location = new System.Drawing.Point(0, 27);
            this.timeControl.MaximumSize = new System.Drawing.Size(999999, 21);
            this.timeControl.MinimumSize = new System.Drawing.Size(0, 21);
            this.timeControl.Name = "timeControl";
            this.timeControl.Size = new System.Drawing.Size(144, 21);
            this.timeControl.TabIndex = 3;
            this.timeControl.Value = "";
            this.timeControl.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // yesNoBox
            // 
            this.yesNoBox.Checked = Infragistics.Win.DefaultableBoolean.False;
            this.yesNoBox.Location = new System.Drawing.Point(0, 109);
            this.yesNoBox.Name = "yesNoBox";
            this.yesNoBox.Size = new System.Drawing.Size(144, 21);
            this.yesNoBox.TabIndex = 2;
            this.yesNoBox.Value = false;
            this.yesNoBox.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // txtEditor
            // 
            this.txtEditor.Location = new System.Drawing.Point(0, 82);
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.Size = new System.Drawing.Size(144, 21);
            this.txtEditor.TabIndex = 0;
            this.txtEditor.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // memoControl
            // 
            this.memoControl.Location = new System.Drawing.Point(0, 82);
            this.memoControl.Name = "memoControl";
            this.memoControl.Size = new System.Drawing.Size(144, 21);
            this.memoControl.TabIndex = 0;
            this.memoControl.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // CBFieldControl
            // 
            this.Controls.Add(this.calendarCombo);
            this.Controls.Add(this.numControl);
            this.Controls.Add(this.timeControl);
            this.Controls.Add(this.yesNoBox);
            this.Controls.Add(this.txtEditor);
            this.Controls.Add(this.memoControl);
            this.Name = "CBFieldControl";
            this.Size = new System.Drawing.Size(145, 135);
            ((System.ComponentModel.ISupportInitialize)(this.calendarCombo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
    }
}
