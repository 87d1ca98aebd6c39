/*
 * Edits which objects of one type are related to a parent object. On load, LoadRelated asks the
 * API for the parent's current relations, records their ids in _related and lists them checked.
 * LoadObjects then appends unchecked lookup results, and each Find appends more matches without
 * removing or unchecking what is already listed. OK compares each item's check with _related and
 * calls MesaObjectRelate only for items whose state changed, then counts the outcome. The caller
 * must set ParentObject and RelatedObjectType before showing the form, because OnLoad uses both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Lists the items of RelatedObjectType, checked where they are related to ParentObject, and on
    /// OK relates the newly checked ones and unrelates the unchecked ones. The counts of what was
    /// added, removed and remains are read afterwards.
    /// </summary>
    public class MesaObjectRelationForm : Form
    {
        private MesaApiUi _mesaApiUi;
        private NameGuidType _parentObject;
        private int _relatedObjectType;
        /// <summary>
        /// Ids that were related when the form loaded. Only whether a key is present matters, and
        /// the stored value is always true. OnOKClick treats membership here as the state before
        /// the edit.
        /// </summary>
        private Dictionary<Guid, bool> _related = new Dictionary<Guid, bool>();
        private int _relatedAdded;
        private int _relatedRemoved;
        private int _relatedRemaining;

        private TextBox txtSearch;
        private Button btnFind;
        private CheckedListBox lstObjects;
        private Button btnOK;
        private Button btnCancel;

        public MesaObjectRelationForm(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;

            txtSearch = new TextBox();
            txtSearch.Location = new Point(8, 8);
            txtSearch.Size = new Size(282, 20);
            txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            btnFind = new Button();
            btnFind.Text = "Find";
            btnFind.Location = new Point(297, 6);
            btnFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnFind.Click += new EventHandler(OnFindClick);

            lstObjects = new CheckedListBox();
            lstObjects.CheckOnClick = true;
            lstObjects.Location = new Point(8, 36);
            lstObjects.Size = new Size(364, 260);
            lstObjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Location = new Point(216, 304);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(OnOKClick);

            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(297, 304);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Text = "Related Items";
            ClientSize = new Size(380, 336);
            Controls.Add(txtSearch);
            Controls.Add(btnFind);
            Controls.Add(lstObjects);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            // Enter in the search box runs Find instead of OK, so the dialog closes only by a
            // button click or Escape.
            AcceptButton = btnFind;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
        }

        public NameGuidType ParentObject
        {
            get { return _parentObject; }
            set { _parentObject = value; }
        }

        public int RelatedObjectType
        {
            get { return _relatedObjectType; }
            set { _relatedObjectType = value; }
        }

        public int RelatedAdded { get { return _relatedAdded; } }
        public int RelatedRemoved { get { return _relatedRemoved; } }
        public int RelatedRemaining { get { return _relatedRemaining; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a parent nothing is marked related and OK relates nothing. The lookup list
            // still loads.
            if (_parentObject != null)
            {
                Text = string.Format("Items related to {0}", _parentObject.Name);
                // Runs before LoadObjects so related items enter the list first and checked. Later
                // lookup rows for the same ids are skipped and cannot clear the check.
                LoadRelated();
            }
            LoadObjects(string.Empty);
        }

        private void LoadRelated()
        {
            _related.Clear();
            DataSet ds = null;
            int count = 0;
            // A non-empty error string means failure. The message is shown and the list then
            // starts with no checked items.
            string err = _mesaApiUi.GetAllRelatedObjects(_parentObject.GuidId, _relatedObjectType, false, ref ds, ref count);
            if (err.Length > 0)
            {
                MesaUtils.ShowErrMsg(err);
                return;
            }
            if (MesaUtilsBase.DSHasTableAndRowCount(ds, "objects", 1))
            {
                foreach (DataRow row in ds.Tables["objects"].Rows)
                {
                    Guid id = MesaUtilsBase.ParseGuid(row[0]);
                    // Rows for the parent itself or for another object type are skipped. Column 0
                    // holds the id, column 1 the type and column 2 the name.
                    if (id != _parentObject.GuidId && MesaUtilsBase.ParseInteger(row[1], 0) == _relatedObjectType)
                    {
                        _related[id] = true;
                        AddItem(new NameGuidType(MesaUtilsBase.ParseString(row[2]), id, _relatedObjectType, 0, false), true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the items of the type whose name starts with search; items already listed keep
        /// their check.
        /// </summary>
        private void LoadObjects(string search)
        {
            Guid lookupId = Guid.Empty;
            DataSet ds = new DataSet();
            int rowCount = 0;
            string err = _mesaApiUi.LookupGetObjects(ref lookupId, _relatedObjectType, 0, _mesaApiUi.GetPagingSize(), search, true, false, ref ds, ref rowCount);
            // The lookup is cleared straight away, whether or not an error came back, so no lookup
            // handle outlives this call.
            if (lookupId != Guid.Empty) _mesaApiUi.LookupClear(lookupId);
            if (err.Length > 0)
            {
                MesaUtils.ShowErrMsg(err);
                return;
            }
            // BeginUpdate and EndUpdate stop redrawing while rows are added. The finally block
            // makes sure drawing resumes even if reading a row throws.
            lstObjects.BeginUpdate();
            try
            {
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        Guid id = MesaUtilsBase.ParseGuid(row[(int)ObjectListColumns.Id]);
                        // Skips empty ids, the parent itself and ids already listed. Repeated
                        // searches therefore never list an item twice or change an existing check.
                        if (id == Guid.Empty || (_parentObject != null && id == _parentObject.GuidId) || FindItem(id) >= 0) continue;
                        AddItem(new NameGuidType(MesaUtilsBase.ParseString(row[(int)ObjectListColumns.NameVal]), id, _relatedObjectType, 0, false), false);
                    }
                }
            }
            finally
            {
                lstObjects.EndUpdate();
            }
        }

        private void AddItem(NameGuidType item, bool isChecked)
        {
            // Checks the whole list through FindItem first, so one id is never listed twice
            // whichever loader adds it.
            if (FindItem(item.GuidId) < 0) lstObjects.Items.Add(item, isChecked);
        }

        private int FindItem(Guid id)
        {
            for (int i = 0; i < lstObjects.Items.Count; i++)
            {
                // The cast holds because AddItem is the only code that puts items into the list,
                // and it always adds a NameGuidType.
                if (((NameGuidType)lstObjects.Items[i]).GuidId == id) return i;
            }
            return -1;
        }

        private void OnFindClick(object sender, EventArgs e)
        {
            LoadObjects(txtSearch.Text);
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // Reset so the counts describe only this press of OK.
            _relatedAdded = 0;
            _relatedRemoved = 0;
            _relatedRemaining = 0;
            if (_parentObject != null)
            {
                for (int i = 0; i < lstObjects.Items.Count; i++)
                {
                    NameGuidType item = (NameGuidType)lstObjects.Items[i];
                    bool isChecked = lstObjects.GetItemChecked(i);
                    bool wasRelated = _related.ContainsKey(item.GuidId);
                    // Only changed items call the API. Checking a new item relates it, and
                    // unchecking an item that was related removes the relation.
                    if (isChecked != wasRelated)
                    {
                        string err = _mesaApiUi.MesaObjectRelate(_parentObject.GuidId, item.GuidId, isChecked);
                        if (err.Length > 0)
                        {
                            MesaUtils.ShowErrMsg(err);
                            // After a failure the item is counted in its old state, so a failed
                            // removal still counts as remaining. For example, with A and B
                            // related, unchecking B with a failing call gives Removed 0 and
                            // Remaining 2.
                            isChecked = wasRelated;
                        }
                        else if (isChecked) _relatedAdded++;
                        else _relatedRemoved++;
                    }
                    if (isChecked) _relatedRemaining++;
                }
            }
            // The result is OK even when every API call failed, so callers read the three counts
            // to find out what happened.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
