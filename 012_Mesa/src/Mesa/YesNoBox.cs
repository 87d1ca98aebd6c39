/*
 * Keeps two editors in step: a check box and a two-item combo box always show the same state, and
 * Style only chooses which one is visible. The value is stored in checkBox.Checked together with
 * hasValue, which tells a real false apart from no value. Changes made by code go through SetValue
 * under the loading flag, so only user edits fire ValueChanged. Checked gives the same state as
 * the Infragistics DefaultableBoolean, with Default meaning no value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// A yes/no field editor: a check box, or a drop-down of the yes and no texts.
    /// Value is true, false, or null when cleared.
    /// </summary>
    public class YesNoBox : UserControl
    {
        public enum CheckBoxStyle { CheckBox, DropDown }

        private CheckBox checkBox;
        private ComboBox comboBox;
        private CheckBoxStyle style = CheckBoxStyle.CheckBox;
        private string yesText = "Yes";
        private string noText = "No";
        private bool readOnly;
        /// <summary>
        /// False means no value. Value then returns null and Checked returns Default, even though
        /// checkBox.Checked is false.
        /// </summary>
        private bool hasValue;
        /// <summary>
        /// Set while code changes the editors, so their change events are not taken as user edits.
        /// </summary>
        private bool loading;

        public event EventHandler ValueChanged;

        public YesNoBox()
        {
            checkBox = new CheckBox();
            checkBox.Dock = DockStyle.Fill;
            checkBox.CheckedChanged += new EventHandler(OnEditorChanged);
            comboBox = new ComboBox();
            comboBox.Dock = DockStyle.Fill;
            comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBox.Visible = false;
            comboBox.SelectedIndexChanged += new EventHandler(OnEditorChanged);
            Controls.Add(comboBox);
            Controls.Add(checkBox);
            LoadTexts();
        }

        [DefaultValue(CheckBoxStyle.CheckBox)]
        public CheckBoxStyle Style
        {
            get { return style; }
            set
            {
                // The current value is read before the switch and written back after it, so
                // changing style never loses the value.
                object val = Value;
                style = value;
                checkBox.Visible = style == CheckBoxStyle.CheckBox;
                comboBox.Visible = style == CheckBoxStyle.DropDown;
                SetValue(val);
            }
        }

        [DefaultValue("Yes")]
        public string YesText
        {
            get { return yesText; }
            set { yesText = value; LoadTexts(); }
        }

        [DefaultValue("No")]
        public string NoText
        {
            get { return noText; }
            set { noText = value; LoadTexts(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            // With AutoCheck off the check box still looks enabled but ignores clicks. The combo
            // box is simply disabled.
            set { readOnly = value; checkBox.AutoCheck = !value; comboBox.Enabled = !value; }
        }

        public DefaultableBoolean Checked
        {
            get { return hasValue ? (checkBox.Checked ? DefaultableBoolean.True : DefaultableBoolean.False) : DefaultableBoolean.Default; }
            // Default becomes null and clears the box. True and False become the matching bool.
            set { Value = value == DefaultableBoolean.Default ? null : (object)(value == DefaultableBoolean.True); }
        }

        [Browsable(false)]
        public object Value
        {
            get { return hasValue ? (object)checkBox.Checked : null; }
            set { SetValue(value); }
        }

        public void Clear()
        {
            SetValue(null);
        }

        private void SetValue(object value)
        {
            loading = true;
            try
            {
                // Whatever ValueIsEmpty reports as empty leaves hasValue false, the box unchecked
                // and no combo item selected. A true value checks the box and selects item 0, and
                // a false value selects item 1.
                hasValue = !MesaUtilsBase.ValueIsEmpty(value);
                bool on = hasValue && MesaUtilsBase.ParseBoolean(value, false);
                checkBox.Checked = on;
                // Index 0 is always the yes text and index 1 the no text, because LoadTexts adds
                // them in that order.
                comboBox.SelectedIndex = hasValue ? (on ? 0 : 1) : -1;
            }
            finally
            {
                loading = false;
            }
        }

        private void LoadTexts()
        {
            // Clearing the items also clears the combo selection, so the value is read first and
            // set again once both texts are back.
            object val = Value;
            comboBox.Items.Clear();
            comboBox.Items.Add(yesText);
            comboBox.Items.Add(noText);
            checkBox.Text = string.Empty;
            SetValue(val);
        }

        private void OnEditorChanged(object sender, EventArgs e)
        {
            if (loading) return;
            // Any user edit gives the box a value, even one that chooses no.
            hasValue = true;
            if (sender == comboBox)
            {
                // The matching editor is updated under loading, because otherwise its change event
                // would run this handler again.
                loading = true;
                checkBox.Checked = comboBox.SelectedIndex == 0;
                loading = false;
            }
            else
            {
                loading = true;
                comboBox.SelectedIndex = checkBox.Checked ? 0 : 1;
                loading = false;
            }
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }
    }
}
