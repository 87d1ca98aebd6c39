/*
 * Holds the trust bank transfer screen's state, with account ids as strings, a past-closing-date
 * check and preset defaults. A save model carries integer account ids, the ids of transactions to
 * include and remove, and print and Plaid details.
 */
using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    public class TrustBankTransferViewModel
    {
        public Guid TransferId { get; set; }
        public List<CBKeyValuePair> AccountsList { get; set; }
        public decimal Amount { get; set; }
        public string FromAccountId { get; set; }
        public string ToAccountId { get; set; }
        public string TrustBankAccountId { get; set; }
        public string LiabilityAccountId { get; set; }
        public string OperatingAccountId { get; set; }
        public Guid? CheckId { get; set; }
        public string ExistingOperation { get; set; }
        public string TransferDate { get; set; }
        public DateTime? ClosingDate { get; set; }

        /// <summary>
        /// Returns false with no closing date or an empty transfer date. It returns true only when
        /// the parsed transfer date is strictly before ClosingDate, so the day before gives true
        /// and the same instant gives false.
        /// </summary>
        public bool PastClosingDate
        {
            get
            {
                if (ClosingDate == null)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(TransferDate))
                {
                    var date = MesaUtilsBase.ParseDate(TransferDate);
                    if (date < ClosingDate)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string ReferenceNumber { get; set; }
        public string PaymentType { get; set; }
        public Guid DepositId { get; set; }

        public List<TransactionForTrustBankTransfer> Transactions { get; set; }
        public String PlaidTransactionId { get; set; }
        public bool ToBePrinted { get; set; }
        public bool IsReconciled { get; set; }

        /// <summary>
        /// Account ids start as fixed negative strings rather than empty ones. CheckId is
        /// Guid.Empty, not null, so HasValue is true even with no check. TransferDate is today's
        /// short date in the current culture. LiabilityAccountId and ExistingOperation stay null.
        /// </summary>
        public TrustBankTransferViewModel()
        {
            AccountsList = new List<CBKeyValuePair>();
            Success = true;
            DepositId = Guid.Empty;
            CheckId = Guid.Empty;
            Transactions = new List<TransactionForTrustBankTransfer>();
            PlaidTransactionId = string.Empty;
            ToBePrinted = false;
            Amount = 0;
            FromAccountId = (-5).ToString();
            ToAccountId = (-1).ToString();
            TransferDate = DateTime.Now.ToShortDateString();
            TrustBankAccountId = "-999";
            ReferenceNumber = "";
            PaymentType = "";
            OperatingAccountId = "-999";
            IsReconciled = false;
        }
    }

    public class TrustBankTransferSaveModel
    {
        public Guid TransferId { get; set; }
        public int AccountId { get; set; }
        public int TrustBankAccountId { get; set; }
        public int LiabilityAccountId { get; set; }
        public int? OperatingAccountId { get; set; }
        public string Operation { get; set; }
        public decimal Amount { get; set; }
        public DateTime TransferDate { get; set; }
        public List<Guid> TransactionIds { get; set; }
        public List<Guid> DeletedIds { get; set; }
        public string ReferenceNumber { get; set; }
        public string PaymentType { get; set; }
        public String PlaidTransactionId { get; set; }
        public bool ToBePrinted { get; set; }

        /// <summary>
        /// OperatingAccountId starts null while the other account ids start at 0. TransferDate is
        /// DateTime.MinValue until set, and both id lists start empty.
        /// </summary>
        public TrustBankTransferSaveModel()
        {
            PlaidTransactionId = string.Empty;
            AccountId = 0;
            TrustBankAccountId = 0;
            LiabilityAccountId = 0;
            OperatingAccountId = null;
            Amount = 0;
            TransferDate = DateTime.MinValue;
            ToBePrinted = false;
            TransactionIds = new List<Guid>();
            DeletedIds = new List<Guid>();
        }
    }
}
