/*
 * Drives the mail merge wizard, the e-mail message, the query builder and the add-object control
 * through a logged-in API session, then checks what reached the server or the screen. The merge
 * test saves a template with field tokens and walks the wizard's presenters page by page against
 * MergeView. MergeView records what the presenters report and signals when the merge ends, and the
 * test then reads the merged HTML file. The e-mail test sends a message and finds it again through
 * a list recordset and a download. The two control tests give Windows Forms controls simulated
 * clicks, keys and edits, then compare the text shown with the tokens kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CBMailMerge;
using FindObject;
using GartaTec;
using Mesa;
using MesaUtilities;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// A template saved as the HTML editor saves it, merged by the mail merge wizard's
    /// presenters with the contacts of a stored query into one HTML document. A message sent
    /// from the e-mail form's message, then found in the E-mails list and read back as the preview does.
    /// </summary>
    public class MailMergeTests : StandInTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own API object, logged
        /// in by the constructor and logged out by Dispose.
        /// </summary>
        private readonly MesaApiUi _api = new MesaApiUi();

        public MailMergeTests()
        {
            // Login returns an empty string on success and an error text otherwise, so a failed
            // login stops the test before it starts.
            Assert.Equal(string.Empty, LoginTests.Login(_api, "admin", "admin", _serverName));
        }

        public override void Dispose()
        {
            // The session is closed first, and only then does the base class's own cleanup run.
            _api.Logout();
            base.Dispose();
        }

        [Fact]
        public void A11_WizardMergesSavedTemplateIntoDocument()
        {
            // The template is saved first to get its ID, because the HTML body is stored
            // separately below and keyed by that ID, so these two calls cannot swap places.
            MergeTemplateInfo template = new MergeTemplateInfo { Name = "Welcome", ObjectType = 4, Subject = "Hello" };
            template.TemplateID = _api.MailMergeSaveTemplate(template);
            Assert.True(template.TemplateID > 0);
            // The body holds two field tokens of object type 4 after the salutation, and the
            // merged document must show each contact's values where they stood.
            global::MesaApi.OutlookRequestManager.Instance.SetMergeTemplateData(template.TemplateID,
                System.Text.Encoding.UTF8.GetBytes("<html><body><p>Dear <<4,-1,1078>> <<4,-1,1079>></p></body></html>"), false);

            // One MergeView object serves as every page of the wizard, so all the presenters'
            // calls land in its fields, which the test reads between steps.
            MergeView view = new MergeView();
            WizardPresenter wizard = new WizardPresenter(view);
            // Start hands the object types to the view's LoadObjectTypes, and the template's type
            // must be one of them.
            wizard.Start(_api);
            Assert.Contains(view.ObjectTypes, t => t.ObjectType == 4);
            // The steps follow the wizard's page order: a stored query, then a template picked
            // from those LoadTemplates put into the view, then the target, after which the view
            // must stand on the Commit page.
            wizard.SourcePresenter.StoredQueryChanged(new StoredQueryInfo(1, "Contacts with an e-mail address"));
            wizard.MoveNext();
            wizard.TemplatesPresenter.LoadTemplates();
            // Single fails if no loaded template, or more than one, is named Welcome.
            view.SelectedTemplate = view.Templates.Single(t => t.Name == "Welcome");
            wizard.MoveNext();
            wizard.TargetChanged(Target.HTMLDoc);
            wizard.MoveNext();
            Assert.Equal("Commit", view.Page);
            // This last MoveNext starts the merge, which ends through the view's SetErrorText or
            // OpenFileAndCloseWizard; both set Finished, and the wait allows 30 seconds.
            wizard.MoveNext();

            Assert.True(view.Finished.WaitOne(30000), "the merge did not finish");
            // Error changes only through SetErrorText, so an empty Error here means no error text
            // was reported and FileName came from OpenFileAndCloseWizard.
            Assert.Equal(string.Empty, view.Error);
            string document = File.ReadAllText(view.FileName);
            Assert.Contains("Dear Ada Baker", document);
            Assert.Contains("Dear Carl Dunn", document);
            // Only the stored query's contacts are merged, so a name of a contact outside it must
            // be absent from the document.
            Assert.DoesNotContain("Eve", document);
        }

        [Fact]
        public void A12_SentMessageIsFoundInEmailsList()
        {
            // The body is HTML, and after download only its visible text is compared, so the
            // wrapping tags may come back changed.
            EMailMessage message = new EMailMessage(_api) { Subject = "Agenda", Body = "<html><body>See you at ten</body></html>" };
            message.Recipients.Add(new EmailRecipient("ada@acme.example", "Ada Baker", RecipientType.To));
            // Send returns an empty string on success and an error text otherwise, which the
            // refusal test below relies on.
            Assert.Equal(string.Empty, message.Send());

            // No report fields, no filters, the widest date range and active objects only; the
            // first row of this type 16 list is taken as the message just sent, and its name must
            // equal the subject.
            VirtualRecordset list = new VirtualRecordset(_api, 16, new List<ReportField>(), -1, null, Guid.Empty, Guid.Empty, Guid.Empty,
                string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, ActiveObjects.Active, string.Empty, string.Empty);
            list.Initialize();
            DataRow row = (DataRow)list[0];
            // The recordset is closed once its first row has been taken; the checks after this
            // read only that row.
            list.Close();
            Assert.Equal("Agenda", MesaUtilsBase.ParseString(row["name"]));

            // EmailDownload, given the row's object ID, returns the stored message with its body,
            // recipients and sender.
            Email sent = _api.EmailDownload(MesaUtilsBase.ParseGuid(row["objectid"]));
            // The pattern removes every tag, so the sent body compares as its inner text alone.
            Assert.Equal("See you at ten", System.Text.RegularExpressions.Regex.Replace(sent.BodyHtml, "<[^>]*>", string.Empty));
            Assert.Equal("ada@acme.example", sent.Recipients.Single().Address);
            // The message set no sender, so the address checked here is one filled in when the
            // message was sent.
            Assert.Equal("admin@localhost", sent.Sender.Address);
        }

        [Fact]
        public void SendingWithoutRecipientsIsRefused()
        {
            EMailMessage message = new EMailMessage(_api) { Subject = "Nobody" };
            // With an empty recipient list, Send returns an error text containing no recipients
            // rather than throwing.
            Assert.Contains("no recipients", message.Send());
        }

        /// <summary>The wizard's pages as its presenters see them.</summary>
        private class MergeView : IMailMergeWizardView, ISourceView, ITemplatesView, ITargetView, ICommitView, IProgressView
        {
            /// <summary>
            /// Starts unset and, being manual-reset, stays set once either end of the merge signals
            /// it, so the test's single WaitOne sees it whichever way the merge ended.
            /// </summary>
            public readonly ManualResetEvent Finished = new ManualResetEvent(false);
            public List<ObjectTypeInfo> ObjectTypes = new List<ObjectTypeInfo>();
            public List<MergeTemplateInfo> Templates = new List<MergeTemplateInfo>();
            /// <summary>
            /// Only Error gets an initial value; Page and FileName stay null until MoveWizard or
            /// OpenFileAndCloseWizard sets them.
            /// </summary>
            public string Page, FileName, Error = string.Empty;

            /// <summary>
            /// Returning true lets every page change through, and the page name is kept so the test
            /// can check where the wizard stands.
            /// </summary>
            public bool MoveWizard(string page) { Page = page; return true; }
            public void CloseWizard() { }
            public void EnableNavButton(string button, bool enable) { }
            public void ShowNavButton(string button, bool show) { }
            public void SetNavButtonText(string button, string text) { }
            public string ViewName { get { return "MailMergeTests"; } }
            /// <summary>
            /// The list is replaced, not added to, and the default choice is ignored.
            /// </summary>
            public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int defaultTo) { ObjectTypes = objectTypes; }
            public bool HidePublicTemplates { get; set; }
            public MergeTemplateInfo SelectedTemplate { get; set; }
            public void ShowNoTemplatesMessage(bool show, string message) { }
            public void ClearTemplates() { Templates.Clear(); }
            /// <summary>
            /// Templates from each section are appended, so the list grows until ClearTemplates
            /// empties it, and the Welcome lookup searches all sections.
            /// </summary>
            public void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates) { Templates.AddRange(templates); }
            public void DisplayTemplateEditor(object api, int templateId) { }
            public void PageValidated(bool valid) { }
            /// <summary>
            /// Every yes/no question is answered yes, so no confirmation halts the merge.
            /// </summary>
            public bool PromptYesNo(string message) { return true; }
            /// <summary>
            /// The mail settings are fixed answers that the presenters read as if they had been
            /// typed on the page.
            /// </summary>
            public string Subject { get { return "Hello"; } }
            public string SenderName { get { return "Administrator"; } }
            public string SenderEmail { get { return "admin@localhost"; } }
            public string RecipientNameField { get { return "Name"; } }
            public string RecipientEmailField { get { return "E-mail"; } }
            public string FieldIdMail { get; set; }
            public string FieldIdName { get; set; }
            public void MailEnabledOnServer(bool enabled) { }
            public void UpdateTarget(Target target) { }
            public void EnableMailSettings(bool enable) { }
            public void LoadSubject(int objectType, string subject) { }
            public void LoadSenderInformation(string senderEmail, string senderName) { }
            public void LoadNameFields(List<Field> fields) { }
            public void LoadMailFields(List<Field> fields) { }
            public void UpdateSummary(SummaryList summary) { }
            public void ShowBusyIndicator(bool show, string message) { }
            public void UpdateTotalRecords(int total) { }
            public void UpdateProcessedRecords(string message, int processed) { }
            public void UpdateResults(ResultsList results) { }
            /// <summary>
            /// Either outcome ends the merge test's wait: an error text here, or the finished
            /// file's path below.
            /// </summary>
            public void SetErrorText(string error) { Error = error; Finished.Set(); }
            public void OpenFileAndCloseWizard(string fileName) { FileName = fileName; Finished.Set(); }
        }

        [Fact]
        public void A11_StoredQueryReopenedKeepsBothConditionsThroughF2AndSave()
        {
            QueryObject query = new QueryObject(_api, 4) { Description = "Ada and Carl" };
            // The first builder adds two does-not-equal conditions joined by And and saves them;
            // once it is disposed, the second builder is built on the same query object.
            using (QueryBuilder builder = new QueryBuilder(_api, query))
            {
                builder.Show();
                DataGridView grid = builder.Controls.OfType<DataGridView>().Single();
                // Each row's field comes from the Field column's own Items, matched by label, so
                // the cell holds an object the combo column lists; the cells are And, empty,
                // field, operator, value and empty.
                foreach (string[] row in new[] { new[] { "Last Name", "Fisher" }, new[] { "First Name", "Eve" } })
                    grid.Rows.Add("And", string.Empty, ((DataGridViewComboBoxColumn)grid.Columns[2]).Items.Cast<Field>().Single(f => f.Label == row[0]),
                        DataTypeString.Singleton.Operators.Single(o => o.Op == (int)DataTypeString.OpIDs.DoesNotEqual), new QueryBuilderValue { Text = row[1] }, string.Empty);
                // Save is found by its button text and clicked, as a user would click it.
                builder.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            }
            // Reopened, each row's field is the Field column's own, so F2 on it keeps it.
            using (QueryBuilder builder = new QueryBuilder(_api, query))
            {
                builder.Show();
                DataGridView grid = builder.Controls.OfType<DataGridView>().Single();
                for (int i = 0; i < 2; i++)
                {
                    // Contains with == on object compares references, so each reopened row's field
                    // must be the very item in the column's list, not an equal copy.
                    Assert.Contains(((DataGridViewComboBoxColumn)grid.Columns[2]).Items.Cast<object>(), f => f == grid[2, i].Value);
                    grid.CurrentCell = grid[2, i];
                    // Opening and closing the editor without typing is what F2 does, and the
                    // checks at the end show both fields survive it.
                    grid.BeginEdit(true);
                    grid.EndEdit();
                }
                // A reopened row's value, which already holds text, is typed over in its editor.
                grid.CurrentCell = grid[4, 0];
                // BeginEdit returns whether the cell entered edit mode, so the assertion checks
                // that the value cell opens its editor.
                Assert.True(grid.BeginEdit(true));
                // Setting the editing control's text replaces what it held, as typing over a
                // selection would.
                grid.EditingControl.Text = "Dunn";
                grid.EndEdit();
                builder.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            }
            List<Condition> conditions;
            ActiveObjects status;
            string classes;
            // An empty return means the stored query was read, and its conditions come back in row
            // order, which both sequence comparisons rely on.
            Assert.Equal(string.Empty, _api.DataViewQueryRead(query.StoredQueryID, new FindObject.FindObject(4, _api).Fields, out conditions, out status, out classes));
            Assert.Equal(new[] { "Last Name", "First Name" }, conditions.Select(c => c.Field.Label));
            // Only the first condition's value changes to the typed text; the second keeps its
            // saved value.
            Assert.Equal(new[] { "Dunn", "Eve" }, conditions.Select(c => c.Value));
        }

        /// <summary>
        /// The auto-naming text of the add-object control: its fields shown by their labels and
        /// saved back as they were given.
        /// </summary>
        [Fact]
        public void AutoNamingTextKeepsItsFieldsInTheirOrder()
        {
            using (Form form = new Form())
            {
                // The object type is set before Initialize, which receives only the API.
                AddObjectControl control = new AddObjectControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                control.ObjectType = 4;
                control.Initialize(_api);
                // The text is given as tokens; the box shows labels in their place, while
                // AutoNameText must return the tokens unchanged and in the same order.
                control.AutoNameText = "<<4,-1,1079>>, <<4,-1,1078>>";
                control.AutoNameEnabled = true;
                form.Show();
                // Descendants searches every nesting level, and Single requires exactly one rich
                // text box inside the control.
                RichTextBox box = RecordFormTests.Descendants(control).OfType<RichTextBox>().Single();
                Assert.Equal("<<Last Name>>, <<First Name>>", box.Text);
                Assert.Equal("<<4,-1,1079>>, <<4,-1,1078>>", control.AutoNameText);

                // Given before its object type and API.
                AddObjectControl early = new AddObjectControl();
                form.Controls.Add(early);
                early.AutoNameText = "<<4,-1,1079>>, <<4,-1,1078>>";
                early.ObjectType = 4;
                early.Initialize(_api);
                Assert.Equal("<<4,-1,1079>>, <<4,-1,1078>>", early.AutoNameText);

                // A field picked with the caret at the start of another goes before it.
                Action<int, string> pick = (caret, label) =>
                {
                    // The caret position decides where the picked field goes, and the first
                    // context menu item opens the fields form.
                    box.SelectionStart = caret;
                    box.ContextMenu.MenuItems[0].PerformClick();
                    // Single requires that only one fields form is open, so each pick's form must
                    // be gone before the next pick.
                    Infragistics.Win.UltraWinListView.UltraListView list = Application.OpenForms.OfType<HTMLEditorFields>().Single()
                        .Controls.OfType<Infragistics.Win.UltraWinListView.UltraListView>().Single();
                    list.SelectedItems.Clear();
                    list.SelectedItems.Add(list.Items.Single(i => ((Field)i.Value).Label == label));
                    // OnKeyUp is protected, so it is called through reflection; a Return key up in
                    // the list takes the selected field.
                    typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(list, new object[] { new KeyEventArgs(Keys.Return) });
                };
                // Caret 0 is the start of <<Last Name>>, so Title goes before it in both the label
                // text and the token text.
                pick(0, "Title");
                Assert.Equal("<<Title>><<Last Name>>, <<First Name>>", box.Text);
                Assert.Equal("<<4,-1,1046>><<4,-1,1079>>, <<4,-1,1078>>", control.AutoNameText);

                // Backspace just after a field (its key down, character and key up) removes the whole field.
                box.SelectionStart = "<<Title>><<Last Name>>".Length;
                // Caret 22, the length of <<Title>><<Last Name>>, sits right after the second
                // field; WndProc is protected and receives the three messages through reflection.
                foreach (int message in new[] { 0x100, 0x102, 0x101 })
                    typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(box, new object[] { Message.Create(box.Handle, message, (IntPtr)Keys.Back, IntPtr.Zero) });
                Assert.Equal("<<Title>>, <<First Name>>", box.Text);
                Assert.Equal("<<4,-1,1046>>, <<4,-1,1078>>", control.AutoNameText);

                // With the caret inside a field no field is put there.
                pick(3, "Last Name");
                // Caret 3 falls between <<T and itle in the first field, so the pick leaves both
                // texts as they were.
                Assert.Equal("<<Title>>, <<First Name>>", box.Text);
                Assert.Equal("<<4,-1,1046>>, <<4,-1,1078>>", control.AutoNameText);
            }
        }
    }
}
