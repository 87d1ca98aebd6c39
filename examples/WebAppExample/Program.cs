using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Domain;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Models;

namespace WebAppExample
{
    /// <summary>
    /// Plays the web app against the server stand-in (stubs/MesaServer): logs in with the library's REST
    /// client, saves a time entry and a taxable expense on a matter and bills them on its invoice, then writes the invoice as
    /// a LEDES 1998B e-bill (the firm's template on the server) and its entries grid as an Excel export.
    /// </summary>
    internal static class Program
    {
        /// <summary>The matter "Acme v. Globex" and its invoice #1001 in the stand-in's data file.</summary>
        private static readonly Guid MatterId = new Guid("3c0a1b2d-0000-4000-8000-000000100101");
        private static readonly Guid InvoiceId = new Guid("3c0a1b2d-0000-4000-8000-000000003001");
        private const int EBillTemplateId = 1;

        private static int Main(string[] args)
        {
            if (args.Length != 4) { Console.Error.WriteLine("usage: mono WebAppExample.exe PORT USER PASSWORD OUTPUT_FOLDER"); return 2; }
            Directory.CreateDirectory(args[3]);

            var server = new CBRestRequestManager(null) { ServerAddress = $"http://127.0.0.1:{args[0]}/crm/api" };
            Guid userId;
            try { server.Login(args[1], args[2], "WebAppExample", false, out userId); }
            catch (CBException refused) { Console.Error.WriteLine(refused.Message); return 1; }
            Console.WriteLine("Logged in as " + server.UserData.DisplayName);

            // 2.5 hours of the user's work and a taxable filing fee on the matter.
            var billing = new BillingHelper(server, null);
            foreach (TimeExpense entry in new[] {
                new TimeExpense { TimeExpenseType = (int)ProductTypes.Time, EntryDate = "2026-12-04", User = userId, LinkedObject = MatterId,
                    SelectedProduct = new ProductModel { Name = "Legal services" }, Description = "Draft motion to dismiss", Quantity = 2.5m, ActualQuantity = 2.5m, Rate = 250m },
                new TimeExpense { TimeExpenseType = (int)ProductTypes.Expense, EntryDate = "2026-12-08", User = userId, LinkedObject = MatterId,
                    SelectedProduct = new ProductModel { Name = "Filing fee" }, Description = "Court filing fee", Quantity = 1m, ActualQuantity = 1m, Rate = 75m, Taxable = true } })
            {
                CBObjectData saved = billing.SaveTimeExpenseToDb(entry);
                // Billed on the matter's invoice, as the invoice page attaches an unbilled entry.
                billing.SaveExistingEntries(null, new[] { new LineItemModel { ID = saved.ID } }, null, InvoiceId, false, Guid.Empty);
                Console.WriteLine($"Saved entry {saved.Name} ({saved.ID})");
            }

            EBillResult ebill = EbillProcessor.GenerateEBill(server, EBillTemplateId, InvoiceId);
            if (!ebill.IsValid) { Console.Error.WriteLine(ebill.GeneralErrorMessage ?? string.Join("; ", ebill.Errors.Select(e => e.Message))); return 1; }
            string ebillPath = Path.Combine(args[3], ebill.FileName);
            File.WriteAllText(ebillPath, ebill.FileData);
            Console.WriteLine("LEDES 1998B e-bill: " + ebillPath);

            // The invoice's entries grid as the page shows it, exported to Excel.
            InvoiceModel invoice = server.GetModelDetails(InvoiceId, null, null, null, false);
            var grid = new CBCustomizeListModel { GridColumns = new[] {
                new FieldInformation { FieldId = "date", Label = "Date", DataType = "Date", FormatString = "d" },
                new FieldInformation { FieldId = "text", Label = "Description", DataType = "String" },
                new FieldInformation { FieldId = "total", Label = "Amount", DataType = "Numeric", FormatString = "C2" },
            } };
            BasicObject[] rows = invoice.LineItems.Select(item => new BasicObject { Fields = new System.Collections.Generic.List<BasicField> {
                new BasicField { FieldId = "date", DataValue = item.Date.ToString("yyyy-MM-dd") }, new BasicField { FieldId = "text", DisplayValue = item.Description },
                new BasicField { FieldId = "total", DataValue = item.Total.ToString(CultureInfo.InvariantCulture) } } }).ToArray();
            var excel = new MemoryStream();
            new ExportHelper(server).CreateCustomGridExport(ref excel, "Invoice " + invoice.InvoiceNumber, grid, rows, out string contentType, out string fileExt);
            string excelPath = Path.Combine(args[3], $"Invoice{invoice.InvoiceNumber}.{fileExt}");
            File.WriteAllBytes(excelPath, excel.ToArray());
            Console.WriteLine($"Excel export ({contentType}): {excelPath}");
            server.Logout();
            return 0;
        }
    }
}
