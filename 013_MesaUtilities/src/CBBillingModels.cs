/*
 * Models how a billed amount is split, in percentages of 100, between an originator, a timekeeper,
 * a billing partner and the firm. BillingSplitVersionModel holds the shared settings.
 * BillingSplitModel extends it with one Partners split, one Associates split, and lists of
 * originators, exception timekeepers and other versions. TimekeeperSplitModel takes the other
 * shares as given and derives the firm share as the remainder. BillingSplitListModel carries the
 * same data in list form, next to optional global values.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Each constructor sets the inherited flags and then calls Init, which replaces both splits
    /// and all three lists. Calling Init again discards any originators, exception timekeepers or
    /// versions already added.
    /// </summary>
    public class BillingSplitModel : BillingSplitVersionModel
    {
        public bool UseBillingPartners { get; set; }
        public TimekeeperSplitModel Partners { get; set; }
        public TimekeeperSplitModel Associates { get; set; }
        public List<BillingOriginatorListModel> Originators { get; set; }
        public List<TimekeeperSplitModel> ExceptionTimekeepers { get; set; }
        public List<BillingSplitVersionModel> OtherVersions { get; set; }

        /// <summary>
        /// new BillingSplitModel() binds here rather than to the overload with a defaulted
        /// percentage, because C# prefers the candidate that needs no default arguments. Both give
        /// a 25 percent originator and no billable id.
        /// </summary>
        public BillingSplitModel()
        {
            BillableId = null;
            KeepItAll = false;
            UseDefaultSettings = true;
            Init(25, null);
        }

        /// <summary>
        /// Reached only when a percentage is passed, e.g. new BillingSplitModel(30m).
        /// </summary>
        public BillingSplitModel(decimal origPercentage = 25)
        {
            BillableId = null;
            KeepItAll = false;
            UseDefaultSettings = true;
            Init(origPercentage, null);
        }

        /// <summary>
        /// Unlike the other two constructors, this passes billableId on into both default splits.
        /// </summary>
        public BillingSplitModel(bool keepItAll, Guid? billableId, decimal origPercentage = 25, bool useDefault = true)
        {
            KeepItAll = keepItAll;
            BillableId = billableId;
            UseDefaultSettings = useDefault;
            Init(origPercentage, billableId);
        }

        /// <summary>
        /// Builds both splits with usePartners true. With origPercentage 25, Partners gets
        /// timekeeper 0, billing partner 75 and firm 100-25-75-0 = 0. Associates gets timekeeper
        /// 75, billing partner 0 and firm 0. The percentage is not range-checked, so 120 gives a
        /// billing partner share of -20.
        /// </summary>
        public void Init(decimal origPercentage, Guid? billableId)
        {
            OriginatorPercentage = origPercentage;
            Partners = new TimekeeperSplitModel(origPercentage, 0, 100 - origPercentage, billableId, null, "", true);
            Associates = new TimekeeperSplitModel(origPercentage, 100 - origPercentage, 0, billableId, null, "", true);
            ExceptionTimekeepers = new List<TimekeeperSplitModel>();
            Originators = new List<BillingOriginatorListModel>();
            OtherVersions = new List<BillingSplitVersionModel>();
        }

        /// <summary>
        /// Copies the model's current OriginatorPercentage into Partners, so set that first, then
        /// recomputes firm as the remainder. For originator 25, tk 10 and bp 40, firm is 25. A bare
        /// call leaves tk and bp at 0 and gives the firm 75.
        /// </summary>
        public void SetPartnersPercentage(decimal tkPercentage = 0, decimal bpPercentage = 0)
        {
            Partners.OriginatorPercentage = OriginatorPercentage;
            Partners.TimekeeperPercentage = tkPercentage;
            Partners.BillingPartnerPercentage = bpPercentage;
            Partners.FirmPercentage = 100 - OriginatorPercentage - bpPercentage - tkPercentage;
        }

        /// <summary>
        /// Same remainder rule as SetPartnersPercentage, applied to Associates. A bp passed here is
        /// still subtracted from the firm share.
        /// </summary>
        public void SetAssociatesPercentage(decimal tkPercentage = 0, decimal bpPercentage = 0)
        {
            Associates.OriginatorPercentage = OriginatorPercentage;
            Associates.TimekeeperPercentage = tkPercentage;
            Associates.BillingPartnerPercentage = bpPercentage;  // Added since it should always be zero for associates, but won't hurt. 
            Associates.FirmPercentage = 100 - OriginatorPercentage - bpPercentage - tkPercentage;
        }
    }

    /// <summary>
    /// Global values are nullable and start null, so an unset global can be told apart from false
    /// or zero. All four lists start empty rather than null.
    /// </summary>
    public class BillingSplitListModel
    {
        public bool UseBillingPartners { get; set; }
        public decimal TotalOriginatorPercent { get; set; }
        public bool KeepItAll { get; set; }
        public decimal? GlobalTotalOriginatorPercent { get; set; }
        public bool? GlobalKeepItAll { get; set; }
        public bool UseDefaultSettings { get; set; }
        public Guid? BillableId { get; set; }
        public string EffectiveDate { get; set; }

        public List<BillingOriginatorListModel> Originators { get; set; }
        public List<TimekeeperSplitModel> Timekeepers { get; set; }

        public List<TimekeeperSplitModel> GlobalTimekeepers { get; set; }

        public List<BillingSplitVersionModel> OtherVersions { get; set; }

        public BillingSplitListModel()
        {
            UseBillingPartners = false;

            GlobalKeepItAll = null;
            GlobalTotalOriginatorPercent = null;

            Originators = new List<BillingOriginatorListModel>();
            Timekeepers = new List<TimekeeperSplitModel>();
            GlobalTimekeepers = new List<TimekeeperSplitModel>();
            OtherVersions = new List<BillingSplitVersionModel>();
        }
    }

    /// <summary>
    /// One originator's share of the split. Modified starts false in both constructors.
    /// </summary>
    public class BillingOriginatorListModel
    {
        public string UserName { get; set; }
        public Guid? UserId { get; set; }

        public decimal Percent { get; set; }
        public bool Modified { get; set; }

        public Guid? BillableId { get; set; }

        public BillingOriginatorListModel()
        {
            Modified = false;
        }

        public BillingOriginatorListModel(string userName, decimal percent, Guid? userId = null, Guid? billableId = null)
        {
            UserId = userId;
            UserName = userName;
            Percent = percent;
            Modified = false;
            BillableId = billableId;
        }
    }

    /// <summary>
    /// FirmPercentage is computed only in Init, so changing the other percentages later does not
    /// update it. Callers recompute it, as SetPartnersPercentage and SetAssociatesPercentage do.
    /// </summary>
    public class TimekeeperSplitModel
    {
        public Guid? BillableId { get; set; }
        public Guid? UserId { get; set; }
        public string UserName { get; set; }

        public decimal TimekeeperPercentage { get; set; }
        public decimal BillingPartnerPercentage { get; set; }
        public decimal FirmPercentage { get; set; }

        public decimal OriginatorPercentage { get; set; }

        public bool Modified { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        ///     Constructor for TimekeeperSplitModel
        /// </summary>
        public TimekeeperSplitModel()
        {
            // All shares 0 with usePartners true gives FirmPercentage 100.
            Init(null, null, "", true, 0, 0, 0);
        }

        /// <summary>
        ///     Constructor for TimekeeperSplitModel
        /// </summary>
        /// <param name="origPercentage">    Percent of the originator. </param>
        /// <param name="tkPercentage">      The tk percentage. </param>
        /// <param name="bpPercentage">      The bp percentage. </param>
        /// <param name="billableId">        Identifier for the billable. </param>
        /// <param name="userId">            Identifier for the user. </param>
        /// <param name="username">          The username. </param>
        /// <param name="usePartners">       true to include the billing partner percentage in the firm split. </param>
        public TimekeeperSplitModel(decimal origPercentage, decimal tkPercentage = 0, decimal bpPercentage = 0,
            Guid? billableId = null, Guid? userId = null, string username = "", bool usePartners=true)
        {
            Init(billableId, userId, username, usePartners, origPercentage, tkPercentage, bpPercentage);
        }

        /// <summary>
        /// Every call resets Modified and IsDefault to false.
        /// </summary>
        public void Init(Guid? billableId, Guid? userId, string username, bool usePartners, decimal origPercentage, decimal tkPercentage, decimal bpPercentage)
        {
            BillableId = billableId;
            UserId = userId;
            UserName = username;
            Modified = false;
            IsDefault = false;

            OriginatorPercentage = origPercentage;
            TimekeeperPercentage = tkPercentage;
            BillingPartnerPercentage = bpPercentage;
            
            // With usePartners false the billing partner share is left out of the subtraction. For
            // orig 25, tk 10 and bp 40, firm becomes 65 instead of 25.
            if (usePartners)
                FirmPercentage = 100 - origPercentage - bpPercentage - tkPercentage;
            else 
                FirmPercentage = 100 - origPercentage - tkPercentage; // Ignore Billing Partners
        }
    }

    public class BillingSplitVersionModel
    {
        public decimal OriginatorPercentage { get; set; }
        public bool KeepItAll { get; set; }
        public bool UseDefaultSettings { get; set; }
        public Guid? BillableId { get; set; }
        public string EffectiveDate { get; set; }

        /// <summary>
        /// Runs before every BillingSplitModel constructor body. That body then overwrites
        /// BillableId, KeepItAll, UseDefaultSettings and, through Init, OriginatorPercentage;
        /// EffectiveDate stays an empty string.
        /// </summary>
        public BillingSplitVersionModel()
        {
            BillableId = null;
            KeepItAll = false;
            UseDefaultSettings = true;
            OriginatorPercentage = 25;
            EffectiveDate = "";
        }
    }
}
