using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// Matches up with the PlaidWebhookLog table in the DB.
    /// </summary>
    [Table("PlaidWebhookLog")]
	public class PlaidWebhookLogEntry : IEntityObject
	{
        public int id { get; set; }

        /// <summary>
        /// This should map to PlaidWebhookCode's description value which is the string version of the enum.
        /// </summary>
        public string webhook_code { get; set; }

        /// <summary>
        /// This should map to PlaidWebhookType's description value which is the string version of the enum.
        /// </summary>
        public string webhook_type { get; set; }

        /// <summary>
        /// The Item_Id used by Plaid (not our id)
        /// </summary>
        public string item_id { get; set; }

        /// <summary>
        /// This should map to PlaidErrorCode's description value which is the string version of the enum.
        /// </summary>
        public string error_code { get; set; }

        public string error_message { get; set; }
        public string error_type { get; set; }
        public string error_display_message { get; set; }
        public int? error_status { get; set; }
     
        /// <summary>
        /// Extra information about the webhook, such as new_transactions and new_webhooks.
        /// </summary>
        public string notes { get; set; }

        /// <summary>
        /// Some webhooks return new transactions or removed transactions, this stores the number of transactions.
        /// </summary>
        public int? numTransactions { get; set; }

        public DateTime dateFired { get; set; }

        /// <summary>
        /// dateFired uses local time, unlike PlaidItem, which uses UTC.
        /// </summary>
        public PlaidWebhookLogEntry()
        {
            dateFired = DateTime.Now;
        }

        public PlaidWebhookLogEntry(PlaidWebhookModel model)
        {
            webhook_code = MesaUtilsBase.GetEnumDescription(model.webhook_code);
            webhook_type = MesaUtilsBase.GetEnumDescription(model.webhook_type);
            item_id = model.item_id;
            dateFired = DateTime.Now;

            // Only the first matching branch fills notes, so new transactions take precedence over
            // removals and a new webhook.
            if (model.new_transactions > 0)
            {
                numTransactions = model.new_transactions;
                notes = $"new_transactions: {model.new_transactions}";
            }
            else if (model.webhook_code == PlaidWebhookCode.TRANSACTIONS_REMOVED && model.removed_transactions != null && model.removed_transactions.Length > 0)
            {
                numTransactions = model.removed_transactions.Length;
                notes = $"removed_transactions: {string.Join(", ", model.removed_transactions)}";
            }
            else if (!string.IsNullOrEmpty(model.new_webhook))
            {
                notes = $"new_webhook: {model.new_webhook}";
            }

            // Error fields stay null when the webhook has no error.
            if (model.error != null)
            {
                error_code = MesaUtilsBase.GetEnumDescription(model.error.error_code);
                error_message = model.error.error_message;
                error_type = MesaUtilsBase.GetEnumDescription(model.error.error_type);
                error_display_message = model.error.display_message;
                error_status = model.error.status;
            }
        }

        /// <summary>
        /// This is not stored. It is an ISO string made from dateFired for display.
        /// </summary>
        [NotMapped]
        public String DateFiredValue => DateMethods.ToIsoString(dateFired);
	}
}
