/*
 * Hosts every page of the mail merge wizard as a panel on one form and implements all the page
 * views itself. WizardPresenter and its page presenters therefore drive navigation, validation and
 * the merge through this one object. Pages are found by name in _pages and navigation buttons by
 * name in _buttons, and only one page is visible at a time. View methods that may be called off
 * the UI thread go through OnUi.
 */
using CBMailMerge;
using FindObject;
using MesaUtilities;
using SolvoTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Mail merge wizard: one panel a page (source, templates, target, commit, progress) above the
    /// navigation buttons, every page view implemented here for WizardPresenter.
    /// </summary>
    public class MailMergeWizard : Form, IMailMergeWizardView, ISourceView, ITemplatesView, ITargetView, ICommitView, IProgressView
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly WizardPresenter _presenter;
        private readonly Dictionary<string, Panel> _pages = new Dictionary<string, Panel>();
        private readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();
        private ComboBox cbxObjectType, cbxNameField, cbxMailField;
        private SourceCtrl sourceCtrl;
        private CheckBox chkHidePublic;
        private TemplateTabs templateTabs;
        private RadioButton rdoEmail, rdoHtml;
        private TextBox txtSubject, txtSenderName, txtSenderEmail;
        private ListView lvwSummary, lvwResults;
        private Label lblStatus, lblError;
        private ProgressBar progressBar;
        private string _fieldIdMail, _fieldIdName;

        /// <summary>
        /// Merges the results of a stored query picked on the source page.
        /// </summary>
        public MailMergeWizard(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            // The controls are built before the presenter is created with this view, so they exist
            // by the time it receives the form.
            InitializeComponent();
            _presenter = new WizardPresenter(this);
        }

        /// <summary>
        /// Merges the given items of one object type; the wizard opens on the templates page.
        /// </summary>
        public MailMergeWizard(MesaApiUi mesaApiUi, int objectType, List<Guid> selectedItems)
            : this(mesaApiUi)
        {
            _presenter.SourcePresenter.ObjectType = objectType;
            _presenter.SourcePresenter.SelectedItems = selectedItems;
            // OnLoad skips initializing the source control when the presenter reports the source
            // as fixed.
            _presenter.SourcePresenter.Source = Source.UploadedResults;
        }

        public WizardPresenter Presenter { get { return _presenter; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The start lists the object types and picks one, which the source control's lists need.
            _presenter.Start(_mesaApiUi);
            if (!_presenter.SourcePresenter.IsSourceFixed())
                sourceCtrl.Initialize(_mesaApiUi);
        }

        #region IMailMergeWizardView
        public bool MoveWizard(string page)
        {
            // Shows only the panel named page; an unknown name hides them all, and the result is
            // always true.
            foreach (KeyValuePair<string, Panel> entry in _pages)
                entry.Value.Visible = entry.Key == page;
            // Templates reload on every entry to their page, not just the first.
            if (page == "Templates")
                LoadTemplates();
            return true;
        }

        public void CloseWizard() { OnUi(Close); }

        public void EnableNavButton(string button, bool enable)
        {
            // Unknown button names are ignored, and the change runs on the UI thread through OnUi.
            if (_buttons.ContainsKey(button))
                OnUi(delegate { _buttons[button].Enabled = enable; });
        }

        public void ShowNavButton(string button, bool show)
        {
            if (_buttons.ContainsKey(button))
                OnUi(delegate { _buttons[button].Visible = show; });
        }

        public void SetNavButtonText(string button, string text)
        {
            if (_buttons.ContainsKey(button))
                OnUi(delegate { _buttons[button].Text = text; });
        }
        #endregion

        #region ISourceView and ITemplatesView
        public string ViewName { get { return "MailMergeWizard"; } }

        public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int defaultTo)
        {
            cbxObjectType.Items.Clear();
            foreach (ObjectTypeInfo info in objectTypes)
            {
                int index = cbxObjectType.Items.Add(info);
                if (info.ObjectType == defaultTo)
                    cbxObjectType.SelectedIndex = index;
            }
        }

        public bool HidePublicTemplates { get { return chkHidePublic.Checked; } set { chkHidePublic.Checked = value; } }

        public MergeTemplateInfo SelectedTemplate { get { return templateTabs.GetSelectedTemplate(); } }

        public void ShowNoTemplatesMessage(bool show, string message) { templateTabs.ShowNoTemplatesMessage(show, message); }

        public void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates) { templateTabs.LoadTemplatesInfo(section, templates); }

        public void ClearTemplates() { templateTabs.ClearTemplates(); }

        public void DisplayTemplateEditor(object api, int templateId) { new HtmlEditor(templateId) { MesaApiUi = api as MesaApiUi }.Show(this); }

        public void PageValidated(bool valid) { _buttons["Next"].Enabled = valid; }

        public bool PromptYesNo(string message) { return MesaUtils.ShowMsgBoxQuestionYesNo(message, this) == DialogResult.Yes; }
        #endregion

        #region ITargetView
        public string Subject { get { return txtSubject.Text; } }
        public string SenderName { get { return txtSenderName.Text; } }
        public string SenderEmail { get { return txtSenderEmail.Text; } }
        public string RecipientNameField { get { return cbxNameField.Text; } }
        public string RecipientEmailField { get { return cbxMailField.Text; } }
        /// <summary>
        /// Setting the id stores it and selects the matching field at once. LoadMailFields
        /// reselects the stored id after refilling, so the id may be set before or after the fields
        /// arrive.
        /// </summary>
        public string FieldIdMail { get { return _fieldIdMail; } set { _fieldIdMail = value; SelectField(cbxMailField, value); } }
        public string FieldIdName { get { return _fieldIdName; } set { _fieldIdName = value; SelectField(cbxNameField, value); } }

        public void MailEnabledOnServer(bool enabled) { rdoEmail.Enabled = enabled; }

        public void UpdateTarget(Target target)
        {
            // Setting Checked raises CheckedChanged, so the handlers wired in InitializeComponent
            // report the target to the presenter again.
            rdoEmail.Checked = target == Target.Email;
            rdoHtml.Checked = target == Target.HTMLDoc;
        }

        public void EnableMailSettings(bool enable)
        {
            foreach (Control control in new Control[] { txtSubject, txtSenderName, txtSenderEmail, cbxNameField, cbxMailField })
                control.Enabled = enable;
        }

        public void LoadSubject(int objectType, string subject) { txtSubject.Text = subject; }

        public void LoadSenderInformation(string senderEmail, string senderName)
        {
            txtSenderEmail.Text = senderEmail;
            txtSenderName.Text = senderName;
        }

        public void LoadNameFields(List<Field> fields) { LoadFields(cbxNameField, fields, _fieldIdName); }

        public void LoadMailFields(List<Field> fields) { LoadFields(cbxMailField, fields, _fieldIdMail); }
        #endregion

        #region ICommitView and IProgressView
        public void UpdateSummary(SummaryList summary)
        {
            lvwSummary.Items.Clear();
            foreach (SummaryProperty property in summary)
                lvwSummary.Items.Add(new ListViewItem(new string[] { property.Name, property.Value }));
        }

        public void ShowBusyIndicator(bool show, string message)
        {
            OnUi(delegate
            {
                progressBar.Style = show ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
                if (show)
                    lblStatus.Text = message;
            });
        }

        /// <summary>
        /// At least 1, so a total of 0 still gives a valid range.
        /// </summary>
        public void UpdateTotalRecords(int total) { OnUi(delegate { progressBar.Maximum = Math.Max(total, 1); }); }

        public void UpdateProcessedRecords(string message, int processed)
        {
            OnUi(delegate
            {
                // Clamped to the bar's range, since ProgressBar.Value throws outside it: with
                // Maximum 100, 150 shows as 100 and -5 as 0.
                progressBar.Value = Math.Min(Math.Max(processed, 0), progressBar.Maximum);
                if (!string.IsNullOrEmpty(message))
                    lblStatus.Text = message;
            });
        }

        public void UpdateResults(ResultsList results)
        {
            // The rows are read on the calling thread; only filling the list view is queued to the
            // UI thread.
            ResultInfo[] rows = results.ToArray();
            OnUi(delegate
            {
                lvwResults.Items.Clear();
                foreach (ResultInfo result in rows)
                    lvwResults.Items.Add(new ListViewItem(new string[] { result.Name, result.EmailAddress, result.Successful ? "Sent" : "Failed", result.StatusMessage }));
            });
        }

        public void SetErrorText(string error) { OnUi(delegate { lblError.Text = error; }); }

        public void OpenFileAndCloseWizard(string fileName)
        {
            try
            {
                // The file gets an .html extension before it is opened, so merge.tmp becomes
                // merge.html; any failure in the rename or open is reported and the wizard still
                // closes.
                string htmlFile = System.IO.Path.ChangeExtension(fileName, ".html");
                System.IO.File.Move(fileName, htmlFile);
                MesaUtils.OpenExistingFile(htmlFile);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
            CloseWizard();
        }
        #endregion

        #region Private
        private void OnUi(MethodInvoker action)
        {
            // From another thread the action is queued with BeginInvoke and runs later without
            // waiting; on the UI thread it runs at once.
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        private void LoadTemplates()
        {
            try
            {
                _presenter.TemplatesPresenter.LoadTemplates();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                // A failed load is shown in the templates area in place of a list rather than
                // thrown.
                ShowNoTemplatesMessage(true, ex.Message);
            }
        }

        private static void LoadFields(ComboBox combo, List<Field> fields, string selectedId)
        {
            combo.Items.Clear();
            foreach (Field field in fields)
                combo.Items.Add(field);
            SelectField(combo, selectedId);
        }

        private static void SelectField(ComboBox combo, string fieldId)
        {
            // Compares each field's reporting args with the id; no match leaves the selection as
            // it was, and the last match wins.
            for (int i = 0; i < combo.Items.Count; i++)
                if (((Field)combo.Items[i]).ToReportingArgs() == fieldId)
                    combo.SelectedIndex = i;
        }

        private void OnObjectTypeChanged(object sender, EventArgs e)
        {
            ObjectTypeInfo info = cbxObjectType.SelectedItem as ObjectTypeInfo;
            if (info == null)
                return;
            // The presenter and the source control both get the new type, and then the change is
            // handled as a source change as well.
            _presenter.SourcePresenter.ObjectType = info.ObjectType;
            sourceCtrl.ObjectType = info.ObjectType;
            OnSourceChanged(sender, e);
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            int queryId = sourceCtrl.StoredQueryId;
            // A negative StoredQueryId means no query is chosen and is passed as null.
            _presenter.SourcePresenter.StoredQueryChanged(queryId < 0 ? null : new StoredQueryInfo(queryId, sourceCtrl.StoredQueryName));
            _presenter.OnSourceChanged();
        }

        private void OnMailFieldChanged(object sender, EventArgs e)
        {
            Field field = cbxMailField.SelectedItem as Field;
            // A field with ItemType -2 still goes to the presenter, but its id is not kept as the
            // mail field.
            if (field != null && field.ItemType != -2)
                _fieldIdMail = field.ToReportingArgs();
            _presenter.MailFieldSelected(field);
        }

        private void OnNameFieldChanged(object sender, EventArgs e)
        {
            Field field = cbxNameField.SelectedItem as Field;
            // A cleared selection keeps the last name field id.
            if (field != null)
                _fieldIdName = field.ToReportingArgs();
        }

        private Panel AddPage(string name, string title)
        {
            Panel page = new Panel { Name = name, Dock = DockStyle.Fill, Padding = new Padding(12), Visible = false };
            // The 28-pixel title plus the 12-pixel padding is why the first control on each page
            // is placed at top 40.
            page.Controls.Add(new Label { Text = title, Dock = DockStyle.Top, Height = 28, Font = new Font(Font, FontStyle.Bold) });
            _pages.Add(name, page);
            Controls.Add(page);
            return page;
        }

        private static T Place<T>(Panel page, T control, string label, int top) where T : Control
        {
            // Labelled controls sit at left 165 with width 330, next to a 150-wide label moved 3
            // pixels down to line up with the control text. Unlabelled ones start at 12 with width
            // 483, so both kinds end at 495.
            if (label != null)
                page.Controls.Add(new Label { Text = label, Left = 12, Top = top + 3, Width = 150 });
            control.Left = label != null ? 165 : 12;
            control.Top = top;
            control.Width = label != null ? 330 : 483;
            page.Controls.Add(control);
            return control;
        }

        private Button AddButton(FlowLayoutPanel bar, string name, string text, EventHandler click)
        {
            // The dictionary key is the bare name, such as Next, which the nav methods take; only
            // the control name gets the btn prefix.
            Button button = new Button { Name = "btn" + name, Text = text, Width = 110 };
            button.Click += click;
            bar.Controls.Add(button);
            _buttons.Add(name, button);
            return button;
        }

        /// <summary>
        /// Builds the Source, Templates, Target, Commit and Progress pages, all hidden until
        /// MoveWizard shows one. The hide-public box reloads templates only while its page is
        /// shown. Each radio handler acts only when its button becomes checked, since unchecking
        /// raises CheckedChanged too. The bar flows right to left, so Cancel, added first, ends up
        /// rightmost, and it is added last so it docks to the bottom before the pages fill the
        /// rest.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "Mail Merge";
            ClientSize = new Size(540, 420);
            StartPosition = FormStartPosition.CenterParent;

            Panel page = AddPage("Source", "Choose the items to merge");
            cbxObjectType = Place(page, new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList }, "Item type:", 40);
            cbxObjectType.SelectedIndexChanged += OnObjectTypeChanged;
            sourceCtrl = Place(page, new SourceCtrl { Height = 150 }, null, 75);
            sourceCtrl.SourceChanged += OnSourceChanged;

            page = AddPage("Templates", "Choose a merge template");
            chkHidePublic = Place(page, new CheckBox { Text = "Hide public templates" }, null, 40);
            chkHidePublic.CheckedChanged += delegate { if (_pages["Templates"].Visible) LoadTemplates(); };
            templateTabs = Place(page, new TemplateTabs { Height = 260 }, null, 70);
            templateTabs.SelectedTemplateChanged += delegate { _presenter.OnTemplateChanged(); };
            templateTabs.TemplateDoubleClicked += delegate { _presenter.OpenTemplate(); };

            page = AddPage("Target", "Choose where the merge goes");
            rdoEmail = Place(page, new RadioButton { Text = "Send each item an e-mail" }, null, 40);
            rdoHtml = Place(page, new RadioButton { Text = "Create one HTML document" }, null, 65);
            rdoEmail.CheckedChanged += delegate { if (rdoEmail.Checked) _presenter.TargetChanged(Target.Email); };
            rdoHtml.CheckedChanged += delegate { if (rdoHtml.Checked) _presenter.TargetChanged(Target.HTMLDoc); };
            txtSubject = Place(page, new TextBox(), "Subject:", 100);
            txtSenderName = Place(page, new TextBox(), "Sender name:", 130);
            txtSenderEmail = Place(page, new TextBox(), "Sender e-mail:", 160);
            txtSenderEmail.TextChanged += delegate { _presenter.SenderEmailTextChanged(); };
            cbxNameField = Place(page, new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList }, "Recipient name field:", 190);
            cbxNameField.SelectedIndexChanged += OnNameFieldChanged;
            cbxMailField = Place(page, new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList }, "Recipient e-mail field:", 220);
            cbxMailField.SelectedIndexChanged += OnMailFieldChanged;

            page = AddPage("Commit", "Ready to run the merge");
            lvwSummary = Place(page, new ListView { View = View.Details, Height = 260, HeaderStyle = ColumnHeaderStyle.None }, null, 40);
            lvwSummary.Columns.Add("Name", 170);
            lvwSummary.Columns.Add("Value", 300);

            page = AddPage("Progress", "Running the merge");
            lblStatus = Place(page, new Label(), null, 40);
            progressBar = Place(page, new ProgressBar(), null, 65);
            lvwResults = Place(page, new ListView { View = View.Details, Height = 190 }, null, 100);
            foreach (string column in new string[] { "Name", "E-mail", "Result", "Message" })
                lvwResults.Columns.Add(column, 120);
            lblError = Place(page, new Label { ForeColor = Color.Red, Height = 30 }, null, 295);

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            AddButton(bar, "Cancel", "Cancel", delegate { _presenter.Cancel(); });
            AddButton(bar, "Next", "Next", delegate { _presenter.MoveNext(); });
            AddButton(bar, "Back", "Back", delegate { _presenter.MoveBack(); });
            AddButton(bar, "SendToBackgnd", "Run in background", delegate { _presenter.CloseWizard(); }).Enabled = false;
            Controls.Add(bar);
        }
        #endregion
    }
}
