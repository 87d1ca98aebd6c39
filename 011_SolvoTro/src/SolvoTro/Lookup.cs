/*
 * A tool window that lists the items a lookup control can pick and refills itself on every
 * keystroke in the search box. LoadItems builds the list from two server queries, the linked items
 * and the name search. The owner control supplies the lookup type, the title, the width and the
 * screen position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Pop-up list of the items a lookup field can take (items of the control's lookup type,
    /// found by name); with AllowFromLinked, the items linked to the edited record come first.
    /// Double-clicking a row raises RowDoubleClicked; Selected is that row's item.
    /// </summary>
    public class Lookup : Form
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly Guid _parentId;
        private readonly LookupCtrl _owner;
        private readonly TextBox txtSearch = new TextBox();
        private readonly ListBox lstItems = new ListBox();

        public event EventHandler RowDoubleClicked;

        public Lookup(MesaApiUi mesaApiUi, Guid parentId, LookupCtrl owner)
        {
            _mesaApiUi = mesaApiUi;
            _parentId = parentId;
            _owner = owner;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // At least 200 pixels wide, otherwise as wide as the owner; for example, a 150-pixel
            // owner gives 200.
            ClientSize = new Size(Math.Max(200, owner.Width), 220);
            // Placed on screen just below the owner control's bottom-left corner.
            Location = owner.PointToScreen(new Point(0, owner.Height));
            Text = owner.Text;
            txtSearch.Dock = DockStyle.Top;
            txtSearch.TextChanged += delegate { LoadItems(); };
            lstItems.Dock = DockStyle.Fill;
            // Double-clicking when nothing is selected raises no event.
            lstItems.DoubleClick += delegate { if (Selected != null && RowDoubleClicked != null) RowDoubleClicked(this, EventArgs.Empty); };
            Controls.Add(lstItems);
            Controls.Add(txtSearch);
        }

        public bool AllowFromLinked { get; set; }

        public NameGuidType Selected
        {
            get { return lstItems.SelectedItem as NameGuidType; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first fill runs at load, not in the constructor, so AllowFromLinked must be set
            // before the form is shown.
            LoadItems();
        }

        private void LoadItems()
        {
            lstItems.BeginUpdate();
            lstItems.Items.Clear();
            // Linked items are added only while the search box is empty and a parent record is
            // known. Typing any text drops them and shows the search matches alone.
            if (AllowFromLinked && _parentId != Guid.Empty && txtSearch.Text.Length == 0)
            {
                LookupData linked = new LookupData();
                _mesaApiUi.MesaObjectGetRelatedList(ref linked, _owner.LookupType, _parentId);
                for (int i = 0; i < linked.Count; i++)
                    lstItems.Items.Add(linked[i]);
            }
            foreach (NameGuidType ngt in ObjectLookupForm.FindByName(_mesaApiUi, _owner.LookupType, txtSearch.Text))
            {
                // Search hits already in the list, judged by NameGuidType's own equality, are not
                // added twice, so a linked item keeps its place at the top.
                if (!lstItems.Items.Contains(ngt))
                    lstItems.Items.Add(ngt);
            }
            lstItems.EndUpdate();
        }
    }
}
