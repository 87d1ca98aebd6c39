using System.Web.Script.Serialization;

namespace MesaUtilities
{
	/// <summary>
	/// Request to move money out of a trust or retainer account, from the liability account through
	/// the bank account.
	/// </summary>
	public class ApplyTrustModel
	{
		/// <summary>
		/// The Billing Account Id of the trust account the money is being taken from
		/// </summary>
		public int TrustAccountId { get; set; }
		/// <summary>
		/// The amount to be transferred from the trust account
		/// </summary>
		public decimal Amount { get; set; }

		/// <summary>
		/// Indicates if we are dealing with a Trust Account or a Retainer Account
		/// </summary>
		public bool IsRetainer { get; set; }

		//  Preferences

		/// <summary>
		/// The Liability Account that the trust money will be moved from
		/// </summary>
		public int LiabilityAccountId { get; set; }
		/// <summary>
		/// The Bank Account that the trust money will first be transferred to
		/// </summary>
		public int BankAccountId { get; set; }
	}
}
