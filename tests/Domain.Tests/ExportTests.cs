/*
 * Exercises ExportHelper's exports for custom grids, conflict-check results, the chart-of-accounts
 * template, the general-ledger report and the budget-versus-actual report. Each export writes into
 * a MemoryStream passed by ref, which the test reads back either as text split on CRLF or as a
 * ClosedXML workbook. The getCSV flag given at construction chooses CSV, otherwise XLSX, and each
 * export reports the content type and extension it used through out parameters. Every export but
 * the conflict check is given a null request manager. The conflict check needs one because its run
 * line names the user from the manager's UserData.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Domain.Tests
{
    public class ExportTests
    {
        [Fact]
        public void AGridExportsToCsvAndToXlsxWithItsTitleHeadersAndCells()
        {
            // String, numeric and date columns; the balance column's CustomLabel must win over its
            // Label in the headers.
            var columns = new CBCustomizeListModel
            {
                GridColumns = new[]
                {
                    new FieldInformation { FieldId = "2:1", Label = "Company", DataType = "String" },
                    new FieldInformation { FieldId = "2:9", Label = "Balance", CustomLabel = "Balance due", DataType = "Numeric", FormatString = "C2" },
                    new FieldInformation { FieldId = "2:7", Label = "Since", DataType = "Date", FormatString = "d" },
                }
            };
            var rows = new[]
            {
                Row(new BasicField { FieldId = "2:1", DisplayValue = "Acme" }, new BasicField { FieldId = "2:9", DataValue = "1234.5" }, new BasicField { FieldId = "2:7", DataValue = "2024-03-07" }),
                Row(new BasicField { FieldId = "2:1", DisplayValue = "Roe, Inc." }),
            };

            var csv = new MemoryStream();
            // Both exports get the same title, columns and rows; only the getCSV flag differs.
            new ExportHelper(null, getCSV: true).CreateCustomGridExport(ref csv, "Clients", columns, rows, out string csvType, out string csvExt);
            var xlsx = new MemoryStream();
            new ExportHelper(null).CreateCustomGridExport(ref xlsx, "Clients", columns, rows, out string xlsxType, out string xlsxExt);

            Assert.Equal(("text/csv", "csv"), (csvType, csvExt));
            // Decoded as ASCII, since none of these values has a non-ASCII character.
            string[] lines = Encoding.ASCII.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            // The title row is padded with commas to the three-column width.
            Assert.Equal("Clients,,", lines[0]);
            // The run stamp is quoted and its text varies, so only its start is checked.
            Assert.StartsWith("\"Run at ", lines[1]);
            Assert.Equal("Company,Balance due,Since", lines[3]);
            // 1234.5 with C2 becomes $1,234.50, quoted because it contains a comma, and the date
            // 2024-03-07 with format d prints as 3/7/2024.
            Assert.Equal("Acme,\"$1,234.50\",3/7/2024", lines[4]);
            // A missing field leaves its cell blank and keeps the columns in place.
            Assert.Equal("\"Roe, Inc.\",,", lines[5]);

            Assert.Equal("xlsx", xlsxExt);
            Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", xlsxType);
            using (var book = new XLWorkbook(new MemoryStream(xlsx.ToArray())))
            {
                IXLWorksheet sheet = book.Worksheet("Clients");
                // The workbook keeps the CSV layout, with headers on row 4 and data from row 5.
                Assert.Equal("Balance due", sheet.Cell(4, 2).GetString());
                // The numeric cell keeps its value as a number, and C2 becomes the spreadsheet
                // currency format checked next.
                Assert.Equal(1234.5, sheet.Cell(5, 2).GetDouble());
                Assert.Equal("$#,###,###,##0.00", sheet.Cell(5, 2).Style.NumberFormat.Format);
                Assert.Equal(new System.DateTime(2024, 3, 7), sheet.Cell(5, 3).GetDateTime());
            }
        }

        [Fact]
        public void AConflictCheckExportsOneRowPerMatchWithTheMatchAsText()
        {
            // The highlights hold HTML bold tags and an ampersand.
            var matches = new[] { new ConflictCheckSearchResultItem { objectName = "Acme Corp", objectTypeName = "Company", fieldName = "Name", highlights = "<b>Acme</b> Corp & Co" } };

            var csv = new MemoryStream();
            // This export reads the user's display name, so it gets a request manager built from
            // UserData instead of null.
            new ExportHelper(new CBRestRequestManager(new Models.UserData { DisplayName = "Ada Baker" }), getCSV: true)
                .ConflictCheckExport(ref csv, "Conflict Check", "Search: Acme", matches, out string csvType, out string csvExt);

            string[] lines = Encoding.UTF8.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            // The run line ends with the user's name, followed by padding to four columns.
            Assert.EndsWith(" by Ada Baker\",,,", lines[1]);
            Assert.Equal("Name,Type,Field,Match", lines[4]);
            // The bold tags are stripped and the ampersand is kept as is in the Match column.
            Assert.Equal("Acme Corp,Company,Name,Acme Corp & Co", lines[5]);
        }

        [Fact]
        public void ASheetNameLongerThanAWorkbookAllowsIsCutTo31Characters()
        {
            var xlsx = new MemoryStream();
            // The template's sheet title is longer than the 31-character sheet-name limit of a
            // workbook.
            new ExportHelper(null).CreateGeneratedChartOfAccountsTemplateExport(ref xlsx, out string contentType, out string fileExt);

            using (var book = new XLWorkbook(new MemoryStream(xlsx.ToArray())))
            {
                Assert.Equal("Import Chart of Accounts Templa", book.Worksheet(1).Name);
                Assert.Equal("AccountName", book.Worksheet(1).Cell(1, 1).GetString());
            }
        }

        [Fact]
        public void GeneralLedgerSubAccountLinesKeepTheirColumnsAndPrintOnceInCsv()
        {
            var report = new GeneralLedgerReport();
            // Account 1 has parent 0, accounts 2 and 3 sit under it, and 4 and 5 under 2 and 3,
            // giving a three-level tree.
            report.AccountOpeningBal.AddRange(new[] { Account(1, "Operating", 0), Account(2, "Fees", 1), Account(3, "Costs", 1), Account(4, "Fees Acme", 2), Account(5, "Costs Acme", 3) });
            // One item for account 1 nests lines for 2 and 3, each with one child, matching the
            // account tree; each line has its own reference number.
            report.Items.Add(Line(1, 300m, "", Line(2, 200m, "1001", Line(4, 200m, "1002")), Line(3, 100m, "1003", Line(5, 100m, "1004"))));

            var csv = new MemoryStream();
            new ExportHelper(null, getCSV: true).CreateGLReportExport(ref csv, report, "3/1/2024", "3/31/2024", false, out string csvType, out string csvExt);

            // UTF-8 is needed to read back the payee's accented characters.
            string[] lines = Encoding.UTF8.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            // Ref Number sits under its header, with Amount and Balance in the last two columns.
            Assert.Contains("Deposit,3/1/2024,Café Müller,1001,Retainer,Fees,$200.00,$200.00", lines);
            // Each sub-account is listed once, under its own parent.
            Assert.Single(lines, l => l.StartsWith("Fees Acme,"));
            Assert.Single(lines, l => l.StartsWith("Costs Acme,"));
        }

        [Fact]
        public void ABudgetParentWithoutFiguresKeepsItsRowAboveItsChild()
        {
            // Only the child carries yearly figures: 500 actual against a 400 budget, 100 over,
            // 1.25 of budget.
            var child = new BudgetWithSubAccountsLineItem { AccountName = "Fees Acme", GLActualVsBudgetValues = new List<GLActualVsBudgetValues>
                { new GLActualVsBudgetValues { YearlyActual = "500", YearlyBudget = "400", YearlyOverbud = "100", YearlyPerOfBud = "1.25" } } };
            // The parent has no GLActualVsBudgetValues, which is the case under test.
            var parent = new BudgetWithSubAccountsLineItem { AccountName = "Fees", ChildLines = new List<BudgetWithSubAccountsLineItem> { child } };
            var report = new GLBudget { GLActualVsBudgetHeaders = new List<GLActualVsBudgetHeader> { new GLActualVsBudgetHeader { ColumnHeader = "2024" } },
                GLBudgetSections = new List<GLBudgetSection> { new GLBudgetSection { AccountName = "Income", LineItems = new List<BudgetWithSubAccountsLineItem> { parent } } } };

            var csv = new MemoryStream();
            new ExportHelper(null, getCSV: true).CreateGLBudgetVsActualExport(ref csv, report, "1/1/2024", "12/31/2024", Interval.Yearly, "Plan", out string csvType, out string csvExt);

            string[] lines = Encoding.UTF8.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            // FindIndex returns -1 when no line starts with Fees, so the next check catches a
            // dropped parent row.
            int parentRow = System.Array.FindIndex(lines, l => l.StartsWith("Fees,"));
            Assert.True(parentRow > 0);
            // The child must print on the line directly under its parent.
            Assert.StartsWith("Fees Acme,", lines[parentRow + 1]);
        }

        [Fact]
        public void TabbedGridsDownloadAsAWorkbookEvenWhenCsvIsChosen()
        {
            // One grid named Contacts with one column; the grid name becomes the sheet name.
            var columns = new CBCustomizeListModel { GridName = "Contacts", GridColumns = new[] { new FieldInformation { FieldId = "4:1", Label = "Name", DataType = "String" } } };

            var file = new MemoryStream();
            // CSV is asked for, but the tabbed export still has to write a workbook.
            new ExportHelper(null, getCSV: true).CreateCustomGridTabsExport(ref file, new List<CBCustomizeListModel> { columns },
                new List<BasicObject[]> { new[] { Row(new BasicField { FieldId = "4:1", DisplayValue = "Ada Baker" }) } }, out string contentType, out string fileExt);

            Assert.Equal(("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx"), (contentType, fileExt));
            using (var book = new XLWorkbook(new MemoryStream(file.ToArray())))
            {
                // The single value sits on row 5, under the same rows above it as the single-grid
                // workbook.
                Assert.Equal("Ada Baker", book.Worksheet("Contacts").Cell(5, 1).GetString());
            }
        }

        private static BasicObject Row(params BasicField[] fields)
        {
            return new BasicObject { Fields = new System.Collections.Generic.List<BasicField>(fields) };
        }

        private static AccountOpeningBal Account(int id, string name, int parentId)
        {
            // Every account opens at $0.00, so opening balances do not vary between the rows
            // checked.
            return new AccountOpeningBal { AccountId = id, AccountName = name, ParentAccountId = parentId, BalanceString = "$0.00" };
        }

        private static AccountReportWithSubAccountsLineItem Line(int accountId, decimal amount, string refNumber, params AccountReportWithSubAccountsLineItem[] children)
        {
            // Amount and TotalAmount both take the line's own amount, and payee, date, notes and
            // account name repeat on every line, so rows differ only by reference number and
            // amount.
            return new AccountReportWithSubAccountsLineItem { AccountId = accountId, Amount = amount, TotalAmount = amount, AmountString = amount.ToString("C"), TransactionType = "Deposit",
                TransactionDate = "3/1/2024", Payee = "Café Müller", RefNumber = refNumber, TransactionNotes = "Retainer", Account = "Fees", ChildLines = children.ToList() };
        }
    }
}
