/*
 * Collects one time entry for the given mails, saves it through the billing helper, then files the
 * mails against the billed record and the new entry. The constructor sets the lookup to the single
 * billable record type, seeded with records attached to the mails' valid addresses, and fills in
 * the codes, today's date and the first mail's subject. Picking a record runs ShowRate, which
 * stores the user's rate and staff category in additionalInfo. SaveClick reads that same object
 * later, so the staff category saved comes from the last record picked. SaveClick checks the
 * record, code, date and hours before it builds anything, and it closes with OK only once an entry
 * id comes back and the upload has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using ZenreZo.Controls;
using ZenreZo.Models;

namespace DormeNo
{
    /// <summary>
    /// A time entry made from mail: the billable record (records linked to the mail's addresses
    /// first), billing code, date, hours, rate, description and notes. Save stores the entry, then
    /// files the mail linked to the record and to the new entry.
    /// </summary>
    public class BillingForm : Form
    {
        /// <summary>
        /// Taken from the configuration; its Worker also backs the billing helper and the lookup.
        /// </summary>
        private readonly MesaHelper helper;
        /// <summary>
        /// Used for the subject, for the address-based record suggestions, and as the mail filed on
        /// save.
        /// </summary>
        private readonly IList<cbMailItem> mails;
        private readonly ZenreZo.BillingHelper billingHelper;
        private readonly Control_ObjectLookup lookup = new Control_ObjectLookup();
        private readonly ComboBox cbBillingCode = new ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList };
        private readonly NullableDateTimePicker dtDate = new NullableDateTimePicker();
        private readonly NumericUpDown numHours = new NumericUpDown { DecimalPlaces = 2, Increment = 0.1m, Maximum = 1000 };
        private readonly NumericUpDown numRate = new NumericUpDown { DecimalPlaces = 2, Maximum = 1000000 };
        private readonly TextBox txtDescription = new TextBox();
        private readonly TextBox txtNotes = new TextBox { Multiline = true };
        private readonly CheckBox chkNonBillable = new CheckBox { Text = "Non-billable" };
        /// <summary>
        /// Until a record is picked, this is a fresh default object, and its staff category is the
        /// one saved.
        /// </summary>
        private MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo additionalInfo = new MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo();

        /// <param name="afterSend">The mail has just been sent from the compose window.</param>
        public BillingForm(ThisAddIn outlookApp, MesaConfiguration configuration, IList<cbMailItem> mails, bool afterSend)
        {
            this.helper = configuration.CrmHelp;
            this.mails = mails;
            this.billingHelper = new ZenreZo.BillingHelper(helper.Worker);

            // The billable type id drives both the type list filter and the lookup's only
            // selectable type.
            int billableType = helper.BillableType.Id;
            SchemaObject[] schemaObjects = MesaApi.OutlookRequestManager.Instance.GetObjectTypeList(true, billableType);
            // A null or empty schema list falls back to the label "Record" for the lookup row.
            string billableName = schemaObjects != null && schemaObjects.Length > 0 ? schemaObjects[0].SingularName : "Record";
            lookup.Initialize(helper.Worker.MesaApiUi, helper.GetAttachables(helper.GetValidEmailAddresses(mails), new List<int> { billableType }));
            lookup.LoadObjectTypes(new List<FieldInformation> { new FieldInformation { ObjectType = billableType, Label = billableName } });
            lookup.SelectObjectType(billableType);
            // Locks the lookup to the billable type, so every record the user picks is of that
            // type.
            lookup.DisableObjectTypes();
            // The handler is attached after the setup above, so nothing raised during setup
            // fetches a rate.
            lookup.ValueChanged += (sender, e) => ShowRate();

            cbBillingCode.DisplayMember = "Value";
            cbBillingCode.Items.AddRange(helper.CBGetBillingCodes().ToArray());
            // Preselects the first code, so the form opens with a code already chosen.
            cbBillingCode.SelectedIndex = 0;
            dtDate.Format = DateTimePickerFormat.Short;
            dtDate.Value = DateTime.Today;
            // With no mails the description starts empty.
            txtDescription.Text = mails.Count > 0 ? mails[0].MailItem.Subject : string.Empty;
            // When the rate is disabled, the shown value is still the one saved.
            numRate.Enabled = billingHelper.CanShowRate();

            // A running top edge that AddRow advances. Rows start at 12; the 60-high lookup moves
            // it to 78, each 21-high row adds 27, and Notes adds 66, so it ends at 306.
            int y = 12;
            AddRow(billableName, lookup, ref y, 60);
            AddRow("Billing code", cbBillingCode, ref y, 21);
            AddRow("Date", dtDate, ref y, 21);
            AddRow("Hours", numHours, ref y, 21);
            AddRow("Rate", numRate, ref y, 21);
            AddRow("Description", txtDescription, ref y, 21);
            AddRow("Notes", txtNotes, ref y, 60);
            AddRow(string.Empty, chkNonBillable, ref y, 21);

            // With y at 306 the buttons sit at 312, and the client height below becomes 347.
            Button save = new Button { Text = "Save", Location = new Point(236, y + 6) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(317, y + 6) };
            save.Click += SaveClick;
            this.Controls.Add(save);
            this.Controls.Add(cancel);
            this.CancelButton = cancel;
            this.Text = afterSend ? "Torlaro Billing - Sent Email" : "Torlaro Billing";
            this.ClientSize = new Size(404, y + 41);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Puts the label 3 pixels lower than the control so the text lines up, places the control
        /// at x 118 with a width of 274, and moves y down by the height plus a 6-pixel gap.
        /// </summary>
        private void AddRow(string label, Control control, ref int y, int height)
        {
            this.Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), Size = new Size(100, 18) });
            control.Location = new Point(118, y);
            control.Size = new Size(274, height);
            this.Controls.Add(control);
            y += height + 6;
        }

        /// <summary>
        /// The rate that applies to the current user on the chosen record.
        /// </summary>
        private void ShowRate()
        {
            NameGuidType record = lookup.Value;
            // With no record chosen, the rate and additionalInfo keep their previous values.
            if (record.GuidId == Guid.Empty)
                return;
            additionalInfo = billingHelper.GetTimeExpenseAdditionalInfo(MesaApi.OutlookRequestManager.Instance.UserData.UserId.ToString(), record.GuidId.ToString(), record.Type.ToString());
            // NumericUpDown rejects values above Maximum, so a rate of 2,500,000 is shown as
            // 1,000,000.
            numRate.Value = Math.Min(numRate.Maximum, additionalInfo.BillingRate);
        }

        private void SaveClick(object sender, EventArgs e)
        {
            NameGuidType record = lookup.Value;
            CBKeyValueDescription billingCode = cbBillingCode.SelectedItem as CBKeyValueDescription;
            // The checks run in order and stop at the first failure, which leaves the form open
            // with its input intact.
            if (record.GuidId == Guid.Empty)
            {
                MesaUtils.ShowFormatedErrMsg("Please select the record to bill.");
                return;
            }
            // A code with an empty key counts as no code chosen.
            if (billingCode == null || string.IsNullOrEmpty(billingCode.Key))
            {
                MesaUtils.ShowFormatedErrMsg("Please select a billing code.");
                return;
            }
            // An empty picker is taken to read DateTime.MinValue; zero hours is rejected as well.
            if (dtDate.Value == DateTime.MinValue || numHours.Value <= 0)
            {
                MesaUtils.ShowFormatedErrMsg("Please enter the date and the hours.");
                return;
            }
            try
            {
                // The finally block restores the default cursor on every path, including the early
                // failure return.
                Cursor.Current = Cursors.WaitCursor;
                // The rate and hours each fill both the planned and actual fields. The date goes
                // in as a short date string in the current culture, and the billing code's key
                // becomes the product id.
                TimeExpense entry = new TimeExpense
                {
                    TimeExpenseType = (int)MesaUtilities.TimeExpenseTypes.TimeEntry,
                    EntryDate = dtDate.Value.ToShortDateString(),
                    User = MesaApi.OutlookRequestManager.Instance.UserData.UserId,
                    LinkedObject = record.GuidId,
                    LinkedObjectName = record.Name,
                    Description = txtDescription.Text,
                    Notes = txtNotes.Text,
                    NonBillable = chkNonBillable.Checked,
                    Rate = numRate.Value,
                    ActualRate = numRate.Value,
                    Quantity = numHours.Value,
                    ActualQuantity = numHours.Value,
                    StaffCategory = additionalInfo.StaffCategory,
                    SelectedProduct = new ProductModel { ObjectId = MesaUtilsBase.ParseGuid(billingCode.Key), Name = billingCode.Value, Description = billingCode.Description }
                };
                CBObjectData result = billingHelper.SaveTimeExpenseToDb2(entry);
                // A null result gives Guid.Empty, which the next check treats as a failed save.
                Guid entryId = result != null ? MesaUtilsBase.ParseGuid(result.ID) : Guid.Empty;
                if (entryId == Guid.Empty)
                {
                    MesaUtils.ShowFormatedErrMsg("The billing entry could not be saved.");
                    return;
                }
                // The upload only runs after a real entry id exists, so the mail is linked to both
                // the record and that entry.
                MailActions.Upload(helper, mails, AttachmentMethod.Manual, record, entryId);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // The error is logged and shown, and the form stays open so the user can retry.
                CustomExceptionHandler.HandleException(ex);
                MesaUtils.ShowFormatedErrMsg("Unable to save the billing entry.\r\n\r\nReason: " + ex.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
