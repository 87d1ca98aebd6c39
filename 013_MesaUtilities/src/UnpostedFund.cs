using System;

namespace MesaUtilities
{
	/// <summary>
	/// One unposted transaction as returned by the data layer; Guid.Empty in a link field means
	/// there is no link.
	/// </summary>
	public class UnpostedFund
	{
		public Guid Id { get; set; }
		/// <summary>
		/// The date the transaction was entered
		/// </summary>
		public virtual DateTime Date { get; set; }
		/// <summary>
		/// The Transaction Type
		/// </summary>
		public int ObjectType { get; set; }
		/// <summary>
		/// The string representation of the Type
		/// </summary>
		public string Type { get; set; }
		/// <summary>
		/// The amount of the transaction
		/// </summary>
		public virtual decimal Amount { get; set; }
		/// <summary>
		/// The id of the payment that the transaction may be linked to if it is an allocation or refund
		/// </summary>
		public Guid LinkedPaymentId { get; set; }
		/// <summary>
		/// The id of the refund that the transaction may be linked to if it is a reversal
		/// </summary>
		public Guid LinkedRefundId { get; set; }
		/// <summary>
		/// The flag to determine wether it is from a retainer account
		/// </summary>
		public bool IsRetainerAccount { get; set; }
	}
	/// <summary>
	/// An object that has the exact same propeties as an UnpostedFund, but is
	/// used in the view or view object to group funds and determine if the fund
	/// should be hidden or not
	/// </summary>
	public class UnpostedFundView : UnpostedFund
	{
		/// <summary>
		/// Whether the fund should be included in the unposted funds table or not
		/// </summary>
		public bool IsHidden { get; set; }
		/// <summary>
		/// The index of the related fund group that since one fund may be in multiple groups
		/// an array cannot be used to store the group so we store the index
		/// </summary>
		public int GroupIndex { get; set; }
		/// <summary>
		/// The index of the fund within the array returned from the data layer, needed for grouping purposes
		/// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int FundIndex { get; private set; }
		/// <summary>
		/// Overrides the Date property so that it is bypassed during serialization.
		/// JavascriptSerializer does not serialize properties if overridden in a derived class,
		/// so this will fix the issue.
		/// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public override DateTime Date { get; set; }
		/// <summary>
		/// This is needed so that the Amount is not included when serializing back into JSON string.
		/// This is useful to the frontend because they do not need/want the raw amount from the backend.
		/// Since this class derives from UnpostedFund class then the Amount property has to be overridden.
		/// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public override decimal Amount { get; set; }
		/// <summary>
		/// Returns a String for the Date property
		/// </summary>
		public string DateString { get { return this.Date.ToShortDateString(); } }
		/// <summary>
		/// Returns a String representing the Amount in Currency format
		/// </summary>
		public string AmountString { get { return string.Format("{0:C}", this.Amount); } }

		/// <summary>
		/// Copies every base field; the view starts visible and with GroupIndex -1, which means it
		/// is in no group until UnpostedFundGroup.AddFund assigns one.
		/// </summary>
		public UnpostedFundView(UnpostedFund fund, int fundIndex)
		{
			this.Id = fund.Id;
			this.Date = fund.Date;
			this.ObjectType = fund.ObjectType;
			this.Type = fund.Type;
			this.Amount = fund.Amount;
			this.LinkedPaymentId = fund.LinkedPaymentId;
			this.LinkedRefundId = fund.LinkedRefundId;
			this.IsRetainerAccount = fund.IsRetainerAccount;
			this.IsHidden = false;
			this.GroupIndex = -1;
			this.FundIndex = fundIndex;
		}
	}
	/// <summary>
	/// An object to hold a group of related funds, e.g., payment, allocation & trust transactions
	/// </summary>
	public class UnpostedFundGroup
	{
		/// <summary>
		/// The array of indexed related to funds from the funds array
		/// </summary>
		public System.Collections.Generic.List<int> FundIndexes { get; set; }
		/// <summary>
		/// The flag denoting if the related trust transactions funds are already hidden
		/// </summary>
		public bool AreTrustTransactionsHidden { get; set; }
		/// <summary>
		/// The key to this group
		/// </summary>
		private int GroupIndex { get; set; }
		/// <summary>
		/// We hold onto the trust transactions for posterity and to appropriately set hidden 
		/// </summary>
		private System.Collections.Generic.List<UnpostedFundView> TrustTransactionFunds { get; set; }

