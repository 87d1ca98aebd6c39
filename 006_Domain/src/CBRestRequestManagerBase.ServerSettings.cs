/*
 * Wraps server-side settings, registry values, object and field metadata, activity colors,
 * reminders, charts and attachment operations as calls to named remote methods. Every call that
 * reaches the server follows the same path: GetRequest builds a request from a method name and an
 * optional RequestType, arguments are appended in the exact order the server reads them, Request
 * sends it, and HandleResponse runs before any response slot is read. Results come back as
 * numbered slots that are cast, parsed with a fallback value, or read as typed arrays. Overloads
 * that take enum keys turn them into their member names with ToString and forward to the string
 * overloads, so only the string versions shape what goes over the wire. The typed setting readers
 * all go through GetServerSetting, and CreateAttachmentRecord builds a field collection and hands
 * it to SaveObject.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {

        /// <summary>
        /// Sends the billable object type and the client field id, in that order, and reads slot 0
        /// as an integer, handing ParseInteger -1 as the fallback for a value that cannot be read.
        /// </summary>
        public int GetClientObjectType(int billableObjectType, int clientFieldId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetClientObjectType" });
            request.Add(billableObjectType);
            request.Add(clientFieldId);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Sends four positional arguments: the attachment id, the parent id (which may be null), a
        /// fixed true, and the client-portal-copy flag. Callers cannot change the fixed third
        /// argument.
        /// </summary>
        public CBFileInfo GetAttachmentInfo(string attachmentId, string parentId = null, bool getClientPortalCopy = false)
        {
            var request = GetRequest("Crm2_GetAttachmentInfo");
            request.Add(attachmentId);
            request.Add(parentId);
            request.Add(true);
            request.Add(getClientPortalCopy);
            var response = Request(request);
            HandleResponse(response);

         
            // The as cast gives null instead of throwing when slot 0 holds anything other than a
            // CBFileInfo, so callers must check the result before using it.
            return response[0] as CBFileInfo;
        }

        public string GetTemporaryAttachmentPath(string attachmentId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_TempAttachmentPath" });
            request.Add(attachmentId);
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }
        
        /// <summary>
        /// Attachments inside a mail item are addressed by the email id plus their index within
        /// that mail, followed by a fixed true argument. Like GetAttachmentInfo, the result is null
        /// when slot 0 is not a CBFileInfo.
        /// </summary>
        public CBFileInfo GetMailAttachmentInfo(string emailId, int index)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm2_GetMailAttachmentInfo" });
            request.Add(emailId);
            request.Add(index);
            request.Add(true);
            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBFileInfo;
        }

        /// <summary>
        /// Retrieve an icon from the server.
        /// </summary>
        /// <param name="objectType">The selected object type.  For universals use the universal type number.</param>
        /// <param name="type">The Icon Type (Login,Wizard,Favicon,etc)</param>
        /// <returns>The icon data retrieved</returns>
        public string GetIconBase64(int objectType, IconType type)
        {
            // The IconType value is sent as its underlying integer, so renumbering the enum
            // changes which icon the server returns. The icon comes back as a Base64 string in
            // slot 0.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetIcon" });
            request.Add(objectType);
            request.Add((int)type);

            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// Both a local date string and a UTC date string are sent along with the result set id;
        /// the strings are passed as given, with no formatting applied here. Slot 0 is parsed with
        /// -1 as the fallback.
        /// </summary>
        public int GetClosestActivity(Guid resultSetId, string date, string dateUtc)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetClosestActivity" });
            request.Add(resultSetId);
            request.Add(date);
            request.Add(dateUtc);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Looks up an object's type number from its id alone. -1 is the fallback handed to
        /// ParseInteger, so callers should treat -1 as "type not resolved".
        /// </summary>
        public int GetObjectType(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetObjectTypeById" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Reads four response slots by position: 0 the add-history flag (false if unreadable), 1
        /// the notes, 2 the array of status names and 3 the follow-up prefix. The activity id is
        /// copied from the argument, not from the response.
        /// </summary>
        public ActivityCompleteModel GetActivityCompletionSettings(Guid activityId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetCompleteActivitySettings" });
            request.Add(activityId);

            var response = Request(request);
            HandleResponse(response);

            var model = new ActivityCompleteModel
            {
                ActivityId = activityId,
                AddHistory = response[0].ParseBoolean(false),
                Notes = response[1].ParseString(),
                StatusList = response.GetArray<string>(2),
                FollowUpPrefix = response[3].ParseString(),
            };

            // A missing or empty status list is replaced so that the indexing just below always
            // has an element to read.
            if (model.StatusList.CollectionIsNullOrEmpty())
            {
                model.StatusList = new string[] { "Completed" };
            }

            // The first status becomes the preselected one. For example, a server list of "Open",
            // "Done" gives Status "Open"; no list at all gives "Completed" from the replacement
            // above.
            model.Status = model.StatusList[0];

            return model;
        }

        /// <summary>
        /// Slot 0 carries the chart data as XML text and slot 1 the chart settings object. The
        /// settings are read first because the error path below writes into them.
        /// </summary>
        public CBChartResponse GetChartDataById(Guid chartID)
        {
            var result = new CBChartResponse();

            var request = GetRequest(new RequestMethod { MethodName = "Get_GetChartDataById" });
            request.Add(chartID);

            var response = Request(request);
            HandleResponse(response);

            // The as cast leaves ChartSettings null when slot 1 is not a MesaChartSettingsBase.
            result.ChartSettings = response.Get(1) as Mesa.MesaChartSettingsBase;

            DataSet ds = new DataSet();
            // The XML is converted into a DataSet; a null result sends control to the error
            // branch, which records a message instead of filling the tables.
            ds = response.Get(0).ToString().XmlToDataSet();
            if(ds != null)
            {
                
                // Tables are looked up by name, so a DataSet without a "RawData" or "Table1" table
                // leaves the matching property null without raising an error.
                result.ChartRawDataTable = ds.Tables["RawData"];
                result.ChartDataTable = ds.Tables["Table1"];
                
            }
            else
            {
                // The chart type is compared as an integer so the -1 value can be tested; the two
                // messages differ only in whether the chart type was valid.
                if ((int)result.ChartSettings.ChartType == -1)
                {
                    result.ChartSettings.ErrorText = "Error: No Data Returned; InValid Chart Type";
                }
                else
                {
                    result.ChartSettings.ErrorText = "Error: No Data Returned; Valid Chart Type";
                }
            }
            


            return result;
        }

        /// <summary>
        /// Asks the server which records sit behind one category and series point of a chart. The
        /// results are stored server-side as a result set, and only its id and count come back.
        /// </summary>
        public CBChartFindResultsResponse GetChartFindResults(Guid chartID, object CategoryValue, object SeriesValue)
        {
            CBChartFindResultsResponse result = new CBChartFindResultsResponse();


            var request = GetRequest(new RequestMethod { MethodName = "Get_GetChartFindResults" });
            request.Add(chartID);
            request.Add(CategoryValue);
            request.Add(SeriesValue);
            request.Add(true); //UseResultsPageOnly
            var response = Request(request);
            HandleResponse(response);

            // new Guid throws a FormatException if slot 0 is not text in a GUID format, so a
            // malformed response fails here rather than producing an empty id.
            result.resultSetId = new Guid(response.Get(0).ToString());
            // The count falls back to -1, which keeps "unknown" apart from a real count of 0.
            result.resultsCount = response.Get(1).ParseInteger(-1);


            return result;
        }


        /// <param name="key">The key to retrieve</param>
        /// <param name="subkey">The subkey to retrieve</param>
        /// <param name="userid">The userid of the user</param>
        public string GetServerRegistryValue(Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string userid = "")
        {
            // Both enum values are sent as their member names, so renaming an enum member changes
            // the key that is looked up on the server.
            return GetServerRegistryValue(key.ToString(), subkey.ToString(), userid);
        }

        /// <param name="key">The key to retrieve</param>
        /// <param name="subkey">The subkey to retrieve</param>
        /// <param name="userid">The userid of the user</param>
        public string GetServerRegistryValue(Mesa.RegistryKeys key, string subkey, string userid = "")
        {
            return GetServerRegistryValue(key.ToString(), subkey, userid);
        }

        /// <summary>
        /// All registry reads funnel into this overload. The user id defaults to an empty string,
        /// and slot 0 comes back as text.
        /// </summary>
        public string GetServerRegistryValue(string key, string subkey, string userid = "")
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetRegistryKeyValue" });
            request.Add(key);
            request.Add(subkey);
            request.Add(userid); // Empty string for global setting

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// Sends only the key to the same server method that the single-value lookup uses, and
        /// reads slot 0 as an array of key/value pairs, one for each subkey.
        /// </summary>
        public CBKeyValuePair[] GetServerRegistryValues(string key)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetRegistryKeyValue" });
            request.Add(key);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The trailing true is the fourth argument, which sets this call apart from the per-user
        /// lookup. Slot 0 comes back as one ServerRegistrySetting for each stored value.
        /// </summary>
        public ServerRegistrySetting[] GetServerRegistryValuesAllUsers(string key, string subkey)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetRegistryKeyValue" });
            request.Add(key);
            request.Add(subkey);
            request.Add(""); // Empty string for global setting
            request.Add(true); // Indicate that this is a request for all user values

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ServerRegistrySetting>(0);
        }

        /// <summary>
        /// Some simple Add, replace, or *do* nothing depending on what already exists
        /// </summary>
        /// <param name="key">The registry key to set</param>
        /// <param name="subkey">The registry subkey to set</param>
        /// <param name="value">Value of item to set</param>
        public void SetServerRegistryValue(Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string value)
        {
            // Enum key and subkey are converted to their names and passed on to the string
            // overload.
            SetServerRegistryValue(key.ToString(), subkey.ToString(), value);
        }

        /// <summary>
        /// A single value is wrapped in a one-entry collection, so single and batch writes share
        /// one server method and one argument layout.
        /// </summary>
        public void SetServerRegistryValue(string key, string subkey, string value)
        {
            var values = new CBKeyValuePairCollection();
            values.Add(subkey, value);
            SetServerRegistryValues(key, values);
        }

        /// <summary>
        /// Both this overload and the next only convert enum values to names; the string overload
        /// builds the request.
        /// </summary>
        public void SetServerRegistryValueByUser(string userid, Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string data)
        {
            SetServerRegistryValueByUser(userid, key.ToString(), subkey.ToString(), data);
        }
        public void SetServerRegistryValueByUser(string userid, Mesa.RegistryKeys key, string subkey, string data)
        {
            SetServerRegistryValueByUser(userid, key.ToString(), subkey, data);
        }

        /// <summary>
        /// Sends user id, key, subkey and data as a Set request to a per-user method, separate from
        /// the global registry writer. Nothing is read from the response.
        /// </summary>
        public void SetServerRegistryValueByUser(string userid, string key, string subkey, string data)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_SetRegistryKeyValueByUser",
                RequestType = RequestType.Set
            });
            request.Add(userid);
            request.Add(key);
            request.Add(subkey);  
            request.Add(data);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Stores a user's activity color as an integer. No value is returned, so errors surface
        /// only through HandleResponse.
        /// </summary>
        public void SetActivityPersonalColorByUser(Guid userId, int color)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_ActivityPersonalColor",
                RequestType = RequestType.Set
            });
            request.Add(userId);
            request.Add(color);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Adds a new activity color entry with its label, hex color text and sort position. The
        /// hex string is sent without any validation here.
        /// </summary>
        public void AddActivityColor(string label, string hexColor, int sortOrder)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_AddActivityColor",
                RequestType = RequestType.Set
            });
            request.Add(label);
            request.Add(hexColor);
            request.Add(sortOrder);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Same argument layout as AddActivityColor, with the existing color id placed first to
        /// pick the entry to change.
        /// </summary>
        public void UpdateActivityColor(int colorId, string label, string hexColor, int sortOrder)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_UpdateActivityColor",
                RequestType = RequestType.Set
            });
            request.Add(colorId);
            request.Add(label);
            request.Add(hexColor);
            request.Add(sortOrder);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Creates a new object from a memorized one and returns the generated object's id parsed
        /// from slot 0.
        /// </summary>
        public Guid GenerateMemorizedObject(Guid objectid, int objectType, DateTime? nextGenerate, DateTime userNextGenerate, string description, bool applyDescription)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_GenerateMemorizedObject",
                RequestType = RequestType.Set
            });
            request.Add(objectid);
            request.Add(objectType);
            // Calling ToString on a null DateTime? gives an empty string, so leaving out the
            // next-generate date sends "" rather than null.
            request.Add(nextGenerate.ToString());
            // DateTime.ToString without a format uses the current culture, so the server receives
            // date text in the client's local format.
            request.Add(userNextGenerate.ToString());
            request.Add(description);
            request.Add(applyDescription);

            var response = Request(request);
            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// Returns slot 0 only when it already holds a string; any other type yields null through
        /// the as cast.
        /// </summary>
        public string GetObjectSubtype(Guid objectid)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetObjectSubtype"
            });
            request.Add(objectid);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as string;
        }

        /// <summary>
        /// Returns all reminders of the given subtype for one object as an array read from slot 0.
        /// </summary>
        public CBReminder[] GetReminders(Guid objectid, int subType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetActivityReminders"
            });
            request.Add(objectid);
            request.Add(subType);

            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBReminder>(0);
        }


        /// <summary>
        /// Single-reminder form of GetReminders, using a separate server method. The result is null
        /// when slot 0 is not a CBReminder.
        /// </summary>
        public CBReminder GetReminder(Guid objectid, int subType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetActivityReminder"
            });
            request.Add(objectid);
            request.Add(subType);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as CBReminder;
        }

        /// <summary>
        /// Writes the whole reminder array for one activity in a single Set call.
        /// </summary>
        public void SetReminder(Guid activityId, CBReminder[] cbReminders)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_ActvitiesRemindersInsertUpdates"
            });

            // When the array is null, neither the activity id nor the reminders are added, so the
            // request goes out with no arguments at all.
            if (cbReminders != null)
            {
                request.Add(activityId);
                request.Add(cbReminders);
            }
            
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Hands the server a grouped set of object ids to dispose, in one Set request.
        /// </summary>
        public void DisposeTestObjects(ObjectIdsByType objectIdsByType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_DisposeTestObjects",
                RequestType = RequestType.Set
            });
            request.Add(objectIdsByType);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removes an activity color by its integer id. Nothing is returned.
        /// </summary>
        public void DeleteColorById(int colorId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_DeleteActivityColor",
                RequestType = RequestType.Set
            });
            request.Add(colorId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the new ordering as an array of strings in one call, rather than one update for
        /// each color.
        /// </summary>
        public void SortActivityColors(string[] sortOrderStrings)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_UpdateActivitySortOrders",
                RequestType = RequestType.Set
            });
            request.Add(sortOrderStrings);

            var response = Request(request);
            HandleResponse(response);
        }
             
        /// <summary>
        /// Has the same argument layout as SetActivityPersonalColorByUser but targets a separate
        /// server method.
        /// </summary>
        public void SetUserPersonalColor(Guid userId, int color)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_UserPersonalColor",
                RequestType = RequestType.Set
            });
            request.Add(userId);
            request.Add(color);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Retrieves a users color setting.
        /// </summary>
        /// <param name="userId">Id of the user.</param>
        public int GetUserPersonalColor(Guid userId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_UserPersonalColor",
                RequestType = RequestType.Get
            });
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);
            // Unlike most readers here, the fallback is 0 rather than -1, so an unreadable color
            // comes back as 0.
            return response[0].ParseInteger(0);
        }

        /// <summary>
        /// Enables push task notifications.
        /// </summary>
        public void Set365TasksPush(Guid userId, bool push)
        {
            // The push flag is sent for the given user only.
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_365UserSettings",
                RequestType = RequestType.Set,
            });
            request.Add(userId);
            request.Add(push);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Takes no arguments and returns the server's database name from slot 0.
        /// </summary>
        public string GetDatabaseName()
        {
            var request = GetRequest("Get_GetDatabaseName");
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseString();
        }


        /// <summary>
        /// Sends the setting key name that marks when the trial started. The message comes back in
        /// slot 0 and the trial-over flag in slot 1.
        /// </summary>
        public string GetTrialRemainingDaysAlert(Mesa.MesaSysSettingsKeys trialStartedKey, out bool trialOver)
        {
            var request = GetRequest("Get_GetTrialRemainingDaysAlert");
            request.Add(trialStartedKey.ToString());

            var response = Request(request);
            HandleResponse(response);

            var trialRemainingDaysMessage =  response[0].ParseString();
            // The flag falls back to false, so an unreadable slot reports the trial as still
            // running.
            trialOver = response[1].ParseBoolean(false);

            return trialRemainingDaysMessage;
        }

        public void SetServerRegistryValues(Mesa.RegistryKeys key, CBKeyValuePairCollection values)
        {
            SetServerRegistryValues(key.ToString(), values);
        }

        /// <summary>
        /// Sends the key and the whole pair collection as one Set request. Both single-value
        /// overloads end up here.
        /// </summary>
        public void SetServerRegistryValues(string key, CBKeyValuePairCollection values)
        {
            
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_SetRegistryKeyValue",
                RequestType = RequestType.Set
            });
            request.Add(key);
            request.Add(values);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Enum keys are sent by member name, like the registry overloads.
        /// </summary>
        public string GetServerSetting(Mesa.MesaSysSettingsKeys key)
        {
            return GetServerSetting(key.ToString());
        }

        public string GetServerSetting(string key)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetServerSetting" });
            request.Add(key);
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// Reading a typed setting costs one server round trip. The raw string is fetched first and
        /// only then converted.
        /// </summary>
        public bool GetServerSettingBool(Mesa.MesaSysSettingsKeys key, bool defaultVal)
        {
            return GetServerSettingBool(key.ToString(), defaultVal);
        }

        public bool GetServerSettingBool(string key, bool defaultVal)
        {
            // defaultVal is returned when the stored text cannot be read as a boolean, for example
            // when the setting is empty.
            return GetServerSetting(key).ParseBoolean(defaultVal);
        }

        /// <summary>
        /// T is limited to value types that implement IConvertible, which is what ParseEnumerator
        /// needs.
        /// </summary>
        public T GetServerSettingEnumerator<T>(Mesa.MesaSysSettingsKeys key, T defaultVal) where T : struct, IConvertible
        {
           return this.GetServerSettingEnumerator<T>(key.ToString(), defaultVal);
        }
        public T GetServerSettingEnumerator<T>(string key, T defaultVal) where T : struct, IConvertible
        {
            // The raw setting text is parsed into T, and defaultVal is used when the text matches
            // no value.
            return GetServerSetting(key).ParseEnumerator<T>(defaultVal);
        }

        public int GetServerSettingInt(Mesa.MesaSysSettingsKeys key, int defaultVal)
        {
            return GetServerSettingInt(key.ToString(), defaultVal);
        }

        public int GetServerSettingInt(string key, int defaultVal)
        {
            // If a setting holds "abc", ParseInteger is handed the caller's default; a stored "25"
            // gives 25.
            return GetServerSetting(key).ParseInteger(defaultVal);
        }

        public void SetServerSetting(Mesa.MesaSysSettingsKeys key, string value, string param1 = "", string param2 = "")
        {
            SetServerSetting(key.ToString(), value, param1, param2);
        }

        /// <summary>
        /// Always sends four arguments; param1 and param2 default to empty strings, so the server
        /// receives the same layout whether or not they are given.
        /// </summary>
        public void SetServerSetting(string key, string value, string param1 = "", string param2 = "")
        {
            var request = GetRequest(new RequestMethod { 
                MethodName = "Set_SetServerSetting", 
                RequestType = RequestType.Set 
            });
            request.Add(key);
            request.Add(value);
            request.Add(param1);
            request.Add(param2);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The nullable object id is sent as is, so a null key goes over the wire as null and the
        /// key and subkey pick the setting.
        /// </summary>
        public string GetObjectSetting(Guid? key, string objectkey, string objectsubkey)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetObjectSetting" });
            request.Add(key);
            request.Add(objectkey);
            request.Add(objectsubkey);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// The server method name indicates an object-level lookup with a system-level fallback,
        /// done on the server in one round trip. The text comes from slot 0.
        /// </summary>
        public string GetObjectThenSystemSetting(Guid? objectId, string objectKey, string objectSubKey)
        {
            var request = GetRequest("Get_GetObjectThenSystemSetting");
            request.Add(objectId);
            request.Add(objectKey);
            request.Add(objectSubKey);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// objectSubKey defaults to null and is still sent, so the argument count stays at two. The
        /// answer falls back to false.
        /// </summary>
        public bool ObjectSettingExists(string objectKey, string objectSubKey = null)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_ObjectSettingExists"
            });
            request.Add(objectKey);
            request.Add(objectSubKey);

            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean(false);
        }

        /// <summary>
        /// Uses the same two-argument key layout as ObjectSettingExists, but as a Set request.
        /// </summary>
        public void DeleteObjectSettingsByKey(string objectKey, string objectSubKey = null)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_DeleteObjectSettingsByKey"
            });

            request.Add(objectKey);
            request.Add(objectSubKey);
            
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// usedefault is always sent as the fifth argument, defaulting to false.
        /// </summary>
        public void SetObjectSetting(Guid? key, string objectkey, string objectsubkey, string data, bool usedefault = false)
        {
            var request = GetRequest(new RequestMethod { 
                MethodName = "Set_SetObjectSetting", 
                RequestType = RequestType.Set 
            });
            request.Add(key);
            request.Add(objectkey);
            request.Add(objectsubkey);
            request.Add(data);
            request.Add(usedefault);

            var response = Request(request);
            HandleResponse(response);
        }

        public void SetUnallocatedIdForBillingPaymentDistribution(Guid distributionId, int unallocatedId)
        {
            // Uses the GetRequest overload that takes the method name and request type directly.
            var request = GetRequest("Set_SetUnallocatedIdForBillingPaymentDistribution", RequestType.Set);
            request.Add(distributionId);
            request.Add(unallocatedId);
            
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends four arguments in a fixed order. subtype defaults to -1 and pageSize to 0, and
        /// both are sent even when the caller leaves them out. Matches come back as ListItem
        /// entries in slot 0.
        /// </summary>
        public ListItem[] GetSuggestions(int objectType, string text, int subtype = -1, int pageSize = 0)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm2_AutoComplete"
            });

            request.Add(objectType);
            request.Add(text);
            request.Add(subtype);
            request.Add(pageSize);
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ListItem>(0);
        }

        /// <summary>
        /// The visibility enum is sent as its integer value.
        /// </summary>
        public SchemaObject[] GetObjectTypeList(ObjectVisibility visibility, bool sortByPlural, int[] specificTypes = null)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetObjectTypeList"
            });
            request.Add((int)visibility);
            request.Add(sortByPlural);
            // The type filter is added only when given, so the request has two or three arguments.
            if (specificTypes != null)
            {
                request.Add(specificTypes);
            }

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SchemaObject>(0);
        }

        /// <summary>
        /// Returns the table name that the server reports for an object type number.
        /// </summary>
        public string ObjectGetTableName(int objectType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_ObjectGetTAbleName"
            });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }

        /// <summary>
        /// Always returns a list, never null.
        /// </summary>
        public List<CBKeyValuePair> GetObjectTypesForDropDown()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetObjectTypesForDropDown"
            });

            var response = Request(request);
            HandleResponse(response);
            List<CBKeyValuePair> listItems = new List<CBKeyValuePair>();
            var items = response.GetArray<CBKeyValuePair>(0);
            // A missing array leaves the list empty instead of null.
            if (items != null)
                listItems.AddRange(items);

            return listItems;
        }

        /// <summary>
        /// Unlike the visibility overload, -1 is sent in the visibility position and specificTypes
        /// is always added. A params call with no types sends an empty array, and only an explicit
        /// null sends null.
        /// </summary>
        public SchemaObject[] GetObjectTypeList(bool sortByPlural, params int[] specificTypes)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetObjectTypeList"
            });
            request.Add(-1);
            request.Add(sortByPlural);
            request.Add(specificTypes);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SchemaObject>(0);
        }

        /// <summary>
        /// Sends a request with no arguments and reads nothing back. It is useful only for whether
        /// HandleResponse accepts the response.
        /// </summary>
        public void QuickTest()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_Test"
            });

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Run is used as the request type here, rather than Get or Set. Nothing is read back.
        /// </summary>
        public void FullExport()
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Run,
                MethodName = "Run_ExportData"
            });

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The search method value is added as given, not cast to an integer, unlike the enums in
        /// GetIconBase64 and GetObjectTypeList.
        /// </summary>
        public FullTextSearchResult[] FullTextSearch(string query, CBFullTextSearchMethods method)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_FullTextSearch"
            });

            request.Add(query);
            request.Add(method);
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<FullTextSearchResult>(0);
        }

        /// <summary>
        /// Sends the newOnly flag with no other arguments and reads nothing back.
        /// </summary>
        public void FullTextSearch_GetFiles(bool newOnly)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_FullTextSearch_GetFiles"
            });
            request.Add(newOnly);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Takes no arguments and returns slot 0 as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] GetCreditMemoItem()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_CreditMemoItem",
            });
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The server method name has no Get_ or Crm_ prefix, unlike the others. Slot 0 is parsed
        /// with -1 as the fallback.
        /// </summary>
        public int CheckIfNotesExist(int Id)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "CheckIfNotesExist",
            });
            request.Add(Id);
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Same shape as GetCreditMemoItem: no arguments, with pairs read from slot 0.
        /// </summary>
        public CBKeyValuePair[] GetBillableInsuranceInfo()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_BillableInsuranceInfo",
            });
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The filter defaults to null and is still sent, so the server always receives two
        /// arguments.
        /// </summary>
        public Mesa.CBFieldData[] GetFieldInfo(int objectType, FieldFilter filter = null)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetFieldInfo"
            });

            request.Add(objectType);
            // A null filter goes over the wire as the second argument rather than being left out.
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<Mesa.CBFieldData>(0);
        }

        /// <summary>
        /// Sends the field id and only the properties that changed, as one collection.
        /// </summary>
        public void SaveFieldProperties(string fieldId, CBKeyValuePairCollection changedProperties)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SaveFieldProperties",
                RequestType = RequestType.Set
            });

            request.Add(fieldId);
            request.Add(changedProperties);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Same pattern as SaveFieldProperties, keyed by object type number.
        /// </summary>
        public void SaveObjectTypeProperties(int objectType, CBKeyValuePairCollection changedProperties)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SaveObjectTypeProperties",
                RequestType = RequestType.Set
            });

            request.Add(objectType);
            request.Add(changedProperties);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Slot 0 is read as an array of the IFormLayout interface type.
        /// </summary>
        public IFormLayout[] GetLayoutsByObjectType(int objectType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetFieldLayoutsByObjectType"
            });

            request.Add(objectType);
            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<IFormLayout>(0);
        }

        /// <summary>
        /// Sets the default form layout for an object type, or for a single object when an id is
        /// given.
        /// </summary>
        public void SetObjectTypeDefaultLayout(int objectType, int layoutId, Guid? objectId = null)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_ObjectTypeDefaultLayout",
                RequestType = RequestType.Set
            });

            request.Add(objectType);
            request.Add(layoutId);

            // Without an object id, the request carries only the type and layout id.
            if (objectId != null)
            {
                request.Add(objectId);
            }

            var response = Request(request);
            HandleResponse(response);
        }


        /// <summary>
        /// Asks the server whether a form layout with this name already exists.
        /// </summary>
        public bool CheckIfFormNameExits(string formLayoutName)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_CheckIfFormNameExits",
            });
            request.Add(formLayoutName);

            var response = Request(request);
            HandleResponse(response);

            // bool.Parse accepts only "True" or "False" text, ignoring case and surrounding
            // spaces. Any other text throws a FormatException, and an empty slot throws before
            // parsing.
            return bool.Parse(response[0].ToString());
        }

        /// <summary>
        /// The layout id and its object type are both sent.
        /// </summary>
        public void DeleteFormLayout(int layoutId, int objectType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_DeleteFormLayout",
                RequestType = RequestType.Set
            });

            request.Add(layoutId);
            request.Add(objectType);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Saves a whole form layout from a single DTO. Slot 0 is parsed with -1 as the fallback,
        /// so -1 means no integer came back.
        /// </summary>
        public int FormDesignerSave(FormLayoutDTO formLayoutDTO)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_FormDesignerSave",
                RequestType = RequestType.Set
            });

            request.Add(formLayoutDTO);
            var response = Request(request);
            HandleResponse(response);

            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Sends the id list as one argument and returns one ListItem per object from slot 0.
        /// </summary>
        public ListItem[] GetObjectList(List<Guid> idList)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetObjectList"
            });
            request.Add(idList);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ListItem>(0);
        }

        /// <summary>
        /// Calls the same server method as PrepareForAttachmentUpload but with the arguments
        /// swapped: a null attachment id first and the parent id second. The response is not read,
        /// so the outcome shows only through HandleResponse.
        /// </summary>
        public void CanAddAttachment(Guid parentId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_PrepareForAttachmentUpload",
                RequestType = RequestType.Set
            });

            // The null placeholder keeps the parent id in the second position, where the server
            // reads it.
            request.Add(null);
            request.Add(parentId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// This method must be called before [UploadAttachmentBytes] 
        /// and [UploadAttachmentPath], or else the system will throw an error.
        /// </summary>
        /// <param name="attachmentId">Pass in a new attachment ID</param>
        public Guid PrepareForAttachmentUpload(Guid attachmentId)
        {
            // The new attachment id goes first and a null parent second, the mirror image of
            // CanAddAttachment.
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_PrepareForAttachmentUpload",
                RequestType = RequestType.Set
            });

            request.Add(attachmentId);
            request.Add(null);
            var response = Request(request);
            HandleResponse(response);

            // Returns the Guid from slot 0, as parsed by ParseGuid.
            return response[0].ParseGuid();
        }

        /// <summary>
        /// This method should only be called internally by [UploadAttachmentPath].  
        /// There should not be a need to externally pass bytes to upload because the
        /// method [UploadAttachmentPath] will perform all necessary file encoding tasks.
        /// </summary>
        /// <param name="attachmentId">ID of the file to upload</param>
        /// <param name="data">The actual file to upload (as a byte array) to the server, which
        /// it is assumed this data will be encoded as if it were an actual Mesa file with the
        /// file name being the zero-based id of the file contents that will be saved on the server.
        /// This method is not responsible for performing that encoding, it needs an already encoded
        /// file's contents to interact with the server.</param>
        /// <param name="dataSize">Number of actual bytes contained in the file</param>
        /// <param name="filePathAndName">The uploaded file's own path and name, kept as the attachment's file name</param>
        public void UploadAttachmentBytes(Guid attachmentId, UploadFileType fileType, byte[] data, int dataSize, string filePathAndName = "")
        {
            // Wraps the bytes and their metadata in a MesaFile and sends it, with the upload type,
            // as one Set request.
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_MesaImportUpload",
                RequestType = RequestType.Set
            });

            // dataSize is sent as the uncompressed byte count, separately from the array's own
            // length. SaveOnServer is false and IsPrivate is true on every upload.
            request.Add(new MesaFile
            {
                MesaObjId = attachmentId,
                FilePathAndName = filePathAndName,
                numberofUncompressedBytes = dataSize,
                FileContents_Bytes = data,
                SaveOnServer = false,
                IsPrivate = true,
            });
            // The upload type is the second argument, after the file object.
            request.Add(fileType);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Creates the attachment record and returns its list info
        /// </summary>
        public CBItemListInfo CreateAttachmentRecord(string filePath, string name, long fileSize, string parentId, int parentType, CBKeyValuePairCollection fieldsToSet)
        {
            // Starts as an empty string and only takes a value when the parent is itself of type
            // 17.
            string attachmentId = string.Empty;
            // For parent type 17, the same type value the record is saved as below, the parent id
            // is reused as the object id.
            if (parentType == 17)
            {
                attachmentId = parentId;
            }

            // A missing name falls back to the file name from the path. For example, a path ending
            // in "\docs\report.pdf" gives "report.pdf". If both are empty, name stays as it was.
            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(filePath))
            {
                name = Path.GetFileName(filePath);
            }

            CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
            // The caller's fields are copied into a new collection, so the name, path and size
            // entries added below do not change the caller's collection.
            if (!fieldsToSet.CollectionIsNullOrEmpty())
            {
                fields.AddRange(fieldsToSet);
            }

            string fieldId;
            // The name field is written only for a record created under another parent type. When
            // an existing attachment record is updated, its stored name is left as it is.
            if (parentType != AttachmentFields.ObjectType)
            {
                fieldId = MesaUtilsBase.GetFieldId(AttachmentFields.ObjectType, GenericFields.Name);
                fields.Add(fieldId, name);
            }

            // Field ids are built from the attachment object type plus a field constant through
            // GetFieldId.
            fieldId = MesaUtilsBase.GetFieldId(AttachmentFields.ObjectType, AttachmentFields.FilePath);
            fields.Add(fieldId, filePath);
            fieldId = MesaUtilsBase.GetFieldId(AttachmentFields.ObjectType, AttachmentFields.FileSize);
            // The size is sent as decimal text; for example, 2048 becomes "2048".
            fields.Add(fieldId, fileSize.ToString());

            // The record is always saved as type 17 under the given parent id and parent type.
            var objectInfo = new CBObjectInfo
            {
                ObjectId = attachmentId,
                ObjectType = 17,
                ParentId = parentId,
                ParentType = parentType
            };

            // The third SaveObject argument is a fixed true; the returned object supplies the id
            // and name used below.
            var obj = SaveObject(objectInfo,
                                 fields,
                                 true);

            // The id string from the saved object is turned into a Guid with ParseGuid, and the
            // type is set to 17 to match the saved record.
            return new CBItemListInfo
            {
                objectId = MesaUtilsBase.ParseGuid(obj.ID),
                objectType = 17,
                Name = obj.Name
            };
        }

    }
}
