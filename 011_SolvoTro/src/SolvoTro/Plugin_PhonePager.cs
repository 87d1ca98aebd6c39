/*
 * Adds behaviour to the phone pager view whose layout is built in the designer partial. Clicking
 * an editor button on the number field opens a mask dialog filled with the stored country code and
 * the current text. When the dialog returns OK, the new number and country are written back
 * through Controller and every control is reloaded.
 */
using Mesa;
using MesaUtilities;
using System.Windows.Forms;
using Models;

namespace SolvoTro
{
    public partial class Plugin_PhonePager : Mesa.WinViewBase
    {
        private bool countriesInitialized = false;

        private System.ComponentModel.Container components = null;

        public Plugin_PhonePager()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components starts as null and is disposed only if something has assigned it.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void DataLoaded()
        {            
            base.DataLoaded();
        }

        private void txtNumber_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e)
        {
            // The dialog reads and writes values through Controller, so it opens only when a
            // logged-in API exists and an object is loaded.
            if (MesaApiUi != null && MesaApiUi.LoggedIn && Controller.ObjectLoaded)
            {
                var maskForm = new MaskEditForm();
                maskForm.SetApi(this.MesaApiUi);
                // A missing or empty stored country leaves the dialog's own country selection in
                // place.
                var country = MesaUtilsBase.ParseString(Controller.GetValue(PhoneFields.CountryCode));
                if (!string.IsNullOrEmpty(country))
                {
                    maskForm.SelectedCountry = country;
                }
                maskForm.PhoneNumber = txtNumber.Text;

                if (maskForm.ShowDialog(this) == DialogResult.OK)
                {
                    Controller.SetValue(PhoneFields.FormattedNumber, maskForm.PhoneNumber);
                    Controller.SetValue(PhoneFields.CountryCode, maskForm.SelectedCountry);
                    // The previous input mask is cleared before LoadControls fills the controls
                    // again from the values just stored.
                    txtNumber.InputMask = string.Empty;
                    LoadControls();
                }
            }            
        }
    }
}
