using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DormeNo;
using Mesa.Config;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;

namespace Addin.Tests
{
    /// <summary>
    /// Plays Outlook for one test in an application domain of its own, as Office loads each add-in
    /// into its own domain (the add-in's Globals hold one add-in a domain): the host loads
    /// ThisAddIn, mail arrives or is sent, the host unloads the add-in.
    /// </summary>
    public class OutlookSession : MarshalByRefObject
    {
        protected Application _outlook;
        protected ThisAddIn _addIn;

        public static OutlookSession Create()
        {
            return Create<OutlookSession>();
        }

        public static T Create<T>() where T : OutlookSession
        {
            AppDomain domain = AppDomain.CreateDomain("Outlook " + Guid.NewGuid(), null, AppDomain.CurrentDomain.SetupInformation);
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary>
        /// The server and login the add-in's login dialog would store, automatic filing switched
        /// on as in its Properties; then Outlook starts. Tells whether the add-in logged in.
        /// </summary>
        public bool Start(string server, string user, string password)
        {
            ClientConfig.UpdateConfiguration(server, user, password, true);
            OutlookConfig settings = OutlookConfig.Load();
            settings.AutoAttachIncoming = true;
            settings.AutoAttachOutgoing = true;
            settings.Save();

            _outlook = new Application();
            _outlook.Session.CurrentUser = new Recipient("Administrator", "admin@localhost", (int)OlMailRecipientType.olOriginator);
            _addIn = new ThisAddIn(new Factory(_outlook), null);
            _addIn.Load();
            return LoggedIn;
        }

        public bool LoggedIn
        {
            get { return _addIn.CurrentConfiguration.CrmHelp.LoggedIn(); }
        }

        /// <summary>The address is put on the user's exclude list (as MesaExcludeListCtrl does).</summary>
        public void Exclude(string address)
        {
            _addIn.CurrentConfiguration.hshTblExcludeList[address] = new ExcludeItem(address, address);
        }

        /// <summary>A mail arrives; the add-in's labels once it has dealt with it.</summary>
        public Dictionary<string, string> Deliver(string from, string subject)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderEmailAddress = from;
            mail.To = "admin@localhost";
            mail.Subject = subject;
            _outlook.DeliverNewMail(mail);
            return WaitForLabels(mail);
        }

        /// <summary>The user sends a mail; the add-in's labels once it has dealt with it.</summary>
        public Dictionary<string, string> Send(string to, string subject)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.To = to;
            mail.Subject = subject;
            mail.Send();
            return WaitForLabels(mail);
        }

        /// <summary>
        /// A mail is sent while Work offline is ticked, then one after it is unticked; the first
        /// mail's server id label once the add-in has dealt with it.
        /// </summary>
        public string SendOfflineThenOnline(string to)
        {
            _addIn.CurrentConfiguration.WorkOffline = true;
            MailItem offline = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            offline.To = to;
            offline.Subject = "Offline";
            offline.Send();
            _addIn.CurrentConfiguration.WorkOffline = false;
            Send(to, "Online");
            return WaitForLabels(offline)["Torlaro ServerID"];
        }

        /// <summary>Outlook closes; tells whether the add-in is still logged in.</summary>
        public bool Stop()
        {
            _addIn.Unload();
            return LoggedIn;
        }

        /// <summary>
        /// The add-in files queued mail on a background thread and labels it when done (the
        /// location label stays empty while the mail is queued).
        /// </summary>
        protected static Dictionary<string, string> WaitForLabels(MailItem mail)
        {
            for (int i = 0; i < 300 && (mail.UserProperties["Torlaro Location"] == null || string.Empty.Equals(mail.UserProperties["Torlaro Location"].Value)); i++)
                Thread.Sleep(100);
            Dictionary<string, string> labels = new Dictionary<string, string>();
            foreach (UserProperty property in mail.UserProperties)
                labels[property.Name] = Convert.ToString(property.Value);
            return labels;
        }
    }
}
