/*
 * Builds an e-bill text file from the current invoice. It writes a [HEADER] block with one value
 * per line, then [FEES] and [EXPENSES] blocks with one pipe-delimited row per line item.
 * GenerateEBill runs the steps in order: BuildHeader, then AddLineItems for time entries, then for
 * expense entries. Each value is looked up by key in SettingsModel.SettingsValues, checked against
 * that setting's required and length rules, and formatted. All steps share one EBillResult passed
 * by ref, so every error lands in the same list, and FileData is set only if the bill ends up
 * valid.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.GalreTec
{
    public class LssProcessor : EbillProcessor
    {

        #region Lss specific Overrides

        /// <summary>
        /// BuildHeader walks this list in order, so the order of entries is the order of header
        /// lines in the output. InvoiceSequence must stay ahead of CustomerMatterID, or the N/A
        /// default in BuildHeader cannot see the sequence value.
        /// </summary>
        public static readonly List<EBillSettingsValueView> HeaderKeysAndDefaults = new List<EBillSettingsValueView>
        {
new EBillSettingsValueView {Key = "ClientName", FriendlyName = "Client Name", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The client's name."},
new EBillSettingsValueView {Key = "ClientOffice", FriendlyName = "Client Office Location", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The client's office name / location."},
new EBillSettingsValueView {Key = "LawFirmName", FriendlyName = "Law Firm Name", ToolTip = "The law firm's name."},
new EBillSettingsValueView {Key = "LawFirmOfficeLocation", FriendlyName = "Law Firm Office Location", ToolTip = "The law firm's office name / location."},
new EBillSettingsValueView {Key = "MatterName", FriendlyName = "Matter Name", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The matter's name."},
new EBillSettingsValueView {Key = "ClaimNumber", FriendlyName = "Claim Number", ObjectType=(short) BusinessViews.CompanyView, ToolTip = "The claim number associated with this matter."},
new EBillSettingsValueView {Key = "InvoiceDate", FriendlyName = "Invoice Date", DataType = "DateTime", ToolTip = "The invoice's date."},
new EBillSettingsValueView {Key = "InvoiceNumber", FriendlyName = "Invoice Number", ObjectType =(short) BusinessViews.CompanyView, ToolTip = "The invoice's number."},
new EBillSettingsValueView {Key = "ClaimRepresentative", FriendlyName = "Claim Representative", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The Adjuster/Claim Rep who is handling the claim."},
new EBillSettingsValueView {Key = "TotalFees", FriendlyName = "Total Fees", DataType = "Decimal", ToolTip = "Sum of the fee line items."},
new EBillSettingsValueView {Key = "TotalExpenses", FriendlyName = "Total Expenses", DataType = "Decimal", ToolTip = "Sum of the expense line items."},
new EBillSettingsValueView {Key = "InvoiceTotal", FriendlyName = "Invoice Total", DataType = "Decimal", ToolTip = "Sum of the fee line items plus the sum of the expense line items." },
new EBillSettingsValueView {Key = "InvoiceSequence", FriendlyName = "Invoice Sequence", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The type of invoice being submitted.  \r\nInitial - Use this option if it is the first time you are submitting an invoice for the specific matter.\r\nInterim - Use this option for all subsequent bills submitted for the matter.\r\nFinal - Use this option if it is the last bill to be submitted for the matter.\r\nFirst/Final - Use this option if only one invoice will be submitted for the matter.\r\nSupplemental - Use this option for any bill submitted after a Final or First/Final invoice has been previously submitted."},
new EBillSettingsValueView {Key = "CustomerMatterID", FriendlyName = "Customer Matter ID", ObjectType=(short)BusinessViews.CompanyView, ToolTip = "The matter ID assigned by your client.  Enter N/A if this is an Initial invoice."}
        };


        /// <summary>
        /// These keys are read by name in AddLineItem and GetLineItemDescription. The column order
        /// in the output is fixed in AddLineItem, not by the order of this list.
        /// </summary>
        public static readonly List<EBillSettingsValueView> LineItemKeysAndDefaults = new List<EBillSettingsValueView>
        {
new EBillSettingsValueView {Key = "Date", FriendlyName = "Date Of Service", IsRequired = true, DataType = "DateTime", ToolTip = "The date the fees/expenses were incurred."},
new EBillSettingsValueView {Key = "Price", FriendlyName = "Billing Rate", IsRequired = true, DataType = "Decimal", ToolTip = "The hourly rate charged for this line item."},
new EBillSettingsValueView {Key = "Quantity", FriendlyName = "Hourly Units", IsRequired = true, DataType = "Decimal", ToolTip = "The time, in tenths of an hour, the taks took to complete."},
new EBillSettingsValueView {Key = "Initials", FriendlyName = "Timekeeper Initials", ObjectType = (short)BusinessViews.TimeEntryViewWithNarrative, ToolTip = "The initials or billing code for the specific timekeeper performing the activity."},
new EBillSettingsValueView {Key = "TaskCode", FriendlyName = "Task Code", ObjectType = (short)BusinessViews.TimeEntryViewWithNarrative, ToolTip = "The UTBMS task code for this fee line item.  This will be pre-pended to the description." },
new EBillSettingsValueView {Key = "ActivityCode", FriendlyName = "Activity Code", ObjectType = (short)BusinessViews.TimeEntryViewWithNarrative, ToolTip = "The UTBMS activity code for this fee line item.  This will be pre-pended to the description." },
new EBillSettingsValueView {Key = "ExpenseCode", FriendlyName = "Expense Code", ObjectType = (short)BusinessViews.TimeEntryViewWithNarrative, ToolTip = "The UTBMS expense code for this expense line item.  This will be pre-pended to the description."},
        };
        #endregion

        #region Constructors

        public LssProcessor(ICBRequestManager requestManager) : base(requestManager)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Yields every header key and then every line-item key. It enumerates lazily, so each read
        /// walks both static lists again.
        /// </summary>
        protected override IEnumerable<EBillSettingsValueView> AllKeys
        {
            get
            {
                foreach (var key in HeaderKeysAndDefaults)
                {
                    yield return key;
                }

                foreach (var key in LineItemKeysAndDefaults)
                {
                    yield return key;
                }
            }
        }

        protected override EBillResult GenerateEBill()
        {

            var output = new StringBuilder();
            var result = new EBillResult();

            // The header must be written before the two item sections, because all three append to
            // the same builder in file order.
            BuildHeader(ref output, ref result);
            AddLineItems("FEES", BillingEntryTypes.Time, ref output, ref result);
            AddLineItems("EXPENSES", BillingEntryTypes.Expense, ref output, ref result);

            // Collects each error type id once, even if many rows failed the same way.
            var distinctErrorTypes =
                result.Errors.Select(e => e.ErrorTypeId).Distinct();

            // The filter runs over ValidationTypes, so DistinctErrors follows that list's order,
            // not the order in which the errors were raised.
            result.DistinctErrors = EBillValidationType.ValidationTypes.Where(ve =>
                distinctErrorTypes.Contains(ve.TypeId)).ToList();


            // With SkipValidation set the bill counts as valid even when errors were recorded.
            // Those errors still stay in result.Errors.
            result.IsValid = SkipValidation || !result.Errors.Any();

            // When the bill is invalid, FileData is never assigned and keeps whatever value a new
            // EBillResult starts with.
            if (result.IsValid)
            {
                result.FileData = output.ToString();
            }

            return result;
        }

        private void BuildHeader(ref StringBuilder output, ref EBillResult result)
        {
            output.AppendLine("[HEADER]");
            var invoiceSequence = string.Empty;
            foreach (var key in HeaderKeysAndDefaults)
            {
                var headerValue = GetFormattedHeaderValueFromSetting(key, ref result);
                // Keeps the sequence value so the CustomerMatterID entry, which comes later in the
                // list, can test it.
                if (key.Key == "InvoiceSequence")
                {
                    invoiceSequence = headerValue;
                }
                // This check sees the value after it has been validated and formatted. For
                // example, with sequence "Initial" and an empty matter ID, the row becomes "N/A".
                // Any Required error for the empty ID has already been added by then.
                if (key.Key == "CustomerMatterID" && string.IsNullOrEmpty(headerValue) && MesaUtilsBase.StringsAreEqual("Initial", invoiceSequence))
                {
                    headerValue = "N/A";
                }
                output.AppendLine(headerValue);
            }
        }

        private void AddLineItems(string headerName, BillingEntryTypes entryType, ref StringBuilder output, ref EBillResult result)
        {
            // The section tag is written even when no line item matches, so both [FEES] and
            // [EXPENSES] always appear.
            output.AppendLine($"[{headerName}]");

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(InvoiceData.LineItems))
            {
                // A row belongs to a section only when its Class equals that section's entry type.
                // Items of any other class are written in neither section.
                foreach (var curLineItem in InvoiceData.LineItems.Where(l => l.Class == (int)entryType))
                {
                    AddLineItem(curLineItem, ref output, ref result);
                }
            }
        }

        /// <summary>
        /// Writes one row as Date|Initials|Price|Quantity|"description". A null item is skipped and
        /// produces no row and no error.
        /// </summary>
        private void AddLineItem(LineItemModel curLineItem, ref StringBuilder output, ref EBillResult result)
        {
            if (curLineItem == null)
                return;

            output.AppendFormat("{0}|", GetFormattedLineItemValueFromSetting(curLineItem, "Date", ref result));
            output.AppendFormat("{0}|", GetFormattedLineItemValueFromSetting(curLineItem, "Initials", ref result));
            output.AppendFormat("{0}|", GetFormattedLineItemValueFromSetting(curLineItem, "Price", ref result));
            output.AppendFormat("{0}|", GetFormattedLineItemValueFromSetting(curLineItem, "Quantity", ref result));
            output.AppendLine(GetLineItemDescription(curLineItem));
        }

        /// <summary>
        /// Dates and totals are computed from the invoice itself. Every other key is fetched
        /// through GetInvoiceValueBySettingKey. The returned text is the setting's formatted value,
        /// while the rule checks below use the raw value.
        /// </summary>
        private string GetFormattedHeaderValueFromSetting(EBillSettingsValueView key, ref EBillResult result)
        {
            var settingKey = key.Key;
            var curSetting = SettingsModel.SettingsValues[settingKey];

            var invoiceValue = string.Empty;
            switch (settingKey)
            {
                case "InvoiceDate":
                    invoiceValue = InvoiceData.IssueDate.ToString();
                    break;
                case "TotalFees":
                    // Sums Total over time items only. For example, items of 100.00 and 50.5 give
                    // 150.5 before formatting. With no line items the value stays empty.
                    if (!MesaUtilsBase.CollectionIsNullOrEmpty(InvoiceData.LineItems))
                        invoiceValue = InvoiceData.LineItems.Where(l => l.Class == (int)BillingEntryTypes.Time).Sum(l => l.Total).ToString();
                    break;
                case "TotalExpenses":
                    if (!MesaUtilsBase.CollectionIsNullOrEmpty(InvoiceData.LineItems))
                        invoiceValue = InvoiceData.LineItems.Where(l => l.Class == (int)BillingEntryTypes.Expense).Sum(l => l.Total).ToString();
                    break;
                case "InvoiceTotal":
                    // The invoice total comes from SubTotal, not from adding the two sums above.
                    invoiceValue = InvoiceData.SubTotal.ToString();
                    break;
                default:
                    invoiceValue = GetInvoiceValueBySettingKey(key.Key);
                    break;

            }

            // A required value that is empty is reported once, and the length check is then
            // skipped. Header errors use -1 for both positions because they are not tied to a row.
            if (curSetting.IsRequired && string.IsNullOrEmpty(invoiceValue))
            {
                result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, settingKey, settingKey));
            }
            else
            {
                // A MaxLength of zero or less means no limit. The limit applies to the raw text,
                // so formatting done afterwards can change the length without being checked.
                if (curSetting.MaxLength > 0 && invoiceValue != null)
                {
                    if (invoiceValue.Length > curSetting.MaxLength)
                    {
                        result.Errors.Add(EBillValidationType.MaxLength.ToError(-1, -1, settingKey, settingKey, curSetting.MaxLength));
                    }
                }
            }

            // The formatted value is returned even when errors were recorded, so the output keeps
            // growing whether or not the bill turns out valid.
            return curSetting.FormatValue(invoiceValue);
        }

        private string GetFormattedLineItemValueFromSetting(LineItemModel curLineItem, string settingKey, ref EBillResult result)
        {
            var curSetting = SettingsModel.SettingsValues[settingKey];

            // Keys other than the four handled below leave this empty. An empty value then only
            // matters if the setting is marked required.
            var lineItemValue = string.Empty;
            
            switch (settingKey)
            {
                case "Date":
                    lineItemValue = curLineItem.Date.ToString();
                    break;
                case "Price":
                    lineItemValue = curLineItem.Price.ToString();
                    break;
                case "Quantity":
                    lineItemValue = curLineItem.Quantity.ToString();
                    break;
                case "Initials":
                    // Time rows take initials from the field mapped in the setting. Every other
                    // class always gets the fixed text "XXX".
                    if (curLineItem.Class == (int)BillingEntryTypes.Time)
                        lineItemValue = curLineItem.GetFieldValue(curSetting.FieldId);
                    else
                        lineItemValue = "XXX";
                    break;
              
            }

            // Same rule as for header values: a missing required value is reported, or else the
            // raw length is checked, with -1 positions.
            if (curSetting.IsRequired && string.IsNullOrEmpty(lineItemValue))
            {
                result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, settingKey, settingKey));
            }
            else
            {
                if (curSetting.MaxLength > 0 && lineItemValue != null)
                {
                    if (lineItemValue.Length > curSetting.MaxLength)
                    {
                        result.Errors.Add(EBillValidationType.MaxLength.ToError(-1, -1, settingKey, settingKey, curSetting.MaxLength));
                    }
                }
            }

            return curSetting.FormatValue(lineItemValue);
        }

        /// <summary>
        /// Builds the quoted last column. It places the UTBMS codes in brackets in front of the
        /// description, unless the description already starts with "[".
        /// </summary>
        private string GetLineItemDescription(LineItemModel curLineItem)
        {
            var taskCode = string.Empty;
            var activityCode = string.Empty;

            // A description that already begins with a bracket gets no codes added, which keeps
            // codes from being added twice.
            if (!curLineItem.Description.StartsWith("["))
            {
                if (curLineItem.Class == (int)BillingEntryTypes.Expense)
                {
                    // An expense code fills the taskCode slot, so it prints in the first bracket
                    // position.
                    var curSetting = SettingsModel.SettingsValues["ExpenseCode"];
                    // An empty FieldId means no field is mapped for this code, and the code is
                    // left out.
                    if (!string.IsNullOrEmpty(curSetting.FieldId))
                    {
                        taskCode = curLineItem.GetFieldValue(curSetting.FieldId);
                    }
                }
                else if (curLineItem.Class == (int)BillingEntryTypes.Time)
                {
                    var curSetting = SettingsModel.SettingsValues["TaskCode"];
                    if (!string.IsNullOrEmpty(curSetting.FieldId))
                    {
                        taskCode = curLineItem.GetFieldValue(curSetting.FieldId);
                    }

                    curSetting = SettingsModel.SettingsValues["ActivityCode"];
                    if (!string.IsNullOrEmpty(curSetting.FieldId))
                    {
                        activityCode = curLineItem.GetFieldValue(curSetting.FieldId);
                    }

                }
            }

            // For example, task L110, activity A101 and description Review file give "[L110]
            // [A101] Review file", with the surrounding quotes.
            var output = new StringBuilder();
            output.Append("\"");
            if (!string.IsNullOrEmpty(taskCode))
            {
                output.Append($"[{taskCode}] ");
            }

            if (!string.IsNullOrEmpty(activityCode))
            {
                output.Append($"[{activityCode}] ");
            }

            output.Append(curLineItem.Description);
            output.Append("\"");

            // Line breaks are removed so that each item stays on the single output line that
            // AddLineItem ends with AppendLine.
            return output.ToString().Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Picks the default format for a data type, matched without regard to case. An empty or
        /// unknown type gets an empty string.
        /// </summary>
        protected override string GetDefaultFormat(string dataType)
        {
            if (string.IsNullOrEmpty(dataType))
            {
                return string.Empty;
            }

            switch (dataType.ToLower())
            {
                case "datetime":
                    return "MM/dd/yyyy";
                case "decimal":
                    // Always shows at least two decimal places and up to ten in all. For example,
                    // 150.5 gives "150.50" and 0.125 gives "0.125".
                    return "0.00######";
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
