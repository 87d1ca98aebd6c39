using System;
using System.Collections.Generic;
using System.Data;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// MesaApi as the data access of the virtual recordsets (GartaTec.IRetrieverDataAccess): each
    /// member hands on to the client call of the same name.
    /// </summary>
    public partial class MesaApi : GartaTec.IRetrieverDataAccess
    {
        /// <summary>
        /// The activity object type and the item types of the fixed activity list columns. The
        /// columns that are not attributes of their own (owner, type, time zone and the contact and
        /// company columns the activity list joins in) take numbers past the attribute range.
        /// </summary>
        public enum ObjectType
        {
            Activity = ActivityFields.ObjectType,
            Activity_Subject = ObjectField.Name,
            Activity_StartDate = ActivityFields.StartDate,
            Activity_EndDate = ActivityFields.EndDate,
            Activity_CompletionDate = ActivityFields.CompletionDate,
            Activity_AllDayEvent = ActivityFields.AllDayEvent,
            Activity_OwnerId = ObjectField.Owner,
            Activity_Description = ProjectFields.Description,
            Activity_ScheduledBy = ActivityFields.ScheduledBy,
            Activity_Priority = ObjectField.Priority,
            Activity_Type = 100001,
            Activity_TimeZone = 100002,
            Activity_ContactName = 100003,
            Activity_PhoneNumber = 100004,
            Activity_CompanyName = 100005,
            Activity_CompanyPhone = 100006
        }

        string GartaTec.IRetrieverDataAccess.ReportingGetRecordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize, ref DataSet dsObjects, ref int rowCount,
            Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2, DateTime startDate, DateTime endDate, ActiveObjects status, string sortByArgs, string sortOrderArgs)
        {
            return ReportingGetRecordset(ref recordsetID, objectID, objectType, itemList, startRow, pageSize, ref dsObjects, ref rowCount,
                relatedTo, parentChain, fromLinked, filterID, filterID2, startDate, endDate, status, sortByArgs, sortOrderArgs, -1);
        }

        /// <summary>
        /// The contact of the logged-in user; Guid.Empty when the user has none.
        /// </summary>
        public Guid GetMyContactID()
        {
            return UserObjects.GetContactIdFromUser(GetCurrentUserId());
        }
    }
}
