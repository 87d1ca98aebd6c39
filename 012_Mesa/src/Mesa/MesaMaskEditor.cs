using System;
using System.ComponentModel;
using System.Text;
using Infragistics.Win.UltraWinEditors;

namespace Mesa
{
    /// <summary>
    /// A phone number editor: when it is left, the digits typed are laid out by InputMask
    /// ('#' takes a digit, anything else is copied), and the country code is put in front unless
    /// HideCountryCode is set. An empty mask leaves the text as typed.
    /// </summary>
    public class MesaMaskEditor : UltraTextEditor
    {
        private string inputMask = string.Empty;
        private string countryCode = string.Empty;
        private bool hideCountryCode;

        [DefaultValue("")]
        public string InputMask
        {
            get { return inputMask; }
            set { inputMask = value ?? string.Empty; ApplyMask(); }
        }

        [DefaultValue("")]
        public string CountryCode
        {
            get { return countryCode; }
            set { countryCode = value ?? string.Empty; ApplyMask(); }
        }

        [DefaultValue(false)]
        public bool HideCountryCode
        {
            get { return hideCountryCode; }
            set { hideCountryCode = value; ApplyMask(); }
        }

        protected override void OnLeave(EventArgs e)
        {
            ApplyMask();
            base.OnLeave(e);
        }

        private void ApplyMask()
        {
            if (inputMask.Length == 0 || Text.Length == 0) return;

            string prefix = (hideCountryCode || countryCode.Length == 0) ? string.Empty : "+" + countryCode + " ";
            string text = Text;
            if (prefix.Length > 0 && text.StartsWith(prefix)) text = text.Substring(prefix.Length);

            StringBuilder digits = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsDigit(c)) digits.Append(c);
            }
            int slots = 0;
            foreach (char c in inputMask)
            {
                if (c == '#') slots++;
            }
            // Numbers that do not fill the mask exactly are left as typed.
            if (digits.Length != slots) return;

            StringBuilder result = new StringBuilder(prefix);
            int next = 0;
            foreach (char c in inputMask)
            {
                result.Append(c == '#' ? digits[next++] : c);
            }
            Text = result.ToString();
        }
    }
}
