/*
 * Drives EbillProcessor.GenerateEBill end to end against a ServerReplies and checks the files it
 * writes for LEDES 1998B, LEDES 98BI and LSS. It also checks the validation errors, the file name
 * and the results of a failed export. Every test builds the same three-entry invoice with
 * Invoice(), pairs it with a setting from Setting() or an inline EBillSetting in ServerWith(), and
 * reads the output back with Lines, Cells and Row. The firm tax id goes into server.Settings on
 * its own because the LAW_FIRM_ID value names that server setting instead of carrying text.
 * Leaving it out is what makes the missing-firm-id test fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Xunit;

namespace Domain.Tests
{
    public class EbillTests
    {
        /// <summary>
        /// Created once for the class, so every test stores the same id on its invoice and passes
        /// it to GenerateEBill.
        /// </summary>
        private static readonly Guid InvoiceId = Guid.NewGuid();
        /// <summary>
        /// Matches the id given to every EBillSetting built here and the id passed to
        /// GenerateEBill.
        /// </summary>
        private const int SettingId = 7;

        [Fact]
        public void Ledes1998BWritesOneRowPerVisibleLineItemUnderTheHeader()
        {
            ServerReplies server = ServerWith(Setting(EBillFormats.LEDES1998B), Invoice());
            server.Settings["FirmTaxId"] = "12-3456789";

            EBillResult result = EbillProcessor.GenerateEBill(server, SettingId, InvoiceId);

            Assert.True(result.IsValid, result.GeneralErrorMessage);
            // The invoice number 12/3 has its slash turned into an underscore, and the name comes
            // from the number because Invoice() sets no InvoiceName.
            Assert.Equal("Invoice12_3.txt", result.FileName);
            string[] lines = Lines(result.FileData);
            // Four lines: the format marker, the column header, and one row each for the fee and
            // the expense; the hidden Lunch entry adds none.
            Assert.Equal(4, lines.Length);
            Assert.Equal("LEDES1998B[]", lines[0]);
            Assert.StartsWith("INVOICE_DATE|INVOICE_NUMBER|CLIENT_ID|LAW_FIRM_MATTER_ID|INVOICE_TOTAL|", lines[1]);
            Assert.EndsWith("|TIMEKEEPER_NAME|TIMEKEEPER_CLASSIFICATION|CLIENT_MATTER_ID[]", lines[1]);
            // The hidden entry is left out; the total is 300 + 2.50 + 10% tax on the taxable 2.50.
            Assert.Equal("20240307|12/3|ACME|M-42|302.75|20240301|20240331||1|F|1.50|0.00|300.00|20240301|L110|||JD|Review file|12-3456789|200.00|||[]", lines[2]);
            // The expense row: 10 units at 0.25 give 2.50, its code comes from field 32:1502 into
            // the expense-code column, and its timekeeper cell is blank because the Copies entry
            // carries no 32:1500 field.
            Assert.Equal("20240307|12/3|ACME|M-42|302.75|20240301|20240331||2|E|10.00|0.00|2.50|20240302||E101|||Copies|12-3456789|0.25|||[]", lines[3]);
        }

        [Fact]
        public void Ledes98BIAddsTheInternationalColumnsAfterTheBaseOnes()
        {
            // Setting() supplies the base keys, and the extra text values fill columns that only
            // the 98BI layout has.
            ServerReplies server = ServerWith(Setting(EBillFormats.LEDES1998BI,
                Text("CLIENT_TAX_ID", "98-7654321"), Text("MATTER_NAME", "Acme v. Roe"), Text("INVOICE_CURRENCY", "USD"), Text("ACCOUNT_TYPE", "O")), Invoice());
            server.Settings["FirmTaxId"] = "12-3456789";

            EBillResult result = EbillProcessor.GenerateEBill(server, SettingId, InvoiceId);

            Assert.True(result.IsValid, result.GeneralErrorMessage);
            string[] lines = Lines(result.FileData);
            Assert.Equal("LEDES98BI V2[]", lines[0]);
            // Cells drops the trailing [] before splitting on the pipe, so header indexes line up
            // with row cells.
            string[] header = Cells(lines[1]);
            // CLIENT_MATTER_ID closes the 1998B layout at index 23, and the first added column
            // follows at 24.
            Assert.Equal("CLIENT_MATTER_ID", header[23]);
            Assert.Equal("PO_NUMBER", header[24]);
            Dictionary<string, string> fee = Row(header, lines[2]), expense = Row(header, lines[3]);
            Assert.Equal("JD", fee["TIMEKEEPER_ID"]);
            // The net total is 302.50, the fee's 300 plus the expense's 2.50, before the 0.25 tax
            // that makes the 1998B total 302.75.
            Assert.Equal("302.50", fee["INVOICE_NET_TOTAL"]);
            Assert.Equal("Acme v. Roe", fee["MATTER_NAME"]);
            // Client address columns fall back to the invoice's bill-to details.
            Assert.Equal("Acme Corp", fee["CLIENT_NAME"]);
            Assert.Equal("Boston", expense["CLIENT_CITY"]);
            // Ten percent of the expense's 2.50.
            Assert.Equal("0.25", expense["LINE_ITEM_TAX_TOTAL"]);
            // Only taxable lines are taxed, as in the invoice's own tax (the fee is not taxable).
            Assert.Equal("0.00", fee["LINE_ITEM_TAX_TOTAL"]);
        }

        [Fact]
        public void LssWritesTheHeaderThenFeesThenExpenses()
        {
            // LSS uses its own setting keys, so this setting is built inline instead of through
            // Setting(). It has no LAW_FIRM_ID, and the export is expected to succeed without a
            // FirmTaxId.
            var setting = new EBillSetting
            {
                id = SettingId, Format = EBillFormats.LSS, Extension = ".lss",
                Settings = new List<EbillSettingsValue>
                {
                    Text("ClientName", "Acme Corp"), Text("LawFirmName", "Smith & Lee"), Text("MatterName", "Acme v. Roe"),
                    Field("InvoiceNumber", 30, "30:3001"), Text("InvoiceSequence", "Initial"),
                    Field("Initials", 32, "32:1500"), Field("TaskCode", 32, "32:1501"), Field("ExpenseCode", 32, "32:1502"),
                }
            };

            EBillResult result = EbillProcessor.GenerateEBill(ServerWith(setting, Invoice()), SettingId, InvoiceId);

            Assert.True(result.IsValid, result.GeneralErrorMessage);
            Assert.Equal("Invoice12_3.lss", result.FileName);
            // The header section holds one value per line, with blank lines between some of them.
            // Its amounts are fees 300.00, expenses 2.50 and their sum 302.50, without tax. The
            // expense row shows XXX where the fee row shows JD because the Copies entry has no
            // 32:1500 field, and each description is quoted with its code in brackets.
            Assert.Equal(new[]
            {
                "[HEADER]", "Acme Corp", "", "Smith & Lee", "", "Acme v. Roe", "", "03/07/2024", "12/3", "",
                "300.00", "2.50", "302.50", "Initial", "N/A",
                "[FEES]", "03/01/2024|JD|200.00|1.50|\"[L110] Review file\"",
                "[EXPENSES]", "03/02/2024|XXX|0.25|10.00|\"[E101] Copies\"",
            }, Lines(result.FileData));
        }

        [Fact]
        public void ValidationErrorsWithholdTheFileUnlessSkippedAndADiscountBecomesAnAdjustmentRow()
        {
            InvoiceModel invoice = Invoice();
            invoice.DiscountAmount = 10m;
            // A MaxLength of 8 makes the 11-character description Review file too long, while the
            // 6-character Copies passes.
            var limited = new EbillSettingsValue { Key = "LINE_ITEM_DESCRIPTION", MaxLength = 8 };
            ServerReplies server = ServerWith(Setting(EBillFormats.LEDES1998B, limited), invoice);
            server.Settings["FirmTaxId"] = "12-3456789";

            EBillResult refused = EbillProcessor.GenerateEBill(server, SettingId, InvoiceId);

            Assert.False(refused.IsValid);
            Assert.Null(refused.FileData);
            // "Review file" is too long; the discount row has no units, which are required.
            Assert.Equal(new[] { "0:LINE_ITEM_DESCRIPTION:2", "2:LINE_ITEM_NUMBER_OF_UNITS:1" },
                refused.Errors.Select(e => $"{e.RowIndex}:{e.Key}:{e.ErrorTypeId}"));
            // The two errors fall on different rows and keys, so both remain distinct.
            Assert.Equal(2, refused.DistinctErrors.Count);

            // The same setting and invoice with skipValidation set produce the file despite the
            // errors.
            EBillResult skipped = EbillProcessor.GenerateEBill(server, SettingId, InvoiceId, skipValidation: true);

            string[] lines = Lines(skipped.FileData);
            // Five lines: marker, header, fee, expense, and the discount row added last.
            Assert.Equal(5, lines.Length);
            // The invoice total on every row drops by the discount, from 302.75 to 292.75.
            Assert.StartsWith("20240307|12/3|ACME|M-42|292.75|", lines[2]);
            Assert.Equal("20240307|12/3|ACME|M-42|-10.00|20240301|20240331||3|IF||0.00|-10.00|20240331|||||Discount|12-3456789||||[]", lines[4]);
        }

        [Fact]
        public void AMissingLawFirmIdFailsTheWholeExport()
        {
            // Setting() includes LAW_FIRM_ID pointing at FirmTaxId, but this server holds no such
            // setting.
            EBillResult result = EbillProcessor.GenerateEBill(ServerWith(Setting(EBillFormats.LEDES1998B), Invoice()), SettingId, InvoiceId);

            Assert.False(result.IsValid);
            Assert.Null(result.FileData);
            // Contains rather than Equal, so the message may carry further text.
            Assert.Contains("Your Law Firm ID has not been configured.", result.GeneralErrorMessage);
        }

        [Fact]
        public void TheFileIsNamedAfterTheInvoiceNameUnlessOldStyleNamesAreSet()
        {
            InvoiceModel invoice = Invoice();
            invoice.InvoiceName = "March/Acme";
            ServerReplies server = ServerWith(Setting(EBillFormats.LEDES1998B), invoice);
            server.Settings["FirmTaxId"] = "12-3456789";

            // The slash in March/Acme becomes an underscore.
            Assert.Equal("March_Acme.txt", EbillProcessor.GenerateEBill(server, SettingId, InvoiceId).FileName);
            // With this server setting the name goes back to Invoice plus the cleaned invoice
            // number.
            server.Settings["EBilling_OldStyleName"] = "true";
            Assert.Equal("Invoice12_3.txt", EbillProcessor.GenerateEBill(server, SettingId, InvoiceId).FileName);
        }

        [Fact]
        public void AMissingEBillSettingGivesAnInvalidResult()
        {
            // An empty ServerReplies returns no setting, so no processor can be chosen.
            EBillResult result = EbillProcessor.GenerateEBill(new ServerReplies(), SettingId, InvoiceId);

            Assert.False(result.IsValid);
            Assert.Null(result.FileData);
            Assert.Equal("No eBill processor was found for the specified settings", result.GeneralErrorMessage);
        }

        /// <summary>An invoice of a fee, a taxable expense and a hidden entry, as the server keeps it.</summary>
        internal static InvoiceModel Invoice()
        {
            // The invoice holds only its own figures; ServerWith attaches the extra fields each
            // request asks for.
            var invoice = new InvoiceModel
            {
                InvoiceId = InvoiceId, InvoiceNumber = "12/3", IssueDate = "2024-03-07", TaxRate = 0.1m,
                BillToInfo = new BillToFieldsSettings { BillToCompanyName = "Acme Corp", City = "Boston" },
            };
            // Review file is a fee of 1.5 × 200 = 300, Copies is a taxable expense of 10 × 0.25 =
            // 2.50, and Lunch is a hidden fee that every format must leave out. In the LSS output,
            // class 1 entries land under fees and class 2 under expenses.
            invoice.LineItems = new List<LineItemModel>
            {
                new LineItemModel { Class = 1, Date = new DateTime(2024, 3, 1), Description = "Review file", Quantity = 1.5m, Price = 200m },
                new LineItemModel { Class = 2, Date = new DateTime(2024, 3, 2), Description = "Copies", Quantity = 10m, Price = 0.25m, IsTaxable = true },
                new LineItemModel { Class = 1, Date = new DateTime(2024, 3, 3), Description = "Lunch", Quantity = 1m, Price = 999m, HideFromInvoice = true },
            };
            return invoice;
        }

        /// <summary>
        /// The server answers the e-bill setting and the invoice with the invoice and entry fields
        /// the request asks for (invoice number 30:3001, matter 30:3100; timekeeper 32:1500, task
        /// 32:1501, expense code 32:1502).
        /// </summary>
        private static ServerReplies ServerWith(EBillSetting setting, InvoiceModel invoice)
        {
            // Field values the server holds for the invoice; only those named by the request's
            // columns are returned.
            var invoiceFields = new[] { Value("30:3001", "12/3"), Value("30:3100", "M-42") };
            // Keyed by description, so every line item in the invoice needs an entry here or the
            // answer throws.
            var entryFields = new Dictionary<string, BasicField[]>
            {
                ["Review file"] = new[] { Value("32:1500", "JD"), Value("32:1501", "L110") },
                ["Copies"] = new[] { Value("32:1502", "E101") },
                ["Lunch"] = new[] { Value("32:1500", "JD") },
            };
            var server = new ServerReplies();
            // Every setting request gets this same setting back.
            server.Answer("Get_GetEntityById", setting);
            server.Answers["Get_GetInvoiceModelDetails"] = r =>
            {
                // r[4] holds the invoice-level columns the request asks for. The lists are
                // reassigned on each call, so a second GenerateEBill on the same invoice starts
                // from fresh fields.
                invoice.AdditionalFields = invoiceFields.Where(f => Asked(r[4], f)).ToList();
                foreach (LineItemModel item in invoice.LineItems)
                {
                    // r[2] holds the entry-level columns.
                    item.AdditionalFields = entryFields[item.Description].Where(f => Asked(r[2], f)).ToList();
                }
                return new object[] { invoice };
            };
            return server;
        }

        private static EBillSetting Setting(EBillFormats format, params EbillSettingsValue[] more)
        {
            var values = new List<EbillSettingsValue>
            {
                Field("INVOICE_NUMBER", 30, "30:3001"), Text("CLIENT_ID", "ACME"), Field("LAW_FIRM_MATTER_ID", 30, "30:3100"),
                Text("BILLING_START_DATE", "2024-03-01"), Text("BILLING_END_DATE", "2024-03-31"),
                new EbillSettingsValue { Key = "LAW_FIRM_ID", TorlaroSettingKey = "FirmTaxId" },
                Field("TIMEKEEPER_ID", 32, "32:1500"), Field("LINE_ITEM_TASK_CODE", 32, "32:1501"), Field("LINE_ITEM_EXPENSE_CODE", 32, "32:1502"),
            };
            // Extra values are appended after the nine base ones.
            values.AddRange(more);
            return new EBillSetting { id = SettingId, Format = format, Extension = ".txt", Settings = values };
        }

        /// <summary>
        /// A field counts as asked for only when the parameter is a GridColumn array naming its
        /// FieldId; any other parameter asks for nothing.
        /// </summary>
        private static bool Asked(object columns, BasicField field) => columns is GridColumn[] asked && asked.Any(c => c.FieldId == field.FieldId);
        private static BasicField Value(string fieldId, string value) => new BasicField { FieldId = fieldId, DataValue = value, DisplayValue = value };
        private static EbillSettingsValue Text(string key, string text) => new EbillSettingsValue { Key = key, TextValue = text };
        private static EbillSettingsValue Field(string key, short objectType, string fieldId) => new EbillSettingsValue { Key = key, ObjectType = objectType, FieldId = fieldId };
        /// <summary>
        /// Trailing line breaks are trimmed first so the final newline does not add an empty last
        /// element.
        /// </summary>
        private static string[] Lines(string file) => file.TrimEnd('\r', '\n').Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        /// <summary>
        /// Every row ends with the two characters [], which are cut off before splitting.
        /// </summary>
        private static string[] Cells(string line) => line.Substring(0, line.Length - 2).Split('|');

        private static Dictionary<string, string> Row(string[] header, string line)
        {
            string[] cells = Cells(line);
            // Each row must have exactly as many cells as the header, so no column has shifted
            // before headers and cells are zipped into a map.
            Assert.Equal(header.Length, cells.Length);
            return header.Zip(cells, (h, c) => new { h, c }).ToDictionary(p => p.h, p => p.c);
        }
    }
}
