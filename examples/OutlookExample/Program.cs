// Plays Outlook for the add-in (002, DormeNo): the host stand-in (stubs/Office) loads ThisAddIn the
// way Office does, a mail arrives and a mail is sent, and the add-in files both on the server.
// Usage (with stubs/MesaServer running): mono OutlookExample.exe PORT [USER PASSWORD [--ribbons]]
// With --ribbons the user then clicks the add-in's ribbons through commands read from the input.
using System;
using System.IO;
using System.Linq;
using DormeNo;
using Mesa.Config;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;

namespace OutlookExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string user = args.Length > 1 ? args[1] : "admin";
            string password = args.Length > 2 ? args[2] : "admin";

            // What the add-in's Properties and login dialog store: the Outlook server with its
            // saved login (client configuration) and the per-user add-in settings.
            ClientConfig.UpdateConfiguration(string.Format("127.0.0.1:{0}/Torlaro", port), user, password, true);
            ClientConfig.Instance.Save();
            OutlookConfig settings = OutlookConfig.Load();
            settings.EnabledAddIn = true;
            settings.AutoLogin = true;
            settings.WorkOffline = false;
            settings.AutoAttachIncoming = true;
            settings.AutoAttachOutgoing = true;
            settings.Save();

            // The host: Outlook starts and loads the add-in (Initialize, ribbons, Startup).
            Application outlook = new Application();
            outlook.Session.CurrentUser = new Recipient("Ada Admin", "admin@localhost", (int)OlMailRecipientType.olOriginator);
            ThisAddIn addIn = new ThisAddIn(new Factory(outlook), null);
            addIn.Load();
            Console.WriteLine("Add-in loaded; logged in: {0}", addIn.CurrentConfiguration.CrmHelp.LoggedIn());

            // A mail arrives (NewMailEx) from an address the CRM knows (the server stand-in's
            // other user) ...
            MailItem received = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            received.SenderName = "Demo User";
            received.SenderEmailAddress = "user@localhost";
            received.To = "Ada Admin <admin@localhost>";
            received.Subject = "Question about my case";
            received.Body = "Hello, could you call me back?";
            outlook.DeliverNewMail(received);

            // ... and the user sends one (ItemSend).
            MailItem sent = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            sent.To = "Demo User <user@localhost>; Bob Stranger <bob@example.com>";
            sent.Subject = "RE: Question about my case";
            sent.Body = "Sure, tomorrow at ten.";
            sent.Send();

            // The add-in files the queued mail on a background thread: wait until its queue is empty.
            string queue = addIn.CurrentConfiguration.OfflineMailPath;
            for (int i = 0; i < 300 && Directory.GetFiles(queue, "*.m16_offline", SearchOption.AllDirectories).Length > 0; i++)
            {
                System.Threading.Thread.Sleep(100);
            }

            Print("Received", received);
            Print("Sent", sent);
            Console.WriteLine("Files left in the queue: {0}", Directory.GetFiles(queue, "*", SearchOption.AllDirectories).Length);

            if (args.Length > 3 && args[3] == "--ribbons")
            {
                Ribbons(outlook, addIn, received, sent);
            }

            // Outlook closes: Shutdown logs out.
            addIn.Unload();
            Console.WriteLine("Add-in unloaded; logged in: {0}", addIn.CurrentConfiguration.CrmHelp.LoggedIn());
            return 0;
        }

        /// <summary>The next line of input; while it is awaited, the add-in's windows are drawn and its threads' calls answered, as in Outlook's message loop.</summary>
        private static string NextLine()
        {
            System.Threading.Tasks.Task<string> read = System.Threading.Tasks.Task.Run(() => Console.ReadLine());
            while (!read.Wait(50))
                System.Windows.Forms.Application.DoEvents();
            return read.Result;
        }

        /// <summary>
        /// The user at work in Outlook, one command a line:
        ///   select received|sent|LAST          the main window selects that mail ("last": the last one dropped)
        ///   open received|sent                 opens the mail in its own window
        ///   compose TO; ...                    opens a new mail to the given addresses
        ///   send                               sends the mail of the active window
        ///   drop FROM SUBJECT                  a rule files a mail in Inbox/Clients, unseen by the add-in (for Scan Folder)
        ///   click RIBBON CONTROL               clicks a ribbon control, e.g. click CBExplorerRibbon BtnAttach
        ///   labels                             prints the add-in's labels of every mail in Inbox and Sent Items
        ///   quit
        /// </summary>
        private static void Ribbons(Application outlook, ThisAddIn addIn, MailItem received, MailItem sent)
        {
            MailItem last = received;
            Console.WriteLine("Ribbons loaded: {0}", string.Join(", ", addIn.Ribbons.Select(r => r.Name)));
            string line;
            while ((line = NextLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                MailItem named = words.Length > 1 ? (words[1] == "sent" ? sent : words[1] == "received" ? received : last) : last;
                try
                {
                    switch (words[0])
                    {
                        case "select":
                            outlook.ActiveExplorer().CurrentFolder = (MAPIFolder)named.Parent;
                            outlook.ActiveExplorer().AddToSelection(named);
                            break;
                        case "open":
                            named.Display();
                            break;
                        case "compose":
                            last = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
                            last.To = line.Trim().Substring("compose".Length).Trim();
                            last.Subject = "Mail composed in the example";
                            last.Display();
                            break;
                        case "send":
                            ((MailItem)outlook.ActiveInspector().CurrentItem).Send();
                            break;
                        case "drop":
                            last = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
                            last.SenderEmailAddress = words[1];
                            last.SenderName = words[1];
                            last.To = outlook.Session.CurrentUser.Address;
                            last.Subject = words.Length > 2 ? words[2] : "Dropped mail";
                            MAPIFolder inbox = outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                            outlook.DeliverToFolder(last, inbox.Folders["Clients"] ?? inbox.Folders.Add("Clients"));
                            break;
                        case "click":
                            string[] names = words[2].Split(' ');
                            addIn.Ribbons.First(r => r.Name == words[1]).FindControl(names[0]).PerformClick();
                            break;
                        case "labels":
                            foreach (OlDefaultFolders folder in new[] { OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderSentMail })
                                foreach (MAPIFolder shown in new[] { outlook.Session.GetDefaultFolder(folder) }.Concat(outlook.Session.GetDefaultFolder(folder).Folders.Cast<MAPIFolder>()))
                                    foreach (MailItem mail in shown.Items)
                                        Print(mail.SenderEmailAddress + " -> " + mail.To, mail);
                            break;
                    }
                    Console.WriteLine("done: {0}", line.Trim());
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine("failed: {0}: {1}", line.Trim(), ex.Message);
                }
            }
        }

        private static void Print(string title, MailItem mail)
        {
            Console.WriteLine("{0} \"{1}\" in {2}:", title, mail.Subject, ((MAPIFolder)mail.Parent).Name);
            foreach (UserProperty property in mail.UserProperties)
            {
                Console.WriteLine("  {0} = {1}", property.Name, property.Value);
            }
        }
    }
}
