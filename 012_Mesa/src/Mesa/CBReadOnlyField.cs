/*
 * Shows one field of an object as text in a borderless read-only TextBox, which is kept vertically
 * centred and as wide as the control. The Value setter turns the raw input into display form and
 * stores it in base.Value. Subtype ids become names, status flags become "Active" or "Inactive",
 * and schema DateTime fields become dates in the default format for the field. The text box then
 * shows the stored value's ToString.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    public class CBReadOnlyField : CBControlBase
    {

        #region Members
        TextBox _textBox;
        /// <summary>
        /// Every instance uses the same OutlookRequestManager.Instance singleton.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;
        #endregion

        #region Initializers

        public CBReadOnlyField()
        {
            InitializeComponent();

            _textBox = new TextBox();
            // A starting position only; OnLayout recomputes it on every layout pass.
            _textBox.Location = new System.Drawing.Point(0, 4);
            _textBox.BorderStyle = BorderStyle.None;
            _textBox.ReadOnly = true;
            this.Controls.Add(_textBox);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Centres the text box vertically. For example, a 30-pixel-high control with a
            // 20-pixel text box gives top = 5.
            int top = (this.Height - _textBox.Height) / 2;
            _textBox.Location = new System.Drawing.Point(0, top);
            _textBox.Size = new System.Drawing.Size(this.Width, _textBox.Size.Height);
            base.OnLayout(e);
        }
        #endregion

        #region Externals

        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            // Stored in the text box first, then given to the base, so both draw the same colour.
            set { _textBox.BackColor = value; base.BackColor = _textBox.BackColor; }
        }

        [Description("Specifies whether the control is editable."), DefaultValue(true)]
        public override Boolean ReadOnly
        {
            // Always true; the setter ignores its value.
            get { return true; }
            set { /* do nothing */ }
        }

        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                SetValue(value);

                if (this.Value != null)
                {
                    // Shows the stored display form. A null display form writes no text.
                    _textBox.Text = this.Value.ToString();
                }
            }
        }

        private void SetValue(object val)
        {
            // With item type 2 the input is read as an integer and replaced by the name
            // SubTypeNameGet returns for this object type.
            if (_itemType == 2)
            {
                int subType = MesaUtilsBase.ParseInteger(val, 0);
                base.Value = _requestManager.SubTypeNameGet(_objectType, subType);
            }
            else if (_itemType == (int)ObjectField.Status)
            {
                bool subType = MesaUtilsBase.ParseBoolean(val, false);
                if (subType)
                    base.Value = "Inactive";
                else
                    base.Value = "Active";
            }
            else if (MesaSchema.Instance.ItemCtsTypeGet(_objectType, _itemType) == typeof(DateTime))
            {
                CBDateFormat dateFormat = _requestManager.GetDefaultDateFormat(_objectType, _itemType);
                base.Value = dateFormat.FormatDate(val);
            }
            else
            {
                // Any other field stores the value unchanged.
                base.Value = val;
            }
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
