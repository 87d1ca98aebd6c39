/*
 * Holds the deposit screen's state: account choices, the payments offered, print style and the
 * save outcome. A separate save model carries integer account ids and the ids of payments to add
 * or remove.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{
    public class DepositsViewModel
    {
        public Guid DepositId { get; set; }
        public List<PaymentType> PaymentTypes { get; set; }
        public List<CBKeyValuePair> FromAccounts { get; set; }
        public decimal Amount { get; set; }
        public string FromAccountId { get; set; }
        public string ToAccountId { get; set; }
        public string DefaultDepositAccountId { get; set; }
        public string DepositDate { get; set; }
        public DateTime? ClosingDate { get; set; }

        /// <summary>
        /// Returns false when there is no closing date or the deposit date is empty. It returns
        /// true only when the parsed deposit date is strictly earlier than ClosingDate, so a
        /// deposit dated the day before the closing date gives true and one on the same instant
        /// gives false.
        /// </summary>
        public bool PastClosingDate
        {
            get
            {
                if (ClosingDate == null)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(DepositDate))
                {
                    var date = MesaUtilsBase.ParseDate(DepositDate);
                    if (date < ClosingDate)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public List<PaymentForDeposit> Payments { get; set; }
        public PrintDepositSlip PrintStyle { get; set; }
        public string ReferenceNumber { get; set; }
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public String PlaidTransactionId { get; set; }
        public bool IsReconciled { get; set; }

        /// <summary>
        /// Defaults to the summary-only slip, Success true and an empty Plaid id; lists are created
        /// so they can be added to at once.
        /// </summary>
        public DepositsViewModel()
        {
            PaymentTypes = new List<PaymentType>();
            FromAccounts = new List<CBKeyValuePair>();
            Payments = new List<PaymentForDeposit>();
            PrintStyle = PrintDepositSlip.SUMMARYONLY;
            Success = true;
            PlaidTransactionId = string.Empty;
            IsReconciled = false;
        }
    }

    public class DespositsSaveModel
    {
        public Guid DepositId { get; set; }
        public int ToAccountId { get; set; }
        public int FromAccountId { get; set; }
        public decimal Amount { get; set; }
        public DateTime DepositDate { get; set; }
        public List<Guid> PaymentIds { get; set; }
        public List<Guid> DeletedIds { get; set; }
        public String PlaidTransactionId { get; set; }
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// FromAccountId starts at -1 and ToAccountId at 0. DepositDate stays DateTime.MinValue
        /// until set.
        /// </summary>
        public DespositsSaveModel()
        {
            PlaidTransactionId = string.Empty;
            ToAccountId = 0;
            FromAccountId = -1;
            Amount = 0;
            DepositDate = DateTime.MinValue;
            PaymentIds = new List<Guid>();
            DeletedIds = new List<Guid>();
        }
    }
}
