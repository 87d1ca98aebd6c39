/*
 * Data models for billing rate tables: a BillingRateTableVersion holds a dated list of
 * BillingRateTableEntry items plus a list of MissingTimekeeper records, and each entry sets an
 * Amount for either a user or a group, optionally scoped to an ObjectId. The remaining classes
 * only carry settings, filters, options and counts between callers. Logic is limited to read-only
 * properties that treat null, Guid.Empty, DateTime.MinValue and empty strings alike as "not set",
 * and to constructors that start lists empty so those properties can be read at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MesaUtilities.RateTableModels
{
    public class BillingRateTableVersion
    {
        public int BillingVersionId { get; set; }

        public Guid VersionId { get; set; }

        public Guid RateTableId { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool IsLocked { get; set; }

        public bool IsDefaultVersion { get; set; }

        public List<BillingRateTableEntry> Entries { get; set; }

        public List<MissingTimekeeper> MissingTimekeepers { get; set; }

        /// <summary>
        /// Builds a comma-separated list of missing timekeepers, adding the group in parentheses
        /// when one is set; for example, UserA with no group and UserB in group Tax give "UserA,
        /// UserB (Tax)", and an empty list gives string.Empty.
        /// </summary>
        public string MissingTimekeepersMsg
        {
            get
            {
                // Count works here because the constructor always creates the list, so it is
                // non-null unless the setter later assigns null.
                if (MissingTimekeepers.Count > 0)
                {
                    var missingTimekeepers = new List<string>();
                    foreach (MissingTimekeeper missingTimekeeper in MissingTimekeepers)
                    {
                        // A MissingTimekeeper built without a group keeps GroupName as
                        // string.Empty from Init, so it takes this branch.
                        if (string.IsNullOrEmpty(missingTimekeeper.GroupName))
                        {
                            missingTimekeepers.Add(string.Format("{0}", missingTimekeeper.UserName));
                        }
                        else
                        {
                            // We have a group
                            missingTimekeepers.Add(string.Format("{0} ({1})", missingTimekeeper.UserName, missingTimekeeper.GroupName));
                        }
                    }

                    return string.Join(", ", missingTimekeepers);
                }

                return string.Empty;
            }
        }

        #region User Interface Members:

        public string ModifiedOn { get; set; }

        public Guid ModifiedById { get; set; }

        public string ModifiedByName { get; set; }

        /// <summary>
        /// DateTime.MinValue counts as "no date" just like null, so a date left at its default
        /// still reports false.
        /// </summary>
        public bool HasStartDate
        {
            get
            {
                if(StartDate != null && StartDate != DateTime.MinValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same rule as HasStartDate: null or DateTime.MinValue means no end date.
        /// </summary>
        public bool HasEndDate
        {
            get
            {
                if (EndDate != null && EndDate != DateTime.MinValue)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Starts unlocked, not default and with empty lists, so the list-based properties can be
        /// read on a new instance.
        /// </summary>
        public BillingRateTableVersion()
        {
            IsLocked = false;
            IsDefaultVersion = false;
            Entries = new List<BillingRateTableEntry>();
            MissingTimekeepers = new List<MissingTimekeeper>();
        }
    }

    public class BillingRateTableEntry
    {
        public int RateTableEntryId { get; set; }

        public Guid EntryId { get; set; }
        
        public Guid? VersionId { get; set; }

        public Guid? UserId { get; set; }

        public string UserName { get; set; }

        public Guid? GroupId { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// The rate they charge to a particular client.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// This can be a ClientId, a MatterId, or null/empty.
        /// </summary>
        public Guid? ObjectId { get; set; }

        #region Properties not corresponding to database fields

        public bool MarkedForDelete { get; set; }

        /// <summary>
        /// This represents that a User is in the UserId field.
        /// This means that if IsUser is false, the GroupId field has an id that corresponds to an Active Directory Group.
        /// </summary>
        public bool IsUser
        {
            get
            {
                // Guid.Empty counts as "no user", the same as null, so such an entry is treated as
                // a group entry.
                if (UserId != null && UserId != Guid.Empty)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets whether the entry is an exception to a rate table version.
        /// </summary>
        public bool IsExceptionToTable
        {
            get
            {
                // A null or Guid.Empty ObjectId means the entry applies to the version as a whole
                // rather than as an exception.
                if (ObjectId != null && ObjectId != Guid.Empty)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// This is an extra field that is not in the database for user interface purposes.
        /// When IsUser is true, this is the same as UserName.
        /// When IsUser is false, this is the active directory group name.
        /// </summary>
        public string NameToUse
        {
            // Chooses the name through IsUser alone, so if UserId is unset this returns GroupName
            // even when GroupName is itself null.
            get
            {
                if (IsUser)
                {
                    return UserName;
                }

                return GroupName;
            }
        }

        /// <summary>
        /// Same as NameToUse except this stores an id, not a string for a name.
        /// </summary>
        public Guid? IdToUse
        {
            // Uses the same choice as NameToUse, so the id and the name always come from the same
            // side, user or group.
            get
            {
                if (IsUser)
                {
                    return UserId;
                }

                return GroupId;
            }
        }

        /// <summary>
        /// With every id null, a new entry reports IsUser and IsExceptionToTable as false until ids
        /// are assigned.
        /// </summary>
        public BillingRateTableEntry()
        {
            GroupId = null;
            UserId = null;
            VersionId = null;
            ObjectId = null;
            MarkedForDelete = false;
        }

        #endregion
    }

    public class MissingTimekeeper
    {
        public Guid UserId { get; set; }
       
        public string UserName { get; set; }

        public Guid GroupId { get; set; }

        public string GroupName { get; set; }

        public MissingTimekeeper()
        {
            Init();
        }

        /// <summary>
        /// Takes the user id as a string and converts it with MesaUtilsBase.ParseGuid; a null or
        /// Guid.Empty groupId and an empty groupName leave the Guid.Empty and string.Empty set by
        /// Init.
        /// </summary>
        public MissingTimekeeper(string userId, string userName, Guid? groupId = null, string groupName = "")
        {
            // Init runs first so any field not set by the arguments still has a known empty value.
            Init();

            UserId = MesaUtilsBase.ParseGuid(userId);
            UserName = userName;

            if(groupId != null && groupId.Value != Guid.Empty)
            {
                GroupId = groupId.Value;
            }

            if(!string.IsNullOrEmpty(groupName))
            {
                GroupName = groupName;
            }
        }

        /// <summary>
        /// Leaves the group fields empty, so MissingTimekeepersMsg shows this timekeeper without
        /// parentheses.
        /// </summary>
        public MissingTimekeeper(Guid userId, string userName)
        {
            Init();

            UserId = userId;
            UserName = userName;
        }

        /// <summary>
        /// Uses Guid.Empty and string.Empty rather than null so string checks and comparisons on a
        /// fresh instance do not meet null.
        /// </summary>
        private void Init()
        {
            GroupId = Guid.Empty;
            GroupName = string.Empty;
            UserId = Guid.Empty;
            UserName = string.Empty;
        }
    }
}
namespace MesaUtilities.RateTableModels
{
    public class RateTableExceptionsModel
    {
        public Guid RateTableId { get; set; }

        public Guid ObjectId { get; set; }

        public List<BillingRateTableEntry> RateTableExceptions { get; set; }

        public List<Guid> RemovedEntryIds { get; set; }

        public bool UseDefault { get; set; }

        /// <summary>
        /// UseDefault starts true, and both lists start empty so callers can add to them at once.
        /// </summary>
        public RateTableExceptionsModel()
        {
            RateTableExceptions = new List<BillingRateTableEntry>();
            RemovedEntryIds = new List<Guid>();
            UseDefault = true;
        }
    }

    public class ManageRateSettings
    {
        public Guid? ClientId { get; set; }

        public bool UseDefaultConfiguration { get; set; }

        public bool UseDefaultConfiguration_OriginalValue { get; set; }

        public bool DisallowMatterTablesIfClientSet { get; set; }

        public bool DisallowMatterTablesIfClientSet_OriginalValue { get; set; }

        /// <summary>
        /// A new settings object has no client; both boolean pairs start false.
        /// </summary>
        public ManageRateSettings()
        {
            ClientId = null;
        }
    }

    /// <summary>
    /// Every field is nullable, so any combination of object, user, group and rate table can be
    /// left unset.
    /// </summary>
    public class RateTableTimeEntryFilter
    {
        public Guid? ObjectId { get; set; }
        public Guid? UserId { get; set; }
        public Guid? GroupId { get; set; }
        public Guid? RateTableId { get; set; }
    }

    public class UpdateTimeEntryRatesModel
    {
        public RateTableTimeEntryFilter TimeEntryFilter { get; set; }
        public RateTableChangeOption RateTableChangeOption { get; set; }
        public bool OverrideManual { get; set; }
    }

    public class ChangeDefaultRateTableModel
    {
        public Guid NewDefaultRateTableId { get; set; }
        public bool KeepOldBillableRateTables { get; set; }
        public bool KeepOldClientRateTables { get; set; }
        public DateTime BeforeDateFilter { get; set; }
    }

    public class DefaultRateTableChangeStatistics
    {
        /// <summary>
        /// The three counters start at zero and are set only by callers.
        /// </summary>
        public KeepOldDefaultRateTableOptions KeepOldDefaultRateTableOption { get; set; }
        public int MattersKeepingOldRate { get; set; }
        public int MattersGettingNewRate { get; set; }
        public int BillingEntriesAffected { get; set; }
    }
}
