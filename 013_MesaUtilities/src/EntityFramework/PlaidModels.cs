using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// A bank account of a Plaid item, with who added and last changed it.
    /// </summary>
    [Table("PlaidAccounts")]
    public class PlaidAccount : IEntityObject
    {
        public int id { get; set; }
        public Guid AddedBy { get; set; }
        public DateTime AddedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
    }

    /// <summary>
    /// An account and its balances as Plaid reports them.
    /// </summary>
    public class PlaidAccountModel
    {
    }

    /// <summary>
    /// A bank transaction as Plaid reports it.
    /// </summary>
    public class PlaidTransaction
    {
    }

    /// <summary>
    /// The body of a webhook call from Plaid.
    /// </summary>
    public class PlaidWebhookModel
    {
        public PlaidWebhookType webhook_type { get; set; }
        public PlaidWebhookCode webhook_code { get; set; }
        public string item_id { get; set; }
        public int new_transactions { get; set; }
        public string[] removed_transactions { get; set; }
        public string new_webhook { get; set; }
        public PlaidError error { get; set; }
    }

    /// <summary>
    /// The error a Plaid webhook reports.
    /// </summary>
    public class PlaidError
    {
        public PlaidErrorType error_type { get; set; }
        public PlaidErrorCode error_code { get; set; }
        public string error_message { get; set; }
        public string display_message { get; set; }
        public int? status { get; set; }
    }
}
