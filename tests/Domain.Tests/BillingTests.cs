/*
 * Checks billing rules in two ways: invoice totals worked out in memory by InvoiceModel, and
 * BillingHelper calls whose effects are read back. Most helper calls run against a StandIn server
 * that each test creates and disposes. The check-wording test instead uses a ServerReplies
 * manager, which answers every request with an empty reply. Each StandIn test adds its own entries
 * through SaveTime, SaveCheck or SaveLineItem before reading, so no test depends on data left by
 * another. Test parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Domain.Tests
{
    public class BillingTests
    {
        [Fact]
        public void InvoiceTotalsTaxTheTaxableEntriesAndTakeOffTheDiscount()
        {
            // DiscountableTotal is set directly rather than taken from the line items, so the 10%
            // rate gives 0.1 × 300 = 30, not a share of the 302.50 subtotal.
            var invoice = new InvoiceModel { TaxRate = 0.0825m, DiscountRate = 0.1m, DiscountableTotal = 300m };
            invoice.LineItems = new List<LineItemModel>
            {
                new LineItemModel { Class = 1, Quantity = 1.5m, Price = 200m, IsTaxable = true },
                new LineItemModel { Class = 2, Quantity = 10m, Price = 0.25m, IsTaxable = true },
                new LineItemModel { Class = 1, Quantity = 1m, Price = 100m, IsNonBillable = true },
            };

            // 1.5 × 200 = 300 plus 10 × 0.25 = 2.50; the non-billable 100 entry is left out.
            Assert.Equal(302.50m, invoice.SubTotal);
            // 0.0825 × 302.50 = 24.95625, rounded to cents.
            Assert.Equal(24.96m, invoice.Tax);
            Assert.Equal(30m, invoice.DiscountTotal);
            // 302.50 + 24.96 − 30.
            Assert.Equal(297.46m, invoice.InvoiceTotal);
            // With no rate, the fixed discount amount applies.
            invoice.DiscountRate = 0m;
            invoice.DiscountAmount = 12.5m;
            // 302.50 + 24.96 − 12.50.
            Assert.Equal(314.96m, invoice.InvoiceTotal);
        }

        [Fact]
        public void AnInvoicesLineItemsAndAMattersUnbilledEntriesAreReadBackAsSaved()
        {
            using (var server = new StandIn())
            {
                server.SaveTime("Draft motion", 2m, 250m, billed: false);
                var billing = new BillingHelper(server.Client, null);
                // The item is linked to the same matter as the time entry and is billed on the
                // invoice at 1 × 300.
                billing.SaveLineItem(StandIn.Invoice, new LineItemModel { Class = 1, Date = new DateTime(2026, 12, 11), User = server.UserId, LinkedObjectId = StandIn.Matter,
                    ProductId = new Guid("3c0a1b2d-0000-4000-8000-000000003101"), Description = "Research", Quantity = 1m, Price = 300m, RateType = BillingRateTypes.MatterTimekeeper });

                List<LineItemModel> lines = billing.GetInvoiceLineItems(StandIn.Invoice, null, null, null, null, 0, 0, out int total);
                // The invoice lists only the entry billed on it.
                Assert.Equal(1, total);
                Assert.Equal("Research", Assert.Single(lines).Description);
                Assert.Equal(300m, lines[0].Total);
                Assert.Equal(BillingRateTypes.MatterTimekeeper, lines[0].RateType);
                // Only the entry put on no invoice is unbilled.
                LineItemModel unbilled = Assert.Single(billing.GetUnbilledLineItems(null, null, null, null, StandIn.Matter, 0, 0, out total));
                Assert.Equal("Draft motion", unbilled.Description);
                // The total is quantity times price: 2 × 250.
                Assert.Equal(500m, unbilled.Total);
            }
        }

        [Fact]
        public void CheckAmountsAreWrittenOutInWords()
        {
            // Spelling out an amount needs no server reply, so a ServerReplies with no answers
            // takes the place of the client.
            var helper = new BillingHelper(new ServerReplies(), null);

            // A leading dollar sign and thousands commas are accepted, and the cents are always
            // written as two digits over 100, so ".5" becomes 50/100 and a whole amount becomes
            // 00/100.
            Assert.Equal("One thousand two hundred thirty four and 50/100", helper.OutputCurrencySentence("$1,234.5"));
            Assert.Equal("Two million five thousand and 07/100", helper.OutputCurrencySentence("2,005,000.07"));
            Assert.Equal("Zero and 25/100", helper.OutputCurrencySentence("0.25"));
            // An empty ones word or nothing after the last word leaves one space between words.
            Assert.Equal("Ninety thousand seventeen and 05/100", helper.OutputCurrencySentence("90017.05"));
            Assert.Equal("Twenty and 00/100", helper.OutputCurrencySentence("20"));
            Assert.Equal("One hundred twenty and 00/100", helper.OutputCurrencySentence("120"));
        }

        [Fact]
        public void AVoidedCheckLeavesTheTrialBalance()
        {
            using (var server = new StandIn())
            {
                // A check of 100 on the operating account (1) with its line on Office Expenses (6).
                var billing = new BillingHelper(server.Client, null);
                Guid check = billing.SaveCheck(Guid.Empty, new DateTime(2026, 12, 12).ToShortDateString(), 1, 100m, notes: "Toner", checknumber: "2042");
                billing.SaveLineItem(null, new LineItemModel { Class = 2, Date = new DateTime(2026, 12, 12), Description = "Toner", ActualQuantity = 1m, ActualPrice = 100m, AccountId = 6 }, checkGuid: check);

                // The check's line items are read back from the server and passed to the void
                // along with the check id.
                billing.VoidCheckRecord(check, null, server.Client.GetCheckObject(check).LineItems);

                // After the void, the trial balance taken at the end of the month has no lines at
                // all, so neither account keeps a balance from the check.
                Assert.Empty(server.Client.GetAccountingTrialBalanceReport(new DateTime(2026, 12, 31).ToShortDateString(), false).LineItems);
            }
        }

        [Fact]
        public void EveryEntryLinkedToAMatterIsReturned()
        {
            using (var server = new StandIn())
            {
                server.SaveTime("Draft motion", 1m, 200m, billed: false);
                server.SaveTime("Review contract", 2m, 200m, billed: false);

                List<BasicObject> entries = new BillingHelper(server.Client, null).GetLinkedObjectsForObjectType(StandIn.Matter, ProductLineItemFields.ObjectType);

                // The names are sorted before the comparison, so the order in which the entries
                // come back does not matter.
                Assert.Equal(new[] { "Draft motion", "Review contract" }, entries.Select(e => e.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void ANonBillableEntryMarkedTaxableIsNotTaxed()
        {
            var invoice = new InvoiceModel { TaxRate = 0.1m };
            invoice.LineItems = new List<LineItemModel>
            {
                new LineItemModel { Class = 1, Quantity = 2m, Price = 100m, IsTaxable = true },
                new LineItemModel { Class = 2, Quantity = 1m, Price = 50m, IsTaxable = true, IsNonBillable = true },
            };

            Assert.Equal(200m, invoice.SubTotal);
            // Only the 200 billable entry is taxed at 10%; the 50 entry marked non-billable adds
            // nothing to the subtotal or the tax.
            Assert.Equal(20m, invoice.Tax);
            Assert.Equal(220m, invoice.InvoiceTotal);
        }
    }
}
