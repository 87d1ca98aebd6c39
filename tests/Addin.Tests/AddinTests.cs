using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Addin.Tests
{
    /// <summary>
    /// The Outlook add-in joined to its host stand-in, against the server stand-in started on a
    /// free loopback port: start-up with login and shut-down, filing mail and the rules
    /// that decide which mail is filed. Each test keeps its settings in a folder of its own.
    /// </summary>
    public class AddinTests : StandInTest
    {
        private readonly OutlookSession _outlook;

        public AddinTests()
        {
            _outlook = OutlookSession.Create();
        }

        [Fact]
        public void AddinLogsInAtStartUpAndOutAtShutDown()
        {
            Assert.True(_outlook.Start(_serverName, "admin", "admin"));
            Assert.False(_outlook.Stop());
        }

        [Fact]
        public void ReceivedAndSentMailIsFiledAndLinkedToTheKnownContact()
        {
            _outlook.Start(_serverName, "admin", "admin");

            Dictionary<string, string> received = _outlook.Deliver("user@localhost", "Question");
            Dictionary<string, string> sent = _outlook.Send("Demo User <user@localhost>", "Answer");

            Assert.Equal("Demo User", received["Torlaro Location"]);
            Assert.Equal("1", received["Torlaro ServerID"]);
            Assert.NotEqual(string.Empty, received["Torlaro Flag"]);
            Assert.Equal("Demo User", sent["Torlaro Location"]);
            Assert.Equal("1", sent["Torlaro ServerID"]);
            _outlook.Stop();
        }

        [Fact]
        public void MailSentWhileWorkingOfflineIsQueuedAndFiledOnceOnline()
        {
            _outlook.Start(_serverName, "admin", "admin");

            Assert.Equal("1", _outlook.SendOfflineThenOnline("Demo User <user@localhost>"));
            _outlook.Stop();
        }

        [Fact]
        public void MailFromAnUnknownOrExcludedSenderIsNotFiled()
        {
            _outlook.Start(_serverName, "admin", "admin");
            _outlook.Exclude("user@localhost");

            Dictionary<string, string> unknown = _outlook.Deliver("stranger@example.com", "Offer");
            Dictionary<string, string> excluded = _outlook.Deliver("user@localhost", "Lunch");

            Assert.Equal("(not found)", unknown["Torlaro Location"]);
            Assert.Equal("0", unknown["Torlaro ServerID"]);
            Assert.Equal("(excluded)", excluded["Torlaro Location"]);
            Assert.Equal("0", excluded["Torlaro ServerID"]);
            _outlook.Stop();
        }

        [Fact]
        public void NewContactSavesTheNameTypedInItsDialogWithThePresetAddress()
        {
            NewContactSession outlook = OutlookSession.Create<NewContactSession>();
            outlook.Start(_serverName, "admin", "admin");

            Assert.Equal("Carter, Zoe", outlook.NewContactTyping("zoe@newclient.example", "Zoe", "Carter"));
            outlook.Stop();
        }

        [Fact]
        public void ReceivedMailIsFiledWhenItsBatchHoldsAnItemOutlookCannotOpen()
        {
            BatchSession outlook = OutlookSession.Create<BatchSession>();
            outlook.Start(_serverName, "admin", "admin");

            Assert.Equal("1", outlook.DeliverAfterUnknownEntry("user@localhost", "Question")["Torlaro ServerID"]);
            outlook.Stop();
        }
    }

    public class NewContactSession : RibbonSession
    {
        /// <summary>
        /// A mail from an unknown sender arrives and is selected, New Contact: the first and last
        /// name typed in its dialog as keys, saved; where the sender's next mail is filed.
        /// </summary>
        public string NewContactTyping(string from, string first, string last)
        {
            Deliver(from, "Hello");
            MAPIFolder inbox = _outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            _outlook.ActiveExplorer().AddToSelection(inbox.Items[inbox.Items.Count]);
            Answer<SolvoTro.QuickNew>(form =>
            {
                foreach (string[] typed in new[] { new[] { "[4],1078", first }, new[] { "[4],1079", last } })
                {
                    TextBox box = All(All(form).OfType<Mesa.CBFieldControl>().First(c => c.FieldId == typed[0])).OfType<TextBox>().First(t => t.Visible);
                    box.Focus();
                    foreach (char key in typed[1])
                        Send(box, 0x102, key, 0, 0);
                }
                Press(form, "Save");
            });
            Click("CBExplorerRibbon", "BtnNewContact");
            return Deliver(from, "Again")["Torlaro Location"];
        }
    }

    public class BatchSession : OutlookSession
    {
        /// <summary>
        /// A mail arrives in the Inbox and Outlook announces it in one NewMailEx batch after an
        /// entry that no folder holds (an item of another store); the mail's labels once the add-in
        /// has dealt with it.
        /// </summary>
        public Dictionary<string, string> DeliverAfterUnknownEntry(string from, string subject)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderEmailAddress = from;
            mail.To = "admin@localhost";
            mail.Subject = subject;
            _outlook.DeliverToFolder(mail, _outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            var newMailEx = (ApplicationEvents_11_NewMailExEventHandler)_outlook.GetType().GetField("NewMailEx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_outlook);
            newMailEx("00000000000000000000000000000000," + mail.EntryID);
            return WaitForLabels(mail);
        }
    }
}