		public UnpostedFundGroup(int groupIndex)
		{
			this.GroupIndex = groupIndex;
			this.FundIndexes = new System.Collections.Generic.List<int>();
			this.TrustTransactionFunds = new System.Collections.Generic.List<UnpostedFundView>();
		}
		/// <summary>
		/// Adds the fund to the group if it is of type payment, allocation, or trust transaction
		/// </summary>
		/// <param name="fund">The fund to add to or check against to determine the group</param>
		public void AddFund(UnpostedFundView fund)
		{
			// Refunds and unknown types are never added to a group and keep GroupIndex -1.
			bool addFund = false;
			switch (fund.ObjectType)
			{
				case (int)UnpostedFundType.TrustTransaction:
					addFund = true;
					// Once any nonzero payment, invoice or deposit has been seen, later trust
					// transactions are hidden straight away, so the order funds arrive in changes
					// what is shown.
					if (this.AreTrustTransactionsHidden)
					{
						fund.IsHidden = true;
					}
					else
					{
						//if the payment is 0, they can be positive trust payments (in favor of client), so we show
						//them until we find another payment with a non zero amount then we hide them, otherwise we hide them all
						this.TrustTransactionFunds.Add(fund);
					}
					break;
				case (int)UnpostedFundType.Payment:
				case (int)UnpostedFundType.PaymentReversal:
					addFund = true;
					//hide the funds that are 0 amounts (added payments)
					fund.IsHidden = Equals(fund.Amount, 0.00M);
					if (!fund.IsHidden && !this.AreTrustTransactionsHidden)
					{
						this.HideTrustTransactionFunds();
					}
					break;
				case (int)UnpostedFundType.Invoice:
				case (int)UnpostedFundType.Deposit:
					addFund = true;
					if (!this.AreTrustTransactionsHidden)
					{
						this.HideTrustTransactionFunds();
					}
					break;
				case (int)UnpostedFundType.Refund:
				default:
					break;
			}
			if (addFund)
			{
				// A fund is assigned to only one group, so GroupIndex holds that group's key.
				fund.GroupIndex = this.GroupIndex;
				this.FundIndexes.Add(fund.FundIndex);
			}
		}
		/// <summary>
		/// Loops through all the grouped trust transactions and sets their visibility to false
		/// </summary>
		private void HideTrustTransactionFunds()
		{
			// Setting the flag first means later trust transactions are hidden when they are added
			// instead of being kept in the list.
			this.AreTrustTransactionsHidden = true;
			foreach (UnpostedFundView fund in this.TrustTransactionFunds)
			{
				fund.IsHidden = true;
			}
		}
	}
	/// <summary>
	/// An object that represents the model structrure for the view (form)
	/// </summary>
	public class UnpostedFundsModel
	{
		/// <summary>
		/// The array of funds that are hidden or not
		/// </summary>
		public UnpostedFundView[] Funds { get; set; }
		/// <summary>
		/// The list of funds that we grouped
		/// </summary>
		public System.Collections.Generic.List<UnpostedFundGroup> Groups { get; set; }

		/// <summary>
		/// Sorts all of the funds into the appropriate hidden funds or related funds
		/// </summary>
		/// <param name="unpostedFunds">the funds that were passed in and still need to be sorted</param>
		public UnpostedFundsModel(UnpostedFund[] unpostedFunds)
		{
			// A null input gives an empty model rather than an exception.
			if (unpostedFunds == null)
			{
				this.Funds = new UnpostedFundView[0];
				this.Groups = new System.Collections.Generic.List<UnpostedFundGroup>();
			}
			else
			{
				this.Funds = new UnpostedFundView[unpostedFunds.Length];
				this.Groups = new System.Collections.Generic.List<UnpostedFundGroup>();
				var groups = new System.Collections.Generic.Dictionary<Guid, int>();
				for (int i = 0; i < unpostedFunds.Length; i++)
				{
					var fund = new UnpostedFundView(unpostedFunds[i], i);
					this.Funds[i] = fund;
					//the payment id is either payment id (Payments, reversals, and partial allocations)
					//else it's the id of the object since its a payment and is in the linked payment id
					Guid paymentId = fund.LinkedPaymentId;
					if (fund.ObjectType == (int)UnpostedFundType.Payment || fund.ObjectType == (int)UnpostedFundType.PaymentReversal)
					{
						paymentId = fund.Id;
					}
					// Funds with no payment link are kept in Funds but are never grouped, so they
					// stay visible with GroupIndex -1.
					if (paymentId != Guid.Empty)
					{
						UnpostedFundGroup group;
						int groupIndex;
						if (groups.TryGetValue(paymentId, out groupIndex))
						{
							group = this.Groups[groupIndex];
						}
						else
						{
							// A new group's index equals its position in Groups, and the
							// dictionary maps the payment id to that index, so the two must be
							// added together.
							groupIndex = this.Groups.Count;
							groups.Add(paymentId, groupIndex);
							group = new UnpostedFundGroup(groupIndex);
							this.Groups.Add(group);
						}
						group.AddFund(fund);
					}
				}					
			}
		}
	}
}
