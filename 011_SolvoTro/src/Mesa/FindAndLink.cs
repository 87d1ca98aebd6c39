/*
 * When the lookup closes with OK, relates every picked item to every parent in ParentObjectList,
 * one MesaObjectRelate call per pair, taken picked item by picked item. Two picked items and three
 * parents make six calls. The caller sets ParentObjectList before showing the form and reads
 * ChangesMade after it closes.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Finds items of an object type (contacts by default) and relates each picked item to every
    /// item of ParentObjectList. ChangesMade tells whether any relation was made.
    /// </summary>
    public class FindAndLink : ObjectLookupForm
    {
        private readonly MesaApiUi _mesaApiUi;
        private List<Guid> _parentObjectList = new List<Guid>();

        public FindAndLink(MesaApiUi mesaApiUi, int objectType) : base(mesaApiUi, objectType, string.Empty)
        {
            _mesaApiUi = mesaApiUi;
            Text = "Find and Link";
            MultiSelect = true;
            MultiType = true;
            HideTypeIfNotMulti = false;
            FormClosing += OnFormClosing;
        }

        public List<Guid> ParentObjectList
        {
            get { return _parentObjectList; }
            // A null list is stored as empty, so closing with no parents makes no calls and leaves
            // ChangesMade false.
            set { _parentObjectList = value ?? new List<Guid>(); }
        }

        public bool ChangesMade { get; private set; }

        private void OnFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (DialogResult != System.Windows.Forms.DialogResult.OK)
                return;
            LookupData picked = SelectedItems;
            for (int i = 0; i < picked.Count; i++)
            {
                foreach (Guid parent in _parentObjectList)
                {
                    string error = _mesaApiUi.MesaObjectRelate(parent, picked[i].GuidId, true);
                    if (!string.IsNullOrEmpty(error))
                    {
                        // The first error is shown and ends all linking; relations made before it
                        // stay, and ChangesMade is already true if any of them succeeded.
                        MesaUtils.ShowErrMsg(error);
                        return;
                    }
                    ChangesMade = true;
                }
            }
        }
    }
}
