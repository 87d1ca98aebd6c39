using System;
using Mesa;
using MesaUtilities;

namespace DormeNo
{
    /// <summary>
    /// The add-in's start: loads the configuration, logs in when auto-login is on, registers the
    /// custom mail fields and hands the Outlook events (ItemSend, NewMailEx, NewInspector,
    /// MailItem.Open) to OutlookAddIn. Shut-down logs out and lets go of the host.
    /// </summary>
    public partial class ThisAddIn
    {
        private OutlookAddIn outlookAddIn;

        public MesaConfiguration CurrentConfiguration
        {
            get { return outlookAddIn != null ? outlookAddIn.CurrentConfiguration : null; }
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            try
            {
                MesaConfiguration configuration = new MesaConfiguration(this);
                outlookAddIn = new OutlookAddIn();
                outlookAddIn.CurrentConfiguration = configuration;
                outlookAddIn.InitialiseHandler(this);

                if (configuration.EnabledAddIn && configuration.AutoLogin && !configuration.WorkOffline)
                    VerifyOnline(false);
                if (configuration.EnabledAddIn)
                    configuration.CrmHelp.CreateCustomFields(this, this.Application.GetNamespace("MAPI"));
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                ShowErrMsg("ERROR:  Unable to start the Torlaro add-in.\r\n\r\nReason: " + ex.Message);
            }
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            try
            {
                if (CurrentConfiguration != null && CurrentConfiguration.CrmHelp != null)
                    CurrentConfiguration.CrmHelp.Logout();
                if (outlookAddIn != null)
                    outlookAddIn.UninitialiseHandler();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        public void ShowErrMsg(string msg)
        {
            if (outlookAddIn != null)
                outlookAddIn.ShowErrMsg(msg);
            else
                MesaUtils.ShowFormatedErrMsg(msg);
        }

        /// <summary>
        /// Logs in when needed (silently when the credentials are stored, else with the login
        /// dialog) and tells whether the add-in is online. With showMessage, being offline is
        /// reported to the user.
        /// </summary>
        public bool VerifyOnline(bool showMessage)
        {
            MesaConfiguration configuration = CurrentConfiguration;
            bool online = configuration != null && configuration.CrmHelp != null && configuration.EnabledAddIn &&
                configuration.CrmHelp.VerifyOnline();
            if (!online && showMessage)
                ShowErrMsg("You are not logged in to Torlaro. Use the Torlaro Properties to log in.");
            return online;
        }

        #region VSTO generated code

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
