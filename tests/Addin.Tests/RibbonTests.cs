using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DormeNo;
using MesaUtilities;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Addin.Tests
{
    /// <summary>
    /// The add-in's ribbons clicked through the host stand-in as Office clicks them, against the
    /// server stand-in: the compose ribbon's recipient picker, the explorer ribbon's upload
    /// linked to a chosen record, its removal, a contact made from the sender and the exclude list shown after logging in from Properties, the billing entry after sending, and
    /// the labels of copies and of mails sent to the same addressees.
    /// </summary>
    public class RibbonTests : StandInTest
    {
        private static readonly Guid Matter = new Guid("3c0a1b2d-0000-4000-8000-000000100101");
        private static readonly Guid AcmeCorporation = new Guid("3c0a1b2d-0000-4000-8000-000000000301");
        private readonly RibbonSession _outlook;

        public RibbonTests()
        {
            _outlook = OutlookSession.Create<RibbonSession>();
            _outlook.Start(_serverName, "admin", "admin");
        }

        public override void Dispose()
        {
            _outlook.Stop();
            base.Dispose();
        }

        [Fact]
        public void ComposeRibbonAddsTheContactPickedFromTheCrmToCc()
        {
            Assert.Equal("ada@acme.example", _outlook.PickCc("Bob <bob@example.com>", "Ada", "ada@acme.example"));
        }

        [Fact]
        public void ExplorerRibbonFilesTheSelectedMailLinkedToTheChosenRecordAndRemovesIt()
        {
            Dictionary<string, string> attached = _outlook.AttachRuleFiledMail("ada@acme.example", "Contract draft", 3, AcmeCorporation, "Acme Corporation");
            Dictionary<string, string> removed = _outlook.RemoveSelected();

            Assert.Equal("Ada Baker", attached["Torlaro Location"]);
            Assert.Equal("1", attached["Torlaro ServerID"]);
            Assert.Equal("0", removed["Torlaro ServerID"]);
            Assert.Equal(string.Empty, removed["Torlaro Location"]);
        }

        [Fact]
        public void NewContactShowsTheSendersAddressAndFilesTheSendersNextMail()
        {
            string[] shown = _outlook.NewContactFromSender("Zoe Carter", "zoe@newclient.example");

            Assert.Equal(new[] { "Zoe", "Carter", "zoe@newclient.example", "Carter, Zoe" }, shown);
        }

        [Fact]
        public void BillingAfterSendSavesATimeEntryOnTheMatter()
        {
            Assert.Equal(1, _outlook.SendAndBill("Ada <ada@acme.example>", Matter, 1.5m));
        }

        [Fact]
        public void TheMatterTypedInTheBillingFormIsWhatItLooksUp()
        {
            Assert.Equal(new[] { "Ac", "Acme v. Globex" }, _outlook.TypeMatter("ada@acme.example", "Ac"));
        }

        [Fact]
        public void LoggingInFromPropertiesShowsTheUsersSavedExcludeList()
        {
            _outlook.SaveExclude("spam@junk.example");
            RibbonSession late = OutlookSession.Create<RibbonSession>();
            late.Start(_serverName, "admin", "wrong");

            string[] shown = late.LogInFromProperties("admin");
            late.Stop();

            Assert.Equal(new[] { "spam@junk.example" }, shown);
        }

        [Fact]
        public void ACopyOfAFiledMailIsLabelledLikeTheMail()
        {
            Dictionary<string, string> copy = _outlook.DeliverTwice("user@localhost", "Question");

            Assert.Equal("Demo User", copy["Torlaro Location"]);
            Assert.Equal("1", copy["Torlaro ServerID"]);
        }

        [Fact]
        public void MailsSentToTheSameAddresseesAreFiledEachUnderItsOwnFlag()
        {
            Dictionary<string, string> first = _outlook.Send("Demo User <user@localhost>", "First");
            System.Threading.Thread.Sleep(1100);
            Dictionary<string, string> second = _outlook.Send("Demo User <user@localhost>", "Second");

            Assert.NotEqual(first["Torlaro Flag"], second["Torlaro Flag"]);
            Assert.Equal("1", second["Torlaro ServerID"]);
        }
    }

    /// <summary>
    /// The user at the ribbons, in the session's domain: dialogs the add-in opens are answered as
    /// the user would, from a timer that runs inside the dialog's own message loop.
    /// </summary>
    public class RibbonSession : OutlookSession
    {
        protected void Click(string ribbon, string control)
        {
            _addIn.Ribbons.First(r => r.Name == ribbon).FindControl(control).PerformClick();
        }

        protected static void Answer<T>(Action<T> answer) where T : Form
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                T form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        protected static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        protected static void Press(Form form, string text)
        {
            All(form).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        private MailItem Compose(string to)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.To = to;
            mail.Subject = "Composed";
            mail.Display();
            return mail;
        }

        /// <summary>CB Addresses: find the name, add the contact with that address to Cc, OK.</summary>
        public string PickCc(string to, string name, string address)
        {
            MailItem mail = Compose(to);
            Answer<Mesa.SelectMesaAddressForm>(form =>
            {
                All(form).OfType<TextBox>().First().Text = name;
                Press(form, "Find");
                All(form).OfType<ListView>().First().Items.Cast<ListViewItem>().First(i => (string)i.Tag == address).Selected = true;
                Press(form, "Cc ->");
                Press(form, "OK");
            });
            Click("DraftRibbon", "BtnSelectAddresses");
            return mail.CC;
        }

        /// <summary>A rule files a mail in Inbox/Clients; selected, Attach To links it to the record.</summary>
        public Dictionary<string, string> AttachRuleFiledMail(string from, string subject, int type, Guid id, string name)
        {
            MAPIFolder inbox = _outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderEmailAddress = from;
            mail.To = _outlook.Session.CurrentUser.Address;
            mail.Subject = subject;
            _outlook.DeliverToFolder(mail, inbox.Folders.Add("Clients"));
            _outlook.ActiveExplorer().CurrentFolder = (MAPIFolder)mail.Parent;
            _outlook.ActiveExplorer().AddToSelection(mail);
            Answer<LinkToRecordForm>(form =>
            {
                Control_ObjectLookup lookup = All(form).OfType<Control_ObjectLookup>().First();
                lookup.SelectObjectType(type);
                lookup.SetValue(new NameGuidType(name, id, type, 0, false));
                Press(form, "OK");
            });
            Click("CBExplorerRibbon", "BtnAttach");
            return WaitForLabels(mail);
        }

        public Dictionary<string, string> RemoveSelected()
        {
            MailItem mail = (MailItem)_outlook.ActiveExplorer().Selection[1];
            Click("CBExplorerRibbon", "BtnRemove");
            return mail.UserProperties.Cast<UserProperty>().ToDictionary(p => p.Name, p => Convert.ToString(p.Value));
        }

        /// <summary>
        /// A mail from an unknown sender arrives and is selected, New Contact: the first name, last name
        /// and e-mail its dialog shows, saved; then where the sender's next mail is filed.
        /// </summary>
        public string[] NewContactFromSender(string name, string from)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderName = name;
            mail.SenderEmailAddress = from;
            mail.To = _outlook.Session.CurrentUser.Address;
            mail.Subject = "Hello";
            _outlook.DeliverNewMail(mail);
            WaitForLabels(mail);
            _outlook.ActiveExplorer().AddToSelection(mail);
            string[] shown = null;
            Answer<SolvoTro.QuickNew>(form =>
            {
                shown = new[] { "[4],1078", "[4],1079", "[4],1259" }.Select(id => All(form).OfType<ElneVik.ICBControl>()
                    .Where(c => c.FieldId == id).Select(c => Convert.ToString(c.Value)).FirstOrDefault()).ToArray();
                Press(form, "Save");
            });
            Click("CBExplorerRibbon", "BtnNewContact");
            return shown.Concat(new[] { Deliver(from, "Again")["Torlaro Location"] }).ToArray();
        }

        /// <summary>
        /// Billing after send is ticked, the mail sent; the billing form gets the matter, the first
        /// billing code and the hours, and saves. The number of entries billed on the matter.
        /// </summary>
        public int SendAndBill(string to, Guid matter, decimal hours)
        {
            MailItem mail = Compose(to);
            Click("DraftRibbon", "DoBillingCheck");
            Answer<BillingForm>(form =>
            {
                All(form).OfType<Control_ObjectLookup>().First().SetValue(new NameGuidType("Acme v. Globex", matter, 1001, 0, false));
                All(form).OfType<ComboBox>().First(c => c.Parent == form).SelectedIndex = 1;
                All(form).OfType<NumericUpDown>().First().Value = hours;
                Press(form, "Save");
            });
            mail.Send();
            WaitForLabels(mail);
            return MesaApi.OutlookRequestManager.Instance.FilterItemList(ProductLineItemFields.ObjectType, matter).RowCount;
        }

        /// <summary>
        /// A received mail selected, Billing: in the matter box the list is opened (its arrow
        /// clicked), then the text typed; the box's text and the names offered once it is looked up.
        /// </summary>
        public string[] TypeMatter(string from, string text)
        {
            MailItem mail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderEmailAddress = from;
            mail.To = _outlook.Session.CurrentUser.Address;
            mail.Subject = "Hours";
            _outlook.DeliverNewMail(mail);
            _outlook.ActiveExplorer().AddToSelection(mail);
            string[] shown = null;
            Answer<BillingForm>(form =>
            {
                ComboBox box = All(form).OfType<ComboBox>().First(c => c.Parent.Parent is Control_ObjectLookup && c.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown);
                Send(box, 0x201, 1, box.Width - 8, box.Height / 2);
                Send(box, 0x202, 0, box.Width - 8, box.Height / 2);
                foreach (char key in text)
                    Send(box, 0x102, key, 0, 0);
                for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end; System.Threading.Thread.Sleep(50))
                    System.Windows.Forms.Application.DoEvents();
                shown = new[] { box.Text }.Concat(box.Items.Cast<CBKeyValueDescription>().Select(i => Convert.ToString(i.Value))).ToArray();
                Press(form, "Cancel");
            });
            Click("CBExplorerRibbon", "BtnBilling");
            return shown;
        }

        /// <summary>A mouse or key message (WM_LBUTTONDOWN, WM_LBUTTONUP, WM_CHAR) reaching the control as the user's.</summary>
        protected static void Send(Control control, int message, int wParam, int x, int y)
        {
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { Message.Create(control.Handle, message, (IntPtr)wParam, (IntPtr)((y << 16) | x)) });
        }

        /// <summary>The address is put on the exclude list, which is saved on the server.</summary>
        public void SaveExclude(string address)
        {
            Exclude(address);
            _addIn.CurrentConfiguration.SaveExcludeList();
        }

        /// <summary>Properties, Login, the password typed, Log In: the addresses its exclude list then shows.</summary>
        public string[] LogInFromProperties(string password)
        {
            string[] shown = null;
            Answer<PropertiesForm>(form =>
            {
                Answer<Mesa.LoginForm>(login =>
                {
                    login.UserPassword = password;
                    Press(login, "Log In");
                });
                Press(form, "Login");
                shown = All(form).OfType<ListView>().First(l => l.Parent.Text == "Excluded Email Addresses").Items
                    .Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                Press(form, "Cancel");
            });
            Click("CBExplorerRibbon", "BtnProperties");
            return shown;
        }

        /// <summary>
        /// The add-in labels a mail before it takes the mail's file off its queue; a copy queued
        /// in between finds the original's file (named by the same CRC) and is not queued itself.
        /// </summary>
        private void WaitForQueue()
        {
            string queue = _addIn.CurrentConfiguration.OfflineMailPath;
            for (int i = 0; i < 100 && Directory.GetFiles(queue, "*.m16_offline", SearchOption.AllDirectories).Length > 0; i++)
                System.Threading.Thread.Sleep(100);
        }

        /// <summary>A mail arrives and is filed, then a copy of it (same sender, same sent time); the copy's labels.</summary>
        public Dictionary<string, string> DeliverTwice(string from, string subject)
        {
            MailItem first = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            first.SenderEmailAddress = from;
            first.To = _outlook.Session.CurrentUser.Address;
            first.Subject = subject;
            _outlook.DeliverNewMail(first);
            WaitForLabels(first);
            WaitForQueue();
            MailItem copy = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            copy.SenderEmailAddress = from;
            copy.To = first.To;
            copy.Subject = subject;
            copy.SentOn = first.SentOn;
            _outlook.DeliverNewMail(copy);
            return WaitForLabels(copy);
        }
    }
}
