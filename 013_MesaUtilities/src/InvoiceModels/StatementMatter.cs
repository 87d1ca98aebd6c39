/*
 * Tracks one matter's figures on a statement: its balances, its own payment list, and a separate
 * list of auto-applied payments and credits taken from an invoice payoff. AddAutoAppliedPayments
 * turns a payoff's possible payment and credit records into negative StatementMatterPayment rows.
 * MergePossiblePayoff then adds those amounts to matching unassigned payments and to Total and
 * CurrentBalance. AllPayments joins both lists for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.InvoiceModels
{
    public class StatementMatter
    {
        public Guid BillableId { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }

        public decimal PreviousBalance { get; set; }
        public decimal Total { get; set; }
        public decimal Refunds { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal OutstandingPayments { get; set; }
        public List<StatementMatterPayment> StatementMatterPayments { get; set; }
        public List<StatementMatterPayment> AutoAppliedPayments { get; set; }

        /// <summary>
        /// Builds a new list on each read, statement payments first and auto-applied ones after, so
        /// adding to or removing from the result leaves both source lists unchanged; the items are
        /// the same objects.
        /// </summary>
        public List<StatementMatterPayment> AllPayments
        {
            get
            {
                var allPayments = new List<StatementMatterPayment>();

                if (!MesaUtilsBase.CollectionIsNullOrEmpty(this.StatementMatterPayments))
                {
                    allPayments.AddRange(this.StatementMatterPayments);
                }

                if (!MesaUtilsBase.CollectionIsNullOrEmpty(this.AutoAppliedPayments))
                {
                    allPayments.AddRange(this.AutoAppliedPayments);
                }
                
                return allPayments;
            }
        }

        // PARTIAL STATEMENT RELATED STUFF
        
        public List<MesaUtilities.Invoice> OpenInvoices { get; set; }

        /// <summary>
        /// Every list starts empty and every amount starts at zero, so AddAutoAppliedPayments and
        /// MergePossiblePayoff can run without null checks.
        /// </summary>
        public StatementMatter()
        {
            this.Label = "Matter";
            this.PreviousBalance = decimal.Zero;
            this.Total = decimal.Zero;
            this.CurrentBalance = decimal.Zero;
            this.Refunds = decimal.Zero;
            this.OutstandingPayments = decimal.Zero;
            this.StatementMatterPayments = new List<StatementMatterPayment>();
            this.AutoAppliedPayments = new List<StatementMatterPayment>();
            this.OpenInvoices = new List<MesaUtilities.Invoice>();
        }

        /// <summary>
        /// Adds auto-applied payments from the invoice payoff. These payments are tracked separately from the other statement
        /// payments, so that a total can be computed on the statement.
        /// </summary>
        /// <param name="payoff"></param>
        public void AddAutoAppliedPayments(InvoiceModel payoff)
        {
            // The known ids are captured once, before both loops, so only ids present before this
            // call are skipped; a PaymentId repeated within this payoff, or shared by a payment
            // and a credit, is added each time it appears.
            var statementAutoAppliedPaymentIds = this.AutoAppliedPayments.Select(x => x.PaymentId).ToList();
            
            // Loop through payments
            foreach (PaymentCreditModel paymentRecord in payoff.PossiblePaymentRecords)
            {
                // If the id isn't already in the list, add a new one to track it
                if (!statementAutoAppliedPaymentIds.Contains(paymentRecord.PaymentId))
                {
                    // The amount is negated so the row lowers the balance: a payment of 100
                    // becomes -100.
                    var autoappliedPayment = new StatementMatterPayment()
                    {
                        Date = paymentRecord.DateReceived,
                        Amount = -paymentRecord.Amount,
                        PaymentType = "Auto-Applied Payment",
                        IsAutoApplied = true,
                        Note = paymentRecord.Notes,
                        PaymentId = paymentRecord.PaymentId
                    };
                    this.AutoAppliedPayments.Add(autoappliedPayment);
                }
            }
            
            // Loop through credits
            foreach (PaymentCreditModel creditRecord in payoff.PossibleCreditRecords)
            {
                // If the id isn't already in the list, add a new one to track it
                if (!statementAutoAppliedPaymentIds.Contains(creditRecord.PaymentId))
                {
                    // Credits follow the same rule and differ only in the PaymentType text.
                    var autoappliedPayment = new StatementMatterPayment()
                    {
                        Date = creditRecord.DateReceived,
                        Amount = -creditRecord.Amount,
                        PaymentType = "Auto-Applied Credit",
                        IsAutoApplied = true,
                        Note = creditRecord.Notes,
                        PaymentId = creditRecord.PaymentId
                    };
                    this.AutoAppliedPayments.Add(autoappliedPayment);
                }
            }
        }
        
        /// <summary>
        /// Adds each auto-applied amount to the statement payment that has the same PaymentId and
        /// an empty InvoiceId. Rows with no such match change no payment but still count toward the
        /// totals below. Running this twice applies the amounts twice.
        /// </summary>
        public void MergePossiblePayoff()
        {
            for (int i = 0; i < AutoAppliedPayments.Count; i++)
            {
                var newPayment = AutoAppliedPayments[i];

                // find existing payment in the list
                var existingPayment =
                    StatementMatterPayments.FirstOrDefault(p => p.InvoiceId == Guid.Empty && p.PaymentId == newPayment.PaymentId);

                // if found - modify
                if (existingPayment != null)
                {
                    existingPayment.Amount += newPayment.Amount;
                }
                // else we don't add it because of new auto-applied behavior
            }

            // add payoff to Total and Current Balance
            var totalPayoffAmount = AutoAppliedPayments.Sum(a => a.Amount);
            // Auto-applied amounts are negative, so with -100 and -50 a Total of 1,000 becomes
            // 850, and CurrentBalance drops by the same 150.
            this.Total = this.Total + totalPayoffAmount;
            this.CurrentBalance = this.CurrentBalance + totalPayoffAmount;
        }
    }
    
    /// <summary>
    /// One statement payment row: both flags start false, and InvoiceId stays Guid.Empty unless
    /// set, which is how MergePossiblePayoff finds unassigned rows.
    /// </summary>
    public class StatementMatterPayment
    {
        public DateTime Date { get; set; }
        public string PaymentType { get; set; }
        public string Note { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal Amount { get; set; }
        public Guid PaymentId { get; set; }
        public Guid InvoiceId { get; set; }

        public bool IsAutoApplied { get; set; }
        public bool IsRefund { get; set; }

        public StatementMatterPayment()
        {
            IsAutoApplied = false;
            IsRefund = false;
        }
    }
}
