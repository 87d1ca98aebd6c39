/*
 * Integration tests that start the MesaServer executable as a child process, log the web app's
 * REST client in as admin, and drive the web app's helpers against it. The helpers cover billing,
 * search, documents, jobs, contact capture, grids and reports, and every result is read back
 * through the same client. Each test creates and disposes its own StandIn, so each gets its own
 * server process and port. The card tests also start a PaymentServer that records every charge and
 * declines it until ApproveCharges is set, so one test can see both outcomes. One report test uses
 * ServerReplies with a canned answer and starts no process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Domain.Concrete;
using Domain.DTOs;
using Domain.GalreTec;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using Payments;
using Stripe;
using Xunit;

namespace Domain.Tests
{
    /// <summary>The server stand-in as a child process, with the web app's REST client logged in to it as admin.</summary>
    internal sealed class StandIn : IDisposable
    {
        /// <summary>The matter "Acme v. Globex" and its invoice #1001 in the stand-in's data file.</summary>
        public static readonly Guid Matter = new Guid("3c0a1b2d-0000-4000-8000-000000100101");
        public static readonly Guid Invoice = new Guid("3c0a1b2d-0000-4000-8000-000000003001");
        /// <summary>
        /// Owned by this instance and ended only in Dispose, so a StandIn used outside a using
        /// block leaves the process running.
        /// </summary>
        private readonly Process _server;
        public readonly CBRestRequestManager Client;
        /// <summary>
        /// Set by Login's out parameter; SaveTime books every time entry under this user.
        /// </summary>
        public readonly Guid UserId;

        public StandIn()
        {
            // The same port goes into the server's arguments and the client's address, so the two
            // always agree.
            int port = RestClientTests.FreePort();
            // Goes up five folders from the test output folder and into the server's build output;
            // the path breaks if the test output folder sits at a different depth.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/MesaServer/bin/Debug/net48/MesaServer.exe"));
            // UseShellExecute must be false for standard output to be redirected; the executable
            // is run through mono.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server writes its first line, so the login below is only attempted
            // after that point.
            _server.StandardOutput.ReadLine();
            // Reads the rest of the output in the background; without a reader the pipe can fill
            // and stall the server the next time it writes.
            Task.Run(() => _server.StandardOutput.ReadToEnd());
            // The client is pointed at the loopback address and port under the /crm/api path.
            Client = new CBRestRequestManager(null) { ServerAddress = $"http://127.0.0.1:{port}/crm/api" };
            // Every later call in the tests runs under this admin session.
            Client.Login("admin", "admin", "Tests", false, out UserId);
        }

        /// <summary>A time entry of the user on the matter, through the web app's billing helper, then put on the matter's invoice (unless left unbilled).</summary>
        public void SaveTime(string description, decimal hours, decimal rate, bool billed = true)
        {
            var billing = new BillingHelper(Client, null);
            // Quantity is the hours and Rate the price per hour, so SaveTime(…, 2m, 200m) gives a
            // 400 line, as the first test checks.
            CBObjectData entry = billing.SaveTimeExpenseToDb(new TimeExpense { TimeExpenseType = ProductFields.ClassTime, EntryDate = "2026-12-04", User = UserId,
                LinkedObject = Matter, SelectedProduct = new ProductModel { Name = "Legal services" }, Description = description, Quantity = hours, Rate = rate });
            // The saved entry's ID is wrapped in a LineItemModel and attached to Invoice; with
            // billed false the entry stays on the matter only.
            if (billed)
                billing.SaveExistingEntries(null, new[] { new LineItemModel { ID = entry.ID } }, null, Invoice, false, Guid.Empty);
        }

        public decimal InvoiceBalance()
        {
            var request = new ObjectListRequest { ObjectType = InvoiceFields.ObjectType, ObjectIds = new List<Guid> { Invoice }, Fields = new List<int> { InvoiceFields.Balance } };
            // Only the Balance field is requested; the first returned object's value is parsed, so
            // an empty result throws here.
            return Client.ObjectListRequest(request).Objects[0].GetDataValue(InvoiceFields.Balance).ParseDecimal();
        }

        public void Dispose()
        {
            // Kill is followed by WaitForExit so the process has ended before the next test starts
            // its own server.
            _server.Kill();
            _server.WaitForExit();
        }
    }

    public class WebAppServerTests
    {
        [Fact]
        public void ATimeEntryAndAPaymentAreKeptOnTheMattersInvoice()
        {
            using (var server = new StandIn())
            {
                // 2 hours at 200 puts a 400 line on the invoice.
                server.SaveTime("Review contract", 2m, 200m);
                string error = string.Empty;
                // The whole 150 is distributed to Invoice; error is passed by ref and stays empty
                // when the save succeeds.
                Guid paymentId = new BillingHelper(server.Client, null).SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 150m, DateReceived = new DateTime(2026, 12, 20),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { InvoiceId = StandIn.Invoice, Amount = 150m } } }, ref error);

                Assert.Equal(string.Empty, error);
                InvoiceModel invoice = server.Client.GetModelDetails(StandIn.Invoice, null, null, null, false);
                Assert.Equal("Review contract", Assert.Single(invoice.LineItems).Description);
                Assert.Equal(400m, invoice.InvoiceTotal);
                // 400 total minus the 150 payment leaves 250.
                Assert.Equal(250m, invoice.Balance);
                BasicObject payment = server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = PaymentFields.ObjectType, ObjectIds = new List<Guid> { paymentId },
                    Fields = new List<int> { PaymentFields.AppliedAmount, PaymentFields.Balance } }).Objects[0];
                // The payment is fully applied: 150 applied and nothing left unapplied.
                Assert.Equal(150m, payment.GetDataValue(PaymentFields.AppliedAmount).ParseDecimal());
                Assert.Equal(0m, payment.GetDataValue(PaymentFields.Balance).ParseDecimal());
            }
        }

        [Fact]
        public void APaymentAboveTheInvoicesBalanceIsNotSaved()
        {
            using (var server = new StandIn())
            {
                // 1 hour at 100 leaves the invoice balance at 100, below the 150 payment.
                server.SaveTime("Review contract", 1m, 100m);
                string error = string.Empty;
                Guid paymentId = new BillingHelper(server.Client, null).SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 150m, DateReceived = DateTime.Today,
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { InvoiceId = StandIn.Invoice, Amount = 150m } } }, ref error);

                // A refused payment returns Guid.Empty with the message in error, and the invoice
                // balance stays at 100.
                Assert.Equal(Guid.Empty, paymentId);
                Assert.StartsWith("Unable to save payment. Torlaro is unable to fully allocate the amount of this payment.", error);
                Assert.Equal(100m, server.InvoiceBalance());
            }
        }

        [Fact]
        public async Task ACardChargeIsDeclinedUnlessTheProcessorApprovesIt()
        {
            using (var server = new StandIn())
            using (var processor = new PaymentServer(RestClientTests.FreePort()))
            {
                // This is a global setting of the Stripe library, so every later Stripe call in
                // the process goes to this PaymentServer.
                StripeConfiguration.StripeClient = new StripeClient("sk_test_standin", apiBase: processor.StripeApiBase);
                // 1 hour at 300 sets the invoice balance to 300.
                server.SaveTime("Draft motion", 1m, 300m);
                var payment = new PaymentToProcess { MainInvoiceId = StandIn.Invoice.ToString(), AmountInDollars = 120m, Token = "tok_visa" };

                // The PaymentServer declines by default, so ChargeCard throws and the exception
                // carries the processor's message.
                StripeException declined = await Assert.ThrowsAsync<StripeException>(() => new OnlinePaymentProcessor(server.Client).ChargeCard(payment));
                Assert.Equal("Your card was declined.", declined.Message);
                // The declined attempt is still logged as entry 1, with the same message, and the
                // balance stays at 300.
                var log = server.Client.GetEntityById<PaymentProcessorLogItem>(1);
                Assert.False(log.ChargeWasSuccessful);
                Assert.Equal(declined.Message, log.Messages);
                Assert.Equal(300m, server.InvoiceBalance());

                processor.ApproveCharges = true;
                // The token is mapped to a card number, and the receipt's last four digits come
                // from it.
                processor.Cards["tok_visa"] = "4242424242424242";
                OnlinePaymentReceipt receipt = await new OnlinePaymentProcessor(server.Client).ChargeCard(payment);

                Assert.Equal("4242", receipt.LastFourOfCardNumber);
                Assert.Equal("visa", receipt.PaymentMethod);
                // 300 minus the 120 charge leaves 180; log entry 2 then shows the approved charge
                // also updated the server.
                Assert.Equal(180m, server.InvoiceBalance());
                Assert.True(server.Client.GetEntityById<PaymentProcessorLogItem>(2).TorlaroUpdated);
                // Both attempts reached the processor in order: the decline, then the approval.
                Assert.Equal(new[] { false, true }, processor.Charges.Select(c => c.Approved));
                // 120 dollars reach the processor as 12000 cents; the trial balance below is taken
                // as of tomorrow so a posting dated today falls inside it.
                Assert.Equal(12000, processor.Charges[1].AmountInCents);
                // With no payment account set, the card payment is kept in Undeposited Funds, taken from fees.
                Assert.Equal(new[] { "1200 Undeposited Funds 120 0", "4000 Fee Income 0 120" }, server.Client.GetAccountingTrialBalanceReport(DateTime.Today.AddDays(1).ToShortDateString(), false)
                    .LineItems.Select(l => $"{l.TorlaroAccountNumber} {l.AccountName} {l.DebitBalance:0} {l.CreditBalance:0}"));
            }
        }

        [Fact]
        public async Task ALawPayChargeGoesToTheHostTheSettingNames()
        {
            using (var server = new StandIn())
            using (var processor = new PaymentServer(RestClientTests.FreePort()))
            {
                // A static URL, so it affects every later OnlinePaymentProcessor in the process.
                OnlinePaymentProcessor.LawPayApiUrl = processor.LawPayApiUrl;
                // The server registry value picks the processor that ChargeCard uses; nothing on
                // the payment itself names one.
                server.Client.SetServerRegistryValue("ServerSettings", "PaymentProcessor", "LawPay");
                server.SaveTime("Draft motion", 1m, 300m);
                var payment = new PaymentToProcess { MainInvoiceId = StandIn.Invoice.ToString(), AmountInDollars = 300m, Token = "lawpay_token" };

                // A declined charge on this processor throws LawPayException with HTTP status 402.
                LawPayException declined = await Assert.ThrowsAsync<LawPayException>(() => new OnlinePaymentProcessor(server.Client).ChargeCard(payment));
                Assert.Equal(402, declined.StatusCode);
                processor.ApproveCharges = true;
                processor.Cards["lawpay_token"] = "5555555555554444";
                // The merchant account's required fields are stored as one comma-separated string;
                // GetSettings returns them split into cvv and postal_code.
                processor.MerchantAccounts["lawpay_operating_test"] = "cvv,postal_code";
                OnlinePaymentReceipt receipt = await new OnlinePaymentProcessor(server.Client).ChargeCard(payment);

                Assert.Equal(PaymentProcessor.LawPay, receipt.ProcessedBy);
                // On this processor the receipt carries the brand in capitals and the card number
                // masked down to its last four digits.
                Assert.Equal("MASTERCARD ************4444", $"{receipt.PaymentMethod} {receipt.LastFourOfCardNumber}");
                Assert.Equal(new[] { "cvv", "postal_code" }, (await OnlinePaymentProcessor.GetSettings(server.Client)).RequiredFields);
                // The full 300 is charged, so the invoice is paid off.
                Assert.Equal(0m, server.InvoiceBalance());
                // Both attempts, the decline and the approval, went to the processor the setting
                // names.
                Assert.Equal(new[] { "LawPay", "LawPay" }, processor.Charges.Select(c => c.Processor));
            }
        }

        [Fact]
        public void AContactSearchAndAMattersDocumentsAreListed()
        {
            using (var server = new StandIn())
            {
                // The returned CBInfo is handed to SearchHelper and supplies DocumentsPageSettings
                // to DocumentHelper below.
                CBInfo settings = SettingsHelper.loadCbSettings("no-settings-file.xml", server.Client);
                var search = new SearchHelper(server.Client, settings);
                Guid resultsId = Guid.Empty;
                int rowCount = 0;
                // Returns the ID of a stored result set and fills rowCount; SearchCandidates then
                // reads that same set by ref, and the value "ba" matches exactly one contact.
                resultsId = search.GetSearchFilterResults(4, ref resultsId, ref rowCount, new CBKeyValuePairCollection { { "4:1079:0", "ba" } });
                CandidateSearchResultItem found = Assert.Single(search.SearchCandidates(ref rowCount, ref resultsId));
                Assert.Equal("Ada Baker", found.Name);

                // A type 17 object saved under Matter with a name and a size given as the string
                // "2048".
                server.Client.SaveObject(new CBObjectInfo { ObjectType = 17, ParentId = StandIn.Matter.ToString() },
                    new CBKeyValuePairCollection { { "17:1026", "Engagement letter.pdf" }, { "17:1414", "2048" } });
                // The document helper lists the matter's active attachments and finds only the one
                // just saved, with its size read back as a number.
                DocumentsFile document = Assert.Single(new DocumentHelper(server.Client, settings.DocumentsPageSettings)
                    .GetAttachmentRecords(new NameGuidType { GuidId = StandIn.Matter, Type = 1001, Name = "Acme v. Globex" }, (int)ActiveObjects.Active));
                Assert.Equal("Engagement letter.pdf", document.Name);
                Assert.Equal(2048, document.FileSize);
            }
        }

        [Fact]
        public void TheTrialBalanceAndTheGeneralLedgerAddUpADeposit()
        {
            using (var server = new StandIn())
            {
                // Undeposited funds (account -1) into the operating account (1).
                new BillingHelper(server.Client, null).SaveDeposit(new DespositsSaveModel { FromAccountId = -1, ToAccountId = 1, Amount = 400m, DepositDate = new DateTime(2026, 12, 10), ReferenceNumber = "D-7" });

                // Taken as of month end, so the deposit is included: 400 debit on the operating
                // account, 400 credit on undeposited funds, summing to zero.
                TrialBalanceReport trialBalance = server.Client.GetAccountingTrialBalanceReport(new DateTime(2026, 12, 31).ToShortDateString(), false);
                // The ledger range covers the deposit date and gives one line per side: +400 on
                // the operating account and -400 on undeposited funds, each naming the other
                // account.
                GeneralLedgerReport ledger = server.Client.GetAccountingGeneralLedger(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), false);

                Assert.Equal(new[] { "1000 Operating Account 400 0", "1200 Undeposited Funds 0 400" },
                    trialBalance.LineItems.Select(l => $"{l.TorlaroAccountNumber} {l.AccountName} {l.DebitBalance:0} {l.CreditBalance:0}"));
                Assert.Equal(new[] { "Operating Account Deposit D-7 400 Undeposited Funds", "Undeposited Funds Deposit D-7 -400 Operating Account" },
                    ledger.Items.Select(l => $"{l.AccountName} {l.TransactionType} {l.RefNumber} {l.Amount:0} {l.Account}"));
            }
        }

        [Fact]
        public void ADepositMadeFromAPaymentHoldsIt()
        {
            using (var server = new StandIn())
            {
                // A payment saved straight through the client with one raw field; the returned
                // string ID is parsed into a Guid.
                Guid payment = new Guid(server.Client.SaveObject(new CBObjectInfo { ObjectType = PaymentFields.ObjectType }, new CBKeyValuePairCollection { { "48:4801", "150" } }).ID);
                // PaymentIds ties the payment to the deposit; the payment's Deposit field must
                // then hold the deposit's ID.
                CBObjectData deposit = new BillingHelper(server.Client, null).SaveDeposit(new DespositsSaveModel { FromAccountId = -1, ToAccountId = 1, Amount = 150m,
                    DepositDate = new DateTime(2026, 12, 21), PaymentIds = new List<Guid> { payment } });

                var saved = server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = PaymentFields.ObjectType, ObjectIds = new List<Guid> { payment }, Fields = new List<int> { PaymentFields.Deposit } });
                Assert.Equal(deposit.ID, saved.Objects[0].GetDataValue(PaymentFields.Deposit));
            }
        }

        [Fact]
        public void ACheckLeavesItsAccountInTheTrialBalance()
        {
            using (var server = new StandIn())
            {
                // A check of 1234.56 drawn on account 1, with notes and check number passed as
                // named arguments.
                new BillingHelper(server.Client, null).SaveCheck(Guid.Empty, new DateTime(2026, 12, 12).ToShortDateString(), 1, 1234.56m, notes: "Office rent", checknumber: "2041");

                TrialBalanceReport trialBalance = server.Client.GetAccountingTrialBalanceReport(new DateTime(2026, 12, 31).ToShortDateString(), false);

                // The "0.##" format keeps the cents, so the only line reads as a 1234.56 credit on
                // the operating account.
                Assert.Equal("1000 Operating Account 0 1234.56", Assert.Single(trialBalance.LineItems.Select(l => $"{l.TorlaroAccountNumber} {l.AccountName} {l.DebitBalance:0.##} {l.CreditBalance:0.##}")));
            }
        }

        [Fact]
        public void AVendorBillIsPaidOverItsAccountAndReadBack()
        {
            using (var server = new StandIn())
            {
                // A bill of the vendor "Office Supply Co." with one line on Office Expenses (account 6), paid 100 of 300 from the operating account (1).
                var billing = new BillingHelper(server.Client, null);
                // The bill is a type 55 object built from three raw fields: the bill number, its
                // date and the vendor's ID.
                Guid bill = new Guid(server.Client.SaveObject(new CBObjectInfo { ObjectType = 55 },
                    new CBKeyValuePairCollection { { "55:5601", "VB-17" }, { "55:5602", "2026-12-05" }, { "55:5655", "3c0a1b2d-0000-4000-8000-000000005401" } }).ID);
                // 2 × 150 gives a 300 line on account 6, tied to the bill through vendorBillId.
                billing.SaveLineItem(null, new LineItemModel { Class = 2, Date = new DateTime(2026, 12, 5), Description = "Printer paper", ActualQuantity = 2m, ActualPrice = 150m, AccountId = 6 }, vendorBillId: bill);
                string error = string.Empty;
                // 100 of the 300 is paid from account 1, all of it distributed to this bill.
                billing.SaveVendorBillPayment(new VendorBillPayment { AccountId = 1, Amount = 100m, DateReceived = new DateTime(2026, 12, 15), VendorBillPaymentType = "Cash",
                    Distributions = new List<VendorBillPaymentDistribution> { new VendorBillPaymentDistribution { VendorBillId = bill, Amount = 100m } } }, ref error);

                VendorBillModel details = billing.GetVendorBillModel(new VendorBillViewModel { ParentId = bill, ParentType = 55 });
                // Field 5653 of the bill must read 200, which is 300 minus the 100 paid.
                var balance = server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = 55, ObjectIds = new List<Guid> { bill }, Fields = new List<int> { 5653 } });
                TrialBalanceReport trialBalance = server.Client.GetAccountingTrialBalanceReport(new DateTime(2026, 12, 31).ToShortDateString(), false);

                Assert.Equal("VB-17 Office Supply Co. Printer paper 300", $"{details.BillNumber} {details.VendorName} {Assert.Single(details.LineItems).Description} {details.LineItems[0].Total:0}");
                Assert.Equal(200m, balance.Objects[0].GetDataValue(5653).ParseDecimal());
                // Only the paid 100 reaches the trial balance: a credit on the operating account
                // and a debit on office expenses.
                Assert.Equal(new[] { "1000 Operating Account 0 100", "6000 Office Expenses 100 0" },
                    trialBalance.LineItems.Select(l => $"{l.TorlaroAccountNumber} {l.AccountName} {l.DebitBalance:0} {l.CreditBalance:0}"));
            }
        }

        [Fact]
        public void ADepositATrustTransferAndATrustTransactionChangeWhatTheTrustAccountNeeds()
        {
            using (var server = new StandIn())
            {
                var billing = new BillingHelper(server.Client, null);
                // Re-reads the one trust account for the matter and invoice on each call, so every
                // check below sees the latest postings.
                Func<decimal> refill = () => Assert.Single(server.Client.GetTrustAccountsWithCalculatedBal(StandIn.Matter, StandIn.Invoice)).TrustReplenishmentRequired;
                // The trust account (2) is refilled to 1000 once it falls below 500.
                Assert.Equal(1000m, refill());

                // Depositing 800 into trust account 2 keeps the balance at or above 500, so no
                // refill is needed.
                billing.SaveDeposit(new DespositsSaveModel { FromAccountId = 4, ToAccountId = 2, Amount = 800m, DepositDate = new DateTime(2026, 12, 10) });
                Assert.Equal(0m, refill());
                // Taking 500 out of trust leaves 300, below 500, so the refill is 1000 − 300 =
                // 700.
                billing.SaveTrustBankTransfer(new TrustBankTransferSaveModel { Operation = "POT", AccountId = 1, TrustBankAccountId = 2, LiabilityAccountId = 4, Amount = 500m,
                    TransferDate = new DateTime(2026, 12, 15), PaymentType = "Check", ReferenceNumber = "1001" });
                Assert.Equal(700m, refill());
                // A trust deposit on the trust account, as a card payment saves it.
                Guid receipt = new Guid(billing.SaveTransaction(new AccountTransaction { TransactionType = "Trust Deposit", PostedDate = new DateTime(2026, 12, 20), CreditAmount = 100m, TrustAccountId = 2,
                    MatterId = StandIn.Matter }, "").ID);
                // The 100 trust deposit raises the balance to 400, still below 500, so the refill
                // is 600.
                Assert.Equal(600m, refill());
                // The saved trust transaction keeps the matter it was posted on.
                Assert.Equal(StandIn.Matter, billing.GetTrustTransaction(receipt).MatterId);
                // A transfer that carries the trust deposit moves its bank side: the deposit no longer adds to the trust account.
                billing.SaveTrustBankTransfer(new TrustBankTransferSaveModel { Operation = "POT", AccountId = 1, TrustBankAccountId = 2, LiabilityAccountId = 4, Amount = 100m,
                    TransferDate = new DateTime(2026, 12, 22), PaymentType = "Cash", TransactionIds = new List<Guid> { receipt } });
                // The deposit's 100 no longer counts and the transfer takes 100 more: 300 − 100 =
                // 200, so the refill is 1000 − 200 = 800.
                Assert.Equal(800m, refill());
            }
        }

        [Fact]
        public void ASavedTrustBankTransferOpensAgain()
        {
            using (var server = new StandIn())
            {
                var billing = new BillingHelper(server.Client, null);
                // The returned ID string is parsed so the transfer can be opened again below.
                Guid transfer = new Guid(billing.SaveTrustBankTransfer(new TrustBankTransferSaveModel { Operation = "POT", AccountId = 1, TrustBankAccountId = 2, LiabilityAccountId = 4,
                    Amount = 500m, TransferDate = new DateTime(2026, 12, 15), PaymentType = "Cash", ReferenceNumber = "T-9" }).ID);

                TrustBankTransferViewModel opened = billing.GetTrustBankTransfer(transfer);

                // Reopening gives back the same ID, the amount, the saved operation (as
                // ExistingOperation) and the reference.
                Assert.Equal($"{transfer} 500 POT T-9", $"{opened.TransferId} {opened.Amount:0} {opened.ExistingOperation} {opened.ReferenceNumber}");
            }
        }

        [Fact]
        public void TheJobBoardListsThePublishedJobsOfALocation()
        {
            using (var server = new StandIn())
            {
                var jobs = new JobListHelper(SettingsHelper.loadCbSettings("no-settings-file.xml", server.Client), server.Client);
                // Page 1 of up to 10 jobs for one location; FilterListOfJobs takes the parameters
                // by ref and writes the total into RowCount.
                var search = new JobParams { Location = "Boston", Page = 1, psize = 10 };

                BasicObject job = Assert.Single(jobs.FilterListOfJobs(ref search));

                Assert.Equal("Paralegal", job.Name);
                Assert.Equal(1, search.RowCount);
            }
        }

        [Fact]
        public void ACapturedContactIsMatchedByItsEmailAddressAndCompany()
        {
            using (var server = new StandIn())
            {
                // Without CreateMainObject the capture creates nothing and only looks for existing
                // matches, by email address and by company name.
                var captured = new AddToPrivaNo { DataType = CB_datacom_dataType.CONTACT, ContactName = "Ada Baker", Email = "ada@acme.example", CompanyName = "Acme Corporation", CallRecord = new CallRecord() };

                new IntegrationHelper(server.Client).AddToTorlaro(ref captured);

                Assert.Equal("Ada Baker", Assert.Single(captured.MatchedContacts).ContactName);
                Assert.Equal("Acme Corporation", Assert.Single(captured.MatchedCompanies).CompanyName);
            }
        }

        [Fact]
        public void AGridComesBackInItsSortAndItsSavedStateAndFieldsAreReadBack()
        {
            using (var server = new StandIn())
            {
                var columns = new List<GridColumn> { new GridColumn { FieldId = "4:1079", Label = "Last" }, new GridColumn { FieldId = "4:1046", Label = "Title" } };
                // SaveGridState stores the sort on the server under "Grids\\Contacts", and the
                // rows come back ordered by field 4:1046, ascending.
                CBGridDataResponse grid = new CBGridDataAdapter(server.Client, columns).ExecuteDataRequest(new CBGridDataRequest { ObjectType = 4, BasicData = true, SaveGridState = true,
                    GridState = new CBGridState("Grids\\Contacts") { SortByColumn = "4:1046", SortByDirection = "asc" } });

                // A new adapter reads the state back, so it has to come from the server and not
                // from the first adapter.
                CBGridSettings settings = new CBGridDataAdapter(server.Client, columns).GetGridSettings("Grids\\Contacts", 4);

                Assert.Equal(new[] { "Carl Dunn", "Eve Fisher", "Ada Baker" }, grid.BasicData.Select(o => o.Name));
                Assert.Equal("asc", settings.GridState.SortByDirection);
                // The labels come from the server's field information ("Last Name"), not from the
                // GridColumn labels given above ("Last").
                Assert.Equal(new[] { "Last Name", "Title" }, settings.GridFieldInfo.Select(f => f.FieldInformation.Label));
            }
        }

        [Fact]
        public void FeeReceiptsShareThePaidFeesAmongTheTimekeepers()
        {
            using (var server = new StandIn())
            {
                // 3 hours at 100 gives 300 for the logged-in user.
                server.SaveTime("Draft motion", 3m, 100m);
                // A second 100 entry saved straight through the client with raw field keys, one of
                // which places it on Invoice.
                server.Client.SaveTimeExpense(Guid.Empty, new CBKeyValuePairCollection { { "32:2", "1" }, { "32:1211", "Research" }, { "32:3252", "2026-12-05" },
                    { "32:3253", "6c1f2a52-0b1e-4d7a-9a41-3f1a8e6d0002" }, { "32:3201", "1" }, { "32:3202", "100" }, { "32:3230", StandIn.Invoice.ToString() } }, StandIn.Matter, false, BillingRateTypes.None, Guid.Empty, null);
                string error = string.Empty;
                // 200 of the invoice's 400 is paid.
                new BillingHelper(server.Client, null).SavePaymentCredit(new PaymentCredit { PaymentCreditType = "Check", Amount = 200m, DateReceived = new DateTime(2026, 12, 20),
                    Distributions = new List<PaymentCreditDistribution> { new PaymentCreditDistribution { InvoiceId = StandIn.Invoice, Amount = 200m } } }, ref error);

                var report = new FeeReceiptsReportModel(server.Client, new RevenueAndCommissionsReportFilter { paymentReceivedDateStart = new DateTime(2026, 12, 1), paymentReceivedDateEnd = new DateTime(2026, 12, 31) });
                // GetReport must run first; GetStaffSummary builds staffSummaryLines from its
                // sections.
                report.GetReport();
                report.GetStaffSummary();

                Assert.Equal(new[] { "None" }, Assert.Single(report.reportSections).originatorGroup.originatorsNames);
                // The 200 paid is shared in proportion to each fee: 200 × 300/400 = 150 and 200 ×
                // 100/400 = 50.
                Assert.Equal(new[] { "Administrator 150", "Demo User 50" }, report.staffSummaryLines.Select(l => $"{l.timeKeeper} {l.amount:0}"));
            }
        }

        [Fact]
        public void AGridsSecondPageStartsAfterTheFirstPagesLastRow()
        {
            using (var server = new StandIn())
            {
                var cb = new CBGridDataAdapter(server.Client);
                CBGridDataResponse first = cb.ExecuteDataRequest(new CBGridDataRequest { ObjectType = 4, BasicData = true, PageSize = 2 });
                // The second page reuses the first page's ResultsId and Total, so it reads the
                // same result set.
                CBGridDataResponse second = cb.ExecuteDataRequest(new CBGridDataRequest { ObjectType = 4, BasicData = true, PageSize = 2, PageIndex = 1, ResultsId = first.ResultsId, Total = first.Total });
                var standard = new StandardGridDataAdapter(server.Client);
                // The standard adapter is asked for page 1 without a results ID.
                StandardGridDataResponse standardSecond = standard.ExecuteDataRequest(new StandardGridDataRequest { ObjectType = 4, BasicData = true, PageSize = 2, PageIndex = 1 });

                // Sorted by name because the order is not under test; exactly three names means
                // the pages neither overlap nor miss a row.
                Assert.Equal(new[] { "Ada Baker", "Carl Dunn", "Eve Fisher" }, first.BasicData.Concat(second.BasicData).Select(o => o.Name).OrderBy(n => n));
                // Both adapters give the same rows for the second page.
                Assert.Equal(second.BasicData.Select(o => o.Name), standardSecond.BasicData.Select(o => o.Name));
            }
        }

        [Fact]
        public void ACapturedPersonKeepsASecondEmailAddressAndAMobilePhone()
        {
            using (var server = new StandIn())
            {
                // EmailString and PhoneString hold several values separated by "|"; a "(Mobile)"
                // suffix marks the second number.
                var captured = new AddToPrivaNo { DataType = CB_datacom_dataType.CONTACT, MainObjectType = CB_datacom_dataType.CONTACT, CreateMainObject = true, ContactName = "Nora Quinn",
                    EmailString = "nora@quinn.example|nq@home.example", PhoneString = "617-555-0123|617-555-0199 (Mobile)", CallRecord = new CallRecord() };

                new IntegrationHelper(server.Client).AddToTorlaro(ref captured);

                // Lists the objects of one type that are filtered by the new contact and returns
                // one field from each.
                Func<int, int, IEnumerable<string>> kept = (type, item) => server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = type, StartIndex = 1, PageSize = 10,
                    ResultsId = server.Client.FilterItemList(type, captured.MainObjectId).ResultsId, Fields = new List<int> { item } }).Objects.Select(o => o.GetDataValue(item));
                BasicObject nora = server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = 4, ObjectIds = new List<Guid> { captured.MainObjectId }, Fields = new List<int> { 1259, 1035, 1037 } }).Objects[0];
                // The first address and both numbers are kept on the contact itself, the numbers
                // reduced to digits only.
                Assert.Equal(new[] { "nora@quinn.example", "6175550123", "6175550199" }, new[] { nora.GetDataValue(1259), nora.GetDataValue(1035), nora.GetDataValue(1037) });
                // The second address is kept as a type 7 object tied to the contact.
                Assert.Equal(new[] { "nq@home.example" }, kept(7, 1259));
                // The helper's phone search finds her by the mobile number.
                Assert.Equal(1, server.Client.GetObjectsByFieldsAndValues(58, new CBKeyValuePairCollection { { "1036", "6175550199" } }, SearchType.Exact, 4).RowCount);
            }
        }

        [Fact]
        public void ASecondCaptureByNameAndMobileNumberMatchesTheFirstContact()
        {
            using (var server = new StandIn())
            {
                var first = new AddToPrivaNo { DataType = CB_datacom_dataType.CONTACT, MainObjectType = CB_datacom_dataType.CONTACT, CreateMainObject = true, ContactName = "Saoirse Kavanagh",
                    Email = "saoirse@kavanagh.example", PhoneString = "087-555-0142 (Mobile)", CallRecord = new CallRecord() };
                new IntegrationHelper(server.Client).AddToTorlaro(ref first);
                // The second capture has no email address and creates nothing, so only the name
                // and the mobile number can find the first contact.
                var second = new AddToPrivaNo { DataType = CB_datacom_dataType.CONTACT, ContactName = "Saoirse Kavanagh", PhoneString = "087-555-0142 (Mobile)", CallRecord = new CallRecord() };

                new IntegrationHelper(server.Client).AddToTorlaro(ref second);

                // The match must be the contact the first capture created.
                Assert.Equal(first.MainObjectId, Assert.Single(second.MatchedContacts).ObjectId);
            }
        }

        [Fact]
        public void FeeReceiptsKeepEverySectionWithoutAnOriginatorLastEvenWithNoFeesPaid()
        {
            // Nothing is started: the report reads the answer given below for the report-data
            // call.
            var server = new ServerReplies();
            // Builds a section whose originator group holds the given names, with one zero
            // allocation under the last name, so no fees are paid anywhere.
            Func<string[], FeeReceiptGroupSection> section = names => new FeeReceiptGroupSection { originatorGroup = new OriginatorGroup(Guid.NewGuid(), new HashSet<string>(names)),
                allocationLines = new List<FeeReceiptPaymentAllocationLine> { new FeeReceiptPaymentAllocationLine(names.Last(), 0m, Guid.Empty) } };
            server.Answer("Get_FeeReceiptReportData", (object)new object[] { section(new[] { "None" }), section(new[] { "Demo User" }), section(new[] { "None", "Administrator" }) });

            var report = new FeeReceiptsReportModel(server, new RevenueAndCommissionsReportFilter());
            report.TranslateToReport(server, "{}");

            // Sections that include "None" move after the others and keep their order among
            // themselves.
            Assert.Equal(new[] { "Demo User", "None", "None Administrator" }, report.reportSections.Select(s => string.Join(" ", s.originatorGroup.originatorsNames)));
        }

        [Fact]
        public void ACapturedPersonIsSavedWhenHerLocalityMayNotBeCreated()
        {
            using (var server = new StandIn())
            {
                // The stand-in's schema has no industries type, so its localities may not be created.
                var captured = new AddToPrivaNo { DataType = CB_datacom_dataType.CONTACT, MainObjectType = CB_datacom_dataType.CONTACT, CreateMainObject = true, ContactName = "Nora Quinn",
                    Locality = "Boston", CallRecord = new CallRecord() };

                new IntegrationHelper(server.Client).AddToTorlaro(ref captured);

                // The contact is still created even though the locality cannot be.
                Assert.NotEqual(Guid.Empty, captured.MainObjectId);
                Assert.Equal("Nora Quinn", server.Client.ObjectListRequest(new ObjectListRequest { ObjectType = 4, ObjectIds = new List<Guid> { captured.MainObjectId } }).Objects[0].Name);
            }
        }
    }
}
