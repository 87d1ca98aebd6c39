/*
 * Computes invoice figures. GetInvoice builds an Invoice and works through it in order: due date,
 * due date text, entry totals from GetTotals, payment totals from GetTotalPayments, then tax, net
 * and balances, and last GetTotalBalanceWithTrust, which reads Settings. Most later figures are
 * built from earlier ones, so the order of the assignments matters. The other public methods can
 * also be called on their own.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    public class InvoiceProcessor
    {
        #region Properties

        public InvoiceSettings Settings { get; set; }

        #endregion
        
        #region Constructor

        /// <summary>
        /// This constructor uses default settings: no refill level, so no trust refill is added.
        /// </summary>
        public InvoiceProcessor() : this(new InvoiceSettings())
        {
            
        }

        /// <summary>
        /// Settings must be non-null before GetTotalBalanceWithTrust runs, because that method
        /// reads it directly.
        /// </summary>
        public InvoiceProcessor(InvoiceSettings settings)
        {
            this.Settings = settings;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds a new BillingEntry and fills Total and TotalDisplay from its own fields:
        /// NonBillable gives zero and No Charge; otherwise Total is Quantity times Price, formatted
        /// as currency with two decimals in the current culture.
        /// </summary>
        public BillingEntry GetBillingEntry()
        {
            var entry = new BillingEntry();
            if (entry.NonBillable)
            {
                entry.Total = decimal.Zero;
                entry.TotalDisplay = "No Charge";
            }
            else
            {
                entry.Total = entry.Quantity * entry.Price;
                entry.TotalDisplay = entry.Total.ToString("c2");
            }

            return entry;
        }
        
        public Invoice GetInvoice()
        {
            var invoice = new Invoice();
            // DueDate is derived only when an issue date is set and Terms is positive; otherwise
            // it stays null and the display text falls back to another form.
            if (invoice.IssueDate != DateTime.MinValue && invoice.Terms > 0)
            {
                invoice.DueDate = invoice.IssueDate.AddDays(invoice.Terms);
            }
            
            invoice.DueDateDisplay = this.GetDueDateDisplay(invoice);
            invoice.Gross = this.GetTotals(invoice.Entries, out var taxableTotal, out var nonTaxableTotal);
            invoice.TaxableTotal = taxableTotal;
            invoice.NonTaxableTotal = nonTaxableTotal;
            invoice.CurrentPayments = this.GetTotalPayments(invoice.PaymentsAndCredits);
            invoice.PreviousPayments = this.GetTotalPayments(invoice.PreviousPaymentAndCredits);
            invoice.Gross = invoice.TaxableTotal + invoice.NonTaxableTotal;
            // Tax applies only to the taxable part, for example a taxable 1,000 at rate 0.08 gives
            // 80, and Net adds that tax to Gross.
            invoice.Tax = invoice.TaxableTotal * invoice.TaxRate;
            invoice.Net = invoice.Gross + invoice.Tax;
            invoice.CurrentBalance = invoice.Net - invoice.CurrentPayments;
            invoice.TotalBalance = invoice.PreviousBalance - invoice.PreviousPayments + invoice.CurrentBalance;
            invoice.TotalBalanceWithTrust = this.GetTotalBalanceWithTrust(invoice.TotalBalance, invoice.TrustBalance);
            
            return invoice;
        }

        /// <summary>
        /// Splits the totals of billable entries by Taxable and returns their sum, skipping
        /// NonBillable entries. For example, entries of 100 taxable, 50 non-taxable and 30
        /// non-billable give outs of 100 and 50 and a result of 150. When
        /// MesaUtilsBase.CollectionIsNullOrEmpty reports the list as empty, both outs and the
        /// result are zero.
        /// </summary>
        public decimal GetTotals(List<BillingEntry> entries, out decimal taxableTotal, out decimal nonTaxableTotal)
        {
            taxableTotal = decimal.Zero;
            nonTaxableTotal = decimal.Zero;

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(entries))
            {
                foreach (var e in entries)
                {
                    if (!e.NonBillable)
                    {
                        if (e.Taxable)
                        {
                            taxableTotal = taxableTotal + e.Total;
                        }
                        else
                        {
                            nonTaxableTotal = nonTaxableTotal + e.Total;
                        }
                    }
                }
            }

            return taxableTotal + nonTaxableTotal;
        }

        /// <summary>
        /// Adds every Amount as given, with no filtering by sign or type; the result is zero for a
        /// list reported as empty.
        /// </summary>
        public decimal GetTotalPayments(List<Payment> payments)
        {
            decimal total;
            total = decimal.Zero;
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(payments))
            {
                foreach (var p in payments)
                {
                    total = total + p.Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// First offsets a positive invoice balance against a positive trust balance. Then, if a
        /// refill level is set and the remaining trust is below it, adds the gap up to
        /// TrustMinBalance when that is positive, or else up to the refill level. Example: balance
        /// 500, trust 300, level 1,000 and no minimum give 200 + 1,000 = 1,200; with a minimum of
        /// 800 the result is 1,000.
        /// </summary>
        public decimal GetTotalBalanceWithTrust(decimal invoiceBalance, decimal trustBalance)
        {
            var totalBalanceWithTrust = (decimal)0;
            
            if (invoiceBalance > decimal.Zero && trustBalance > decimal.Zero)
            {
                if (trustBalance >= invoiceBalance)
                {
                    trustBalance = trustBalance - invoiceBalance;
                    invoiceBalance = decimal.Zero;
                }
                else
                {
                    invoiceBalance = invoiceBalance - trustBalance;
                    trustBalance = decimal.Zero;
                }
            }
            
            if (this.Settings.TrustRefillLevel > 0 && trustBalance < this.Settings.TrustRefillLevel)
            {
                var refill = this.Settings.TrustRefillLevel;
                if (this.Settings.TrustMinBalance > decimal.Zero)
                {
                    refill = this.Settings.TrustMinBalance;
                }

                totalBalanceWithTrust = refill - trustBalance;
            }

            return invoiceBalance + totalBalanceWithTrust;
        }

        /// <summary>
        /// Chooses the text by what is set: DueDate and Terms give the short date followed by (Net
        /// 30); DueDate alone gives the date; Terms alone gives Net 30; neither gives Upon Receipt.
        /// A null invoice gives an empty string.
        /// </summary>
        public string GetDueDateDisplay(Invoice invoice)
        {
            if (invoice == null)
            {
                return string.Empty;
            }
            
            if (invoice.DueDate.HasValue && invoice.Terms > 0)
            {
                return $"{invoice.DueDate:d} (Net {invoice.Terms:N0})";
            }

            if (invoice.DueDate.HasValue)
            {
                return $"{invoice.DueDate:d}";
            }

            if (invoice.Terms > 0)
            {
                return $"Net {invoice.Terms:N0}";
            }

            return "Upon Receipt";
        }
        #endregion
    }
}
