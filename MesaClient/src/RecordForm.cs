using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ElneVik;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// The record form the main window opens for an item: the view of its object type (the
    /// e-mail preview, attachment, note or chart panel, or the view designed for the type with the
    /// fields of the type's form it lacks; for other types the fields of the type's form,
    /// QuickViewGetFields, in a CBTableLayout) with the presenter PresenterBase picks for the
    /// type, and a toolbar to save, add a note, relate or unrelate items, set the item
    /// inactive and show its change history. Below the view, a tab lists the item's related
    /// items of each type the server gives for the item's type (RelatedTabsRead).
    /// </summary>
    public class RecordForm : Form, ISolvoTroForm
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly IMainForm _mainForm;
        private readonly WinViewBase _view;
        private readonly NameGuidType _item;
        private readonly ToolStripButton btnInactive = new ToolStripButton("Inactive") { CheckOnClick = true };
        private readonly List<TabularView> _relatedTabs = new List<TabularView>();

        public RecordForm(MesaApiUi mesaApiUi, IMainForm mainForm, NameGuidType item)
        {
            _mesaApiUi = mesaApiUi;
            _mainForm = mainForm;
            _item = item;
            Text = item.Name;
            ClientSize = new Size(700, 420);

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add("Save", null, delegate { Save(); });
            toolStrip.Items.Add("Add Note...", null, OnAddNote);
            ToolStripDropDownButton mnuRelate = new ToolStripDropDownButton("Relate");
            foreach (SchemaObject type in OutlookRequestManager.Instance.GetObjectTypeList(true))
            {
                int relatedType = type.Id;
                mnuRelate.DropDownItems.Add(type.Name + "...", null, delegate { OnRelate(relatedType); });
            }
            toolStrip.Items.Add(mnuRelate);
            toolStrip.Items.Add(btnInactive);
            btnInactive.Click += OnInactive;
            toolStrip.Items.Add("Changes...", null, OnChanges);
            toolStrip.Items.Add("Copy To...", null, delegate { ((MainForm)mainForm).CopyTo(item); });
            toolStrip.Items.Add("Close", null, delegate { Close(); });

            _view = CreateView(mesaApiUi, item);
            _view.Dock = DockStyle.Fill;
            _view.AutoScroll = true;
            _view.DesignedForObjectType = item.Type;
            _view.MainForm = mainForm;
            _view.MesaPluginWork += OnPluginWork;
            Controls.Add(_view);
            AddRelatedTabs();
            Controls.Add(toolStrip);

            _view.Initialize(mesaApiUi);
            btnInactive.Checked = item.Inactive;
        }

        /// <summary>The item loads once the form is up.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _view.SetCurrentItem(_item.GuidId);
            _relatedTabs.ForEach(tab => tab.Initialize());
        }

        /// <summary>One tab a related type, each a list (RelatedTab) of the item's related items of that type.</summary>
        private void AddRelatedTabs()
        {
            List<ItemTypeOption> types = new List<ItemTypeOption>();
            _mesaApiUi.RelatedTabsRead(_item.Type, types);
            if (types.Count == 0)
                return;
            TabControl tabs = new TabControl { Dock = DockStyle.Bottom, Height = 220 };
            foreach (ItemTypeOption type in types)
            {
                TabularView tab = new TabularView(_mesaApiUi, TabularViewType.RelatedTab, type.ObjectType, _item, string.Empty, null,
                    delegate(object sender, EventArgs e) { OnPluginWork(sender, (MesaWorkEventArgs)e); }) { Dock = DockStyle.Fill };
                TabPage page = new TabPage(OutlookRequestManager.Instance.GetObjectTypeList(true, type.ObjectType)[0].Name);
                page.Controls.Add(tab);
                tabs.TabPages.Add(page);
                _relatedTabs.Add(tab);
            }
            Controls.Add(tabs);
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + tabs.Height);
        }

        public NameGuidType ShowingNameType
        {
            get { return _item; }
        }

        /// <summary>
        /// The view the code offers for the object type: the view designed for the type, with the
        /// form's fields it holds no control for below its own; otherwise the form's fields.
        /// </summary>
        private static WinViewBase CreateView(MesaApiUi mesaApiUi, NameGuidType item)
        {
            switch (item.Type)
            {
                case EmailFields.ObjectType:
                    return new Plugin_EmailPreview();
                case AttachmentFields.ObjectType:
                    return new Plugin_Attachment();
                case (int)MesaUtilities.ObjectType.Note:
                    return new Plugin_Notes();
                case (int)ObjectTypes.Chart:
                    return new Plugin_Chart();
            }
            CBTableLayout tableLayout = new CBTableLayout();
            int tabIndex = 0;
            DataSet fields = mesaApiUi.QuickViewGetFields(item.Type, QuickFormType.QuickView);
            if (fields != null && fields.Tables.Count > 0)
            {
                foreach (DataRow row in fields.Tables[0].Rows)
                {
                    string fieldId = MesaUtilsBase.ParseString(row["fieldid"]);
                    tableLayout.AddRow(FieldLabelText(fieldId), 120, fieldId, tabIndex++);
                }
            }
            if (tabIndex == 0)
            {
                // No form set up for the type: every field of the type.
                foreach (DataRow row in OutlookRequestManager.Instance.GetFieldInformation(item.Type, true).Rows)
                    tableLayout.AddRow(MesaUtilsBase.ParseString(row["name"]), 120,
                        MesaSchema.Instance.BuildFieldId(item.Type, MesaUtilsBase.ParseInteger(row["itemtype"], -1)), tabIndex++);
            }
            WinViewBase view = TypeView(item.Type);
            if (view == null)
                return tableLayout;
            AddMissingFields(view, item.Type, tableLayout);
            return view;
        }

        /// <summary>The view designed for the object type (its DesignedForObjectType), or null.</summary>
        private static WinViewBase TypeView(int objectType)
        {
            switch (objectType)
            {
                case (int)SchemaObjectType.User:
                    return new Plugin_User();
                case CompanyFields.ObjectType:
                    return new Plugin_Company();
                case OpportunityFields.ObjectType:
                    return new Plugin_Opportunity();
                case EmailAddressFields.ObjectType:
                    return new Plugin_EMailAddressPager();
                case 19:
                    return new Plugin_Collection();
                case ProductFields.ObjectType:
                    return new Plugin_Product();
                case ProductLineItemFields.ObjectType:
                    return new Plugin_ProductLineItem();
                case CaseFields.ObjectType:
                    return new Plugin_Case();
                case SalesFields.ObjectTypeLead:
                    return new Plugin_Lead();
                case ForecastFields.ObjectTypeForecast:
                    return new Plugin_Forecast();
                case PhoneFields.ObjectType:
                    return new Plugin_PhonePager();
                case 59:
                    return new Plugin_Event();
                case ContractFields.ObjectType:
                    return new Plugin_Contract();
            }
            return null;
        }

        /// <summary>
        /// Moves the rows of the fields the view holds no control for (by field id or by control
        /// name) below the view's own controls, so the view's presenter loads and saves them with
        /// the rest.
        /// </summary>
        private static void AddMissingFields(WinViewBase view, int objectType, CBTableLayout tableLayout)
        {
            List<string> held = new List<string>();
            HeldFields(view, objectType, held);
            int top = 0;
            foreach (Control control in view.Controls)
                if (control.Dock == DockStyle.None)
                    top = Math.Max(top, control.Bottom);
            // Out of the table first: its layout places the controls of the rows it holds.
            List<TableRow> rows = new List<TableRow>(tableLayout.Rows);
            tableLayout.Rows.Clear();
            foreach (TableRow row in rows)
            {
                Control label = row.Cells[0].Control, field = row.Cells[1].Control;
                ICBControl cbField = field as ICBControl;
                if (cbField != null && held.Contains(cbField.FieldId))
                    continue;
                top += 6;
                label.SetBounds(20, top, 100, 21);
                field.SetBounds(126, top, 420, field.Height);
                view.Controls.Add(label);
                view.Controls.Add(field);
                top += field.Height;
            }
            tableLayout.Dispose();
        }

        /// <summary>The field ids of the view's field controls, looked for as the view looks for them (in panels).</summary>
        private static void HeldFields(Control parent, int objectType, List<string> held)
        {
            foreach (Control control in parent.Controls)
            {
                ICBControl field = control as ICBControl;
                if (field != null && !string.IsNullOrEmpty(field.FieldId))
                    held.Add(field.FieldId);
                else if (field != null && control.Name.Length > 0)
                    held.Add(MesaSchema.Instance.BuildFieldId(objectType, OutlookRequestManager.Instance.ItemTypeByCtrlName(control.Name, objectType)));
                else if (control is Panel)
                    HeldFields(control, objectType, held);
            }
        }

        private static string FieldLabelText(string fieldId)
        {
            SchemaItem schemaItem = OutlookRequestManager.Instance.ItemGetFromFieldId(fieldId);
            return schemaItem != null ? schemaItem.Label : fieldId;
        }

        /// <summary>Saves the view's values; the title follows a new name, the open lists of the type the saved values.</summary>
        public bool Save()
        {
            bool saved = _view.Controller.Save();
            Text = _view.Controller.Name;
            // Mono repaints an MDI child's caption for a new text only when its border style is set.
            FormBorderStyle = FormBorderStyle;
            if (saved)
                ((MainForm)_mainForm).RefreshLists(_item.Type);
            return saved;
        }

        private void OnAddNote(object sender, EventArgs e)
        {
            using (HistoryNoteForm form = new HistoryNoteForm("Add Note"))
            {
                if (form.ShowDialog(this) != DialogResult.OK || form.Results.Trim().Length == 0)
                    return;
                try
                {
                    TorlaroNote.CreateNew(_mesaApiUi, _item.Type, _item.GuidId, form.Results);
                    RefreshTabs((int)MesaUtilities.ObjectType.Note);
                }
                catch (Exception ex)
                {
                    MesaUtils.ShowErrMsg(ex.Message);
                }
            }
        }

        private void OnRelate(int relatedType)
        {
            int added, removed, total;
            if (_view.ChangeLinkedObjects(relatedType, out added, out removed, out total))
                RefreshTabs(relatedType);
        }

        /// <summary>The related tabs of the type read their items again.</summary>
        private void RefreshTabs(int objectType)
        {
            _relatedTabs.FindAll(tab => tab.ObjectType == objectType).ForEach(tab => tab.HardRefresh());
        }

        private void OnInactive(object sender, EventArgs e)
        {
            string error = _mesaApiUi.MesaObjectSetInactive(_item.GuidId, btnInactive.Checked);
            if (error.Length > 0)
            {
                MesaUtils.ShowFormatedErrMsg("Unable to change the status on the item.", error);
                btnInactive.Checked = !btnInactive.Checked;
                return;
            }
            _view.Controller.Inactive = btnInactive.Checked;
            ((MainForm)_mainForm).RefreshLists(_item.Type);
        }

        private void OnChanges(object sender, EventArgs e)
        {
            ChangeTrackingForm form = new ChangeTrackingForm();
            form.Text = string.Format("Changes to {0}", Text);
            form.Initialize(_mesaApiUi, _item.GuidId);
            _mainForm.NonModalFormOpened(form);
            form.Show(this);
        }

        /// <summary>Mono paints the values loaded into the editors only when asked to.</summary>
        private static void PaintLoaded(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                PaintLoaded(control);
                control.Invalidate();
                control.Update();
            }
        }

        /// <summary>
        /// Items the view or a related tab asks to open (lookups, e-mail links, rows) open in their own forms;
        /// a related tab's new item (Add Task, Add Note, ...) is linked to the item and shows in the tab.
        /// </summary>
        private void OnPluginWork(object sender, MesaWorkEventArgs e)
        {
            if (e.WorkType == MesaWorkType.LoadingFormDataDone)
                PaintLoaded(_view);
            else if ((e.WorkType == MesaWorkType.OpenMesaObject || e.WorkType == MesaWorkType.OpenObject || e.WorkType == MesaWorkType.ShowObjectProperties) && e.Data is NameGuidType)
                _mainForm.OpenItem((NameGuidType)e.Data);
            else if (e.WorkType == MesaWorkType.OpenGuidId && e.Data is Guid)
                _view.OpenObject((Guid)e.Data);
            else if (e.WorkType == MesaWorkType.Added && e.Data is NameGuidType && ((NameGuidType)e.Data).GuidId == Guid.Empty)
            {
                ((MainForm)_mainForm).AddNew((NameGuidType)e.Data, _item);
                RefreshTabs(((NameGuidType)e.Data).Type);
            }
        }
    }
}
