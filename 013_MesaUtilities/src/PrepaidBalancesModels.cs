using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities.InvoiceModels;

namespace MesaUtilities
{
	public class PrepaidBalancesModel
	{
		public List<PaymentUnallocatedPayoffModel> Unallocateds { get; set; }
		public List<PrepaidBalance> PrepaidAccounts { get; set; }
		/// <summary>
		/// Return the trust account transaction if there's an trust account credit balance
		/// </summary>
		public TrustTransactionLineItem TrustTransaction {get;set;}
		/// <summary>
		/// Return the total unallocated funds in all the trust accounts regardless of negative or positive balance
		/// </summary>
		public decimal? TrustAccountTotal {get;set;}
		/// <summary>
		/// Return the id of the trust account with credit balance. This will be null if there's no available trust account for auto payment
		/// </summary>
		public int? TrustAccountId {get;set;}
		/// <summary>
		/// Return the name of the trust account for credit balance. This will be null if there's no available trust account for auto payment
		/// </summary>
		public string TrustAccountName {get;set;}
				/// <summary>
		/// Return the trust account transaction if there's an trust account credit balance
		/// </summary>
		public TrustTransactionLineItem RetainerTransaction {get;set;}
		/// <summary>
		/// Return the total unallocated funds in all the trust accounts regardless of negative or positive balance
		/// </summary>
		public decimal? RetainerAccountTotal {get;set;}
		/// <summary>
		/// Return the id of the trust account with credit balance. This will be null if there's no available trust account for auto payment
		/// </summary>
		public int? RetainerAccountId {get;set;}
		/// <summary>
		/// Return the name of the trust account for credit balance. This will be null if there's no available trust account for auto payment
		/// </summary>
		public string RetainerAccountName {get;set;}
		/// <summary>
		/// Return the client trust accounts for populating a dialog to allow users to choose accounts when credit invoices
		/// </summary>
		public List<InvoiceTrustModel> TrustAccounts { get; set; }
		/// <summary>
		/// Return the client trust accounts for populating a dialog to allow users to choose accounts when credit invoices
		/// </summary>
		public List<InvoiceTrustModel> RetainerAccounts { get; set; }


		/// <summary>
		/// possiblePayoff and its PayoffModels and TrustAccounts lists must be non-null, or this
		/// throws. Trust and retainer details are filled only when the auto-payment account has a
		/// balance above zero; otherwise they stay null.
		/// </summary>
		public PrepaidBalancesModel(InvoiceModel possiblePayoff)
		{
			this.PrepaidAccounts = new List<PrepaidBalance>();
			this.Unallocateds = possiblePayoff.PayoffModels;
			// IsRetainer is compared with true, so an account whose flag is null or false counts
			// as a trust account.
			this.TrustAccounts = possiblePayoff.TrustAccounts.Where(x => x.IsRetainer != true).ToList();
			this.RetainerAccounts = possiblePayoff.TrustAccounts.Where(x => x.IsRetainer == true).ToList();
			if (possiblePayoff.TrustAccountForAutoPayment != null && possiblePayoff.TrustAccountForAutoPayment.Balance > 0.00M)
			{
				this.TrustTransaction = possiblePayoff.PossibleTrustTransactionLineItems.FirstOrDefault();
				this.TrustAccountTotal = possiblePayoff.TrustAccountForAutoPayment.Balance;
				this.TrustAccountId = possiblePayoff.TrustAccountForAutoPayment.TrustAccountId;
				this.TrustAccountName = possiblePayoff.TrustAccountForAutoPayment.Name;
			}
			if (possiblePayoff.RetainerAccountForAutoPayment != null && possiblePayoff.RetainerAccountForAutoPayment.Balance > 0.00M)
			{
				this.RetainerTransaction = possiblePayoff.PossibleRetainerTransactionLineItems.FirstOrDefault();
				this.RetainerAccountTotal = possiblePayoff.RetainerAccountForAutoPayment.Balance;
				this.RetainerAccountId = possiblePayoff.RetainerAccountForAutoPayment.TrustAccountId;
				this.RetainerAccountName = possiblePayoff.RetainerAccountForAutoPayment.Name;
			}
			// Unallocated funds are totalled into one bucket for each combination of IsCredit and
			// IsClientUnallocated, so there are at most four buckets. For example, two client
			// credits of 100 and 50 give one bucket with Total 150.
			foreach (PaymentUnallocatedPayoffModel unallocated in possiblePayoff.PayoffModels)
			{
				PrepaidBalance prepaid = this.PrepaidAccounts.FirstOrDefault(act => act.IsCredit == unallocated.IsCredit && act.IsClientPrepaid == unallocated.IsClientUnallocated);
				if (prepaid == null)
				{
					prepaid = new PrepaidBalance() { IsCredit = unallocated.IsCredit, IsClientPrepaid = unallocated.IsClientUnallocated };
					this.PrepaidAccounts.Add(prepaid);
				}
				prepaid.Total += unallocated.TotalAmount;
				prepaid.Balance += unallocated.Balance;
			}
		}
	}

	public class PrepaidBalance
	{
		/// <summary>
		/// Indicator that this Prepayment is a Credit or a Debit
		/// </summary>
		public bool IsCredit { get; set; }
		/// <summary>
		/// Indicator that this Prepayment is a Client Prepayment Request Type or a Surplus Request Type
		/// </summary>
		public bool IsClientPrepaid { get; set; }
		/// <summary>
		/// The Total of the prepayment
		/// </summary>
		public decimal Total { get; set; }
		/// <summary>
		/// The Balance leftover in the prepayment
		/// </summary>
		public decimal Balance { get; set; }
	}
}
