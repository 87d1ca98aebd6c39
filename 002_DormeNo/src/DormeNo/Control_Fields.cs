/*
 * Builds a vertical form of caption and input pairs from a list of FieldInformation, then reads
 * the entered values back. LoadControls clears the control, keeps the list in _Fields and, for
 * each field, picks an input type through getFieldType and names the input after the field's
 * FieldId. GetControls walks the same stored list, finds each input by that name, turns its state
 * into a string, marks empty required fields with the error provider and returns the values in a
 * cbFieldsToSet. LoadControls must run before GetControls. Both must map types the same way,
 * because GetControls casts each input to the type LoadControls created.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenreZo.Controls;

namespace DormeNo
{
    public class Control_Fields : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Width of the caption column in pixels, so inputs start at x = LABELWIDTH + PADDING =
        /// 146.
        /// </summary>
        const int LABELWIDTH = 140;
        const int PADDING = 6;
        /// <summary>
        /// Gap at the right edge of each input; at the designer width of 299 an input is 299 - 146
        /// - 16 = 137 pixels wide.
        /// </summary>
        const int RIGHTPADDING = 16;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Bottom edge in pixels of the last input placed by LoadControls; an empty list leaves the
        /// previous value, since only an added row assigns it.
        /// </summary>
        public int FieldsHeight {get; private set;} = new int();
        /// <summary>
        /// The list last passed to LoadControls; GetControls iterates it, so calling GetControls
        /// before any load dereferences null.
        /// </summary>
        private List<FieldInformation> _Fields;

        private TableLayoutPanel _tableLayoutPanel = new TableLayoutPanel();

        public Control_Fields()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            _tableLayoutPanel.Name = "tableLayout";
            _tableLayoutPanel.TabIndex = 0;
            _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Size = new System.Drawing.Size(this.Width, 0);
            this._tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            // With AutoSize on, GrowOnly lets the panel grow to fit its content but never shrink
            // below its set size.
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // Control_Fields
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "Control_Fields";
            this.Size = new System.Drawing.Size(299, 98);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        /// <summary>
        /// Lays out one row per field from top to bottom; Controls.Clear first removes every row
        /// from an earlier load.
        /// </summary>
        public void LoadControls(List<FieldInformation> fields)
        {
            Controls.Clear();
            _Fields = fields;

            int labelX = 0;
            int controlX = labelX + LABELWIDTH + PADDING;
            // Input width is worked out once from the current Width; the Right anchor set later
            // lets rows stretch when the control is resized afterwards.
            int controlWidth = this.Width - controlX - RIGHTPADDING;
            int controlY = 0;
            FieldInformation item;
            for (int i = 0; i < fields.Count; i++)
            {
                item = fields[i];
                System.Windows.Forms.Control c = null;
                // Every row is 21 pixels high except MEMO, which sets 70.
                int controlHeight = 21;

                // Map the field type to a control
                CBfieldTypes fieldType = getFieldType(item);
                switch (fieldType)
                {
                    case CBfieldTypes.FILE:
                    case CBfieldTypes.URL:
                    case CBfieldTypes.TEXT:
                        // This Size is replaced by the computed row size once the control is
                        // placed.
                        c = new TextBox { Text = item.Value, Size = new System.Drawing.Size(200, 21) }; break;
                    case CBfieldTypes.NUMBER:
                        // The bounds span the whole decimal range, so a stored number is never
                        // clamped; the value comes from the stored string through Text and shows
                        // two decimal places.
                        c = new NumericUpDown { Minimum = decimal.MinValue, Maximum = decimal.MaxValue, Text = item.Value, DecimalPlaces = 2, Increment = 1 }; break;
                    case CBfieldTypes.DATE:
                        // GetControls treats DateTime.MinValue from this picker as "no date" and
                        // returns an empty string for it.
                        c = new NullableDateTimePicker { Format = DateTimePickerFormat.Short, Value = item.Value.ParseDate() }; break;
                    case CBfieldTypes.CHECKBOX:
                        // The caption falls back to "Yes" when the field has no DisplayText.
                        c = new CheckBox { Text = !String.IsNullOrEmpty(item.DisplayText) ? item.DisplayText : "Yes", Checked = item.Value.ParseBoolean(false), Margin = new System.Windows.Forms.Padding(3, 3, 3, 3) }; break;
                    case CBfieldTypes.DROPDOWN:
                        ComboBox dropdown = new ComboBox();
                        // Items are the field's own DropDownValues objects; DisplayMember and
                        // ValueMember name their DisplayText and Value properties.
                        dropdown.Items.AddRange(item.DropDownValues);
                        dropdown.DisplayMember = "DisplayText";
                        dropdown.ValueMember = "Value";
                        dropdown.Text = item.Value;
                        // Selecting the item whose Value equals the stored string matters, because
                        // GetControls reads only SelectedItem; stored text with no matching item
                        // shows in the box but reads back as empty.
                        DropDownValue selectedValue = item.DropDownValues.OfType<DropDownValue>().FirstOrDefault(v => v.Value == item.Value);
                        if (selectedValue != null) dropdown.SelectedItem = selectedValue;
                        c = dropdown;
                        break;
                    case CBfieldTypes.MEMO:
                        TextBox memo = new TextBox();
                        memo.Text = item.Value;
                        memo.Multiline = true;
                        controlHeight = 70;
                        c = memo;
                        break;
                    case CBfieldTypes.DATETIME:
                    case CBfieldTypes.RADIO:
                    case CBfieldTypes.LOOKUP:
                    default:
                        // DATETIME, RADIO, LOOKUP and unknown types get a plain text box, which
                        // GetControls reads back through Text.
                        c = new TextBox { Text = item.Value, Size = new System.Drawing.Size(200, 21) }; break;
                }
                if (c != null)
                {
                    // Field caption label
                    Label label = new Label();
                    label.Location = new System.Drawing.Point(labelX, controlY);
                    label.Size = new System.Drawing.Size(LABELWIDTH, controlHeight);
                    label.Text = item.Label;
                    // The " *" marker appears only on screen; the required-field message in
                    // GetControls uses item.Label without it.
                    if (item.Required) label.Text = label.Text + " *";

                    Controls.Add(label);

                    // The control that holds the value of the field
                    c.Name = item.FieldId;
                    c.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
                    c.Location = new System.Drawing.Point(controlX, controlY);
                    c.Size = new System.Drawing.Size(controlWidth, controlHeight);

                    Controls.Add(c);

                    // Rows are placed in order, so after the loop this holds the bottom of the
                    // final row.
                    FieldsHeight = c.Bottom;
                    // Two text rows: the first sits at y 0, the second at 0 + 21 + 6 = 27, and
                    // FieldsHeight ends at 48.
                    controlY = controlY + controlHeight + PADDING;
                }
            }
        }

        /// <summary>
        /// Collects one string per field; with ChangedOnly only values that differ from item.Value
        /// (case-sensitive string compare) are added, otherwise all are. Success is false when any
        /// required field is empty, but the collected values are still returned.
        /// </summary>
        public cbFieldsToSet GetControls(bool ChangedOnly)
        {
            cbFieldsToSet cbFS = new cbFieldsToSet();
            CBKeyValuePairCollection valuesCollection = new CBKeyValuePairCollection();
            FieldInformation item = new FieldInformation();
            Boolean MissingRequired = false;
            bool required = false;
            string sValue = "";

            // Removes error marks from an earlier call, so only the current missing fields are
            // flagged.
            errorProvider.Clear();

            for (int i = 0; i < _Fields.Count; i++)
            {
                item = _Fields[i];
                sValue = "";
                // Find searches child controls recursively; taking [0] throws if no control
                // carries the FieldId.
                var c = Controls.Find(item.FieldId, true)[0];
                required = item.Required;
                var fieldType = getFieldType(item);
                switch (fieldType)
                {
                    case CBfieldTypes.TEXT:
                        sValue = c.Text;
                        break;
                    case CBfieldTypes.NUMBER:
                        // Reads the numeric Value rather than the Text, so the string comes from
                        // decimal.ToString.
                        sValue = ((NumericUpDown)c).Value.ToString();
                        break;
                    case CBfieldTypes.DATE:
                        var value = c as ZenreZo.Controls.NullableDateTimePicker;
                        if (value != null)
                        {
                            DateTime value2 = ((NullableDateTimePicker)c).Value;
                            if (value2 != DateTime.MinValue)
                            {
                                // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss string; a
                                // picker holding MinValue leaves sValue empty.
                                sValue = value2.ToString("s");
                            }
                        }
                        break;
                    case CBfieldTypes.CHECKBOX:
                        // Stored as the literals "True" or "False", so an unchecked box still
                        // counts as filled for the required check.
                        sValue = (((CheckBox)c).Checked) ? "True" : "False";
                        break;
                    case CBfieldTypes.DROPDOWN:
                        // Only a selected DropDownValue counts; text typed into the combo that
                        // matches no item yields an empty string.
                        DropDownValue ddVal = ((ComboBox)c).SelectedItem as DropDownValue;
                        if (ddVal != null)
                        {
                            sValue = ddVal.Value;
                        }
                        break;
                    case CBfieldTypes.MEMO:
                        sValue = c.Text;
                        break;
                    case CBfieldTypes.INVALID:
                    case CBfieldTypes.LABEL:
                    case CBfieldTypes.RADIO:
                    case CBfieldTypes.LOOKUP:
                    case CBfieldTypes.LINK:
                    case CBfieldTypes.ACTION:
                    case CBfieldTypes.FILE:
                    case CBfieldTypes.URL:
                    default:
                        sValue = c.Text;
                        break;
                }

                // The only check is for an empty string, so "0" from a number field or "False"
                // from a checkbox passes.
                if (required == true && string.IsNullOrEmpty(sValue))
                {
                    MissingRequired = true;
                    errorProvider.SetError(c, item.Label + " is required");
                }
                // if the value does not match the current value add it to save 
                // OR if not changed only add everything
                if ((ChangedOnly && sValue != item.Value) || !ChangedOnly)
                {
                    valuesCollection.Add(item.FieldId, sValue);
                }
            }//for++

            if (MissingRequired)
            {
                cbFS.Success = false;
                cbFS.ErrorMessage = "Not all required fields have value.";
            }
            else
            {
                cbFS.Success = true;
                cbFS.ErrorMessage = string.Empty; // Default. Do not return anything.
            }

            cbFS.Fields = valuesCollection;
            return cbFS;
        }

        /// <summary>
        /// Matches DataType exactly and case-sensitively. Any other string, null included, becomes
        /// DROPDOWN when DropDownValues has entries and TEXT otherwise.
        /// </summary>
        private CBfieldTypes getFieldType(FieldInformation field)
        {
            switch (field.DataType)
            {
                case "Label": return CBfieldTypes.LABEL;
                case "Date": return CBfieldTypes.DATE;
                case "DateTime": return CBfieldTypes.DATETIME;
                case "Memo": return CBfieldTypes.MEMO;
                case "URL": return CBfieldTypes.URL;
                case "YesNo": return CBfieldTypes.CHECKBOX;
                case "Lookup": return CBfieldTypes.LOOKUP;
                case "File": return CBfieldTypes.FILE;
                case "Number": return CBfieldTypes.NUMBER;
                default:
                    if (field.DropDownValues != null && field.DropDownValues.Count() > 0)
                    {
                        return CBfieldTypes.DROPDOWN;
                    }
                    return CBfieldTypes.TEXT;
            }
        }
    }
}
