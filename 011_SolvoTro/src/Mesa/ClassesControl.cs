/*
 * A drop-down-list combo box shows a single item summarising the checked class names. Opening the
 * combo pops up a ToolStripDropDown that holds a CheckedListBox. LoadClasses fills that list with
 * subtypes from OutlookRequestManager. FromArgs checks items by key and ToArgs reads the checked
 * keys back. Each check change refreshes the summary and raises ValueChanged after the new check
 * state has been applied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MesaApi;
using MesaUtilities;

namespace Mesa
{
    public delegate void ClassChangeEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Picks classes (subtypes) of an object type from a drop-down check list. ToArgs/FromArgs
    /// carry the checked subtype ids comma-separated; ToString gives their names.
    /// </summary>
    public class ClassesControl : UserControl
    {
        private readonly ComboBox cboSummary = new ComboBox();
        private readonly CheckedListBox lstClasses = new CheckedListBox();
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();
        private MesaApiUi _mesaApiUi;

        public event ClassChangeEventHandler ValueChanged;

        public ClassesControl()
        {
            cboSummary.Dock = DockStyle.Fill;
            cboSummary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // A height of 1 keeps the combo's own list practically invisible, so the hosted check
            // list is what appears.
            cboSummary.DropDownHeight = 1;
            cboSummary.DropDown += delegate { ShowList(); };
            lstClasses.CheckOnClick = true;
            // ItemCheck fires before CheckedItems changes, so the handler is posted with
            // BeginInvoke to run once the new state is in CheckedItems.
            lstClasses.ItemCheck += delegate { BeginInvoke(new MethodInvoker(OnChecksChanged)); };
            ToolStripControlHost host = new ToolStripControlHost(lstClasses);
            host.AutoSize = false;
            host.Size = new System.Drawing.Size(180, 150);
            dropDown.Items.Add(host);
            Controls.Add(cboSummary);
        }

        public void SetApi(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
        }

        /// <summary>Lists the subtypes of the object type, none checked.</summary>
        public void LoadClasses(int objectType)
        {
            lstClasses.Items.Clear();
            // A null result leaves the list empty, and the summary becomes an empty string.
            CBKeyValuePair[] subTypes = OutlookRequestManager.Instance.GetSubTypesForObjectType(objectType, -1, true);
            if (subTypes != null)
            {
                foreach (CBKeyValuePair subType in subTypes)
                    lstClasses.Items.Add(subType);
            }
            UpdateSummary();
        }

        public string ToArgs()
        {
            List<string> ids = new List<string>();
            foreach (CBKeyValuePair item in lstClasses.CheckedItems)
                ids.Add(item.Key);
            // For example, checked keys 3 and 7 give "3,7", and no checked items give an empty
            // string.
            return string.Join(",", ids.ToArray());
        }

        public void FromArgs(string args)
        {
            // Ids must match item keys exactly, so "3, 7" would not check the item with key 7
            // because of the space.
            List<string> ids = new List<string>((args ?? string.Empty).Split(','));
            for (int i = 0; i < lstClasses.Items.Count; i++)
                lstClasses.SetItemChecked(i, ids.Contains(((CBKeyValuePair)lstClasses.Items[i]).Key));
            UpdateSummary();
        }

        public override string ToString()
        {
            List<string> names = new List<string>();
            foreach (CBKeyValuePair item in lstClasses.CheckedItems)
                names.Add(item.Value);
            // Names are joined with ", " for display, unlike the bare commas in ToArgs.
            return string.Join(", ", names.ToArray());
        }

        private void ShowList()
        {
            // The check list opens just below the control.
            dropDown.Show(this, 0, Height);
        }

        private void OnChecksChanged()
        {
            UpdateSummary();
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void UpdateSummary()
        {
            // A DropDownList combo only shows its selected item, so the summary is rebuilt as the
            // only item and then selected.
            cboSummary.Items.Clear();
            cboSummary.Items.Add(ToString());
            cboSummary.SelectedIndex = 0;
        }
    }
}
