using System;
using System.Collections.Generic;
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
    /// Plain stand-in for the server: answers the requests of this example (the e-bill setting, the
    /// invoice, server settings by key) from memory, behind the request manager the web app holds.
    /// </summary>
    internal class InMemoryServer : CBRestRequestManagerBase
    {
        private readonly Dictionary<string, object> _answers;

        public InMemoryServer(UserData session, Dictionary<string, object> answers) : base(session) { _answers = answers; }

        public override CBAPIResponse Request(CBAPIRequest request)
        {
            var response = new CBAPIResponse();
            if (_answers.TryGetValue(request.RequestMethod == "Get_GetServerSetting" ? (string)request[0] : request.RequestMethod, out object value)) response.Add(value);
            return response;
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1) { Console.Error.WriteLine("usage: mono WebAppExample.exe OUTPUT_FOLDER"); return 2; }
            Directory.CreateDirectory(args[0]);

            // The invoice: 2.5 hours of a timekeeper's work and a taxable filing fee.
            var invoice = new InvoiceModel { InvoiceId = Guid.NewGuid(), InvoiceNumber = "1001", IssueDate = "2024-03-31", TaxRate = 0.05m };
            invoice.LineItems = new List<LineItemModel> {
                new LineItemModel { Class = 1, Date = new DateTime(2024, 3, 4), Description = "Draft motion to dismiss", Quantity = 2.5m, Price = 250m,
                    AdditionalFields = new List<BasicField> { new BasicField { FieldId = "32:1500", DisplayValue = "AB" } } },
                new LineItemModel { Class = 2, Date = new DateTime(2024, 3, 8), Description = "Court filing fee", Quantity = 1m, Price = 75m, IsTaxable = true },
            };
            // The firm's LEDES 1998B e-bill template: fixed values, a server setting and a line item field.
            var setting = new EBillSetting { id = 1, Format = EBillFormats.LEDES1998B, Extension = ".txt", Settings = new List<EbillSettingsValue>
            {
                new EbillSettingsValue { Key = "INVOICE_NUMBER", TextValue = invoice.InvoiceNumber },
                new EbillSettingsValue { Key = "CLIENT_ID", TextValue = "ACME" },
                new EbillSettingsValue { Key = "LAW_FIRM_MATTER_ID", TextValue = "ACME-0042" },
                new EbillSettingsValue { Key = "BILLING_START_DATE", TextValue = "2024-03-01" },
                new EbillSettingsValue { Key = "BILLING_END_DATE", TextValue = "2024-03-31" },
                new EbillSettingsValue { Key = "LAW_FIRM_ID", TorlaroSettingKey = "LawFirmTaxId" },
                new EbillSettingsValue { Key = "TIMEKEEPER_ID", FieldId = "32:1500" },
            } };
            var server = new InMemoryServer(new UserData(), new Dictionary<string, object> {
                ["Get_GetEntityById"] = setting, ["Get_GetInvoiceModelDetails"] = invoice, ["LawFirmTaxId"] = "12-3456789" });

            EBillResult ebill = EbillProcessor.GenerateEBill(server, setting.id, invoice.InvoiceId);
            if (!ebill.IsValid) { Console.Error.WriteLine(ebill.GeneralErrorMessage ?? string.Join("; ", ebill.Errors.Select(e => e.Message))); return 1; }
            string ebillPath = Path.Combine(args[0], ebill.FileName);
            File.WriteAllText(ebillPath, ebill.FileData);
            Console.WriteLine("LEDES 1998B e-bill: " + ebillPath);

            // The invoice's entries grid as the page showed it, exported to Excel.
            var grid = new CBCustomizeListModel { GridColumns = new[] {
                new FieldInformation { FieldId = "date", Label = "Date", DataType = "Date", FormatString = "d" },
                new FieldInformation { FieldId = "text", Label = "Description", DataType = "String" },
                new FieldInformation { FieldId = "total", Label = "Amount", DataType = "Numeric", FormatString = "C2" },
            } };
            BasicObject[] rows = invoice.LineItems.Select(item => new BasicObject { Fields = new List<BasicField> {
                new BasicField { FieldId = "date", DataValue = item.Date.ToString("yyyy-MM-dd") }, new BasicField { FieldId = "text", DisplayValue = item.Description },
                new BasicField { FieldId = "total", DataValue = item.Total.ToString(CultureInfo.InvariantCulture) } } }).ToArray();
            var excel = new MemoryStream();
            new ExportHelper(server).CreateCustomGridExport(ref excel, "Invoice " + invoice.InvoiceNumber, grid, rows, out string contentType, out string fileExt);
            string excelPath = Path.Combine(args[0], $"Invoice{invoice.InvoiceNumber}.{fileExt}");
            File.WriteAllBytes(excelPath, excel.ToArray());
            Console.WriteLine($"Excel export ({contentType}): {excelPath}");
            return 0;
        }
    }
}
