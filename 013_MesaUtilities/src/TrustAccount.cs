/*
 * Holds one trust account's settings and state: its name, owning matter, balance thresholds,
 * invoice display flags, and the bank and liability accounts it maps to by id and name. It is
 * plain data, and nothing here enforces relations such as the balance staying above
 * MinimumBalance.
 */
#region Usings
using System;

#endregion

namespace MesaUtilities {
    public class TrustAccount {
        public int TrustAccountId {
            get;
            set;
        }
        public String Name {
            get;
            set;
        }
        public Guid MatterId {
            get;
            set;
        }
        public bool UseDefaults {
            get;
            set;
        }
        public decimal ReplenishmentLevel {
            get;
            set;
        }
        public decimal MinimumBalance {
            get;
            set;
        }
        public bool ShownOnInvoice {
            get;
            set;
        }
        public bool ShownInvoiceFullHistory {
            get;
            set;
        }
        public bool UsedForAutoPayments {
            get;
            set;
        }
        public bool isNew {
            get;
            set;
        }
        public decimal Balance {
            get;
            set;
        }
        public bool IsDefault {
            get;
            set;
        }
        public int BankAccountID {
            get;
            set;
        }
        public String BankAccountName {
            get;
            set;
        }
        public int LiabilityAccountID {
            get;
            set;
        }
        public String LiabilityAccountName {
            get;
            set;
        }
        public bool HasTransactions {
            get;
            set;
        }
        public bool IsRetainer {
            get;
            set;
        }

        #region Constructors
        /// <summary>
        /// Only isNew and ShownOnInvoice differ from the type defaults; the other assignments
        /// repeat false or 0. Unset members such as Balance, ReplenishmentLevel, UseDefaults and
        /// UsedForAutoPayments keep 0 or false.
        /// </summary>
        public TrustAccount() {
            isNew = true;
            IsDefault = false;
            ShownOnInvoice = true;
            ShownInvoiceFullHistory = false;
            HasTransactions = false;
            BankAccountID = 0;
            LiabilityAccountID = 0;
            IsRetainer = false;
        }
        #endregion
    }
}
