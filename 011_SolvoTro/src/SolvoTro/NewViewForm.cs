/*
 * Holds two dialogs. NewViewForm creates or edits a list view definition: the first constructor
 * fills the object type list from the shared request manager, and the second loads an existing
 * view on top of that. OnOK checks the input, writes the view through TabularViewUpdate, and only
 * then copies the new values into TabularViewInfo. ExportStatusForm is a small progress window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Domain;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Creates a custom list view: its name, description and object type. On OK the view is
    /// stored on the server and TabularViewInfo holds it (with its new id); the columns start
    /// empty (ColumnDetail) and are chosen in the list itself. Opened on an existing view it
    /// edits that view's name, description and public flag and keeps its other settings.
    /// </summary>
    public class NewViewForm : Form
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtDescription = new TextBox();
        private readonly ComboBox cboObjectType = new ComboBox();
        private readonly CheckBox chkPublic = new CheckBox();
        private TabularViewInfo _tabularViewInfo;
        private readonly Dictionary<string, TabularViewColumnDetail> _columnDetail = new Dictionary<string, TabularViewColumnDetail>();

        public NewViewForm(MesaApiUi mesaApiUi, int objectType)
        {
            _mesaApiUi = mesaApiUi;
            Text = "New View";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(340, 170);
            Controls.Add(new Label { Text = "Name:", AutoSize = true, Location = new Point(12, 15) });
            txtName.SetBounds(100, 12, 228, 20);
            Controls.Add(new Label { Text = "Description:", AutoSize = true, Location = new Point(12, 45) });
            txtDescription.SetBounds(100, 42, 228, 20);
            Controls.Add(new Label { Text = "Show:", AutoSize = true, Location = new Point(12, 75) });
            cboObjectType.SetBounds(100, 72, 228, 21);
            // DropDownList allows only listed types, so ObjectType always maps to an entry or to
            // -1.
            cboObjectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            chkPublic.Text = "Public";
            chkPublic.SetBounds(100, 100, 228, 20);
            Button btnOK = new Button { Text = "OK" };
            btnOK.SetBounds(172, 135, 75, 23);
            btnOK.Click += OnOK;
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(253, 135, 75, 23);
            Controls.AddRange(new Control[] { txtName, txtDescription, cboObjectType, chkPublic, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            SchemaObject[] types = OutlookRequestManager.Instance.GetObjectTypeList(true);
            if (types != null)
            {
                foreach (SchemaObject type in types)
                {
                    // The type id goes into the NameGuidType's Type slot, which ObjectType reads
                    // back. The entry that matches the objectType argument is selected.
                    int index = cboObjectType.Items.Add(new NameGuidType(type.Name, Guid.Empty, type.Id, 0, false));
                    if (type.Id == objectType)
                        cboObjectType.SelectedIndex = index;
                }
            }
            // With no match, the first type is selected. With an empty list nothing is selected,
            // and OnOK refuses to save.
            if (cboObjectType.SelectedIndex < 0 && cboObjectType.Items.Count > 0)
                cboObjectType.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs the new-view constructor first with the view's own type, then overwrites the title
        /// and the fields. The type combo is locked so an existing view keeps its object type.
        /// </summary>
        public NewViewForm(MesaApiUi mesaApiUi, TabularViewInfo tabularViewInfo) : this(mesaApiUi, tabularViewInfo.ObjectType)
        {
            Text = "Properties";
            _tabularViewInfo = tabularViewInfo;
            txtName.Text = tabularViewInfo.Name;
            txtDescription.Text = tabularViewInfo.Description;
            chkPublic.Checked = tabularViewInfo.Public;
            cboObjectType.Enabled = false;
        }

        public int ObjectType
        {
            // -1 when nothing is selected.
            get { return cboObjectType.SelectedItem == null ? -1 : ((NameGuidType)cboObjectType.SelectedItem).Type; }
        }

        public TabularViewInfo TabularViewInfo
        {
            get { return _tabularViewInfo; }
        }

        public Dictionary<string, TabularViewColumnDetail> ColumnDetail
        {
            get { return _columnDetail; }
        }

        private void OnOK(object sender, EventArgs e)
        {
            // A name made only of spaces counts as empty, for example "  " trims to length 0.
            if (txtName.Text.Trim().Length == 0 || ObjectType < 0)
            {
                MesaUtils.ShowErrMsg("Enter a name and choose what the view shows.");
                return;
            }
            // In edit mode this is the very object passed in, so a successful save changes the
            // caller's TabularViewInfo in place; otherwise a new custom view is started.
            TabularViewInfo info = _tabularViewInfo ?? new TabularViewInfo { ViewType = (int)TabularViewType.CustomView };
            int id = info.ID;
            // id is passed by reference so the server can return the stored view's id. Settings
            // not edited here are passed through from info unchanged.
            string error = _mesaApiUi.TabularViewUpdate(ref id, info.ViewType, ObjectType, txtName.Text.Trim(), txtDescription.Text, info.StoredQueryID,
                info.ShowFromLinked, chkPublic.Checked, info.Protected, info.Default, info.IsReadOnly, info.SortBy, info.SortOrder, info.FilterOptions, -1, string.Empty);
            // A non-empty error keeps the dialog open with the input intact, because OK sets no
            // DialogResult of its own.
            if (!string.IsNullOrEmpty(error))
            {
                MesaUtils.ShowErrMsg(error);
                return;
            }
            // The info is changed only after the server accepted the update, so a failed save
            // leaves it as it was.
            info.ID = id;
            info.ObjectType = ObjectType;
            info.Name = txtName.Text.Trim();
            info.Description = txtDescription.Text;
            info.Public = chkPublic.Checked;
            _tabularViewInfo = info;
            // DialogResult is set here by hand because btnOK has none, which lets the failure
            // paths above keep the form open.
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>
    /// Shows the progress of an export running in the background.
    /// </summary>
    public class ExportStatusForm : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Label lblStatus = new Label();

        public ExportStatusForm()
        {
            Text = "Export";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 60);
            lblStatus.SetBounds(10, 8, 280, 16);
            progressBar.SetBounds(10, 30, 280, 18);
            Controls.Add(lblStatus);
            Controls.Add(progressBar);
        }

        public void UpdateProgress(int percent, string message)
        {
            // Clamps the value to the progress bar's default 0 to 100 range, since Value throws
            // outside it; for example, 130 shows as 100 and -5 as 0.
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
            lblStatus.Text = message;
        }
    }
}
