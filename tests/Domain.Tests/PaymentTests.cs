using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using Xunit;

namespace Domain.Tests
{
    public class PaymentTests
    {
        [Fact]
        public async Task ACardChargeIsRefusedWhenNoProcessorAccountIsConnected()
        {
            ServerReplies server = ServerWithBill(balance: "500");
            var payment = new PaymentToProcess { MainInvoiceId = Guid.NewGuid().ToString(), AmountInDollars = 100m, Token = "tok_visa" };

            Exception refused = await Assert.ThrowsAsync<Exception>(() => new OnlinePaymentProcessor(server).ChargeCard(payment));

            Assert.Equal("This merchant has not authorized credit card transactions.", refused.Message);
            var log = (PaymentProcessorLogItem)server.SentRequest("Set_SaveEntity")[0];
            Assert.False(log.ChargeWasSuccessful);
            Assert.False(log.TorlaroUpdated);
            Assert.Equal(refused.Message, log.Messages);
            Assert.Equal(100m, log.OperatingAmount);
        }

        [Fact]
        public async Task APaymentAboveTheBillsBalanceIsRefusedBeforeAnyCharge()
        {
            ServerReplies server = ServerWithBill(balance: "50");
            var payment = new PaymentToProcess { MainInvoiceId = Guid.NewGuid().ToString(), AmountInDollars = 100m, Token = "tok_visa" };

            var refused = await Assert.ThrowsAnyAsync<ValidationException>(() => new OnlinePaymentProcessor(server).ChargeCard(payment));

            Assert.StartsWith("Unable to process your payment.  The payment amount exceeds the invoice's current balance of ", refused.Message);
            Assert.Null(((PaymentProcessorLogItem)server.SentRequest("Set_SaveEntity")[0]).OperatingAmount);
        }

        [Fact]
        public void ACreditAppliedToAnInvoiceLowersItsBalance()
        {
            using (var server = new StandIn())
            {
                server.SaveTime("Review contract", 2m, 200m);
                string error = string.Empty;
                Guid creditId = new BillingHelper(server.Client, null).SavePaymentCredit(new PaymentCredit { IsCredit = true, PaymentCreditType = "Courtesy", Amount = 60m, DateReceived = new DateTime(2026, 12, 21),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { IsCredit = true, InvoiceId = StandIn.Invoice, Amount = 60m } } }, ref error);

                Assert.Equal(string.Empty, error);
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
            bill.Fields.Add(new BasicField { ItemType = 3053, DataValue = balance });
            bill.Fields.Add(new BasicField { ItemType = 3009, DataValue = "true" });
            server.Answer("Crm_ObjectListRequest", new ObjectListResult { Objects = new List<BasicObject> { bill } });
            // Stripe is the processor, but no Stripe account is connected.
            server.Answer("Get_GetObjectSettings", new PaymentProcessorSettings());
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
                Guid paymentId = billing.SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 200m, DateReceived = new DateTime(2026, 12, 21), BillableObjectId = StandIn.Matter,
                    PaymentsUnallocated = new List<PaymentUnallocated> { new PaymentUnallocated { Amount = 200m, ObjectType = "Matter", ObjectId = StandIn.Matter } } }, ref error);
                Refund refund = server.Client.GetNewRefund(StandIn.Matter);
                refund.RefundAmount = 30m;
                refund.RefundType = "Cash";
                refund.Distributions = new List<RefundDistribution> { new RefundDistribution { UnallocatedId = server.Client.GetPaymentsUnallocated(paymentId)[0].Id.Value, Amount = 30m } };
                billing.SaveRefund(refund);

                Assert.Equal(string.Empty, error);
                Func<int, decimal> balance = type => Assert.Single(server.Client.GetARReportData(server.Client.FilterItemList(type).ResultsId.ToString(), 1, 0, -1, "Matter", "2026-12-31").Rows).Balance;
                Assert.Equal(340m, balance(InvoiceFields.ObjectType));
                Assert.Equal(170m, balance(PaymentFields.ObjectType));
            }
        }
    }
}
