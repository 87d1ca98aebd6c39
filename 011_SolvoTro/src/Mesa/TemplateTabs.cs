/*
 * Templates are grouped into one tab per section. Each tab holds a single ListBox of wrapped
 * templates, and every lookup casts the tab's first control to that ListBox. The presenter feeds
 * sections through LoadTemplatesInfo, which creates a tab on first use and appends to it
 * afterwards; ClearTemplates removes all tabs. Switching tabs and changing a list selection both
 * raise SelectedTemplateChanged, and a double-click raises TemplateDoubleClicked. Listeners then
 * read GetSelectedTemplate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MesaUtilities;
using CBMailMerge;

namespace Mesa
{
    /// <summary>
    /// Tabs of mail-merge templates, one tab per template section, each a list of the section's
    /// templates; a label stands in for the tabs when there are none.
    /// </summary>
    public class TemplateTabs : UserControl
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly Label _noTemplates = new Label();
        private TemplatesPresenter _presenter;

        public event EventHandler SelectedTemplateChanged;
        public event EventHandler TemplateDoubleClicked;

        public TemplateTabs()
        {
            _tabs.Dock = DockStyle.Fill;
            _noTemplates.Dock = DockStyle.Fill;
            _noTemplates.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _noTemplates.Visible = false;
            Controls.Add(_tabs);
            // Both fill the control, and ShowNoTemplatesMessage toggles which of them is visible.
            Controls.Add(_noTemplates);
            _tabs.SelectedIndexChanged += delegate { OnSelectedTemplateChanged(); };
        }

        public void Initialize(TemplatesPresenter presenter)
        {
            _presenter = presenter;
        }

        public int TemplateCount
        {
            get
            {
                int count = 0;
                foreach (TabPage page in _tabs.TabPages)
                    count += ((ListBox)page.Controls[0]).Items.Count;
                return count;
            }
        }

        public MergeTemplateInfo GetSelectedTemplate()
        {
            TabPage page = _tabs.SelectedTab;
            if (page == null)
                return null;
            // Only the selected tab's list is consulted. The result is null when there are no tabs
            // or nothing is selected there.
            TemplateItem item = ((ListBox)page.Controls[0]).SelectedItem as TemplateItem;
            return item == null ? null : item.Template;
        }

        public void ShowNoTemplatesMessage(bool show, string message)
        {
            _noTemplates.Text = message;
            _noTemplates.Visible = show;
            _tabs.Visible = !show;
            // The label is also raised in z-order so it covers the area the tabs held.
            if (show)
                _noTemplates.BringToFront();
        }

        public void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates)
        {
            // A null or empty section goes to the "General" tab, which it shares with a section
            // actually named General.
            string title = string.IsNullOrEmpty(section) ? "General" : section;
            // Tabs are found by Name, which is set to the title, so later calls for the same
            // section reuse the existing tab.
            TabPage page = _tabs.TabPages[title];
            if (page == null)
            {
                page = new TabPage(title);
                page.Name = title;
                ListBox list = new ListBox();
                list.Dock = DockStyle.Fill;
                list.SelectedIndexChanged += delegate { OnSelectedTemplateChanged(); };
                list.DoubleClick += delegate { if (TemplateDoubleClicked != null) TemplateDoubleClicked(this, EventArgs.Empty); };
                page.Controls.Add(list);
                _tabs.TabPages.Add(page);
            }
            ListBox box = (ListBox)page.Controls[0];
            foreach (MergeTemplateInfo template in templates)
                box.Items.Add(new TemplateItem(template));
        }

        public void ClearTemplates()
        {
            // Every tab goes, along with its list, and the next LoadTemplatesInfo builds fresh
            // tabs.
            _tabs.TabPages.Clear();
        }

        private void OnSelectedTemplateChanged()
        {
            if (SelectedTemplateChanged != null)
                SelectedTemplateChanged(this, EventArgs.Empty);
        }

        private class TemplateItem
        {
            public TemplateItem(MergeTemplateInfo template) { Template = template; }
            public MergeTemplateInfo Template { get; private set; }
            public override string ToString() { return Template.Name; }
        }
    }
}
