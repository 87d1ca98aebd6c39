/*
 * A modal picker over every record type the request manager lists, whose lookup is seeded with
 * records attached to the mails' valid addresses across all those types. The caller reads Value
 * after ShowDialog. OK is held back until a record is chosen, so an OK result comes with a
 * selected record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;
using ZenreZo.Models;

namespace DormeNo
{
    /// <summary>
    /// Picks the record that mail is to be linked to: a record type, then a record of it, with the
    /// records already linked to the mail's addresses offered first.
    /// </summary>
    public class LinkToRecordForm : Form
    {
        private readonly Control_ObjectLookup lookup = new Control_ObjectLookup();

        public LinkToRecordForm(MesaHelper helper, IList<cbMailItem> mails)
        {
            SchemaObject[] objectTypes = MesaApi.OutlookRequestManager.Instance.GetObjectTypeList(true);
            List<FieldInformation> types = new List<FieldInformation>();
            List<int> typeIds = new List<int>();
            // A null type list leaves both lists empty, which gives the lookup no types and no
            // suggestions.
            if (objectTypes != null)
            {
                foreach (SchemaObject objectType in objectTypes)
                {
                    types.Add(new FieldInformation { ObjectType = objectType.Id, Label = objectType.SingularName });
                    typeIds.Add(objectType.Id);
                }
            }
            // The type ids collected above limit the address-based suggestions to the listed
            // types.
            lookup.Initialize(helper.Worker.MesaApiUi, helper.GetAttachables(helper.GetValidEmailAddresses(mails), typeIds));
            lookup.LoadObjectTypes(types);
            lookup.Location = new Point(12, 12);
            lookup.Size = new Size(360, 60);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 84) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 84) };
            ok.Click += OkClick;
            this.Controls.Add(lookup);
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            // Pressing Enter goes through the same click handler, so it is checked too.
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Text = "Attach To Torlaro Record";
            this.ClientSize = new Size(384, 119);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Reads the lookup live, so it must be read while the form still exists.
        /// </summary>
        public NameGuidType Value { get { return lookup.Value; } }

        private void OkClick(object sender, EventArgs e)
        {
            if (lookup.Value.GuidId == Guid.Empty)
            {
                MesaUtils.ShowFormatedErrMsg("Please select a record to attach the email to.");
                // Overrides the OK button's own DialogResult, which keeps the dialog open.
                this.DialogResult = DialogResult.None;
            }
        }
    }
}
