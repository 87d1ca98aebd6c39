/*
 * Shows a dialog that searches objects by name and lists the hits with their type names; the
 * caller reads back the picked row or rows. The constructor lays out fixed controls, and OnLoad
 * fills the type list, sets its visibility and may search at once. Each search runs FindByName for
 * every type SearchTypes returns. Enter first triggers Go, and after any search it triggers OK.
 * Each list row's Tag holds its NameGuidType, which Selected and SelectedItems cast back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Domain;
using MesaApi;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Finds items by name (LookupGetObjects) among one object type, or among several when
    /// MultiType is set, and returns the one (Selected) or the many (SelectedItems) picked.
    /// </summary>
    public class ObjectLookupForm : Form
    {
        /// <summary>
        /// This is passed on to FindByName for every search; the form does not call it otherwise.
        /// </summary>
        private readonly MesaApiUi _mesaApiUi;
        private readonly TextBox txtSearch = new TextBox();
        private readonly ComboBox cboType = new ComboBox();
        private readonly Button btnGo = new Button();
        private readonly ListView lvResults = new ListView();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();
        /// <summary>
        /// Callers fill this through StartUpGoTypes before showing the form. It triggers a search
        /// on load and is merged into the types of every later search.
        /// </summary>
        private readonly List<int> _startUpGoTypes = new List<int>();
        /// <summary>
        /// The type preselected in the type list on load, and the only type searched when nothing
        /// else is chosen.
        /// </summary>
        private int _defaultType;

        public ObjectLookupForm(MesaApiUi mesaApiUi, int objectType, string searchText)
        {
            _mesaApiUi = mesaApiUi;
            _defaultType = objectType;
            Text = "Lookup";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 320);
            txtSearch.SetBounds(10, 10, 190, 20);
            txtSearch.Text = searchText;
            cboType.SetBounds(206, 10, 110, 21);
            cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            btnGo.Text = "Go";
            btnGo.SetBounds(322, 9, 48, 23);
            // Any search clears the list first, so pressing Go again replaces the results instead
            // of appending.
            btnGo.Click += delegate { DoFind(); };
            lvResults.SetBounds(10, 40, 360, 240);
            lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvResults.View = View.Details;
            lvResults.FullRowSelect = true;
            lvResults.HideSelection = false;
            lvResults.Columns.Add("Name", 250);
            lvResults.Columns.Add("Type", 100);
            // A double-click on empty space does nothing; with a row selected it closes the dialog
            // as OK, the same as the OK button.
            lvResults.DoubleClick += delegate { if (lvResults.SelectedItems.Count > 0) { DialogResult = DialogResult.OK; Close(); } };
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(214, 288, 75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(295, 288, 75, 23);
            btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { txtSearch, cboType, btnGo, lvResults, btnOK, btnCancel });
            // Go is the default button at first, so Enter in the search box runs a search; DoFind
            // later moves this to OK.
            AcceptButton = btnGo;
            CancelButton = btnCancel;
            // The form defaults to a single pick with the type list hidden; callers change these
            // through the properties before showing it.
            MultiSelect = false;
            HideTypeIfNotMulti = true;
        }

        public bool MultiSelect
        {
            get { return lvResults.MultiSelect; }
            set { lvResults.MultiSelect = value; }
        }

        public bool MultiType { get; set; }
        public bool HideTypeIfNotMulti { get; set; }
        public bool StartUpGo { get; set; }

        public int DefaultType
        {
            get { return _defaultType; }
            set { _defaultType = value; }
        }

        public List<int> StartUpGoTypes
        {
            get { return _startUpGoTypes; }
        }

        public string CaptionText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>The first picked item, or null.</summary>
        public NameGuidType Selected
        {
            // Tags are always set to a NameGuidType in DoFind, so the cast holds for every listed
            // row.
            get { return lvResults.SelectedItems.Count == 0 ? null : (NameGuidType)lvResults.SelectedItems[0].Tag; }
        }

        /// <summary>All picked items.</summary>
        public LookupData SelectedItems
        {
            get
            {
                // A new collection is built on each call, in the list's order of selection, and is
                // empty when nothing is picked.
                LookupData data = new LookupData();
                foreach (ListViewItem item in lvResults.SelectedItems)
                    data.Add((NameGuidType)item.Tag);
                return data;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Each type becomes a NameGuidType with an empty Guid, so the combo items double as
            // TypeName's lookup table. If the type list is null, the combo stays empty.
            SchemaObject[] types = OutlookRequestManager.Instance.GetObjectTypeList(true);
            if (types != null)
            {
                foreach (SchemaObject type in types)
                {
                    int index = cboType.Items.Add(new NameGuidType(type.Name, Guid.Empty, type.Id, 0, false));
                    // The default type is selected only if it is among the returned types;
                    // otherwise the combo has no selection.
                    if (type.Id == _defaultType)
                        cboType.SelectedIndex = index;
                }
            }
            // The type list is visible unless it is single-type and set to hide, and it is
            // editable only in multi-type mode.
            cboType.Visible = MultiType || !HideTypeIfNotMulti;
            cboType.Enabled = MultiType;
            if (StartUpGo || _startUpGoTypes.Count > 0)
                DoFind();
        }

        /// <summary>
        /// The combo's type comes first, and only in multi-type mode. Startup types follow without
        /// duplicates, and the default type is used as a fallback. For example, MultiType with
        /// combo type 5 and startup types {5, 7} yields [5, 7]; single-type with no startup types
        /// yields [_defaultType].
        /// </summary>
        private List<int> SearchTypes()
        {
            List<int> types = new List<int>();
            if (MultiType && cboType.SelectedItem != null)
                types.Add(((NameGuidType)cboType.SelectedItem).Type);
            foreach (int type in _startUpGoTypes)
                if (!types.Contains(type))
                    types.Add(type);
            if (types.Count == 0)
                types.Add(_defaultType);
            return types;
        }

        private void DoFind()
        {
            lvResults.Items.Clear();
            foreach (int type in SearchTypes())
            {
                foreach (NameGuidType ngt in FindByName(_mesaApiUi, type, txtSearch.Text))
                {
                    ListViewItem item = new ListViewItem(new[] { ngt.Name, TypeName(type) });
                    item.Tag = ngt;
                    lvResults.Items.Add(item);
                }
            }
            // After a search, Enter accepts the selected row instead of searching again.
            AcceptButton = btnOK;
        }

        private string TypeName(int type)
        {
            foreach (NameGuidType item in cboType.Items)
                if (item.Type == type)
                    return item.Name;
            // A type missing from the combo, for example when no type list was loaded, is shown as
            // its number, so 42 shows as "42".
            return type.ToString();
        }

        /// <summary>Items of objectType whose name starts with search (all when empty).</summary>
        internal static List<NameGuidType> FindByName(MesaApiUi mesaApiUi, int objectType, string search)
        {
            List<NameGuidType> found = new List<NameGuidType>();
            Guid lookupId = Guid.Empty;
            DataSet ds = new DataSet();
            int rowCount = 0;
            // Search text is passed as the empty string when null. Any error text comes back as
            // the return value, and the lookup handle comes back through lookupId.
            string error = mesaApiUi.LookupGetObjects(ref lookupId, objectType, 0, 200, search ?? string.Empty, true, false, ref ds, ref rowCount);
            // The lookup is cleared as soon as a handle was returned, before the error is checked,
            // so it is released on the error path too.
            if (lookupId != Guid.Empty)
                mesaApiUi.LookupClear(lookupId);
            if (!string.IsNullOrEmpty(error))
            {
                MesaUtils.ShowErrMsg(error);
                // On error, the message is shown and an empty list is returned, so callers get no
                // rows and do not need to handle an exception.
                return found;
            }
            if (ds != null && ds.Tables.Count > 0)
            {
                DataColumnCollection columns = ds.Tables[0].Columns;
                // Columns are matched by name when the table has them, falling back to the
                // ObjectListColumns positions.
                int name = Ordinal(columns, "name", (int)ObjectListColumns.NameVal);
                int id = Ordinal(columns, "objectid", (int)ObjectListColumns.Id);
                int type = Ordinal(columns, "objecttype", (int)ObjectListColumns.Type);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // The searched type is given as ParseInteger's second argument for each row's
                    // type cell.
                    found.Add(new NameGuidType(MesaUtilsBase.ParseString(row[name]), MesaUtilsBase.ParseGuid(row[id]),
                        MesaUtilsBase.ParseInteger(row[type], objectType), 0, false));
                }
            }
            return found;
        }

        /// <summary>The column of that name, else the column at the object list's position.</summary>
        private static int Ordinal(DataColumnCollection columns, string name, int position)
        {
            // For example, a table without a "name" column reads names from the ordinal of
            // ObjectListColumns.NameVal.
            return columns.Contains(name) ? columns[name].Ordinal : position;
        }
    }
}
