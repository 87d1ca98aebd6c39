/*
 * A phone number editor that reformats typed text against an input mask, where '#' marks a
 * character slot and every other mask character is a literal. Each TextChanged from the inner
 * editor goes to UpdateText. UpdateText ignores the change events it causes itself, and passes the
 * text to GetMaskString, which compares it with the previous text to find the edited region and
 * repairs the literals around it. Initialize loads the default mask and country code, and Clear or
 * SetPhoneNumber load state. GetPhoneNumber splits the shown text into number and extension. The
 * country code appears in a button on the editor's left.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using MesaUtilities;
using MesaApi;
using ElneVik;

using System.ComponentModel;
using System.Web;

namespace Mesa
{
    public class PhoneControl : CBControlBase
    {
        /// <summary>
        /// Mask character for one user-entered character; GetMaskString and GetRawText treat every
        /// other mask character as a literal to insert or strip.
        /// </summary>
        const char PLACEHOLDER = '#';

        #region Fields
        private MesaApiUi _mesaApiUi = null;
        /// <summary>
        /// Re-entry guard, set while this control writes txtNumber.Text so the TextChanged it
        /// raises is not formatted again.
        /// </summary>
        bool _settingText = false;
        /// <summary>
        /// Last masked text. GetMaskString diffs new text against it to locate the edit, and it is
        /// emptied whenever the whole text must be reformatted.
        /// </summary>
        string _previousText = string.Empty;
        /// <summary>
        /// Caret position saved before masking. GetMaskString shifts it as it inserts or removes
        /// characters in front of it, and UpdateText puts it back.
        /// </summary>
        int _curStart = 0;
        int _maskId = 0;
        /// <summary>
        /// The default fields are filled by UpdateOptions and copied into the current mask id, mask
        /// and country code by Clear.
        /// </summary>
        int _defaultMaskId = 0;
        string _defaultCountryCode = string.Empty;
        string _defaultMask = string.Empty;
        string _countryCode = string.Empty;
        string _inputMask = string.Empty;
        bool _hideCountryCode = false;
        #endregion

        #region Properties
        [Description("Specifies whether the control is editable.")]
        [DefaultValue(false)]
        public override bool ReadOnly
        {
            get
            {
                return txtNumber.ReadOnly;
            }
            set
            {
                txtNumber.ReadOnly = value;
            }
        }

        /// <summary>
        /// Reading returns null when the editor is empty; writing anything that is not a
        /// PhoneNumber is treated as null.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        // Overridden as to not use the EditorValue from the underlying TextEditor.
        // Instead parse out the phone number.
        public override object Value
        {
            get
            {
                return GetPhoneNumber();
            }
            set
            {
                SetPhoneNumber(value as PhoneNumber);
            }
        }

        [Description("Specifies the country code that the control will use.")]
        [DefaultValue("")]
        public string CountryCode
        {
            get
            {
                return _countryCode;
            }
            // Changing the code only updates the country button; the number text is left as it is.
            set
            {
                _countryCode = value;
                FormatCountryCode();
            }
        }

        [Description("Specifies the input mask to use for this control.")]
        [DefaultValue("")]
        public string InputMask
        {
            get
            {
                return _inputMask;
            }
            set
            {
                //only change the format mask
                string text = PhoneControl.GetRawText(txtNumber.Text, _inputMask);
                // The current text was first stripped of the old mask's literals; "(555) 123-4567"
                // under "(###) ###-####" becomes "5551234567". That raw text is then reformatted
                // under the new mask, and _previousText is emptied because GetMaskString returns
                // unchanged any text equal to it.
                _inputMask = value;
                // need to clear out previous text or else it won't update.
                _previousText = string.Empty;
                UpdateText(text);
            }
        }

        [Description("Specifies whether the country code will be shown.")]
        [DefaultValue(false)]
        public bool HideCountryCode
        {
            get
            {
                return _hideCountryCode;
            }
            set
            {
                _hideCountryCode = value;
                FormatCountryCode();
            }
        }
        #endregion

        #region Constructors
        public PhoneControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Initialization and Clean up
        /// <summary>
        /// UpdateOptions must run before Clear, because Clear copies the defaults it loads. If
        /// dataObject is not a MesaApiUi, the defaults stay as they were.
        /// </summary>
        public override void Initialize(IFormView view, int objectType, object dataObject)
        {
            base.Initialize(view, objectType, dataObject);

            _mesaApiUi = dataObject as MesaApiUi;
            UpdateOptions();
            Clear();
        }

        /// <summary>
        /// Does nothing without a MesaApiUi. Mask defaults come from a new SchemaMask. A
        /// HideCountryCode user setting, when present, is parsed as a boolean with false as
        /// fallback; when the setting is absent, the current value is kept.
        /// </summary>
        public void UpdateOptions()
        {
            if (_mesaApiUi != null)
            {
                // parse out defaults.
                // Get Default Country Code
                string defaultCountry = string.Empty;
                string countryCode = string.Empty;
                if (_mesaApiUi.GetUserSetting("DefaultCountry", ref countryCode))
                    defaultCountry = countryCode;
                else defaultCountry = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;

                // Get Default mask (if defined)
                SchemaMask sch = new SchemaMask();
                if (sch != null)
                {
                    _defaultCountryCode = sch.CountryCode;
                    _defaultMask = sch.Mask;
                    _defaultMaskId = sch.Id;
                }

                // Get Country code display value.
                if (_mesaApiUi.GetUserSetting("HideCountryCode",
                                                ref countryCode))
                    _hideCountryCode = MesaUtilsBase.ParseBoolean(countryCode, false);
                
                FormatCountryCode();
            }
        }
        #endregion

        #region Display and Painting
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Sets _settingText around the text reset so the resulting TextChanged skips masking. It
        /// then restores the default mask, country code and mask id, and hides the country button
        /// because the text is now empty.
        /// </summary>
        public override void Clear()
        {
            _settingText = true;
            _previousText = String.Empty;
            _inputMask = _defaultMask;
            _countryCode = _defaultCountryCode;
            _maskId = _defaultMaskId;
            txtNumber.Text = String.Empty;
            _settingText = false;
            FormatCountryCode();
        }

        /// <summary>
        /// The text assignment is not guarded by _settingText, so when the text changes, UpdateText
        /// reformats it under the number's own mask. Emptying _previousText first makes that pass
        /// treat the whole string as new. An empty number falls back to Clear.
        /// </summary>
        public void SetPhoneNumber(PhoneNumber newNumber)
        {
            if (!PhoneNumber.IsEmpty(newNumber))
            {
                _previousText = String.Empty;
                _countryCode = newNumber.CountryCode;
                _inputMask = newNumber.PhoneMask;
                _maskId = newNumber.MaskId;
                txtNumber.Text = newNumber.FormattedPhoneNumber;
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Returns null for an empty editor. Otherwise it returns the shown text and mask details,
        /// with number and extension split out by ParsePhoneNumber and ParseExtension.
        /// </summary>
        public PhoneNumber GetPhoneNumber()
        {
            PhoneNumber pNum = null;
            if (!string.IsNullOrEmpty(txtNumber.Text))
            {
                pNum = new PhoneNumber();
                pNum.CountryCode = _countryCode;
                pNum.MaskId = _maskId;
                pNum.FormattedPhoneNumber = txtNumber.Text;
                pNum.PhoneMask = _inputMask;
                pNum.CleanPhoneNumber = ParsePhoneNumber();
                pNum.Extension = ParseExtension();
            }
            return pNum;
        }

        // Updates the Country Code Button display.
        private void FormatCountryCode()
        {
            // Reuses the editor button keyed "CountryCode" or creates it, clearing any other left
            // buttons first. The button is hidden when HideCountryCode is set or the editor is
            // empty. Otherwise it shows the code in brackets, such as "[44]", or "[ ]" when there
            // is no code, replacing the initial "+1".
            EditorButton btn = null;
            if (txtNumber.ButtonsLeft.Exists("CountryCode"))
                btn = txtNumber.ButtonsLeft["CountryCode"] as EditorButton;

            if (btn == null)
            {
                // Create the button.
                btn = new EditorButton("CountryCode");
                btn.Appearance.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
                btn.Appearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
                btn.Appearance.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
                btn.ButtonStyle = UIElementButtonStyle.FlatBorderless;
                btn.Text = "+1";
                txtNumber.ButtonsLeft.Clear();
                txtNumber.ButtonsLeft.Add(btn);
            }
            if (btn != null)
            {
                if (_hideCountryCode)
                {
                    btn.Visible = false;
                }
                else
                {
                    if (String.IsNullOrEmpty(txtNumber.Text))
                    {
                        btn.Visible = false;
                    }
                    else
                    {
                        string s = string.Empty;
                        if (String.IsNullOrEmpty(_countryCode))
                            s = "[ ]";
                        else
                            s = string.Format("[{0}]", _countryCode);
                        btn.Visible = true;
                        btn.Text = s;
                    }
                }
            }
        }

        private void textEditor_TextChanged(object sender, EventArgs e)
        {
            UpdateText(txtNumber.Text);
        }

        private void UpdateText(string text)
        {
            // Assigning txtNumber.Text inside this block raises TextChanged again, and the guard
            // makes that nested call return at once. Without an input mask, the text is left as
            // typed and only the country button is refreshed.
            if (_settingText == false)
            {
                // set that we are setting text so that this function is not called
                // as we manipulate the text.
                _settingText = true;
                // begin update so that editor is not painting at the same time
                // we are updating the string.
                txtNumber.BeginUpdate();
                if (!String.IsNullOrEmpty(InputMask))
                {
                    // Remember the caret position.
                    if (txtNumber.IsInEditMode)
                        _curStart = txtNumber.SelectionStart;

                    // Apply the mask to the text.
                    txtNumber.Text = GetMaskString(text);

                    // set the previous text to the new text.
                    if (txtNumber.Text != _previousText)
                    {
                        _previousText = txtNumber.Text;
                    }

                    // set the part of the text that we were at before (only if the user) is in edit.
                    if (txtNumber.IsInEditMode)
                    {
                        // _curStart now includes any shifts GetMaskString made for literals it
                        // inserted or removed before the caret.
                        txtNumber.SelectionStart = _curStart;
                        txtNumber.SelectionLength = 0;
                    }
                }

                // format the country code
                FormatCountryCode();

                // start updating the editor again since we are done.
                txtNumber.EndUpdate();

                // toggle flag not to update.
                _settingText = false;
            }
        }

        /// <summary>
        /// With a mask, the number is the first mask-length characters, so "(555) 123-4567 x12"
        /// under a 14-character mask gives "(555) 123-4567", then "5551234567". Without a mask, the
        /// text before the last 'x' or 'X' is used, unless that letter is the first character.
        /// </summary>
        private string ParsePhoneNumber()
        {
            string phoneNumber = string.Empty;
            string curText = txtNumber.Text;
            int inputMaskLength = _inputMask.Length;

            // phone number (sans extension)
            if (inputMaskLength > 0)
            {
                if (curText.Length > inputMaskLength)
                {
                    phoneNumber = curText.Substring(0, inputMaskLength);
                }
                else
                {
                    phoneNumber = curText;
                }
            }
            else
            {
                // Scans left from just before the x to the nearest space or digit and cuts after
                // it. In "555-1234 x12" the x is at 9 and the space at 8 stops the scan, leaving
                // "555-1234 ". A scan ending at index 0 or below cuts just before the x.
                int idxOfX = curText.ToLower().LastIndexOf('x');
                if (idxOfX > 0)
                {
                    int lastSpace = -1;
                    lastSpace = idxOfX - 1;
                    for (; lastSpace >= 0; lastSpace--)
                    {
                        if (Char.IsWhiteSpace(curText, lastSpace) || Char.IsNumber(curText, lastSpace))
                        {
                            break;
                        }
                    }
                    if (lastSpace <= 0)
                        lastSpace = idxOfX - 1;

                    phoneNumber = curText.Substring(0, lastSpace + 1);
                }
                else
                {
                    phoneNumber = curText;
                }
            }

            // now remove all formatting characters 
            // prepare the regex
            if (!String.IsNullOrEmpty(phoneNumber))
            {
                // Letters survive this filter as well as digits; the extension keeps digits only.
                Regex rxRemove = new Regex(@"[^A-Za-z0-9]");
                return rxRemove.Replace(phoneNumber, "");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The extension is whatever follows the mask length, or the last x that is not the first
        /// character, reduced to digits. " x12" after a 14-character mask and "12" after the x in
        /// "555-1234 x12" both give "12"; with no suffix the result is empty.
        /// </summary>
        private string ParseExtension()
        {
            string extension = string.Empty;
            string curText = txtNumber.Text;
            int inputMaskLength = _inputMask.Length;
            // get extension
            if (inputMaskLength > 0)
            {
                if (curText.Length > inputMaskLength)
                {
                    extension = curText.Substring(inputMaskLength, curText.Length - inputMaskLength);
                }
            }
            else
            {
                int idxOfX = curText.ToLower().LastIndexOf('x');
                if (idxOfX > 0)
                {
                    extension = curText.Substring(idxOfX + 1);
                }
            }

            if (!string.IsNullOrEmpty(extension))
            {
                // prepare the regex for removal of non-numerics.
                Regex rx = new Regex(@"[^0-9]");
                return rx.Replace(extension, "");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Reformats text after one edit. startIdxDiff is the first index where the new text
        /// differs from _previousText, endIdxDiff is the index in the new text just past the
        /// changed region, and lenDiff is the net length change, positive for typing and negative
        /// for deletion. Literals after the edit are stripped and re-inserted from the mask, and
        /// formatting characters typed into '#' slots are dropped. Trailing literals are then
        /// trimmed after a deletion or appended after typing.
        /// </summary>
        private string GetMaskString(string text)
        {
            // Return the text string if no mask available.
            if (String.IsNullOrEmpty(_inputMask))
            {
                return text;
            }

            // Return the _previousText if TEXT has not changed.
            if (text == _previousText)
            {
                return text;
            }

            //compare each char with its mask representation
            //if char doesn't match its mask representation, then don't add it
            //also count number of chars we are adding to the string so that we
            //can properly add the mask if text length is greater than mask length
            int startIdxDiff = 0;      // counter for the first idx difference
            int len = _previousText.Length;     // length of the shorter of both strings
            int i = 0;

            if (text.Length < _previousText.Length)
                len = text.Length;
            // Length of the common prefix, bounded by the shorter string.
            for (i = 0; i < len; i++)
            {
                if (text[i] != _previousText[i])
                {
                    break;
                }
            }
            startIdxDiff = i;

            // Walks back from the end while the new text matches the old text aligned at its end,
            // offset by lenDiff. The +1 afterwards points just past the last differing character.
            // Repeated characters can make this region shorter than the keystroke, leaving
            // startIdxDiff at or beyond endIdxDiff.
            int endIdxDiff = text.Length - 1;  // counter for the last idx difference.
            int lenDiff = text.Length - _previousText.Length;
            // find where the previous text was changed (the delete was made).
            while (endIdxDiff >= 0 && (endIdxDiff - lenDiff) >= 0 && (endIdxDiff - lenDiff < _previousText.Length)
                      && text[endIdxDiff] == _previousText[endIdxDiff - lenDiff])
            {
                endIdxDiff--;
            }
            endIdxDiff += 1;
            int lengthDelete;

            // now check to see if the change simply removed some mask characters from the text.  If so,
            // just return the previous text.
            if ((lenDiff > 0) && (startIdxDiff >= 0) && (startIdxDiff < endIdxDiff) && (endIdxDiff < text.Length))
            {
                // Only for a net insertion strictly inside the text: if the inserted run holds no
                // '#' and equals the mask segment starting one position earlier, with startIdxDiff
                // at least 2, the old text is kept unchanged.
                int changeLength = endIdxDiff - startIdxDiff;
                string changedTextString = text.Substring(startIdxDiff, changeLength);
                if (startIdxDiff - 1 > 0 && (!changedTextString.Contains(PhoneControl.PLACEHOLDER.ToString())
                    && (startIdxDiff - 1 < _inputMask.Length) && ((startIdxDiff - 1) + changeLength <= _inputMask.Length)
                    && changedTextString == _inputMask.Substring(startIdxDiff - 1, changeLength))
                   )
                {
                    return _previousText;
                }
            }

            // start cleaning up the portion of the string that is different.
            for (i = text.Length - 1; i >= endIdxDiff; i--)
            {
                // Strips from the unchanged tail each character equal to a literal at its old mask
                // position i - lenDiff. Going from the end keeps the indices still to be checked
                // from shifting, and the next loop puts the literals back at their new positions.
                if (((i - lenDiff) >= 0) && ((i - lenDiff) < _inputMask.Length) && _inputMask[i - lenDiff] != PLACEHOLDER && text[i] == _inputMask[i - lenDiff])
                {
                    text = text.Remove(i, 1);
                }
            }

            // clean up the position where the changes were made... that is, validate the new text
            // with the previous text.
            lengthDelete = endIdxDiff - startIdxDiff;
            // From the edit point on, a missing literal is inserted at each literal slot, and a
            // typed bracket, space, dash or dot is removed from each '#' slot, re-checking the
            // same index. With mask "(###) ###-####", typing 1 into an empty editor inserts '(' to
            // give "(1" and moves the caret from 1 to 2.
            while (startIdxDiff < text.Length && startIdxDiff < _inputMask.Length)
            {
                if (_inputMask[startIdxDiff] != PLACEHOLDER)
                {
                    if (text[startIdxDiff] != _inputMask[startIdxDiff])
                    {
                        text = text.Insert(startIdxDiff, _inputMask[startIdxDiff].ToString());
                        if (startIdxDiff <= _curStart)
                            _curStart++;
                    }
                }
                else
                {
                    if (text[startIdxDiff] == '(' || text[startIdxDiff] == ')' || text[startIdxDiff] == ' ' || text[startIdxDiff] == '-'
                        || text[startIdxDiff] == '.')
                    {
                        text = text.Remove(startIdxDiff, 1);
                        if (startIdxDiff <= _curStart)
                            _curStart--;
                        startIdxDiff--;
                    }
                }
                startIdxDiff++;
            }

            // now prepare the string for return or at least check to update the delete.
            if (lengthDelete <= 0)
            {
                // Covers deletions and edits with no net growth of the changed region. Trailing
                // literals with no character after them are removed while the text fits the mask,
                // so backspacing "(123) " to "(123)" gives "(123".
                if (text.Length <= _inputMask.Length)
                {
                    while (text.Length > 0)
                    {
                        if (_inputMask[text.Length - 1] != PLACEHOLDER)
                            text = text.Remove(text.Length - 1);
                        else
                            break;
                    }
                }
            }
            else
            {
                // After typing that reached the end of the text, the following literals are
                // appended up to the next '#', moving the caret past them; typing 3 after "(12"
                // gives "(123) ".
                if (startIdxDiff >= text.Length)
                {
                    while (_inputMask.Length > startIdxDiff)
                    {
                        if (_inputMask[startIdxDiff] != PLACEHOLDER)
                        {
                            text += _inputMask[startIdxDiff].ToString();
                            _curStart += 1;
                            startIdxDiff++;
                        }
                        else
                            break;
                    }
                }
            }

            return text;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Removes each character equal to the literal mask character at the same index, while '#'
        /// slots and characters beyond the mask length stay. Walking from the end keeps the indices
        /// still to be checked aligned with the mask.
        /// </summary>
        static public string GetRawText(string text, string mask)
        {
            // just remove all characters from text that match the mask w/o
            // the placeholder.
            string sResult = text;
            if (!String.IsNullOrEmpty(sResult))
            {
                for (int i = sResult.Length - 1; i >= 0; i--)
                {
                    if (i < mask.Length && mask[i] != PLACEHOLDER && sResult[i] == mask[i])
                    {
                        sResult = sResult.Remove(i, 1);
                    }
                }
            }

            return sResult;
        }
        #endregion


        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Inner editor holding the formatted text. Its TextChanged drives the masking, and
        /// ReadOnly reads and writes its ReadOnly property.
        /// </summary>
        private UltraTextEditor txtNumber;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtNumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.txtNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // txtNumber
            // 
            this.txtNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNumber.Location = new System.Drawing.Point(0, 0);
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Size = new System.Drawing.Size(214, 21);
            this.txtNumber.TabIndex = 0;
            this.txtNumber.TextChanged += new System.EventHandler(this.textEditor_TextChanged);
            // 
            // PhoneControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtNumber);
            this.Name = "PhoneControl";
            this.Size = new System.Drawing.Size(214, 21);
            ((System.ComponentModel.ISupportInitialize)(this.txtNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
