/*
 * A search finds contacts by name and lists each of their e-mail addresses. The To, Cc and Bcc
 * buttons append the selected addresses to the matching text box, skipping any that are already
 * there. The text boxes are the working state: OnLoad fills them from any Recipients given
 * beforehand, and OK parses them back into Recipients, replacing what it held. The two filing
 * check boxes map to one BulkItemProcessing value, and not filing takes precedence over private.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Picks e-mail recipients from the CRM: contacts found by name are listed with their e-mail
    /// addresses, and To/Cc/Bcc add the chosen ones to the recipient lists. The lists are read
    /// and written as address strings (AddressesTo, AddressesCC, AddressesBcc, ';'-separated) or
    /// as Recipients. With UseChecks the filing choice (EmailProcessingFlag) is offered too.
    /// </summary>
    public class SelectMesaAddressForm : Form
    {
        private readonly MesaApiUi _mesaApiUi;
        /// <summary>
        /// Callers fill this before showing the form and read it after OK. It is rebuilt only on
        /// OK, so after Cancel it keeps its earlier contents.
        /// </summary>
        private readonly RecipientCollection _recipients = new RecipientCollection();
        private readonly TextBox txtSearch = new TextBox();
        private readonly ListView lvFound = new ListView();
        private readonly TextBox txtTo = new TextBox();
        private readonly TextBox txtCc = new TextBox();
        private readonly TextBox txtBcc = new TextBox();
        private readonly CheckBox chkAvoidUpload = new CheckBox();
        private readonly CheckBox chkPrivate = new CheckBox();
        private bool _useChecks = true;

        public SelectMesaAddressForm(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            Text = "Select Names";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(460, 400);
            txtSearch.SetBounds(10, 10, 360, 20);
            Button btnFind = new Button { Text = "Find" };
            btnFind.SetBounds(376, 9, 74, 23);
            btnFind.Click += delegate { Find(); };
            lvFound.SetBounds(10, 38, 440, 200);
            lvFound.View = View.Details;
            lvFound.FullRowSelect = true;
            lvFound.Columns.Add("Name", 220);
            lvFound.Columns.Add("E-mail", 200);
            Controls.AddRange(new Control[] { txtSearch, btnFind, lvFound });
            AddRecipientRow("To ->", txtTo, 248);
            AddRecipientRow("Cc ->", txtCc, 276);
            AddRecipientRow("Bcc ->", txtBcc, 304);
            chkAvoidUpload.Text = "Do not file in the CRM";
            chkAvoidUpload.SetBounds(10, 334, 200, 20);
            chkPrivate.Text = "File as private";
            chkPrivate.SetBounds(215, 334, 200, 20);
            // The click handler runs before the dialog closes through the button's DialogResult,
            // so Recipients is already rebuilt when ShowDialog returns OK.
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(294, 368, 75, 23);
            btnOK.Click += delegate { ReadRecipients(); };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(375, 368, 75, 23);
            Controls.AddRange(new Control[] { chkAvoidUpload, chkPrivate, btnOK, btnCancel });
            // Enter runs a search instead of OK, so typing a name and pressing Enter does not
            // close the dialog.
            AcceptButton = btnFind;
            CancelButton = btnCancel;
        }

        private void AddRecipientRow(string caption, TextBox box, int y)
        {
            Button add = new Button { Text = caption };
            add.SetBounds(10, y - 1, 60, 23);
            // Each button captures its own box, so one handler shape serves all three rows.
            add.Click += delegate { AddSelected(box); };
            box.SetBounds(76, y, 374, 20);
            Controls.Add(add);
            Controls.Add(box);
        }

        public bool UseChecks
        {
            get { return _useChecks; }
            set
            {
                _useChecks = value;
                // Hiding the boxes does not uncheck them, and EmailProcessingFlag still reads
                // them.
                chkAvoidUpload.Visible = chkPrivate.Visible = value;
            }
        }

        public RecipientCollection Recipients
        {
            get { return _recipients; }
        }

        public string AddressesTo { get { return txtTo.Text; } set { txtTo.Text = value; } }
        public string AddressesCC { get { return txtCc.Text; } set { txtCc.Text = value; } }
        public string AddressesBcc { get { return txtBcc.Text; } set { txtBcc.Text = value; } }

        public BulkItemProcessing EmailProcessingFlag
        {
            get
            {
                // When both boxes are checked, avoid-upload wins over private.
                if (chkAvoidUpload.Checked)
                    return BulkItemProcessing.AvoidUpload;
                return chkPrivate.Checked ? BulkItemProcessing.MakePrivate : BulkItemProcessing.Normal;
            }
            set
            {
                // Normal, or any other value, unchecks both boxes.
                chkAvoidUpload.Checked = value == BulkItemProcessing.AvoidUpload;
                chkPrivate.Checked = value == BulkItemProcessing.MakePrivate;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Recipients given before the dialog opens fill the three lists.
            if (_recipients.Count > 0)
            {
                txtTo.Text = Join(RecipientType.To);
                txtCc.Text = Join(RecipientType.Cc);
                txtBcc.Text = Join(RecipientType.Bcc);
            }
        }

        private string Join(RecipientType type)
        {
            List<string> parts = new List<string>();
            foreach (EmailRecipient r in _recipients)
                if (r.Type == type)
                    parts.Add(r.Address);
            // For example, To recipients a@x and b@y give "a@x; b@y".
            return string.Join("; ", parts.ToArray());
        }

        private void Find()
        {
            lvFound.Items.Clear();
            List<Guid> ids = new List<Guid>();
            Dictionary<Guid, string> names = new Dictionary<Guid, string>();
            // The map keeps the last name seen for an id, while ids may list that id twice.
            foreach (NameGuidType ngt in ObjectLookupForm.FindByName(_mesaApiUi, ContactFields.ObjectType, txtSearch.Text))
            {
                ids.Add(ngt.GuidId);
                names[ngt.GuidId] = ngt.Name;
            }
            // An empty search result makes no address lookup, and the list stays cleared.
            if (ids.Count == 0)
                return;
            // There is one row per address, so a contact with several addresses appears several
            // times. The name column is blank when the address's related item is not among the
            // contacts found.
            foreach (EmailAddress address in _mesaApiUi.GetEmailAddresses(ids, false))
            {
                string name;
                names.TryGetValue(address.RelatedItem, out name);
                ListViewItem item = new ListViewItem(new[] { name ?? string.Empty, address.Address });
                // Tag keeps the bare address for AddSelected.
                item.Tag = address.Address;
                lvFound.Items.Add(item);
            }
        }

        private void AddSelected(TextBox box)
        {
            foreach (ListViewItem item in lvFound.SelectedItems)
            {
                string address = (string)item.Tag;
                if (box.Text.IndexOf(address, StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;
                // An empty box takes the address alone. Otherwise trailing spaces and semicolons
                // are trimmed and "; " is added, so "a@x; " plus b@y becomes "a@x; b@y".
                box.Text = box.Text.Trim().Length == 0 ? address : box.Text.TrimEnd(' ', ';') + "; " + address;
            }
        }

        private void ReadRecipients()
        {
            // Starts from empty, so each OK rebuilds the collection from the three boxes alone.
            _recipients.Clear();
            AddAddresses(txtTo.Text, RecipientType.To);
            AddAddresses(txtCc.Text, RecipientType.Cc);
            AddAddresses(txtBcc.Text, RecipientType.Bcc);
        }

        private void AddAddresses(string text, RecipientType type)
        {
            // Both ';' and ',' separate addresses and blank parts are dropped, so "a@x,, b@y;"
            // yields a@x and b@y.
            foreach (string part in (text ?? string.Empty).Split(';', ','))
            {
                if (part.Trim().Length > 0)
                    _recipients.Add(new EmailRecipient(part.Trim(), type));
            }
        }
    }
}
