using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// Matches up with Plaid's "Item"
    /// </summary>
    [Table("PlaidItems")]
    public class PlaidItem : IEntityObject
    {
        /// <summary>
        /// The Primary Key
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// The unique identifier for this item in Plaid's system.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// The access token returned from Plaid when this item was linked.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Identifier for the institution in Plaid's system.
        /// </summary>
        public string InstitutionId { get; set; }

        /// <summary>
        /// The name of the bank provided by Plaid.
        /// </summary>
        public string InstitutionName { get; set; }

        /// <summary>
        /// Toggles whether or not the link should be considered active. Created so that if an account needs unlinked the actual row shouldn't ever need to be deleted. Defaults to True.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The user that created this entry.
        /// </summary>
        public Guid AddedBy { get; set; }

        /// <summary>
        /// The date the entry was created.
        /// </summary>
        public DateTime AddedOn { get; set; }

        /// <summary>
        /// The user that last modified this entry. Will be the same user as AddedBy if the entry was never modified after initial creation.
        /// </summary>
        public Guid ModifiedBy { get; set; }

        /// <summary>
        /// The date the entry was last modified.
        /// </summary>
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// The mode this Item was authenticated in, since production Plaid links should not work in sandbox mode and vice versa.
        /// </summary>
        public PlaidMode Mode { get; set; }

        /// <summary>
        /// A collection of PlaidAccounts belonging to this item. This is not always populated so this should not be relied on.
        /// </summary>
        [NotMapped]
        public List<PlaidAccount> Accounts { get; set; }

        /// <summary>
        /// New items start out active with an empty account list, so SetModified can walk the
        /// accounts without a null check.
        /// </summary>
        public PlaidItem()
        {
            IsActive = true;
            Accounts = new List<PlaidAccount>();
        }

        /// <summary>
        /// Stamps audit fields in UTC. An id of zero or less is taken to mean the row is not saved
        /// yet, so Added fields are set only then.
        /// </summary>
        public void SetModified(Guid userId)
        {
            // A single timestamp is used for the item and all its accounts so they match exactly.
            DateTime now = DateTime.UtcNow;

            if (id <= 0)
            {
                AddedBy = userId;
                AddedOn = now;
            }

            ModifiedBy = userId;
            ModifiedOn = now;

            // Accounts is not mapped and may be null, so the guard is needed.
            if (Accounts != null)
            {
                foreach (var account in Accounts)
                {
                    if (account.id <= 0)
                    {
                        account.AddedBy = userId;
                        account.AddedOn = now;
                    }
                    account.ModifiedBy = userId;
                    account.ModifiedOn = now;
                }
            }
        }
    }
}
