/*
 * Declares fields for DraftRibbon: the ribbon controls, a request manager taken from the shared
 * instance when the ribbon is created, a processing flag, and the prefix for address-selection
 * errors.
 */
using Domain;

namespace DormeNo
{
    /// <summary>
    /// The controls DraftRibbon's designer code builds, and the state its handlers share.
    /// </summary>
    partial class DraftRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab CBDraftTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnSelectAddresses;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox NoUploadCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox DoBillingCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button1;

        /// <summary>
        /// Captured once per ribbon instance, so all handlers share the same manager.
        /// </summary>
        private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        private bool processingNoUpload = false;
        /// <summary>
        /// The exception message is appended after this prefix.
        /// </summary>
        private const string ErrorsEmailSelection = "An error occurred while selecting email addresses.\r\n\r\nReason: ";
    }
}
