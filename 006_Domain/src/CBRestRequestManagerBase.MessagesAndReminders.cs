/*
 * Client-side wrappers that expose remote operations as ordinary methods: billing history and
 * consolidated bills, settings lookups, permission checks, matter triggers and appointments,
 * object tagging, import of objects and fields, chat messages, notifications and reminders. Apart
 * from two convenience overloads that fill a model and delegate, each method follows the same
 * path: GetRequest names the remote method, Add appends the arguments in order, Request sends it,
 * and HandleResponse is given the response before any value is read from it. Results come back by
 * position in the response and are converted with MesaUtilsBase parsers, casts or GetArray. No
 * state is kept between calls in this file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using RestSharp;
using MesaUtilities.PracticePacksModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Sends the consolidated bill id, the invoice ids and the delete flag as one Set request
        /// and returns nothing; the outcome the caller sees is whatever HandleResponse does with
        /// the response.
        /// </summary>
        public void UpdateDeleteConsolidatedBillData(Guid consolidatedBillId, Guid[] invoiceIds, bool deleteInvoices = false)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Set_UpdateDeleteConsolidatedBillData", RequestType = RequestType.Set });

            req.Add(consolidatedBillId);
            // ToList on a null invoiceIds throws ArgumentNullException here, before the request is
            // sent, so a null array never reaches the server.
            req.Add(invoiceIds.ToList());
            req.Add(deleteInvoices);

            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Fetches billing history rows and also returns paging values through the ref parameters:
        /// start and take are sent with the request and then overwritten with positions 2 and 3 of
        /// the response, while the rows come from position 0 and position 1 is not read.
        /// </summary>
        public List<LineItemModel> Get_GetHistoryBillEntries(BillHistoryEntryFilter billHistoryFilter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, ref int start, ref int take)
        {
            var req = GetRequest(new RequestMethod { MethodName = "GetBillingHistoryEntries" });
            req.Add(billHistoryFilter);
            req.Add(additionalFields);
            req.Add(moreFieldIds);
            // start is appended before take; this Add order is the order the values travel in, so
            // swapping the two calls would swap their meaning on the remote side.
            req.Add(start);
            req.Add(take);

            var response = Request(req);
            HandleResponse(response);

            var items = response.GetArray<LineItemModel>(0);
            // Both ref values are replaced even when no rows come back; a caller passing start 0
            // and take 50 holds the response's values afterwards, not its own, so a repeated call
            // with the same variables sends what the server returned.
            start = MesaUtilsBase.ParseInteger(response.Get(2));
            take = MesaUtilsBase.ParseInteger(response.Get(3));
            var results = new List<LineItemModel>();

            // A null or empty array gives an empty list, so callers always get a list they can
            // enumerate without a null check.
            if (items != null && items.Any())
            {
                results.AddRange(items);
            }

            return results;
        }

        /// <summary>
        /// Creates the user remotely and returns the Guid parsed from the first response value;
        /// inactive defaults to false, so users are created active unless asked otherwise.
        /// </summary>
        public Guid CreateNewUser(string userName, string displayName, bool inactive = false)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Set_UsersCreateNew", RequestType = RequestType.Set });
            req.Add(userName);
            req.Add(displayName);
            req.Add(inactive);

            var response = Request(req);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Returns nothing and reads nothing from the response, so its only effect is through
        /// Request and HandleResponse; actionTaken defaults to an empty string and is still sent as
        /// the third value.
        /// </summary>
        public void ThrowIfNotPermitted(string permissionKey, string permissionSubKey, string actionTaken = "")
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_ThrowIfNotPermitted", RequestType = RequestType.Get });
            req.Add(permissionKey);
            req.Add(permissionSubKey);
            req.Add(actionTaken);

            var response = Request(req);
            HandleResponse(response);
        }

        public EbillSystemSettings GetEBillingSettings(bool includeDetails = true)
        {
            // The next four getters share one shape: send the includeDetails flag (plus a template
            // id for the single-item forms) and cast position 0 of the response.
            var req = GetRequest(new RequestMethod() { MethodName = "Get_GetEBillingSettings", RequestType = RequestType.Get });
            req.Add(includeDetails);

            var response = Request(req);
            HandleResponse(response);
            // The as cast yields null instead of throwing when position 0 is missing or of another
            // type, so callers must handle a null result.
            return response.Get(0) as EbillSystemSettings;
        }

        public EBillSetting GetEBillingSetting(int templateId, bool includeDetails = true)
        {
            // Uses the string overload of GetRequest rather than a RequestMethod with an explicit
            // RequestType, unlike the collection form above it.
            var req = GetRequest("Get_GetEBillingSetting");
            req.Add(templateId);
            req.Add(includeDetails);

            var response = Request(req);
            HandleResponse(response);
            return response.Get(0) as EBillSetting;
        }

        public BillTemplateSystemSettings GetBillingTemplatesSettings(bool includeDetails = true)
        {
            var req = GetRequest(new RequestMethod() { MethodName = "Get_GetBillingTemplatesSettings", RequestType = RequestType.Get });
            req.Add(includeDetails);

            var response = Request(req);
            HandleResponse(response);
            return response.Get(0) as BillTemplateSystemSettings;
        }

        public BillTemplateSetting GetBillingTemplateSetting(int templateId, bool includeDetails = true)
        {
            var req = GetRequest("Get_GetBillingTemplateSetting");
            req.Add(templateId);
            req.Add(includeDetails);

            var response = Request(req);
            HandleResponse(response);
            return response.Get(0) as BillTemplateSetting;
        }

        /// <summary>
        /// Looks up several settings in one round trip; objectId is optional and lookupFields is a
        /// params array, so a call with no lookup fields sends an empty array rather than null.
        /// </summary>
        public CBKeyValuePairCollection GetMultipleSettings(List<string> settingsKeys, Guid? objectId = null, params int[] lookupFields)
        {
            // The guard runs before the request is built, so a key list that fails
            // CollectionIsNullOrEmpty raises ArgumentNullException naming settingsKeys and no call
            // is made.
            if (MesaUtilsBase.CollectionIsNullOrEmpty(settingsKeys))
                throw new ArgumentNullException("settingsKeys", "No valid settings keys were specified.");

            var req = GetRequest(new RequestMethod() { MethodName = "Get_GetMultipleSettings", RequestType = RequestType.Get });
            // The list is sent as an array; by this point the guard has already run against it.
            req.Add(settingsKeys.ToArray());
            req.Add(objectId);
            req.Add(lookupFields);

            var response = Request(req);
            HandleResponse(response);
            return response.Get(0) as CBKeyValuePairCollection;
        }

        /// <summary>
        /// Saves trigger info for the billable item given by billableId; nothing is returned.
        /// </summary>
        public void Set_InsertUpdateTriggerInfo(Guid billableId, TriggerInfoForMatter triggerInfoToSave)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_InsertUpdateTriggerInfo", RequestType = RequestType.Set });
            request.Add(billableId);
            request.Add(triggerInfoToSave);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes a single trigger by its integer id; nothing is returned.
        /// </summary>
        public void DeleteTriggerForMatter(int TriggerID)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_DeleteTriggerForMatter", RequestType = RequestType.Set });
            request.Add(TriggerID);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// billableId is nullable and triggerId defaults to null, and both are appended even when
        /// null, so the request always carries two values.
        /// </summary>
        public List<TriggerInfoForMatter> Get_GetTriggersForMatter(Guid? billableId, string triggerId = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetTriggersForMatter", RequestType = RequestType.Get });
            request.Add(billableId);
            request.Add(triggerId);

            var response = Request(request);
            HandleResponse(response);

            var arr = response.GetArray<TriggerInfoForMatter>(0);
            List<TriggerInfoForMatter> triggers = new List<TriggerInfoForMatter>();
            // As with the history rows, a null or empty array yields an empty list instead of
            // null.
            if (arr != null && arr.Length > 0)
            {
                triggers.AddRange(arr);
            }

            return triggers;
        }

        /// <summary>
        /// Reads appointments for the given integer id from position 0 and wraps them in a list
        /// that is empty, never null, when nothing comes back.
        /// </summary>
        public List<ExistingAppointments> GetExistingAppointments(int ID)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetExistingAppointments", RequestType = RequestType.Get });
            request.Add(ID);

            var response = Request(request);
            HandleResponse(response);

            var arr = response.GetArray<ExistingAppointments>(0);
            List<ExistingAppointments> appointments = new List<ExistingAppointments>();
            if (arr != null && arr.Length > 0)
            {
                appointments.AddRange(arr);
            }

            return appointments;
        }

        /// <summary>
        /// startDate is passed through as the caller's string with no parsing or validation on this
        /// side.
        /// </summary>
        public void ScheduleUsersOnExistingDeadlines(Guid parentId, List<Guid> objectIds, string startDate)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Set_ScheduleUsersOnExistingDeadlines", RequestType = RequestType.Set });
            req.Add(parentId);
            req.Add(objectIds);
            req.Add(startDate);

            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Stores a tagging setting of the given type for the listed objects under parentId;
        /// reading it back goes through GetObjectTaggingSetting below.
        /// </summary>
        public void SetObjectTaggingSetting(Guid parentId, List<Guid> objectIds, ObjectTaggingTypes type)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Set_SetObjectTaggingSetting", RequestType = RequestType.Set });
            req.Add(parentId);
            req.Add(objectIds);
            req.Add(type);

            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the tagged object ids for a parent and tag type; the ids arrive as strings and
        /// are converted here.
        /// </summary>
        public List<Guid> GetObjectTaggingSetting(Guid parentId, ObjectTaggingTypes tagType)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetObjectTaggingSetting", RequestType = RequestType.Get });
            req.Add(parentId);
            req.Add(tagType);

            var response = Request(req);
            HandleResponse(response);

            var arr = response.GetArray<string>(0);
            var guids = new List<Guid>();
            if (arr != null)
            {
                // Each string goes through MesaUtilsBase.ParseGuid; a null array leaves the empty
                // list created above, so the result is never null.
                guids = arr.Select(x => MesaUtilsBase.ParseGuid(x)).ToList();
            }

            return guids;
        }

        public string GetDeadlineCodeDescription(int deadlineCode)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetDeadlineDescription", RequestType = RequestType.Get });
            req.Add(deadlineCode);

            var response = Request(req);
            HandleResponse(response);
            // The description is the first response value run through ParseString.
            return MesaUtilsBase.ParseString(response[0]);
        }

        /// <summary>
        /// Sent with RequestType.Run, unlike the Get and Set calls around it; data is passed as a
        /// plain string alongside the process type.
        /// </summary>
        public void QueueProcess(ProcessType processType, string data)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Run, MethodName = "Run_QueueProcess" });
            req.Add(processType);
            req.Add(data);

            var response = Request(req);
            HandleResponse(response);
        }

        public Guid Set_AddAllSchemaNoWait(string schemaId)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddAllSchemaNoWait" });
            req.Add(schemaId);
            var response = Request(req);
            HandleResponse(response);
            // Returns the Guid parsed from the first response value.
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Convenience overload that copies its arguments into an ImportObjectModel and delegates
        /// to the model overload; id is stored as ObjectType and defaults to -1.
        /// </summary>
        public int Set_AddObject(string singularName, string pluralName, int showMode, int hideMode, string iconKey, bool trackDeletion, int id = -1)
        {
            var obj = new ImportObjectModel();
            obj.SingularName = singularName;
            obj.PluralName = pluralName;
            obj.ShowMode = showMode;
            obj.HideMode = hideMode;
            obj.IconKey = iconKey;
            obj.TrackDeletion = trackDeletion;
            obj.ObjectType = id;
            // The return value is the integer produced by the model overload below.
            return Set_AddObject(obj);
        }

        /// <summary>
        /// Sends the whole model as a single value and returns the integer from position 0 of the
        /// response.
        /// </summary>
        public int Set_AddObject(ImportObjectModel obj)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddObject" });
            req.Add(obj);
            var response = Request(req);
            HandleResponse(response);
            // -1 is passed as the second argument to ParseInteger, the same value as the id
            // default in the convenience overload.
            return MesaUtilsBase.ParseInteger(response[0], -1);
        }

        /// <summary>
        /// Convenience overload that fills an ImportFieldModel field by field and delegates;
        /// itemType defaults to 0.
        /// </summary>
        public void Set_AddField(int objectType, string label, int lookupType, int lookupOptions,
                            ItemCtrlType bulkType, string ctsDataType, int validations, bool required,
                            bool trackChanges, int itemType = 0)
        {
            var field = new ImportFieldModel();
            field.ObjectType = objectType;
            field.Label = label;
            field.LookupType = lookupType;
            field.LookupOptions = lookupOptions;
            field.BulkType = bulkType;
            field.CtsDataType = ctsDataType;
            field.Validations = validations;
            field.Required = required;
            field.TrackChanges = trackChanges;
            field.ItemType = itemType;
            Set_AddField(field);
        }

        /// <summary>
        /// Sends the field model as one value; no result is read from the response.
        /// </summary>
        public void Set_AddField(ImportFieldModel field)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddField" });
            req.Add(field);
            var response = Request(req);
            HandleResponse(response);
        }

        public MessageUserModel[] GetMessageUserList()
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetMessageUserList" });

            var response = Request(req);
            HandleResponse(response);

            // GetArray is called without an index here, unlike the indexed calls used elsewhere in
            // this file.
            MessageUserModel[] user_IDs = response.GetArray<MessageUserModel>();

            return (user_IDs);
        }

        /// <summary>
        /// Returns the GetArray result as it comes, without the null-to-empty step the
        /// list-returning methods above apply.
        /// </summary>
        public MessageModel[] GetMessageList(Guid chatId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetMessageList" });
            req.Add(chatId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<MessageModel>();
        }

        public string GetMessageOption()
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetMessageOption" });

            var response = Request(req);
            HandleResponse(response);

            // The first response value is converted with ParseString.
            return MesaUtilsBase.ParseString(response[0]);
        }

        /// <summary>
        /// Looks up a user id for a message id given as a string and returns the Guid parsed from
        /// the first response value.
        /// </summary>
        public Guid GetMessageUser(string message_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetMessageUser" });
            req.Add(message_id);

            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sends the message model, the chat id and the string id as three values; UpdateMessage
        /// below takes the same arguments in the same order and differs only in the remote method
        /// named.
        /// </summary>
        public void SaveMessage(MessageModel message, Guid chat_id, string id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveMessage" });
            req.Add(message);
            req.Add(chat_id);
            req.Add(id);

            var response = Request(req);
            HandleResponse(response);
        }

        public void UpdateMessage(MessageModel message, Guid chat_id, string id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateMessage" });
            req.Add(message);
            req.Add(chat_id);
            req.Add(id);

            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// message_id is dynamic, so the Add overload used for it is chosen at run time from the
        /// value's actual type rather than at compile time.
        /// </summary>
        public void DeleteMessage(dynamic message_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteMessage" });
            req.Add(message_id);

            var response = Request(req);
            HandleResponse(response);
        }

        public MessageModel GetMessageInfo(string message_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetMessageInfo" });
            req.Add(message_id);

            var response = Request(req);
            HandleResponse(response);
            // A direct cast rather than as: a value of another type at position 0 throws
            // InvalidCastException, while a null value comes through as null.
            return (MessageModel)response[0];
        }

        /// <summary>
        /// Returns the subscriber ids of a chat; a null string array gives an empty Guid array
        /// rather than null.
        /// </summary>
        public Guid[] GetSubscriberList(Guid chat_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetSubscriberList" });
            req.Add(chat_id);

            var response = Request(req);
            HandleResponse(response);

            string[] results = response.GetArray<string>(0);
            List<Guid> user_IDs = new List<Guid>();
            if (results != null)
            {
                foreach (var item in results)
                {
                    // Guid.Parse throws FormatException on an entry that is not a Guid, and a null
                    // entry throws on ToString, so one bad entry fails the whole call.
                    user_IDs.Add(Guid.Parse(item.ToString()));
                }
            }

            return (user_IDs.ToArray());
        }

        /// <summary>
        /// True or false is taken from the first response value through ParseBoolean.
        /// </summary>
        public bool CheckSubscription(Guid user_id, Guid chat_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckSubscription" });
            req.Add(user_id);
            req.Add(chat_id);
            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        /// <summary>
        /// Checks the message id against the chat id and returns the ParseBoolean result of the
        /// first response value.
        /// </summary>
        public bool CheckMessageSaved(string message_id, Guid chat_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckMessageSaved" });
            req.Add(message_id);
            req.Add(chat_id);
            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        /// <summary>
        /// ChatSubscribe and ChatUnsubscribe send the same two values, user id first and chat id
        /// second, and differ only in the remote method named.
        /// </summary>
        public void ChatSubscribe(Guid user_id, Guid chat_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ChatSubscribe" });
            req.Add(user_id);
            req.Add(chat_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void ChatUnsubscribe(Guid user_id, Guid chat_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ChatUnsubscribe" });
            req.Add(user_id);
            req.Add(chat_id);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// The four notification list getters send only the user id and return GetArray's result
        /// directly, with no null-to-empty step.
        /// </summary>
        public Notification[] GetNotificationList(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetNotificationList" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        public Notification[] GetUnreadNotificationList(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetUnreadNotificationList" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        public Notification[] GetSystemNotificationList(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetSystemNotificationList" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        public Notification[] GetUnreadSystemNotificationList(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetUnreadSystemNotificationList" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        /// <summary>
        /// Same direct-cast behaviour as GetMessageInfo: a wrong type at position 0 throws, a null
        /// value returns null.
        /// </summary>
        public Notification GetNotificationInfo(Guid id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetNotificationInfo" });
            req.Add(id);

            var response = Request(req);
            HandleResponse(response);
            return (Notification)response[0];
        }

        /// <summary>
        /// UserMentionedNotif, NewMessageNotif and NewSecureChatNotif send the same six values in
        /// the same order (user, chat, type, message, date, sender) and differ only in the remote
        /// method; date travels as a string.
        /// </summary>
        public void UserMentionedNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UserMentionedNotif" });
            req.Add(user_id);
            req.Add(chat_id);
            req.Add(type);
            req.Add(message);
            req.Add(date);
            req.Add(sender_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void NewMessageNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_NewMessageNotif" });
            req.Add(user_id);
            req.Add(chat_id);
            req.Add(type);
            req.Add(message);
            req.Add(date);
            req.Add(sender_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void NewSecureChatNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_NewSecureChatNotif" });
            req.Add(user_id);
            req.Add(chat_id);
            req.Add(type);
            req.Add(message);
            req.Add(date);
            req.Add(sender_id);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Marks one notification read by its id; NotifMarkUnread below sends the same single id to
        /// the opposite remote method.
        /// </summary>
        public void NotifRead(Guid id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_NotifRead" });
            req.Add(id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void NotifMarkUnread(Guid id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_NotifMarkUnread" });
            req.Add(id);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Takes a user id rather than a notification id, so it acts on all of that user's
        /// notifications in one call.
        /// </summary>
        public void MarkAllNotifsRead(Guid user_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MarkAllNotifsRead" });
            req.Add(user_id);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Argument order here is type, chat, user, which differs from the notification senders
        /// above where the user id comes first; keep this order when calling.
        /// </summary>
        public void RemoveNotification(int type, Guid chat_id, Guid user_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_RemoveNotification" });
            req.Add(type);
            req.Add(chat_id);
            req.Add(user_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public int NumOfNewNotifs(Guid user_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_NumOfNewNotifs" });
            req.Add(user_id);

            var response = Request(req);
            HandleResponse(response);
            // The count is the first response value parsed with ParseInteger.
            return MesaUtilsBase.ParseInteger(response[0]);
        }

        /// <summary>
        /// Five values are sent: user, activity, type, message and sender; unlike the chat
        /// notification senders there is no date argument.
        /// </summary>
        public void ReminderNotif(Guid user_id, Guid activity_id, int type, string message, Guid sender_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ReminderNotif" });
            req.Add(user_id);
            req.Add(activity_id);
            req.Add(type);
            req.Add(message);
            req.Add(sender_id);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the ids the server sends back at position 0, converted with Guid.Parse; a null
        /// array yields an empty result.
        /// </summary>
        public Guid[] RemoveReminderNotifs(Guid activity_id, int type)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_RemoveReminderNotifs" });
            req.Add(activity_id);
            req.Add(type);

            var response = Request(req);
            HandleResponse(response);

            string[] results = response.GetArray<string>(0);
            List<Guid> guidList = new List<Guid>();
            if (results != null)
            {
                foreach (var item in results)
                {
                    // As in GetSubscriberList, a malformed or null entry throws and aborts the
                    // whole conversion.
                    guidList.Add(Guid.Parse(item.ToString()));
                }
            }
            return guidList.ToArray();
        }

        /// <summary>
        /// Takes no arguments; the request carries only the method name.
        /// </summary>
        public Notification[] GetUpcomingReminders()
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetUpcomingReminders" });

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        /// <summary>
        /// Returns the reminder notifications for one user straight from GetArray.
        /// </summary>
        public Notification[] GetReminderData(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetReminderData" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return response.GetArray<Notification>();
        }

        /// <summary>
        /// Sends only the reminder id; SnoozeReminder below adds the snooze time as a second value.
        /// </summary>
        public void DismissReminder(Guid reminder_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DismissReminder" });
            req.Add(reminder_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void SnoozeReminder(Guid reminder_id, double snooze_time)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SnoozeReminder" });
            req.Add(reminder_id);
            // snooze_time goes over as a double exactly as passed, with no conversion on this
            // side.
            req.Add(snooze_time);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Builds a Notification from three positional values instead of deserialising one object;
        /// any field other than objectId, type and date keeps the default set by the Notification
        /// constructor.
        /// </summary>
        public Notification GetReminderObjectId(Guid reminder_id)
        {
            Notification notification_info = new Notification();

            var req = GetRequest(new RequestMethod { MethodName = "Get_GetReminderObjectId" });
            req.Add(reminder_id);

            var response = Request(req);
            HandleResponse(response);
            notification_info.objectId = MesaUtilsBase.ParseGuid(response[0]);
            // 3 is passed as the second argument to ParseInteger when reading the type from
            // position 1.
            notification_info.type = MesaUtilsBase.ParseInteger(response[1], 3);
            // The date stays a string, converted from position 2 with ParseString.
            notification_info.date = MesaUtilsBase.ParseString(response[2]);

            return notification_info;
        }

        /// <summary>
        /// Subscribes currentUser to every chat id in totalRecords in one request; the array is
        /// turned into a list before sending, and a null array makes ToList throw before any
        /// request goes out.
        /// </summary>
        public void MultiSubscribe(Guid[] totalRecords, Guid currentUser)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MultiSubscribe" });
            List<Guid> chatsToEdit = totalRecords.ToList();
            req.Add(chatsToEdit);
            req.Add(currentUser);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Mirror of MultiSubscribe with the same list-then-user order, sent to the unsubscribe
        /// method.
        /// </summary>
        public void MultiUnsubscribe(Guid[] totalRecords, Guid currentUser)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MultiUnsubscribe" });
            List<Guid> chatsToEdit = totalRecords.ToList();
            req.Add(chatsToEdit);
            req.Add(currentUser);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// CheckReminderActive and CheckGenerateReminderActive each send one reminder id and return
        /// ParseBoolean of the first response value.
        /// </summary>
        public bool CheckReminderActive(Guid reminder_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckReminderActive" });
            req.Add(reminder_id);
            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        public bool CheckGenerateReminderActive(Guid reminder_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckGenerateReminderActive" });
            req.Add(reminder_id);
            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        /// <summary>
        /// Maps a contact id to a user id using the Guid parsed from the first response value;
        /// CheckContactIsUser below asks the yes-or-no form of the same question.
        /// </summary>
        public Guid GetUserIdFromContactId(Guid contact_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_GetUserIdFromContactId" });
            req.Add(contact_id);

            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response[0]);
        }

        public bool CheckContactIsUser(Guid contact_id)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckContactIsUser" });
            req.Add(contact_id);

            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        /// <summary>
        /// ResetReminders takes an activity id and ResetGenerateReminders an object id; both send
        /// that single value and read nothing back.
        /// </summary>
        public void ResetReminders(Guid activity_id)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ResetReminders" });
            req.Add(activity_id);
            var response = Request(req);
            HandleResponse(response);
        }

        public void ResetGenerateReminders(Guid objectid)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ResetGenerateReminders" });
            req.Add(objectid);
            var response = Request(req);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the ParseBoolean result of the first response value for the given user.
        /// </summary>
        public bool CheckForUnreadSystemMessages(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_CheckForUnreadSystemMessages" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0]);
        }

        /// <summary>
        /// Sends the user id and a file name string; no result is read back.
        /// </summary>
        public void UploadChatAvatar(Guid userId, string fileName)
        {
            var req = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UploadChatAvatar" });
            req.Add(userId);
            req.Add(fileName);
            var response = Request(req);
            HandleResponse(response);
        }
        /// <summary>
        /// Unlike the upload, this returns a string, taken from the first response value through
        /// ParseString.
        /// </summary>
        public string DeleteChatAvatar(Guid userId)
        {
            var req = GetRequest(new RequestMethod { MethodName = "Get_DeleteChatAvatar" });
            req.Add(userId);

            var response = Request(req);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response[0]);
        }
    }
}
