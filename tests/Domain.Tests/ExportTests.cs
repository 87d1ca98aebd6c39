using System.IO;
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
            new ExportHelper(null, getCSV: true).CreateCustomGridExport(ref csv, "Clients", columns, rows, out string csvType, out string csvExt);
            var xlsx = new MemoryStream();
            new ExportHelper(null).CreateCustomGridExport(ref xlsx, "Clients", columns, rows, out string xlsxType, out string xlsxExt);

            Assert.Equal(("text/csv", "csv"), (csvType, csvExt));
            string[] lines = Encoding.ASCII.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            Assert.Equal("Clients,,", lines[0]);
            Assert.StartsWith("\"Run at ", lines[1]);
            Assert.Equal("Company,Balance due,Since", lines[3]);
            Assert.Equal("Acme,\"$1,234.50\",3/7/2024", lines[4]);
            // A missing field leaves its cell blank and keeps the columns in place.
            Assert.Equal("\"Roe, Inc.\",,", lines[5]);

            Assert.Equal("xlsx", xlsxExt);
            Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", xlsxType);
            using (var book = new XLWorkbook(new MemoryStream(xlsx.ToArray())))
            {
                IXLWorksheet sheet = book.Worksheet("Clients");
                Assert.Equal("Balance due", sheet.Cell(4, 2).GetString());
                Assert.Equal(1234.5, sheet.Cell(5, 2).GetDouble());
                Assert.Equal("$#,###,###,##0.00", sheet.Cell(5, 2).Style.NumberFormat.Format);
                Assert.Equal(new System.DateTime(2024, 3, 7), sheet.Cell(5, 3).GetDateTime());
            }
        }

        [Fact]
        public void AConflictCheckExportsOneRowPerMatchWithTheMatchAsText()
        {
            var matches = new[] { new ConflictCheckSearchResultItem { objectName = "Acme Corp", objectTypeName = "Company", fieldName = "Name", highlights = "<b>Acme</b> Corp & Co" } };

            var csv = new MemoryStream();
            new ExportHelper(new CBRestRequestManager(new Models.UserData { DisplayName = "Ada Baker" }), getCSV: true)
                .ConflictCheckExport(ref csv, "Conflict Check", "Search: Acme", matches, out string csvType, out string csvExt);

            string[] lines = Encoding.UTF8.GetString(csv.ToArray()).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            Assert.EndsWith(" by Ada Baker\",,,", lines[1]);
            Assert.Equal("Name,Type,Field,Match", lines[4]);
            Assert.Equal("Acme Corp,Company,Name,Acme Corp & Co", lines[5]);
        }

        [Fact]
        public void ASheetNameLongerThanAWorkbookAllowsIsCutTo31Characters()
        {
            var xlsx = new MemoryStream();
            new ExportHelper(null).CreateGeneratedChartOfAccountsTemplateExport(ref xlsx, out string contentType, out string fileExt);

            using (var book = new XLWorkbook(new MemoryStream(xlsx.ToArray())))
            {
                Assert.Equal("Import Chart of Accounts Templa", book.Worksheet(1).Name);
                Assert.Equal("AccountName", book.Worksheet(1).Cell(1, 1).GetString());
            }
        }

        private static BasicObject Row(params BasicField[] fields)
        {
            return new BasicObject { Fields = new System.Collections.Generic.List<BasicField>(fields) };
        }
    }
}
