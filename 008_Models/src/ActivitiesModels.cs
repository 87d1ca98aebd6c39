/*
 * Two plain data carriers for activity actions. ActivityCompleteModel holds the completion date as
 * a string, a status and its choices, notes and follow-up flags. ActivityToBillingModel carries a
 * success flag with the object id, type, name and duration involved.
 */
using MesaUtilities;
using System;

namespace Models
{
    public class ActivityCompleteModel
    {
        #region ******** properties ********

        public Guid ActivityId { get; set; }
        public string CompleteDate { get; set; }
        public string Status { get; set; }
        public string[] StatusList { get; set; }
        public bool AddHistory { get; set; }
        public string Notes { get; set; }
        public string FollowUpPrefix { get; set; }
        public bool AddFollowup { get; set; }

        #endregion
    }

    public class ActivityToBillingModel
    {
        public bool Success { get; set; }
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public decimal Duration { get; set; }

        #region ******** constructor ********

        /// <summary>
        /// The defaults describe an empty, failed result (Success false, Guid.Empty, ObjectType -1,
        /// zero duration), so a caller that sets nothing reports failure.
        /// </summary>
        public ActivityToBillingModel()
        {
            Success = false;
            ObjectId = Guid.Empty;
            ObjectType = -1;
            Name = "";
            Duration = 0M;
        }

        #endregion

    }
}
