/*
 * Opens items of several object types in the desktop client's main window and checks that their
 * record forms load, save and change what the server holds. Each test logs in and shows a
 * MainForm; OpenItem puts the item into an MDI child, and Open waits for that child to finish
 * loading. Edits go through field controls found by FieldId, Save's result is asserted, and Reopen
 * closes the form and opens the item again to read values back. Audit log entries and
 * related-object queries confirm changes on the server side. Pump, Answer and Descendants are
 * shared helpers, and Descendants is also called from the mail merge tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElneVik;
using GartaTec;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// The desktop client's record jobs against the server stand-in: a row of a list opened in its
    /// record form, a record edited, saved, reopened and a field cleared, the quick view
    /// and hierarchy of a looked-up item, items opened in their type's own view (a case, an
    /// opportunity, a forecast with its opportunities grid), a completed activity's History item,
    /// a contact's related activities in its Activities tab, one removed from there, one added there
    /// and shown from linked in its company's tab, a sent e-mail's attachment saved from its preview.
    /// </summary>
    public class RecordFormTests : StandInTest
    {
        /// <summary>
        /// Object type handed to the list recordset below.
        /// </summary>
        private const int ContactType = 4;
        private readonly MesaApiUi _api = new MesaApiUi();
        private readonly MainForm _main;

        public RecordFormTests()
        {
            // Login comes first because MainForm is built on the logged-in API; showing it lets
            // record forms open as its MDI children, where Open looks for them.
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
            _main = new MainForm(_api);
            _main.Show();
        }

        public override void Dispose()
        {
            // The main form and its record forms are disposed before the session is closed.
            _main.Dispose();
            _api.Logout();
            base.Dispose();
        }

        [Fact]
        public void ListRowOpensInItsRecordForm()
        {
            // The contact list with no filters and the widest date range; only its first row's
            // object ID is used.
            VirtualRecordset list = new VirtualRecordset(_api, ContactType, new List<ReportField>(), -1, null, Guid.Empty, Guid.Empty, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, ActiveObjects.Active, string.Empty, string.Empty);
            list.Initialize();
            Guid id = MesaUtilsBase.ParseGuid(((DataRow)list[0])["objectid"]);
            list.Close();

            // OpenItem takes the item's name, ID and type as looked up from the server, not just
            // the ID.
            _main.OpenItem(_api.MesaObjectGetNameType(id));

            // Open blocks until the form shows this item and has finished loading, so GetValue
            // reads loaded values.
            WinViewBase view = Open(id);
            Assert.Equal("Ada", view.GetValue("[4],1078"));
            Assert.Equal("Director", view.GetValue("[4],1046"));
        }

        [Fact]
        public void EditedRecordIsSavedAndAClearedFieldToo()
        {
            // A fixed contact ID, whose name and type are looked up before the item is opened.
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            _main.OpenItem(ada);
            WinViewBase view = Open(ada.GuidId);
            Field(view, "[4],1046").Value = "Chief";
            Field(view, "[4],1499").Value = "Q";
            // Save returns false when saving fails, as the forecast test at the end shows, so
            // every save is asserted.
            Assert.True(((RecordForm)view.ParentForm).Save());

            // Reopen closes the form and opens the item again, so these values come from the new
            // form.
            view = Reopen(ada);
            Assert.Equal("Chief", view.GetValue("[4],1046"));
            Assert.Equal("Q", view.GetValue("[4],1499"));

            // An empty value must be saved as a cleared field, while the other field keeps its
            // earlier saved value.
            Field(view, "[4],1499").Value = string.Empty;
            Assert.True(((RecordForm)view.ParentForm).Save());
            view = Reopen(ada);
            Assert.Equal("Chief", view.GetValue("[4],1046"));
            Assert.Equal(string.Empty, view.GetValue("[4],1499"));
        }

        [Fact]
        public void CaseOpensInItsOwnViewAndSavesTheStatusSetInIt()
        {
            NameGuidType item = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000003401"));
            _main.OpenItem(item);
            WinViewBase view = Open(item.GuidId);
            Assert.IsType<Plugin_Case>(view);
            Assert.IsType<CasePresenter>(view.Controller);
            // The status combo is found by its control name rather than by FieldId, and its value
            // is read back below by a field ID.
            Descendants(view).OfType<CBFieldControl>().Single(c => c.Name == "ultraCboStatus").Value = "In Progress";
            Field(view, "[34],1261").Value = "High";
            Assert.True(((RecordForm)view.ParentForm).Save());

            view = Reopen(item);
            Assert.Equal("In Progress", view.GetValue("[34],1245"));
            Assert.Equal("High", view.GetValue("[34],1261"));
        }

        [Fact]
        public void OpportunityIsSaved()
        {
            NameGuidType item = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000601"));
            _main.OpenItem(item);
            WinViewBase view = Open(item.GuidId);
            Assert.IsType<Plugin_Opportunity>(view);
            Field(view, "[6],1211").Value = "Three-year support contract";
            Assert.True(((RecordForm)view.ParentForm).Save());

            Assert.Equal("Three-year support contract", Reopen(item).GetValue("[6],1211"));
        }

        [Fact]
        public void ForecastGridListsItsLinkedOpportunityAndSavesAnAmountEditedInIt()
        {
            NameGuidType forecast = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000004401"));
            NameGuidType opportunity = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000601"));
            Assert.Equal(string.Empty, _api.MesaObjectRelate(forecast.GuidId, opportunity.GuidId, true));
            _main.OpenItem(forecast);
            WinViewBase view = Open(forecast.GuidId);
            Assert.IsType<Plugin_Forecast>(view);
            DataGridView grid = Descendants(view).OfType<Infragistics.Win.UltraWinGrid.UltraGrid>().Single();
            Pump(() => grid.RowCount == 1);
            // The forecast's derived amount follows the grid: 10000 before the edit and 15000
            // after the opportunity's amount is set to 30000, with no save in between.
            Assert.Equal(10000d, MesaUtilsBase.ParseDouble(view.GetValue("[44],1352"), 0));

            grid["f_6_1349", 0].Value = 30000d;
            Assert.Equal(15000d, MesaUtilsBase.ParseDouble(view.GetValue("[44],1352"), 0));
            Assert.True(((RecordForm)view.ParentForm).Save());
            // The grid lists the opportunities closing through the forecast's date only.
            Field(view, "[44],4401").Value = new DateTime(2027, 1, 31);
            // The picture box is the view's loading indicator, and once it hides, the grid has
            // been refilled for the new date.
            PictureBox loading = Descendants(view).OfType<PictureBox>().Single();
            Pump(() => !loading.Visible);
            Assert.Equal(0, grid.RowCount);
            // The opportunity's own form shows the amount edited in the forecast grid, so the
            // earlier Save wrote through to the opportunity.
            _main.OpenItem(opportunity);
            Assert.Equal(30000d, MesaUtilsBase.ParseDouble(Open(opportunity.GuidId).GetValue("[6],1349"), 0));
        }

        [Fact]
        public void PhoneTypedInARecordFormIsSavedAndItsChangeLogged()
        {
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            _main.OpenItem(ada);
            WinViewBase view = Open(ada.GuidId);
            // Phone fields hold PhoneNumber objects, and only the formatted text is set and
            // compared.
            Field(view, "[4],1035").Value = new PhoneNumber { FormattedPhoneNumber = "555-0199" };
            Assert.True(((RecordForm)view.ParentForm).Save());
            view = Reopen(ada);
            Assert.Equal("555-0199", ((PhoneNumber)view.GetValue("[4],1035")).FormattedPhoneNumber);

            Field(view, "[4],1035").Value = new PhoneNumber { FormattedPhoneNumber = "555-0123" };
            Assert.True(((RecordForm)view.ParentForm).Save());
            // The audit entry whose new value is the second number must record the first number as
            // its old value.
            Assert.Equal("555-0199", LoggedChange(ada.GuidId, "555-0123")["oldvaluetext"]);

            // Null clears the field, and after a reopen the field reads null rather than an empty
            // PhoneNumber.
            Field(view, "[4],1035").Value = null;
            Assert.True(((RecordForm)view.ParentForm).Save());
            Assert.Null(Reopen(ada).GetValue("[4],1035"));
        }

        [Fact]
        public void EmailTypedInARecordFormIsSavedAndItsChangeLogged()
        {
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            _main.OpenItem(ada);
            WinViewBase view = Open(ada.GuidId);
            // The starting value is checked so that the audit entry's old value below is known.
            Assert.Equal("ada@acme.example", Field(view, "[4],1259").Value);
            Field(view, "[4],1259").Value = "ada@baker.example";
            Assert.True(((RecordForm)view.ParentForm).Save());
            Assert.Equal("ada@baker.example", Field(Reopen(ada), "[4],1259").Value);
            Assert.Equal("ada@acme.example", LoggedChange(ada.GuidId, "ada@baker.example")["oldvaluetext"]);
        }

        [Fact]
        public void DatePickedInARecordFormIsSaved()
        {
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            _main.OpenItem(ada);
            WinViewBase view = Open(ada.GuidId);
            // The date is set on the calendar combo inside the field control rather than on the
            // field itself.
            Descendants((Control)Field(view, "[4],1600")).OfType<Infragistics.Win.UltraWinSchedule.UltraCalendarCombo>().Single().Value = new DateTime(1980, 4, 2);
            Assert.True(((RecordForm)view.ParentForm).Save());
            // Only the day is compared, so a time part on the read-back value does not matter.
            Assert.Equal(new DateTime(1980, 4, 2), ((DateTime)Reopen(ada).GetValue("[4],1600")).Date);
        }

        [Fact]
        public void EmailAddressOpensInItsViewAndIsSavedAndItsChangeLogged()
        {
            NameGuidType item = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000701"));
            _main.OpenItem(item);
            WinViewBase view = Open(item.GuidId);
            Assert.IsType<Plugin_EMailAddressPager>(view);
            // This view's value arrives after Open's wait ends, so the test polls until the
            // address shows.
            Pump(() => "ada.baker@home.example".Equals(view.GetValue("[7],1259")));
            Field(view, "[7],1259").Value = "ada@baker.example";
            Assert.True(((RecordForm)view.ParentForm).Save());

            view = Reopen(item);
            Pump(() => "ada@baker.example".Equals(view.GetValue("[7],1259")));
            Assert.Equal("ada.baker@home.example", LoggedChange(item.GuidId, "ada@baker.example")["oldvaluetext"]);
        }

        [Fact]
        public void LookedUpItemShowsInItsQuickViewWithItsHierarchy()
        {
            Guid acme = new Guid("3c0a1b2d-0000-4000-8000-000000000301"), ada = new Guid("3c0a1b2d-0000-4000-8000-000000000401");
            // The quick view is created and shown on its own and disposed at the end of the block;
            // its only read-only field must come to show the company's name.
            using (QuickView quickView = new QuickView(null, 3, 1025))
            {
                quickView.Initialize(_api, ada, acme);
                quickView.Show();
                CBReadOnlyField name = Descendants(quickView).OfType<CBReadOnlyField>().Single();
                Pump(() => "Acme Corporation".Equals(name.Value));
            }
            using (HierarchyView hierarchy = new HierarchyView())
            {
                // The hierarchy's first node must be the company itself, and it must have
                // children.
                hierarchy.Initialize(_api, 3, acme, ada, 1025);
                HierarchyNode root = (HierarchyNode)Descendants(hierarchy).OfType<OrgChartCtrl>().Single().DataSource[0];
                Assert.Equal(acme, root.ObjectID);
                Assert.True(root.HasChildren);
            }
        }

        [Fact]
        public void SentAttachmentIsSavedFromTheEmailPreview()
        {
            // A file of 100000 bytes (two chunks) sent with an e-mail, written from the preview's attachment list.
            string file = Path.GetTempFileName(), saved = Path.GetTempFileName();
            // Cast to byte, i counts 0 to 255 and repeats, so the file is not one uniform byte and
            // a misplaced chunk would change it.
            File.WriteAllBytes(file, Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray());
            Guid ada = new Guid("3c0a1b2d-0000-4000-8000-000000000401");
            EMailMessage message = new EMailMessage(_api) { Subject = "Report", Body = "Attached" };
            message.Recipients.Add(new EmailRecipient("ada@acme.example", "Ada Baker", RecipientType.To));
            message.Attachments.Add("report.bin", file);
            // Relating the message to the contact is what lets GetAllRelatedObjects find it below.
            message.ObjectsToRelate.Add(ada);
            Assert.Equal(string.Empty, message.Send());
            DataSet related = null;
            int count = -1;
            // Type 16 is requested, and the first row of the objects table is taken as the message
            // sent above.
            Assert.Equal(string.Empty, _api.GetAllRelatedObjects(ada, 16, false, ref related, ref count));
            Guid id = (Guid)related.Tables["objects"].Rows[0]["objectid"];

            _main.OpenItem(_api.MesaObjectGetNameType(id));
            WinViewBase view = Open(id);
            ListView attachments = Descendants(view).OfType<ListView>().Single(l => l.Name == "lvAttachmentList");
            // DownloadAttachment is non-public, so it is called through reflection with the list
            // item's Tag and the target path.
            typeof(Plugin_EmailPreview).GetMethod("DownloadAttachment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(view, new object[] { attachments.Items[0].Tag, saved });
            // The whole byte contents must match, so a lost or repeated chunk fails the test.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(saved));
        }

        [Fact]
        public void ANoteFormCloses()
        {
            string name = "Call Ada back";
            Guid id = Guid.Empty;
            // CreateNewObject fills id through its ref parameter, and an empty return means the
            // object was created.
            Assert.Equal(string.Empty, _api.CreateNewObject(14, ref name, ref id, 0));
            _main.OpenItem(_api.MesaObjectGetNameType(id));

            Form form = Open(id).ParentForm;
            // Close disposes a form shown without being modal, so IsDisposed being true shows the
            // close went through and was not cancelled.
            form.Close();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CompletionNotesShowInTheHistoryItemsForm()
        {
            // Completing an activity makes a History item for Ada Baker with the completion notes.
            Guid id = Guid.Empty;
            // The call returns the new History item's ID through id, and that item is then opened
            // in its form.
            Assert.Equal(string.Empty, _api.MesaObjectCreateHistory("Call Ada", "Left a voicemail", new Guid("3c0a1b2d-0000-4000-8000-000000000401"), ref id));
            _main.OpenItem(_api.MesaObjectGetNameType(id));
            Assert.Equal("Left a voicemail", Open(id).GetValue("[8],1211"));
        }

        [Fact]
        public void RelatedTabListsTheActivitiesAndRemoveUnlinksOne()
        {
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            // The activity is saved and then related to the contact through the API, not through
            // the tab.
            Guid call = ActivityFilterTests.Save(_api, "Call Ada", MesaObjectPriority.Medium, DateTime.Today, false);
            Assert.Equal(string.Empty, _api.MesaObjectRelate(ada.GuidId, call, true));
            _main.OpenItem(ada);
            TabularView tab = Descendants(Open(ada.GuidId).ParentForm).OfType<TabularView>().Single(t => t.ObjectType == ActivityFields.ObjectType);
            TabularVirtualTree tree = tab.TabularVirtualTree;
            // The tab loads on a background thread, so its single row counts only once that thread
            // is idle.
            Pump(() => tree.RowCount == 1 && !tab.IsBackgndThreadBusy);
            // Rows 0 to RowCount are scanned, one past the count, and the first that is not null
            // and holds a DataRow is selected, skipping rows of any other kind.
            tree.SelectedRow = Enumerable.Range(0, tree.RowCount + 1).Select(tree.GetRow).First(r => r != null && r.Item is DataRow);

            ListSearchTests.MenuItem(tree, "mnuRemove").PerformClick();
            Pump(() => tree.RowCount == 0 && !tab.IsBackgndThreadBusy);
            DataSet related = null;
            int count = -1;
            // The related count read from the server must be 0, so the remove unlinked the
            // activity there, not only in the tab.
            Assert.Equal(string.Empty, _api.GetAllRelatedObjects(ada.GuidId, ActivityFields.ObjectType, false, ref related, ref count));
            Assert.Equal(0, count);
        }

        [Fact]
        public void RelatedTabsAddTaskLinksTheTaskAndTheCompanysTabShowsItFromLinked()
        {
            NameGuidType ada = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000401"));
            _main.OpenItem(ada);
            TabularView tab = Descendants(Open(ada.GuidId).ParentForm).OfType<TabularView>().Single(t => t.ObjectType == ActivityFields.ObjectType);
            // The tab's recordset exists once it has loaded, even when it has no rows.
            Pump(() => tab.TabularVirtualTree.Recordset != null && !tab.IsBackgndThreadBusy);
            // The user gives the task a subject and saves it.
            Answer<MesaTaskForm>(ListSearchTests.MenuItem(tab.TabularVirtualTree, "mnuAddTask").PerformClick, form =>
            {
                TextBox subject = Descendants(form).OfType<TextBox>().Single(c => c.Name == "ultratxtSubject");
                subject.Text = "Call Ada";
                // Setting Text from code leaves Modified false, so it is set by hand to make the
                // subject count as typed.
                subject.Modified = true;
                // The save item is searched for by its text among the items of every tool strip in
                // the form.
                Descendants(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Text == "Save and Close").PerformClick();
            });
            Pump(() => tab.TabularVirtualTree.RowCount == 1 && !tab.IsBackgndThreadBusy);
            Assert.Equal("Call Ada", ((DataRow)tab.TabularVirtualTree.Recordset[0])["subject"]);

            // Acme's Activities tab shows its contact Ada's task once Show From Linked is on.
            NameGuidType acme = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000301"));
            _main.OpenItem(acme);
            tab = Descendants(Open(acme.GuidId).ParentForm).OfType<TabularView>().Single(t => t.ObjectType == ActivityFields.ObjectType);
            Pump(() => tab.TabularVirtualTree.Recordset != null && !tab.IsBackgndThreadBusy);
            // Before Show From Linked is on, the company's tab lists no activities.
            Assert.Equal(0, tab.TabularVirtualTree.RowCount);
            Descendants(tab).OfType<ToolStrip>().Single().Items["tsbShowFromLinked"].PerformClick();
            Pump(() => tab.TabularVirtualTree.RowCount == 1 && !tab.IsBackgndThreadBusy);
        }

        /// <summary>The view of the item's record form, once the item has loaded into it.</summary>
        private WinViewBase Open(Guid id)
        {
            // Single expects exactly one open record form for the item, which is why Reopen closes
            // the old form before opening the item again.
            RecordForm form = _main.MdiChildren.OfType<RecordForm>().Single(f => f.ShowingNameType.GuidId == id);
            WinViewBase view = form.Controls.OfType<WinViewBase>().Single();
            // The wait ends only once the controller holds this item's ID and loading has stopped,
            // so a form still showing another item or still loading is never returned.
            Pump(() => view.Controller.ObjectId == id && !view.LoadingFormData);
            return view;
        }

        private WinViewBase Reopen(NameGuidType item)
        {
            // Open is called first to find the form and wait for its load before the form is
            // closed.
            Open(item.GuidId).ParentForm.Close();
            _main.OpenItem(item);
            return Open(item.GuidId);
        }

        /// <summary>The item's audit log entry that set the field to the new value.</summary>
        private DataRow LoggedChange(Guid id, string newValue)
        {
            int count;
            // No user filter, any date and no sort; the filter returns an ID for its result, and
            // the first page of ten rows of that result is read.
            Guid changes = _api.AuditLogFilterLog(id, Guid.Empty, -1, DateTime.MinValue, DateTime.MaxValue, new List<AuditLogSortCriteria>(), out count);
            // Single needs exactly one entry with that new value among those ten rows.
            return _api.AuditLogGetLogPage(changes, 1, 10).Rows.Cast<DataRow>().Single(r => (string)r["newvaluetext"] == newValue);
        }

        private static ICBControl Field(WinViewBase view, string fieldId)
        {
            // First takes the first match in Descendants' order, where a parent comes before its
            // children.
            return Descendants(view).OfType<ICBControl>().First(c => c.FieldId == fieldId);
        }

        internal static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Each child is yielded before its own children, depth first, so controls at any
                // nesting depth are reached.
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>Runs open; once a form of type T shows, answer fills and closes it.</summary>
        internal static void Answer<T>(Action open, Action<T> answer) where T : Form
        {
            // This is the Windows Forms timer, whose ticks run on the UI thread, including inside
            // the message loop of a modal form that open shows, so answer can run before open
            // returns.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                    // Until the form exists, each tick returns early and the timer keeps running.
                    if (form == null)
                        return;
                    // The timer stops before answer runs, so a form still open during answer is
                    // not answered twice.
                    timer.Stop();
                    answer(form);
                };
                timer.Start();
                // The timer starts before open because a modal open does not return until its form
                // is closed.
                open();
            }
        }

        /// <summary>Runs the window messages (the form loads its item in the background) until done, at most 20 s.</summary>
        internal static void Pump(Func<bool> done)
        {
            // The deadline is 20 seconds from now, and DoEvents lets the message loop run the
            // load's callbacks between checks.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // done is checked once more, so a timeout fails the test instead of returning quietly.
            Assert.True(done());
        }

        [Fact]
        public void ContactWithNamePartsAndNoFullNameKeepsThemWhenOpened()
        {
            // Eve's middle name is saved elsewhere (her Name and Full Name stay as they were).
            NameGuidType eve = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000000403"));
            // The items model saves the field outside any record form: the item is loaded with
            // GetDataWait, then saved from a map of field ID to value.
            PrivaNo.ItemsModel model = new PrivaNo.ItemsModel();
            model.Initialize(_api);
            model.GetDataWait(eve.GuidId);
            Assert.True(model.Save(new Dictionary<string, object> { { "[4],1499", "Q" } }));
            _main.OpenItem(eve);
            Assert.Equal("Q", Open(eve.GuidId).GetValue("[4],1499"));
        }

        [Fact]
        public void ForecastSaveReportsAnOpportunityInItsGridThatCouldNotBeSaved()
        {
            NameGuidType forecast = _api.MesaObjectGetNameType(new Guid("3c0a1b2d-0000-4000-8000-000000004401"));
            Guid opportunity = new Guid("3c0a1b2d-0000-4000-8000-000000000601");
            Assert.Equal(string.Empty, _api.MesaObjectRelate(forecast.GuidId, opportunity, true));
            _main.OpenItem(forecast);
            WinViewBase view = Open(forecast.GuidId);
            DataGridView grid = Descendants(view).OfType<Infragistics.Win.UltraWinGrid.UltraGrid>().Single();
            Pump(() => grid.RowCount == 1);
            // Deleted meanwhile (by another user), the opportunity's amount edited in the grid cannot be saved.
            Assert.Equal(string.Empty, _api.MesaObjectDelete(opportunity));
            grid["f_6_1349", 0].Value = 30000d;
            // Save must report the failure by returning false.
            Assert.False(((RecordForm)view.ParentForm).Save());
        }
    }
}
