/*
 * Wraps an Infragistics currency editor as a numeric input whose mask is rebuilt by SetFormat each
 * time a format property changes: digit counts on either side of the decimal point, the format
 * kind, the culture, and the percent handling. Currency and the default kinds use the editor's
 * built-in "{currency:-L.R}" and "{double:-L.R}" masks. Percent and Number build a localized digit
 * mask by hand. In Percent mode with PercentDouble set, a data filter stores a shown 25 % as 0.25.
 * A TypeConverter lets the property grid read and write the Country culture as an LCID or a
 * culture name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinMaskedEdit;
using MesaUtilities;

namespace Mesa
{
    [DefaultEvent("ValueChanged")]
    public class CBNumberControl : UserControl
    {
        #region Members
        /// <summary>
        /// Upper limit for each digit count and, except in one case, for their sum.
        /// </summary>
        const int maxDecimals = 28;
        #endregion

        #region Enumerators

        /// <summary>
        /// Different types of Numeric formats supported by the numeric control
        /// </summary>
        public enum NumericFormat
        {
            /// <summary>
            /// ThousandsSeparator gets the same double mask as Default in SetFormat. Only Percent
            /// builds a mask with separators.
            /// </summary>
            Default         = 0,
            Currency        = 1,
            Percent         = 2,
            ThousandsSeparator = 3,
            Number = 4,
        };
        #endregion

        #region Initializers

        public CBNumberControl()
        {
            InitializeComponent();

            curEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
        }
        #endregion

        #region Externals

        /// <summary>
        /// Performs a clear of the control
        /// </summary>
        public void Clear()
        {
            curEditor.ValueObject = null;
        }

        /// <summary>
        /// A value of true indicates the value should be convereted to a decimal.
        /// ex.  25% = 0.25f
        /// </summary>
        private bool _percentDouble = false;
        /// <summary>
        /// A value of true indicates the value should be convereted to a decimal.
        /// ex.  25% = 0.25f
        /// </summary>
        [Description("Specifies whether the the percent value is converted to a decimal value."), DefaultValue(false)]
        public bool PercentDouble
        {
            get { return _percentDouble; }
            set { _percentDouble = value; SetFormat(); }
        }

        /// <summary>
        /// The country that the Currency displayed belongs
        /// </summary>
        private IFormatProvider _country = null;

        /// <summary>
        /// The country of the currency being displayed
        /// </summary>
        [Editor(typeof(FormatProviderEditor), typeof(UITypeEditor)),
        TypeConverter(typeof(CountryTypeConverter)),
        Description("The culture ID of the country whose currency is being displayed.")]
        public IFormatProvider Country
        {
            get { return _country; }
            set { _country = value; SetFormat(); }
        }

        /// <summary>
        /// Both counts are read by SetFormat and GetCustomInputString. The setters keep them in
        /// step, so the one set last wins when their sum is too large.
        /// </summary>
        int numbersLeft = 10; //default value
        int numbersRight = 2;  //default value
        /// <summary>
        /// The Number of digits to the left of the Decimal point
        /// </summary>
        [Description("The number of digits to the left of the decimal point."),
        DefaultValue(10)]
        public int NumbersLeft
        {
            get { return numbersLeft; }
            set
            {
                // Clamps to 1..28, so this setter never makes the left side 0. NumbersRight can
                // still do so.
                if (value > maxDecimals)
                    numbersLeft = maxDecimals;  //MaskedEdit supports a maximum of 28 digits
                else if (value < 1)
                    numbersLeft = 1;
                else
                    numbersLeft = value;

                // When the sum goes over 28, the right side gives way. For example, with right at
                // 2, setting 30 stores left 28 and right 0. The pair 1 and 28 (sum 29) is left as
                // it is.
                if ((numbersLeft + numbersRight) > maxDecimals)
                    if (!((numbersLeft == 1) && (numbersRight == maxDecimals)))
                    {
                        numbersRight = maxDecimals - numbersLeft;
                    }
                SetFormat();
            }
        }

        /// <summary>
        /// The Number of digits to the Right of the Decimal point
        /// </summary>
        [Description("The number of digits to the right of the decimal point."),
        DefaultValue(2)]
        public int NumbersRight
        {
            get { return numbersRight; }
            set
            {
                // Clamps to 0..28, so zero decimals is allowed on this side.
                if (value > maxDecimals)
                    numbersRight = maxDecimals; //MaskedEdit supports a maximum of 28 digits
                else if (value < 0)
                    numbersRight = 0;
                else
                    numbersRight = value;

                // Here the left side gives way. For example, left 20 then right 10 gives a sum of
                // 30, so left becomes 18. Right 28 with left 10 makes left 0, and
                // GetCustomInputString then writes a literal "0". Left 1 with right 28 is kept.
                if ((numbersLeft + numbersRight) > maxDecimals)
                    if (!((numbersLeft == 1) && (numbersRight == maxDecimals)))
                    {
                        numbersLeft = maxDecimals - numbersRight;
                    }
                SetFormat();
            }
        }

        private NumericFormat _format = NumericFormat.Default;
        /// <summary>
        /// The format used for the numeric value
        /// </summary>
        [Description("The format of the value to display."),
        DefaultValue(NumericFormat.Default)]
        public NumericFormat Format
        {
            get { return _format; }
            set
            {
                // Switching the format also rebuilds the mask and resets the data filter.
                _format = value;
                SetFormat();
            }
        }

        [Description("The value of the control.")]
        public Object Value
        {
            get { return this.curEditor.ValueObject; }
            // Stores the result of MesaUtilsBase.ParseDecimal, not the raw object. Clear, by
            // contrast, stores null directly.
            set { this.curEditor.ValueObject = MesaUtilsBase.ParseDecimal(value, 0); }
        }

        [Description("The numeric value of the control.")]
        public decimal ValueDecimal
        {
            get { return this.curEditor.Value; }
            set { this.curEditor.Value = value; }
        }

        /// <summary>
        /// Raised when the value of the control changes
        /// </summary>
        [Description("Raised when the control's value has changed.")]
        public event System.EventHandler ValueChanged;

        [Description("Specifies whether the control is editable."), DefaultValue(false)]
        public Boolean ReadOnly
        {
            get { return curEditor.ReadOnly; }
            set { curEditor.ReadOnly = value; }
        }
        #endregion

        #region Internals

        void SetFormat()
        {
            IFormatProvider provider = null;

            string format = string.Empty;
            // Reset on every rebuild, so the percentage filter is attached only while Format is
            // Percent and PercentDouble is true. Changing either one drops it.
            curEditor.DataFilter = null;
            switch (_format)
            {
                case NumericFormat.Currency:
                    // Only Currency passes a culture to the editor. Every other kind sets
                    // FormatProvider back to null.
                    provider = _country;
                    // The braces are passed as char arguments so they need no escaping. With the
                    // defaults this gives "{currency:-10.2}".
                    format = string.Format("{0}currency:-{1}.{2}{3}", '{', numbersLeft, numbersRight, '}');
                    break;
                case NumericFormat.Default:
                case NumericFormat.ThousandsSeparator:
                    format = string.Format("{0}double:-{1}.{2}{3}", '{', numbersLeft, numbersRight, '}');
                    break;
                case NumericFormat.Percent: //percentage value
                    format = GetCustomInputString(true);
                    if (_percentDouble)
                        curEditor.DataFilter = new PercentageDataFilter();
                    break;
                case NumericFormat.Number: //CR #39210
                    format = GetCustomInputString(false);
                    break;
            }
            // A Format value outside the listed cases leaves format empty, so the editor gets an
            // empty mask.
            curEditor.MaskInput = format;
            curEditor.FormatProvider = provider;
        }

        /// <summary>
        /// Builds a mask of "{LOC}", a minus sign, numbersLeft 'n' digits, and then "." plus
        /// numbersRight 'n' digits if there are any. Percent adds " %" at the end.
        /// </summary>
        string GetCustomInputString(bool includeThousandSeparator)
        {
            StringBuilder input = new StringBuilder();
            input.Append("{LOC}");
            input.Append("-");
            if (numbersLeft > 0)
            {
                // Each digit is inserted at this fixed position in front of the ones already
                // added, so the integer part is built from right to left. Counting i from the
                // right puts a comma after every third digit.
                int insertPos = input.Length;
                for (int i = 0; i < numbersLeft; i++)
                {
                    // Trace for 7 digits with separators: n, nn, nnn, then "n," is put in front to
                    // give n,nnn, and so on up to "n,nnn,nnn". With 2 decimals in Percent mode the
                    // result is "{LOC}-n,nnn,nnn.nn %".
                    if ((includeThousandSeparator) && (i > 0) && ((i % 3) == 0))
                        input.Insert(insertPos, "n,");
                    else
                        input.Insert(insertPos, "n");
                }
            }
            else
            {
                // Reached only when NumbersRight has pushed the left count down to 0.
                input.Append("0");
            }
            if (numbersRight > 0)
            {
                input.Append(".");
                for (int i = 0; i < numbersRight; i++)
                    input.Append("n");
            }
            if (_format == NumericFormat.Percent)
                input.Append(" %");
            return input.ToString();
        }

        /// <summary>
        /// Removes every right-side button first, so calling again with null or an empty list
        /// leaves the editor with no dropdown.
        /// </summary>
        internal void FillCombo(System.Collections.Generic.List<SchemaItemValue> values)
        {
            //clear the current button
            curEditor.ButtonsRight.Clear();

            //Add a new one
            if ((values != null) && (values.Count > 0))
            {
                // The button is filled from the given values and matches them as numbers.
                DropDownButton btn = new DropDownButton(MatchType.Number);
                btn.Load(values);
                curEditor.ButtonsRight.Add(btn);
            }
        }
        #endregion

        #region Event Handlers

        private void OnValueChanged(object sender, System.EventArgs e)
        {
            // Unlike the memo control, this forwards every change without checking visibility.
            if (ValueChanged != null)
            {
                // Handlers always run on the UI thread, queued by BeginInvoke when the change
                // comes from another thread.
                if (this.InvokeRequired)
                    this.BeginInvoke(ValueChanged, this, e);
                else
                    ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Wired to AfterEnterEditMode, Enter and Click, so focusing or clicking the editor selects
        /// its whole text, ready to be replaced.
        /// </summary>
        private void curEditor_AfterEnterEditMode(object sender, EventArgs e)
        {
            this.curEditor.SelectAll();
        }
        #endregion

        #region Component Designer generated code
        private UltraCurrencyEditor curEditor;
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.curEditor = new Infragistics.Win.UltraWinEditors.UltraCurrencyEditor();
            ((System.ComponentModel.ISupportInitialize)(this.curEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // curEditor
            // 
            this.curEditor.AlwaysInEditMode = true;
            appearance1.TextHAlignAsString = "Right";
            this.curEditor.Appearance = appearance1;
            this.curEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.curEditor.Location = new System.Drawing.Point(0, 0);
            this.curEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
            this.curEditor.MaskInput = "{double:-10.0}";
            this.curEditor.Name = "curEditor";
            this.curEditor.PromptChar = ' ';
            this.curEditor.Size = new System.Drawing.Size(100, 21);
            this.curEditor.TabIndex = 0;
            this.curEditor.AfterEnterEditMode += new System.EventHandler(this.curEditor_AfterEnterEditMode);
            this.curEditor.ValueChanged += new System.EventHandler(this.OnValueChanged);
            this.curEditor.Enter += new System.EventHandler(this.curEditor_AfterEnterEditMode);
            this.curEditor.Click += new System.EventHandler(this.curEditor_AfterEnterEditMode);
            // 
            // CBNumberControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.curEditor);
            this.MaximumSize = new System.Drawing.Size(99999, 21);
            this.MinimumSize = new System.Drawing.Size(0, 21);
            this.Name = "CBNumberControl";
            this.Size = new System.Drawing.Size(100, 21);
            ((System.ComponentModel.ISupportInitialize)(this.curEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

    /// <summary>
    /// Scales between the percent shown to the user and the fraction stored in the editor. Only the
    /// two conversion directions between display and editor are handled.
    /// </summary>
    public class PercentageDataFilter : Infragistics.Win.IEditorDataFilter
    {
        #region IEditorDataFilter Members

        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            bool validSource;
            // Parsed before the direction is checked. If parsing fails, Handled stays false and
            // the method returns null for either direction.
            decimal sourceValue = MesaUtilsBase.ParseDecimal(conversionArgs.Value, out validSource); //get the current value of the control


            switch (conversionArgs.Direction)
            {
                case Infragistics.Win.ConversionDirection.DisplayToEditor:
                    if (validSource)
                    {
                        conversionArgs.Handled = true;
                        return (sourceValue / 100); //get the editor value by dividing the original value by 100 (converts 100 % to 1,     25 % to 0.25 )
                    }
                    break;
                case Infragistics.Win.ConversionDirection.EditorToDisplay:
                    if (validSource)
                    {
                        conversionArgs.Handled = true;
                        return (sourceValue * 100); //get the display value by multiplying the editor value by 100 (converts 1 to 100 %,     0.25 to 25 % )
                    }
                    break;
            }
            //converting anyother enumeration is not handled by this logic,
            //so simply exit from the method
            //the other filters will automatically be called to convert
            //the value to other directions
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Converts a string to a culture ID.
    /// CultureInfo.LCID when converting to <see cref="System.Int32" />
    /// and the cultures <see cref="System.String" />
    /// </summary>
    /// <remarks>
    /// This class is used by PropertyGrid to allow the user to select
    /// cultures from a dropdown for the numeric control.
    /// </remarks>
    public sealed class CountryTypeConverter : TypeConverter
    {
        /// <summary>
        /// Reports int and string as targets; any other target falls back to the base converter.
        /// </summary>
        public override bool CanConvertTo(
            ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(int) ||
                destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Only CultureInfo values are converted here. Any other IFormatProvider, or null,
            // falls back to the base converter.
            if (value is CultureInfo)
            {
                CultureInfo ci = (CultureInfo)value;

                if (destinationType == typeof(int))
                    return ci.LCID;
                if (destinationType == typeof(string))
                    return ci.Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {
            if (sourceType == typeof(int) ||
                sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // A result of -1 or less counts as "not an LCID", so the string path below is tried
            // next.
            int lcid = MesaUtilsBase.ParseInteger(value, -1);
            if (lcid >= 0)
                return CultureInfo.GetCultureInfo(lcid);

            if (value is string)
                return CultureInfo.GetCultureInfo((string)value);

            return base.ConvertFrom(context, culture, value);
        }

    }
}
