/*
 * Builds a LEDES 1998B export of one invoice as pipe-delimited text, checking required and
 * maximum-length columns as it goes. The constructor fills KeysAndDefaults with one column
 * definition per field, some carrying a lambda that derives the value from the line item, the
 * discount flag or a base value. GenerateEBill writes the version line and a header of the
 * settings' displayed keys. It then calls PrintLedesColumnsForLineItem once per invoice line item,
 * and once more for a synthetic discount line when DiscountTotal is positive. Each call appends
 * one row and adds validation errors to the shared EBillResult, whose FileData is filled only when
 * the result is valid or validation is skipped.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.GalreTec
{
    /// <summary>
    /// This class will handle the export of an invoice in Ledes1998B standard format
    /// </summary>
    public class Ledes1998BProcessor : EbillProcessor
    {
        /// <summary>
        /// Written as the first line of the output, followed by "[]"; the constructor sets it to
        /// "LEDES1998B", and derived classes can change it.
        /// </summary>
        protected string LedesVersionId { get; set; }

        /// <summary>
        /// Exposes KeysAndDefaults through the base class member, so both names refer to one list.
        /// </summary>
        protected override IEnumerable<EBillSettingsValueView> AllKeys => KeysAndDefaults;

        /// <summary>
        /// Order matters: PrintLedesColumnsForLineItem walks this list by index, and that index
        /// becomes the column's position in each data row and the ColumnIndex in errors.
        /// </summary>
        protected List<EBillSettingsValueView> KeysAndDefaults { get; } = new List<EBillSettingsValueView>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requestManager">The request manager</param>
        public Ledes1998BProcessor(ICBRequestManager requestManager) : base(requestManager)
        {
            LedesVersionId = "LEDES1998B";

            // Each entry pairs a key with display metadata. Where the base value comes from is
            // decided by ObjectType in PrintLedesColumnsForLineItem: 30 reads
            // GetInvoiceValueBySettingKey, and 32 reads the setting's text or a line item field.
            KeysAndDefaults.AddRange(new[]
            {
                new EBillSettingsValueView((a, b, c, d) => InvoiceData.IssueDate)
                {
                    // Its lambda ignores all four arguments, so every row, the discount row
                    // included, carries the invoice's IssueDate.
                    Key = "INVOICE_DATE",
                    FriendlyName = "Invoice Date",
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The invoice date",
                },
                
                new EBillSettingsValueView
                {
                    Key = "INVOICE_NUMBER",
                    FriendlyName = "Invoice Number",
                    ObjectType = 30,
                    IsRequired = true,
                    ToolTip = "The alphanumeric, law firm assigned invoice number or code",
                },
                
                new EBillSettingsValueView
                {
                    Key = "CLIENT_ID",
                    FriendlyName = "Client ID",
                    ObjectType = 30,
                    IsRequired = true,
                    ToolTip = "The law firm assigned client code"
                },
                
                new EBillSettingsValueView
                {
                    Key = "LAW_FIRM_MATTER_ID",
                    FriendlyName = "Law Firm Matter ID",
                    ObjectType = 30,
                    IsRequired = true,
                    ToolTip = "The law firm assigned matter code"
                },
                
                new EBillSettingsValueView((lineItemModel, b, isDiscountLine, d) =>
                {
                    // On the discount row this column carries that row's own Total; ordinary rows
                    // all repeat InvoiceData.InvoiceTotal.
                    if (isDiscountLine)
                    {
                        return lineItemModel.Total.ToString();
                    }

                    return InvoiceData.InvoiceTotal.ToString();
                })

                {
                    Key = "INVOICE_TOTAL",
                    FriendlyName = "Invoice Total",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The sum of all LINE_ITEM_TOTAL values in this invoice",
                },
                
                new EBillSettingsValueView
                {
                    Key = "BILLING_START_DATE",
                    FriendlyName = "Billing Start Date",
                    ObjectType = 30,
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The starting date for the billing period",
                },
                
                new EBillSettingsValueView
                {
                    Key = "BILLING_END_DATE",
                    FriendlyName = "Billing End Date",
                    ObjectType = 30,
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The ending date for the billing period",
                },
                
                new EBillSettingsValueView
                {
                    Key = "INVOICE_DESCRIPTION",
                    FriendlyName = "Invoice Description",
                    ObjectType = 30,
                    ToolTip = "A descriptive summary of work performed which is charged on this invoice during the applicable billing period"
                },
                
                new EBillSettingsValueView( (a, lineItemNumber, b, c) =>
                {
                    // The "F0" format prints the number with no decimal places, so the third line
                    // item yields "3"; the discount row takes the number after the last real item.
                    return lineItemNumber.ToString("F0");
                })
                {
                    Key = "LINE_ITEM_NUMBER",
                    FriendlyName = "Line Item Number",
                    IsRequired = true,
                    ToolTip = "The sequence number of this line item. This number must be unique for each line item in an " +
                           "invoice.",
                },
                new EBillSettingsValueView((lineItemModel, a, isDiscountLine, b)
                    =>
                {
                    
                    // Ordinary lines with Class 2 yield "E", and all other ordinary lines yield
                    // "F"; the discount line always yields "IF".
                    return !isDiscountLine ? lineItemModel.Class == 2 ? "E" : "F" : "IF";
                })
                {
                    Key = "EXP/FEE/INV_ADJ_TYPE",
                    FriendlyName = "Line Item Type",
                    IsRequired = true,
                    ToolTip = "An identifier indicating whether the line item is an expense ('E'), a fee ('F'), an invoice-level " +
                          "adjustment on fees ('IF'), or an invoice-level adjustment on expenses ('IE').  This is normally auto generated and we recommend you NOT customize a field for this to pull from.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, isDiscountLine, b) =>
                {
                    // Empty on the discount line, which carries no quantity. Whether that counts
                    // as missing depends on the IsRequired flag of the matching entry in
                    // SettingsModel.SettingsValues.
                    if (isDiscountLine)
                    {
                        return "";

                    }
                    return lineItemModel.Quantity.ToString();
                })
                {
                    Key = "LINE_ITEM_NUMBER_OF_UNITS",
                    FriendlyName = "Line Item Hours/Quantity",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The number of units billed on this line item. For fee items, this is the number of " +
                          "hours being billed. For expense items, this is the number of items being expensed.",
                },
                new EBillSettingsValueView((lineItemModel, a, b, c) =>
                {
                    // Unlike the unit and cost columns, this one does not check the discount flag,
                    // so the discount row prints its Adjustment too.
                    return lineItemModel.Adjustment.ToString();
                })
                {
                    Key = "LINE_ITEM_ADJUSTMENT_AMOUNT",
                    FriendlyName = "Line Item Adjustment Amount",
                    DataType = "Decimal",
                    ToolTip = "The numerical value of any adjustment applied to this line item. A positive " +
                          "value indicates a premium, a negative value indicates a discount.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, b, c) =>
                {
                    // Printed for every row including the discount row, where the INVOICE_TOTAL
                    // column uses this same Total value.
                    return lineItemModel.Total.ToString();
                })
                {
                    Key = "LINE_ITEM_TOTAL",
                    FriendlyName = "Line Item Total",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The numerical value of this line item.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, b, c) =>
                {
                    // On the discount line this is the date parsed from BILLING_END_DATE in
                    // GenerateEBill.
                    return lineItemModel.Date.ToString();
                })
                {
                    Key = "LINE_ITEM_DATE",
                    FriendlyName = "Line Item Date",
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The date the fees/expenses were incurred. Typically, this date is between the " +
                          "BILLING_START_DATE and the BILLING_END_DATE.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, b, baseValue) =>
                {
                    // Only lines with Class 1 keep the base value (configured text or line item
                    // field); other classes get an empty column. The activity code below follows
                    // the same rule.
                    return lineItemModel.Class == 1 ? baseValue : "";
                })
                {
                    Key = "LINE_ITEM_TASK_CODE",
                    FriendlyName = "Line Item Task Code",
                    ObjectType = 32,
                    ToolTip = "The task code (e.g., using the UTBMS code set) for this line item.",
                },
                
                new EBillSettingsValueView( (lineItemModel, a, b, baseValue) =>
                {
                    // The mirror of the task code: only Class 2 lines keep the base value, so no
                    // line fills both the task code and expense code columns.
                    return lineItemModel.Class == 2 ? baseValue : "";
                })
                {
                    Key = "LINE_ITEM_EXPENSE_CODE",
                    FriendlyName = "Line Item Expense Code",
                    ObjectType = 32,
                    ToolTip = "The expense code (e.g., using the UTBMS code set) for this expense line item.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, b, baseValue) =>
                {
                    return lineItemModel.Class == 1 ? baseValue : "";
                })
                {
                    Key = "LINE_ITEM_ACTIVITY_CODE",
                    FriendlyName = "Line Item Activity Code",
                    ObjectType = 32,
                    ToolTip = "The activity code (e.g., using the UTBMS code set) for this fee line item.",
                },
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_ID",
                    FriendlyName = "Timekeeper ID",
                    ObjectType = 32,
                    ToolTip = "A unique identifier for the timekeeper for this line entry. Typically, the identifier " +
                          "used here is the primary key for a timekeeper used in a law firm’s financial system " +
                          "(e.g., an employee number, initials, or anything else so long as it uniquely identifies a " +
                          "particular timekeeper).",
                },
                new EBillSettingsValueView((lineItemModel, a, b, c) =>
                {
                    // The description is passed through unchanged; for the discount line it is
                    // "Discount".
                    return lineItemModel.Description;
                })
                {
                    Key = "LINE_ITEM_DESCRIPTION",
                    FriendlyName = "Line Item Description",
                    ToolTip = "Free form description of this line item.",
                },
                
                new EBillSettingsValueView
                {
                    Key = "LAW_FIRM_ID",
                    FriendlyName = "Law Firm ID",
                    IsRequired = true,
                    ToolTip = "An identifier uniquely identifying the sending law firm. The law firm's Federal " +
                          "Taxpayer ID must be used if the law firm has one.",
                },
                
                new EBillSettingsValueView((lineItemModel, a, isDiscountLine, b) =>
                {
                    // The discount line has no unit price, so this column is left empty for it
                    // rather than printing Price.
                    if (isDiscountLine)
                    {
                        return "";
                    }

                    return lineItemModel.Price.ToString();
                })
                {
                    Key = "LINE_ITEM_UNIT_COST",
                    FriendlyName = "Line Item Unit Cost",
                    DataType = "Decimal",
                    ToolTip = "The standard (i.e., undiscounted) unit cost of the line item. For fees, this would be the " +
                          "hourly rate. For expenses, this would be the cost per unit.",
                },
                
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_NAME",
                    FriendlyName = "Timekeeper Name",
                    ObjectType = 32,
                    ToolTip = "The name of a timekeeper. Names must be entered Last name first, then a comma, followed by " +
                          "First name."
                },
                
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_CLASSIFICATION",
                    FriendlyName = "Timekeeper Classification",
                    ObjectType = 32,
                    ToolTip = "The staff classification of a timekeeper. A full list of the codes to use can be found in the " +
                          "LEDES Revised Timekeeper Classifications Reference Document available on LEDES.org."
                },
                
                new EBillSettingsValueView
                {
                    Key = "CLIENT_MATTER_ID",
                    FriendlyName = "Client Matter ID",
                    ObjectType = 30,
                    ToolTip = "The client assigned matter code.",
                },
            });
        }

        /// <summary>
        /// Gets the default format given the available dataType
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns>The default format</returns>
        protected override string GetDefaultFormat(string dataType)
        {
            // Null or empty data types, and any type other than the two below, get no format.
            if (string.IsNullOrEmpty(dataType))
                return string.Empty;

            // Compared in lower case, so "DateTime", "DATETIME" and "datetime" all match.
            switch (dataType.ToLower())
            {
                case "datetime":
                    // A four-digit year, two-digit month and two-digit day run together with no
                    // separators.
                    return "yyyyMMdd";
                case "decimal":
                    // At least two and at most four decimal places: 12.5 becomes "12.50" and
                    // 1.23456 becomes "1.2346".
                    return "0.00##";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Generates the EBill
        /// </summary>
        /// <returns></returns>
        protected override EBillResult GenerateEBill()
        {
            // Checked before any output is built, so a missing law firm ID stops the export with
            // an exception rather than a validation error.
            if (string.IsNullOrEmpty(SettingsModel.SettingsValues["LAW_FIRM_ID"].TextValue))
            {
                throw new Exception("Your Law Firm ID has not been configured.  This is required when exporting to a " +
                                    "LEDES 1998B standard file.");
            }

            // Collects errors from every row, since it is passed by reference to each
            // PrintLedesColumnsForLineItem call.
            var result = new EBillResult();

            var sb = new StringBuilder();

            //Add the first two lines of the file
            sb.AppendLine($"{LedesVersionId}[]");
            // The header lists the displayed key of each settings value in SettingsValues order,
            // separated by "|". colCount only keeps a separator off the first key, so keys A, B
            // and C become "A|B|C".
            var colCount = 0;
            foreach (var row in SettingsModel.SettingsValues.Values)
            {
                if (colCount > 0)
                {
                    sb.Append("|");
                }

                sb.Append(row.DisplayedKey);
                colCount++;
            }

            //Add the new line
            sb.AppendLine("[]");

            // With no invoice or no line items, only the two header lines are written, and no
            // discount line is added either.
            if (InvoiceData != null && !MesaUtilsBase.CollectionIsNullOrEmpty(InvoiceData.LineItems))
            {
                //Handle the line items 
                int lineItemNum = 1;


                // lineItemNum starts at 1 and rises by one per item, so after three items it is 4,
                // the number the discount line then takes.
                foreach (var ili in InvoiceData.LineItems)
                {
                    PrintLedesColumnsForLineItem(ili, lineItemNum, ref result, ref sb);
                    lineItemNum++;
                }

                //if there is a discount, then this is actually in another line item
                if (InvoiceData.DiscountTotal > 0)
                {
                    // The discount becomes its own row. A DiscountTotal of 150 gives a line with
                    // FlatRateAdjustment -150, the description "Discount" and the billing end date
                    // as its date.
                    var endDate = GetInvoiceValueBySettingKey("BILLING_END_DATE");
                    var discountLineItem = new LineItemModel()
                    {
                        FlatRateAdjustment = -InvoiceData.DiscountTotal,
                        Description = "Discount",
                        Date = MesaUtilsBase.ParseDate(endDate),
                    };

                    // The true flag makes the column lambdas switch to their discount behavior,
                    // such as "IF" for the line type and empty units and unit cost.
                    PrintLedesColumnsForLineItem(discountLineItem, lineItemNum, ref result, ref sb, true);
                }
            }

            // Reduces the errors to their distinct type IDs and keeps the matching entries from
            // EBillValidationType.ValidationTypes, so each error type is listed once however many
            // rows hit it.
            var distinctErrorTypes = result.Errors.Select(e => e.ErrorTypeId).Distinct();

            result.DistinctErrors = EBillValidationType.ValidationTypes.Where(ve => distinctErrorTypes.Contains(ve.TypeId)).ToList();

            // Rows are always built, but the text is handed back only when no row marked the
            // result invalid or when SkipValidation is set; otherwise FileData is not assigned
            // here.
            if (result.IsValid || SkipValidation)
            {
                result.FileData = sb.ToString();
            }


            return result;
        }


        /// <summary>
        /// Prints the EDI/LEDES columns for a particular line item
        /// </summary>
        /// <param name="curLineItem">The current line item</param>
        /// <param name="lineItemNum">The line item num</param>
        /// <param name="validationResult">The validation result object</param>
        /// <param name="output">The output to print the line to</param>
        /// <param name="isDiscountLine">Whether or not this a discount line</param>
        private void PrintLedesColumnsForLineItem(LineItemModel curLineItem,
            int lineItemNum, ref EBillResult validationResult, ref StringBuilder output, bool isDiscountLine = false)
        {

            // Created fresh for each call, so it only suppresses repeat errors within this one
            // row.
            HashSet<string> invoiceLevelErrorCols = new HashSet<string>();
            // RowIndex is zero-based: line item 1 becomes row 0, and errors use the same index.
            var exportRow = new EBillExportRow()
            {
                RowIndex = lineItemNum - 1
            };

            for (int i = 0; i < KeysAndDefaults.Count; i++)
            {
                var ebillExportModel = KeysAndDefaults[i].Key;
                // The data, flags and lambda used for this column come from the setting stored
                // under the key in SettingsModel.SettingsValues. The KeysAndDefaults entry itself
                // supplies only the key and its position.
                var settingsValue = SettingsModel.SettingsValues[ebillExportModel];
                var baseValue = settingsValue.TextValue ?? "";
                // ObjectType 30 reads an invoice-level value by key. ObjectType 32 prefers the
                // setting's own text and falls back to the line item's field named by FieldId. Any
                // other type keeps the text, with null made empty.
                switch (settingsValue.ObjectType)
                {
                    case 30:
                        baseValue = GetInvoiceValueBySettingKey(settingsValue.Key);
                        break;
                    case 32:
                        baseValue = !string.IsNullOrEmpty(settingsValue.TextValue)
                            ? settingsValue.TextValue
                            : curLineItem.GetFieldValue(settingsValue.FieldId);
                        break;
                }

                // Receives the line, its number, the discount flag and the base value, in the same
                // order as the constructor's lambda parameters.
                var val = settingsValue.ProcessValue(
                    curLineItem, lineItemNum, isDiscountLine,
                    baseValue);

                //Check if it's required
                EBillValidationError error = null;
                // A required column that ends up null or empty gets a Required error. A non-empty
                // value is instead checked against MaxLength, so at most one error arises per
                // column.
                if (settingsValue.IsRequired && string.IsNullOrEmpty(val))
                {
                    error = EBillValidationError.Required(exportRow.RowIndex, i, settingsValue.DisplayedKey);
                }

                if (!string.IsNullOrEmpty(val))
                {
                    // A MaxLength of null or zero means no limit; with a limit of 10, an
                    // 11-character value is flagged.
                    if (settingsValue.MaxLength > 0 && val.Length > settingsValue.MaxLength)
                    {
                        error = EBillValidationError.MaxLength(exportRow.RowIndex, i, settingsValue.DisplayedKey, settingsValue.MaxLength.Value);
                    }
                }

                // After an error on an ObjectType 30 column is added, its key goes into
                // invoiceLevelErrorCols, and a key already there adds no further error in this
                // call.
                if (error != null && !invoiceLevelErrorCols.Contains(ebillExportModel))
                {
                    validationResult.Errors.Add(error);
                    if (settingsValue.ObjectType == 30)
                    {
                        invoiceLevelErrorCols.Add(ebillExportModel);
                    }
                }

                // The column record mirrors the printed text, with a null value stored as an empty
                // string.
                exportRow.Columns.Add(new EBillExportColumn
                {
                    RowIndex = exportRow.RowIndex,
                    ColumnIndex = i,
                    ColumnValue = val ?? "",
                });

                // Columns are joined by "|" with none before the first. A null val prints as
                // nothing, leaving an empty field between separators.
                if (i > 0)
                {
                    output.Append("|");
                }

                output.Append($"{val}");
            }

            //add the new line
            output.AppendLine("[]");

            // Any error in the shared result, including ones from earlier rows, marks it invalid
            // unless SkipValidation is set; this method never sets IsValid back to true.
            if (validationResult.Errors.Any() && !SkipValidation)
            {
                validationResult.IsValid = false;
            }


        }
    }
}
