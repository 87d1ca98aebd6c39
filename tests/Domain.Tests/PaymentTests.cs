/*
 * Covers card charges through OnlinePaymentProcessor against a ServerReplies, and the saving of
 * credits, payments and refunds through BillingHelper against a StandIn whose Client reads the
 * results back. ServerWithBill answers the lookups a charge makes: the object type list, one
 * invoice with its balance, and processor settings with no connected account. The card tests read
 * the log item sent with Set_SaveEntity to see what was recorded on refusal. The StandIn tests
 * start from a 2-hour entry at 200, an invoice of 400, and follow its balance and AR rows after
 * each save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using Payments;
using Xunit;

namespace Domain.Tests
{
    public class PaymentTests
    {
        [Fact]
        public async Task ACardChargeIsRefusedWhenNoProcessorAccountIsConnected()
        {
            // The balance of 500 exceeds the 100 charged, so the refusal must come from the
            // missing processor account.
            ServerReplies server = ServerWithBill(balance: "500");
            var payment = new PaymentToProcess { MainInvoiceId = Guid.NewGuid().ToString(), AmountInDollars = 100m, Token = "tok_visa" };

            // ThrowsAsync requires exactly Exception, not a subclass.
            Exception refused = await Assert.ThrowsAsync<Exception>(() => new OnlinePaymentProcessor(server).ChargeCard(payment));

            Assert.Equal("This merchant has not authorized credit card transactions.", refused.Message);
            // The first Set_SaveEntity request carries the processor log, which is saved even
            // though the charge failed.
            var log = (PaymentProcessorLogItem)server.SentRequest("Set_SaveEntity")[0];
            Assert.False(log.ChargeWasSuccessful);
            Assert.False(log.TorlaroUpdated);
            Assert.Equal(refused.Message, log.Messages);
            // The amount meant for the operating account is recorded although nothing was charged.
            Assert.Equal(100m, log.OperatingAmount);
        }

        [Fact]
        public async Task APaymentAboveTheBillsBalanceIsRefusedBeforeAnyCharge()
        {
            // A balance of 50 against a payment of 100.
            ServerReplies server = ServerWithBill(balance: "50");
            var payment = new PaymentToProcess { MainInvoiceId = Guid.NewGuid().ToString(), AmountInDollars = 100m, Token = "tok_visa" };

            // ThrowsAnyAsync also accepts types derived from ValidationException.
            var refused = await Assert.ThrowsAnyAsync<ValidationException>(() => new OnlinePaymentProcessor(server).ChargeCard(payment));

            Assert.StartsWith("Unable to process your payment.  The payment amount exceeds the invoice's current balance of ", refused.Message);
            // The log is still saved, but unlike the refusal above it has no operating amount.
            Assert.Null(((PaymentProcessorLogItem)server.SentRequest("Set_SaveEntity")[0]).OperatingAmount);
        }

        [Fact]
        public void ACreditAppliedToAnInvoiceLowersItsBalance()
        {
            using (var server = new StandIn())
            {
                // Two hours at 200 make an invoice total of 400.
                server.SaveTime("Review contract", 2m, 200m);
                string error = string.Empty;
                // The credit is marked IsCredit both on itself and on its single distribution to
                // the invoice.
                Guid creditId = new BillingHelper(server.Client, null).SavePaymentCredit(new PaymentCredit { IsCredit = true, PaymentCreditType = "Courtesy", Amount = 60m, DateReceived = new DateTime(2026, 12, 21),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { IsCredit = true, InvoiceId = StandIn.Invoice, Amount = 60m } } }, ref error);

                Assert.Equal(string.Empty, error);
                // 400 less the 60 credit.
                Assert.Equal(340m, server.InvoiceBalance());
                PaymentCredit credit = server.Client.GetPayment(creditId);
                Assert.True(credit.IsCredit);
                Assert.Equal(60m, Assert.Single(credit.Distributions).Amount);
            }
        }

        /// <summary>The server knows one posted invoice with the given balance, no billable or trust account.</summary>
        private static ServerReplies ServerWithBill(string balance)
        {
            var server = new ServerReplies();
            server.Answer("Get_GetObjectTypeList", (object)new object[] { new SchemaObject { Name = "Invoices", SingularName = "Invoice" } });
            var bill = new BasicObject { Name = "Invoice #12" };
            // The balance goes in as a string DataValue on one field, and a second field is set to
            // true.
            bill.Fields.Add(new BasicField { ItemType = 3053, DataValue = balance });
            bill.Fields.Add(new BasicField { ItemType = 3009, DataValue = "true" });
            server.Answer("Crm_ObjectListRequest", new ObjectListResult { Objects = new List<BasicObject> { bill } });
            // Stripe is the processor, but no Stripe account is connected.
            server.Answer("Get_GetObjectSettings", new PaymentProcessorSettings());
            // Default settings with nothing filled in.
            server.Answer("Get_GetServerSettings", new StripeSettings());
            return server;
        }

        [Fact]
        public void TheArReportShowsAnInvoiceLessItsCreditAndAPaymentLessItsRefund()
        {
            using (var server = new StandIn())
            {
                server.SaveTime("Review contract", 2m, 200m);
                var billing = new BillingHelper(server.Client, null);
                string error = string.Empty;
                billing.SavePaymentCredit(new PaymentCredit { IsCredit = true, PaymentCreditType = "Courtesy", Amount = 60m, DateReceived = new DateTime(2026, 12, 21),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { IsCredit = true, InvoiceId = StandIn.Invoice, Amount = 60m } } }, ref error);
                // The payment goes to the matter unallocated instead of to the invoice, which
                // leaves it available to refund from.
                Guid paymentId = billing.SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 200m, DateReceived = new DateTime(2026, 12, 21), BillableObjectId = StandIn.Matter,
                    PaymentsUnallocated = new List<PaymentUnallocated> { new PaymentUnallocated { Amount = 200m, ObjectType = "Matter", ObjectId = StandIn.Matter } } }, ref error);
                Refund refund = server.Client.GetNewRefund(StandIn.Matter);
                refund.RefundAmount = 30m;
                refund.RefundType = "Cash";
                // The refund draws on the payment's first unallocated record.
                refund.Distributions = new List<RefundDistribution> { new RefundDistribution { UnallocatedId = server.Client.GetPaymentsUnallocated(paymentId)[0].Id.Value, Amount = 30m } };
                billing.SaveRefund(refund);

                Assert.Equal(string.Empty, error);
                // Filters items of the given object type, then reads the matter's AR report up to
                // 2026-12-31 and requires a single row.
                Func<int, decimal> balance = type => Assert.Single(server.Client.GetARReportData(server.Client.FilterItemList(type).ResultsId.ToString(), 1, 0, -1, "Matter", "2026-12-31").Rows).Balance;
                // The invoice row: 400 less the 60 credit.
                Assert.Equal(340m, balance(InvoiceFields.ObjectType));
                // The payment row: 200 less the 30 refund.
                Assert.Equal(170m, balance(PaymentFields.ObjectType));
            }
        }

        [Fact]
        public void AnEditedPaymentKeepsItsNewDate()
        {
            using (var server = new StandIn())
            {
                server.SaveTime("Review contract", 2m, 200m);
                var billing = new BillingHelper(server.Client, null);
                string error = string.Empty;
                Guid paymentId = billing.SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 150m, DateReceived = new DateTime(2026, 12, 20),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { InvoiceId = StandIn.Invoice, Amount = 150m } } }, ref error);

                // Saving again with the payment's Id edits it; this call sends no distributions.
                billing.SavePaymentCredit(new PaymentCredit { Id = paymentId, PaymentCreditType = "Check", Amount = 150m, DateReceived = new DateTime(2026, 12, 22), ReferenceNumber = "1107" }, ref error);

                Assert.Equal(string.Empty, error);
                PaymentCredit payment = server.Client.GetPayment(paymentId);
                Assert.Equal("1107", payment.ReferenceNumber);
                // The edited date, two days later than the first, is the one kept.
                Assert.Equal(new DateTime(2026, 12, 22), payment.DateReceived);
            }
        }

        [Fact]
        public async Task AReplenishmentBelowWhatTheAccountsNeedChargesOnlyTheAmountEntered()
        {
            // PaymentServer listens on a free local port and records the charges it receives.
            using (var processor = new PaymentServer(RestClientTests.FreePort()))
            {
                // LawPayApiUrl is static, so this points every OnlinePaymentProcessor at the local
                // server.
                OnlinePaymentProcessor.LawPayApiUrl = processor.LawPayApiUrl;
                processor.ApproveCharges = true;
                processor.Cards["operating_token"] = "4111111111111111";
                processor.Cards["trust_token"] = "4111111111111111";
                // Nothing owed on the matter; its trust account needs 300 and its retainer account 200.
                ServerReplies server = ServerWithBill(balance: "0");
                // This setting value matches the ItemType of the field added to the bill below.
                server.Settings["InvoiceBillableLookup"] = "3050";
                var bill = new BasicObject { Name = "Invoice #12" };
                bill.Fields.Add(new BasicField { ItemType = 3050, DataValue = Guid.NewGuid().ToString() });
                server.Answer("Crm_ObjectListRequest", new ObjectListResult { Objects = new List<BasicObject> { bill } });
                server.Answer("Get_GetBillableArBalance", "0");
                var trust = new InvoiceTrustModel { TrustAccountId = 2, IsDefault = true, TrustReplenishmentRequired = 300m };
                var retainer = new InvoiceTrustModel { TrustAccountId = 7, IsRetainer = true, TrustReplenishmentRequired = 200m };
                // The answer depends on the third and fourth request parameters: if either is true
                // it is the default trust account needing 300, otherwise the retainer needing 200.
                server.Answers["Get_GetTrustAccountsWithCalculatedBal"] = r => new object[] { (bool)r[2] || (bool)r[3] ? new[] { trust } : new[] { retainer } };
                server.Answer("Get_GetObjectSettings", new PaymentProcessorSettings { ActiveProcessor = PaymentProcessor.LawPay,
                    GeneralSettings = new GeneralPaymentObjectSettings { LawPaySettings = new LawPaySettings { OperatingAccountTest = "lawpay_operating", TrustAccountTest = "lawpay_trust" } } });
                var keys = new LawPayKeys { PublicKey = "lawpay_public", SecretKeyTest = "lawpay_secret" };
                // Answers by the type named in the first parameter: authorized settings holding
                // the keys, the keys themselves, or a new default instance of any other type.
                server.Answers["Get_GetServerSettings"] = r => new[] { Type.GetType((string)r[0]) == typeof(LawPaySettings) ? new LawPaySettings { IsAuthorized = true, Keys = keys }
                    : Type.GetType((string)r[0]) == typeof(LawPayKeys) ? keys : Activator.CreateInstance(Type.GetType((string)r[0])) };
                server.Answer("Crm_SaveObject", new CBObjectData { ID = Guid.NewGuid().ToString() });
                // 250 is entered, while the accounts need 300 + 200 = 500.
                var payment = new PaymentToProcess { MainInvoiceId = Guid.NewGuid().ToString(), AmountInDollars = 250m, Token = "operating_token", Token2 = "trust_token" };

                await new OnlinePaymentProcessor(server).ChargeCard(payment);

                // The retainer's 200 rides on the operating charge and the other 50 goes to trust.
                Assert.Equal(new[] { 20000, 5000 }, processor.Charges.Select(c => c.AmountInCents));
            }
        }
    }
}
