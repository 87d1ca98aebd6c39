/*
 * Edits an HTML body as raw source in a text box. The part up to and including the body tag is
 * kept aside so that GetRawHtml can wrap the edited body back into a full page. LoadHtml and
 * ReloadTemplate record the text as saved and raise DocumentLoaded. Saving goes only through the
 * SaveTemplate event, and CheckForSave compares the current text with the last saved copy to
 * decide whether to prompt. Edit commands act on whichever text box is visible.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// HTML editor of the e-mail and mail-merge template screens: a menu (tools by name), the HTML
    /// source of the body in an editable text area, and a plain-text editor shown instead of it for
    /// plain-text messages.
    /// </summary>
    public class HtmlEditorCtrl : UserControl
    {
        public delegate void DocumentLoadedDelegate(object sender, EventArgs args);

        public event DocumentLoadedDelegate DocumentLoaded;
        public event SaveTemplateEventHandler SaveTemplate;

        private readonly ToolStrip _menu = new ToolStrip();
        private readonly TextBox _htmlBox = new TextBox();
        private readonly TextBox _plainBox = new TextBox();
        /// <summary>
        /// Everything before and including the body start tag of the last loaded page; the default
        /// has no body tag, so GetRawHtml adds one.
        /// </summary>
        private string _head = "<html><head></head>";
        /// <summary>
        /// Body text as last loaded or saved; unsaved changes are found by comparing the text box
        /// with it.
        /// </summary>
        private string _savedHtml = string.Empty;

        public HtmlEditorCtrl()
        {
            foreach (string name in new[] { "mnuSave", "mnuSaveAs", "mnuField" })
            {
                // Captions drop the three-letter prefix, so mnuSaveAs shows SaveAs; the item names
                // keep it and are the keys used by the Click wiring below and by ShowTool.
                ToolStripButton tool = new ToolStripButton(name.Substring(3));
                tool.Name = name;
                _menu.Items.Add(tool);
            }
            _menu.Items["mnuSave"].Click += delegate { OnSave(SaveType.Save); };
            _menu.Items["mnuSaveAs"].Click += delegate { OnSave(SaveType.SaveAs); };
            _menu.Items["mnuField"].Click += delegate { InsertField(); };
            _htmlBox.Multiline = _plainBox.Multiline = true;
            _htmlBox.ScrollBars = _plainBox.ScrollBars = ScrollBars.Both;
            _htmlBox.Dock = _plainBox.Dock = DockStyle.Fill;
            _plainBox.Visible = false;
            Controls.Add(_htmlBox);
            Controls.Add(_plainBox);
            // The menu is added last, so it docks first and takes the top, leaving the rest to the
            // two Fill text boxes.
            Controls.Add(_menu);
            // Zero or less means no object type yet, which makes InsertField ask for one.
            ObjectType = -1;
        }

        public MesaApiUi MesaApiUi { get; set; }
        public int ObjectType { get; set; }
        public bool HideFieldStyleSheet { get; set; }
        public bool UserSingleLineSetting { get; set; }
        public string FontName { get; set; }
        public FontSize FontSize { get; set; }
        public Color EditorBackColor { get; set; }
        public Color EditorForeColor { get; set; }
        public string TemplateName { get; set; }
        public string FileName { get; set; }
        public bool FormClosing { get; set; }
        public MergeTemplateInfo TemplateInfo { get; set; }

        public bool HideMainMenu
        {
            get { return !_menu.Visible; }
            set { _menu.Visible = !value; }
        }

        public string BodyHtml
        {
            get { return _htmlBox.Text; }
            set { _htmlBox.Text = value ?? string.Empty; }
        }

        public string BodyText
        {
            get { return InnerText; }
            // Plain text is HTML-encoded into the source box, so a < b is stored as a &lt; b and
            // reads back through InnerText as a < b; null is ignored.
            set { if (value != null) _htmlBox.Text = System.Net.WebUtility.HtmlEncode(value); }
        }

        public string PlainTextEditorText
        {
            get { return _plainBox.Text; }
            set { _plainBox.Text = value ?? string.Empty; }
        }

        /// <summary>The text of the body with the tags taken out.</summary>
        public string InnerText
        {
            get
            {
                // Line breaks and paragraph ends become new lines before the other tags are
                // stripped and entities decoded. For example, a<br/>b &amp; <i>c</i> gives a, a
                // new line, then b & c.
                string text = Regex.Replace(_htmlBox.Text, @"<br\s*/?>|</p>", Environment.NewLine, RegexOptions.IgnoreCase);
                return System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
            }
        }

        public void LoadHtml(string html)
        {
            html = html ?? string.Empty;
            // Splits a page into head (through the first body start tag), body and an optional
            // closing part. For example, <html><body class=x>Hi</body></html> gives head
            // <html><body class=x> and body Hi. Without a body tag the match fails, the whole text
            // becomes the body and the previous head stays.
            Match body = Regex.Match(html, @"^(?<head>.*?<body[^>]*>)(?<body>.*?)(</body>.*)?$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (body.Success)
            {
                _head = body.Groups["head"].Value;
                _htmlBox.Text = body.Groups["body"].Value;
            }
            else
                _htmlBox.Text = html;
            _savedHtml = _htmlBox.Text;
            if (DocumentLoaded != null)
                DocumentLoaded(this, EventArgs.Empty);
        }

        public string GetRawHtml()
        {
            // A body start tag is added only when the kept head is non-empty and lacks one, as
            // with the default head.
            return (_head.Length > 0 && !_head.ToLower().Contains("<body") ? _head + "<body>" : _head) + _htmlBox.Text + "</body></html>";
        }

        public void ReloadTemplate()
        {
            if (TemplateInfo != null)
                TemplateName = TemplateInfo.Name;
            _savedHtml = _htmlBox.Text;
            if (DocumentLoaded != null)
                DocumentLoaded(this, EventArgs.Empty);
        }

        /// <summary>Asks to save unsaved changes; false when the user cancels.</summary>
        public bool CheckForSave()
        {
            // No prompt when nothing changed since the last load or save, or when SaveTemplate has
            // no handler; answering No returns true without saving.
            if (_htmlBox.Text == _savedHtml || SaveTemplate == null)
                return true;
            DialogResult result = MessageBox.Show(this, "Save the changes to the template?", "HTML Editor", MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Cancel)
                return false;
            if (result == DialogResult.Yes)
                OnSave(SaveType.Save);
            return true;
        }

        private void OnSave(SaveType type)
        {
            if (SaveTemplate == null)
                return;
            // Without TemplateInfo, handlers get a new MergeTemplateInfo carrying only the current
            // ObjectType.
            MergeTemplateInfo info = TemplateInfo ?? new MergeTemplateInfo { ObjectType = ObjectType };
            SaveTemplateEventArgs e = new SaveTemplateEventArgs(info);
            e.Type = type;
            SaveTemplate(this, e);
            // The text counts as saved once the handlers return.
            _savedHtml = _htmlBox.Text;
        }

        /// <summary>
        /// Picks a field of the template's object type (asked for first when none is set) and writes
        /// it in at the caret as &lt;&lt;fieldid&gt;&gt;, the form the merge replaces.
        /// </summary>
        private void InsertField()
        {
            if (ObjectType <= 0)
                using (HtmlEditorObjectType dialog = new HtmlEditorObjectType(MesaApiUi))
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        ObjectType = dialog.ObjectType;
            // Still unset when the object type dialog was cancelled.
            if (ObjectType <= 0)
                return;
            HTMLEditorFields fields = new HTMLEditorFields(MesaApiUi, ObjectType);
            // The field list stays open without blocking, placed just under the menu. Each field
            // picked replaces the selection in the visible box with its reporting args in double
            // angle brackets.
            fields.Selected += delegate(FindObject.Field field) { ReplaceSelection(string.Format("<<{0}>>", field.ToReportingArgs())); };
            fields.StartPosition = FormStartPosition.Manual;
            fields.Location = _menu.PointToScreen(new Point(0, _menu.Height));
            fields.Show(this);
        }

        public void SetDesignMode(bool design)
        {
            _htmlBox.ReadOnly = !design;
        }

        public void ShowTool(string name, bool show)
        {
            ToolStripItem tool = _menu.Items[name];
            if (tool != null)
                tool.Visible = show;
        }

        public void ShowPlainTextEditor(bool show)
        {
            _plainBox.Visible = show;
            _htmlBox.Visible = !show;
        }

        private TextBox Active
        {
            // ShowPlainTextEditor decides which box is visible, and so which box the edit commands
            // below act on.
            get { return _plainBox.Visible ? _plainBox : _htmlBox; }
        }

        public bool CanUndo() { return Active.CanUndo; }
        public void Undo() { Active.Undo(); }
        public bool CanRedo() { return false; }
        public void Redo() { }
        public bool CanCut() { return Active.SelectionLength > 0; }
        public void Cut() { Active.Cut(); }
        public bool CanCopy() { return Active.SelectionLength > 0; }
        public void Copy() { Active.Copy(); }
        public bool CanPaste() { return Clipboard.ContainsText(); }
        public void Paste() { Active.Paste(); }
        public void SelectAll() { Active.SelectAll(); }
        public void ReplaceSelection(string text) { Active.SelectedText = text ?? string.Empty; }
        public void ClearSelection() { Active.SelectionLength = 0; }

        public void Print()
        {
            using (System.Drawing.Printing.PrintDocument doc = new System.Drawing.Printing.PrintDocument())
            {
                string text = InnerText;
                doc.PrintPage += delegate(object s, System.Drawing.Printing.PrintPageEventArgs e)
                {
                    e.Graphics.DrawString(text, Font, Brushes.Black, e.MarginBounds);
                };
                doc.Print();
            }
        }
    }
}
