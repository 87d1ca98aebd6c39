namespace Mesa
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using Torlaro;
    using RequestResponseParameters = Torlaro.RequestResponseParameters;
    using Domain;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Class to provide the functionality of the MESA system
    /// </summary>
    public partial class MesaApi : Mesa.IDataDictionaryModel, Mesa.IChartModel,
        Mesa.IChartPagesModel, Mesa.IFormulaProcessorModel
    {
        #region **********  Dictionary Functions  **********

        /// <summary>
        /// Determines if the provided object ids are related
        /// </summary>
        /// <param name="mesaObjId1">Source Object</param>
        /// <param name="mesaObjId2">Relation Object</param>
        /// <param name="related">Boolean value indicating if objects are related</param>
        /// <returns>Error message if there is a problem</returns>
        public string MesaObjectsAreRelated(Guid mesaObjId1, Guid mesaObjId2, ref bool related)
        {
            if (Guid.Empty == mesaObjId1)
            {
                return "Invalid object type 1 specified.";
            }

            if (Guid.Empty == mesaObjId2)
            {
                return "Invalid item type 2 specified.";
            }

            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_MesaObjectsAreRelated,
                    2);

                request.SetRequestParam(0, mesaObjId1);
                request.SetRequestParam(1, mesaObjId2);

                if (this.Request(request, 1, out response))
                {
                    // If the request fails, related is left at the value the caller passed in.
                    related = MesaUtilsBase.ParseBoolean(
                        response.GetRequestParam(0), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Object Functions  **********

        /// <summary>
        /// Deletes an item from the MESA database if it exists
        /// </summary>
        /// <param name="mesaObjId">Mesa Object Id to delete</param>
        /// <returns>Error message if there is a problem</returns>
        public string MesaObjectDelete(Guid mesaObjId)
        {
            // The SysAdmin and logged-in user checks run before the empty-id check.
            if (this.IsUserSysAdmin(mesaObjId))
            {
                return "The SysAdmin user can not be deleted.";
            }

            if (this.IsLoggedInUser(mesaObjId))
            {
                return "The current logged in user cannot be deleted.  To delete the user, you will first need to login as System Administrator.";
            }

            // Get the Object Name and Type before we delete
            if (Guid.Empty != mesaObjId)
            {
                CBRequest request = null;
                CBResponse response = null;
                // The name and type are read before the delete request because the object can no
                // longer be looked up afterwards, and the second deleted event needs them.
                NameGuidType nameType = this.MesaObjectGetNameType(mesaObjId);

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectDelete,
                    1);

                request.SetRequestParam(0, mesaObjId);

                // The deleted events are only raised when the server request succeeds; a failed
                // request returns an empty string with no event.
                if (this.Request(request, out response))
                {
                    this.FireObjectDeleted(mesaObjId);
                    // Two deleted events are raised, one with the id and one with the name and
                    // type; nameType may be null if the lookup found nothing.
                    this.FireObjectDeleted(nameType);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unrelates all related items from the mesa item with the object type provided
        /// </summary>
        /// <param name="mesaObjId">The mesa item to work on</param>
        /// <param name="mesaObjType">The item type to unrelate from.</param>
        /// <param name="setCalculationFlagInRelateds">Set the calculation flag in the relateds (not needed on delete)</param>
        /// <returns>Error message if there is a problem</returns>
        public string MesaObjectUnrelateFromType(Guid mesaObjId, int mesaObjType, bool setCalculationFlagInRelateds)
        {
            if (Guid.Empty == mesaObjId)
            {
                return "Invalid object id specified.";
            }

            string result = string.Empty;

            try
            {
                // The type check allows 0 and above; a negative type skips the request and still
                // returns an empty string.
                if (Guid.Empty != mesaObjId && -1 < mesaObjType)
                {
                    CBRequest request = null;
                    CBResponse response = null;

                    this.BuildRequest(
                        ref request,
                        Torlaro.RequestResponseParameters.RequestType.Set,
                        Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectUnrelateFromType,
                        3);

                    request.SetRequestParam(0, mesaObjId);
                    request.SetRequestParam(1, mesaObjType);
                    request.SetRequestParam(2, setCalculationFlagInRelateds);

                    this.Request(request, out response);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Email Functions  **********

        /// <summary>
        /// sends an email and optionally logs the e-mail for the objects provided.
        /// </summary>
        /// <param name="subject">Subject of the E-Mail</param>
        /// <param name="body">Body of the E-Mail</param>
        /// <param name="senderName">Name of the Sender</param>
        /// <param name="senderAddress">Address of the sender</param>
        /// <param name="replyTo">Address to Reply To</param>
        /// <param name="recipients">Collection of formatted e-mail addresses to sent the email to.</param>
        /// <param name="attachments">Collection of file paths of attachements to add to the email</param>
        /// <param name="relateAction">What should happen with relating the email</param>
        /// <param name="objectsToRelate">If Relate is yes, what objects should this email be related to in the logging</param>
        /// <returns>Error Message if there is a problem</returns>
        public string SendEmailMessage(string subject, string body, string senderName, string senderAddress,
            string replyTo, RecipientCollection recipients, AttachmentCollection attachments,
            RelateAction relateAction, List<Guid> objectsToRelate)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Run,
                    Torlaro.RequestResponseParameters.RequestMethodId.Run_SendEmailMessage,
                    8);

                request.SetRequestParam(0, subject);
                request.SetRequestParam(1, body);
                request.SetRequestParam(2, senderName);
                request.SetRequestParam(3, senderAddress);
                request.SetRequestParam(4, recipients);
                request.SetRequestParam(5, attachments);
                request.SetRequestParam(6, relateAction);
                request.SetRequestParam(7, objectsToRelate);

                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  User Settings & Permission Functions  **********

        /// <summary>
        /// Gets the user's settings and last setting modification time
        /// </summary>
        /// <param name="settingsType">Type of settings to return</param>
        /// <param name="settingreturn">Settings as string</param>
        /// <param name="lastUpdate">Last time settings were updated</param>
        /// <returns>Error message if there is a problem</returns>
        public string GetUserSettings(int settingsType, ref string settingreturn, ref DateTime lastUpdate)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_GetUserSettings,
                    1);

                request.SetRequestParam(0, settingsType);

                if (this.Request(request, 2, out response))
                {
                    // A non-string response value leaves settingreturn null.
                    settingreturn = response.GetRequestParam(0) as string;
                    lastUpdate = MesaUtilsBase.ParseDate(response.GetRequestParam(1));

                    // DateTime.MinValue marks a missing date and is left as is, so it is not
                    // shifted by the local time offset.
                    if (DateTime.MinValue != lastUpdate)
                    {
                        lastUpdate = lastUpdate.ToLocalTime();
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Gets the permissions for the specified user
        /// </summary>
        /// <param name="userId">GuidId of user in question</param>
        /// <param name="settingreturn">Permission string returned from request</param>
        /// <returns>Error message if any, else empty string</returns>
        public string GetUserPermissions(Guid userId, ref string settingreturn)
        {
            // Reading another user's permissions requires the ManageUsers right; the error text is
            // formatted but not thrown.
            if (this.HasSecurityRights(UserPermissions.ManageUsers) == false)
            {
                return MesaUtils.FormatErrorMsg("You do not have rights to view the permissions of users.");
            }

            // don't try to get it for sysadmin, it always returns false.
            if (userId == this.guidSysAdminId)
            {
                settingreturn = string.Empty;
                return string.Empty;
            }

            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_GetUserPermissions,
                    1);

                request.SetRequestParam(0, userId);

                if (this.Request(request, 1, out response))
                {
                    settingreturn = MesaUtilsBase.ParseString(response.GetRequestParam(0));
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Determines if the user has the specified permission
        /// </summary>
        /// <param name="userPermission">Enumerated value of the permission to test</param>
        /// <returns>Boolean value based on the permission</returns>
        public bool VerifyUserPermission(UserPermissions userPermission)
        {
            // Returns false when the request fails or the response does not parse as a boolean.
            bool returnVal = false;
            CBRequest request = null;
            CBResponse response = null;

            this.BuildRequest(
                ref request,
                Torlaro.RequestResponseParameters.RequestType.Get,
                Torlaro.RequestResponseParameters.RequestMethodId.Get_VerifyUserPermission,
                1);

            request.SetRequestParam(0, userPermission);

            if (this.Request(request, 1, out response))
            {
                returnVal = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
            }

            return returnVal;
        }

        #endregion

        #region **********  User & Rights Functions  **********

        /// <summary>
        /// Determines if the current user is the owner of the provided Mesa Object
        /// </summary>
        /// <param name="objectId">Object to compare with</param>
        /// <returns>True if this object is owned by the current user</returns>
        public bool VerifyObjectOwnership(Guid objectId)
        {
            bool returnVal = false;

            // An empty id is never sent and is reported as not owned.
            if (objectId != Guid.Empty)
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_VerifyObjectOwnership,
                    1);

                request.SetRequestParam(0, objectId);

                if (this.Request(request, 1, out response))
                {
                    returnVal = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }

            return returnVal;
        }

        /// <summary>
        ///  Returns the object with groups and objects given the provided object with objectid
        /// </summary>
        /// <param name="objectId">Object Id to request, usually and Asset Group</param>
        /// <returns>Resultset of the requested object with object security</returns>
        public DataSet GetFullObjectWithSecurity(Guid objectId)
        {
            DataSet ds = null;
            CBRequest request = null;
            CBResponse response = null;

            // Build the full plugin request through the base
            this.BuildRequest(
                ref request,
                Torlaro.RequestResponseParameters.RequestType.Get,
                Torlaro.RequestResponseParameters.RequestMethodId.Get_GetFullObjectWithSecurity,
                1);

            // Set the specific parameters for this search
            request.SetRequestParam(0, objectId);

            if (this.Request(request, 1, out response))
            {
                // Returns null when the request fails or the response holds no DataSet.
                ds = response.GetRequestParam(0) as DataSet;
            }

            return ds;
        }

        #endregion

        #region **********  Update Functions  **********

        /// <summary>
        /// Deletes objects from the MESA database if they exist
        /// </summary>
        /// <param name="mesaObjIds">Mesa Object Ids to delete</param>
        /// <returns>Error message if there is a problem</returns>
        public string MesaObjectDeleteMultiple(string mesaObjIds)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectDeleteMultiple,
                    1);

                request.SetRequestParam(0, mesaObjIds);

                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Update multiple object inactive status and name
        /// </summary>
        /// <param name="mesaObjIds">String of comma separated ids</param>
        /// <param name="inactive">Inactive value to set</param>
        /// <returns>Error message if any, else string.Empty</returns>
        public string MesaObjectSetMultipleInactive(string mesaObjIds, bool inactive)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectSetMultipleInactive,
                    2);

                request.SetRequestParam(0, mesaObjIds);
                request.SetRequestParam(1, inactive);

                if (this.Request(request, out response))
                {
                    // Inactive-changed events are only raised when object change events are
                    // enabled and the request succeeded.
                    if (this.provideObjectChangeEvents)
                    {
                        // Ids are split on commas and any entry that does not parse to a guid is
                        // skipped when firing events.
                        string[] splitIds = mesaObjIds.Split(',');
                        Guid objId = Guid.Empty;

                        for (int index = 0; index < splitIds.Length; index++)
                        {
                            objId = MesaUtilsBase.ParseGuid(splitIds[index]);
                            if (objId != Guid.Empty)
                            {
                                this.FireObjectInactiveChanged(objId, inactive);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Find Functions  **********

        /// <summary>
        /// Returns information to the UI based on the string that was searched for.
        /// </summary>
        /// <param name="lookupReq">Lookup Request Item</param>
        /// <param name="itemType">Object Type to search for if not specified in request</param>
        /// <param name="find">The text to search for</param>
        /// <param name="sysItemTypeSet">What system item type set we are using.  0 is none, 1 is a report definition, etc</param>
        /// <param name="maxCount">The maximum number of rows to return</param>
        /// <param name="findInactive">Whether or not to find inactive items</param>
        /// <param name="dsFoundObjects">The found object dataset of found items</param>
        /// <returns>An error message if any problems</returns>
        public string GetObjectFind(ref LookupRequest lookupReq,
            int itemType, string find, int sysItemTypeSet, int maxCount,
            bool findInactive, ref DataSet dsFoundObjects)
        {
            // Check for a valid lookup request first.
            if (null == lookupReq)
            {
                return "ERROR: Invalid Lookup request sent to GetObjectFind.";
            }

            string result = string.Empty;

            try
            {
                string sSearchTypes = lookupReq.GetSearchObjectTypeString();
                int useObjectType = 0;

                // Input is cut to 255 characters first, then single quotes are doubled and
                // underscores escaped, so the text sent can be longer than 255.
                if (find.Length > 0)
                {
                    if (find.Length > 255)
                    {
                        find = find.Substring(0, 255);
                    }
                    // Change any ' to ''
                    find = find.Replace("'", "''");

                    // Change any _ to \_ since we are doing a sqllike statement.
                    find = find.Replace("_", @"\_");
                }

                if (lookupReq.SearchObjectCount > 0)
                {
                    useObjectType = MesaUtilsBase.ParseInteger(lookupReq.GetFirstObjectType(), 0);
                }

                if (useObjectType < 0)
                {
                    return "ERROR:  Invalid object type specified to find.";
                }

                // Check for wildcards at the beginning
                int wildcard = 0;
                // A leading "*" is only stripped when more text follows it; for example "*abc"
                // becomes "abc" with wildcard 1.
                if (find.Length > 1)
                {
                    if (find.StartsWith("*"))
                    {
                        wildcard = 1;
                        find = find.Remove(0, 1);
                    }
                }

                // Check for * as size, there were instances that it was being passed here.
                if (find == "*")
                {
                    find = string.Empty;
                    wildcard = 2;
                }

                dsFoundObjects =
                    _requestManager.GetObjectFindItems(sSearchTypes, itemType, maxCount, wildcard, find,
                    sysItemTypeSet, findInactive);

                // If there was not a specific search and the item type is 0, then try to do a bulk search
                if (0 == useObjectType && 0 == itemType && null != dsFoundObjects)
                {
                    // Additional bulk search
                    DataSet dsAdd = _requestManager.GetObjectFindBulk(useObjectType, itemType, find, findInactive);
                    if (dsAdd != null)
                    {
                        // Merge them with the main search.
                        dsFoundObjects.Merge(dsAdd);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike most methods here, exceptions are only returned as text and not passed to
                // CustomExceptionHandler.
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Relationship Functions  **********

        /// <summary>
        /// Provides a dataset containing the objects with related objects of types provided in the
        /// relationshipTypes string for each of the object ids in the object id string.  The dataset
        /// returned will have three tables, objects, objectrelations, and objecttext if there were any
        /// results returned.  The objectrelations table has the objects with the related items comma
        /// separated.  This DataSet is strictly used for unrelating when this function was created.
        /// </summary>
        /// <param name="objectIds">Object ids to get the objects and related objects for</param>
        /// <param name="relationshipTypes">Relationship types to return in the 'relations' 
        /// parameter of the objects table.</param>
        /// <param name="dsObjects">Output Dataset that contains the objects table if there are any results</param>
        /// <returns>An Error message if there is a problem</returns>
        public string MesaObjectGetRelatedObjectByRelationships(string objectIds, string relationshipTypes, ref DataSet dsObjects)
        {
            string result = string.Empty;

            try
            {
                dsObjects = _requestManager.MesaObjectGetRelatedObjectByRelationships(objectIds, relationshipTypes);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Relates all items in the collection to the object on which this is called
        /// </summary>
        /// <param name="parentObject">The parent object that will become related to all items in collection</param>
        /// <param name="relationString">Relationship string of guids to relate to the parent object</param>
        /// <returns>An Error message if there is a problem</returns>
        public string MesaObjectSetMultipleRelationships(NameGuidType parentObject, string relationString)
        {
            if (null == parentObject || Guid.Empty == parentObject.GuidId)
            {
                return "Invalid parent object provided.";
            }

            // A null relationString throws here rather than returning an error message.
            if (0 == relationString.Length)
            {
                return "Invalid relation string provided.";
            }

            string result = string.Empty;

            try
            {
                _requestManager.MesaObjectSetMultipleRelationships(parentObject.GuidId, relationString);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Relates all the sourceids to the relationids as specified.  If relate is false,
        /// removes relationships.
        /// </summary>
        /// <param name="sourceids">Id's of the source object in comma separated list</param>
        /// <param name="relationids">Id of the relation objects in comma separated list</param>
        /// <param name="relate">True to create a relationship, false to remove</param>
        /// <returns>Error message if there is a problem</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectRelateManyToMany(string sourceids, string relationids, bool relate)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectRelateManyToMany,
                    3);

                request.SetRequestParam(0, sourceids);
                request.SetRequestParam(1, relationids);
                request.SetRequestParam(2, relate);

                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Reporting Functions  **********

        /// <summary>
        /// Gets report information regarding how many objects have been added and deleted.
        /// </summary>
        /// <param name="userList">Users to gather information on</param>
        /// <param name="dateStart">Date to start gathering information on</param>
        /// <param name="dateStop">Date to stop gathering information on</param>
        /// <param name="objectTypes">Specific object types to gather information on</param>
        /// <param name="returnSummary">Return a summary count of added and deleted objects</param>
        /// <param name="returnObjList">Return a list of objects added and deleted</param>
        /// <param name="searchModifiedTime">Search by modified time, not created time</param>
        /// <param name="dsObjects">The return dataset with containing the resulting information for the reports</param>
        /// <returns>An error message if there is a problem</returns>
        public string ReportObjectsByUser(string userList, DateTime dateStart, DateTime dateStop,
            string objectTypes, bool returnSummary, bool returnObjList, bool searchModifiedTime, ref DataSet dsObjects)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_ReportObjectsByUser,
                    7);

                // Convert the dates to universal before sending them
                if (DateTime.MinValue != dateStart)
                {
                    dateStart = dateStart.ToUniversalTime();
                }

                if (DateTime.MinValue != dateStop)
                {
                    dateStop = dateStop.ToUniversalTime();
                }

                request.SetRequestParam(0, userList);
                request.SetRequestParam(1, dateStart);
                request.SetRequestParam(2, dateStop);
                request.SetRequestParam(3, objectTypes);
                request.SetRequestParam(4, returnSummary);
                request.SetRequestParam(5, returnObjList);
                request.SetRequestParam(6, searchModifiedTime);

                if (this.Request(request, 1, out response))
                {
                    dsObjects = response.GetRequestParam(0) as DataSet;
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        #endregion

        #region **********  Object Update Functions  **********

        /// <summary>
        /// Adds or updates an item within the mesa system.  Using GuidId.Empty for the item id generates
        /// a new guid and returns it to the caller
        /// </summary>
        /// <param name="mesaItemType">What type of item are we updating</param>
        /// <param name="itemValue">What is the item value of the item being updated</param>
        /// <param name="mesaObjId">The item id to update the values on. Pass guidempty for new items.</param>
        /// <param name="objectType">The parent object type of the item.</param>
        /// <returns>Error message if there is a problem</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string ItemAddUpdate(int mesaItemType, object itemValue, Guid mesaObjId, int objectType)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_ItemAddUpdate,
                    4);

                // Date values for item types that carry a time are converted before sending.
                if (_requestManager.IsDateWithTime(objectType, mesaItemType))
                {
                    MesaUtils.ConvertDateObject(ref itemValue, false);
                }

                request.SetRequestParam(0, mesaItemType);
                request.SetRequestParam(1, itemValue);
                request.SetRequestParam(2, mesaObjId);
                request.SetRequestParam(3, objectType);

                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Updates the modified time of the specified object.  Each time a row is inserted or
        /// updated into the objecttext or objectnumber tables, the parent mesaObjectId should
        /// get an update to the modified time.
        /// </summary>
        /// <param name="mesaObjId">The mesa object id to update</param>
        /// <param name="forcedModifiedTime">Forces the object's modified time to this value.  Useful for
        /// when we are importing/restoring data from an archive.</param>
        /// <returns>Error message if there is a problem</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectSetModifiedTime(Guid mesaObjId, DateTime forcedModifiedTime)
        {
            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectSetModifiedTime,
                    2);

                // DateTime.MinValue is sent unchanged; any other value is converted to UTC before
                // sending.
                if (DateTime.MinValue != forcedModifiedTime)
                {
                    forcedModifiedTime = forcedModifiedTime.ToUniversalTime();
                }

                request.SetRequestParam(0, mesaObjId);
                request.SetRequestParam(1, forcedModifiedTime);

                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Updates a row in the objects based on the parameters provided.
        /// </summary>
        /// <param name="mesaObjType">The object type of the object being updated</param>
        /// <param name="mesaObjName">The name of the object being updated</param>
        /// <param name="otherKey">The externally linked key. The one that defines how we are going to do everything.  This is the reason we have all these MesaObjectInsertUpdate.</param>
        /// <param name="createdDate">The date/time the created object was created.  This will default to GetDate() if this date does not exist</param>
        /// <param name="modifiedDate">The date/time the created object was modified.  This will default to GetDate() if this date does not exist</param>
        /// <param name="mesaObjId">You can pass an mesaobjectid to be inserted, or provide Guid.Empty and it will generate a new one from the sql database</param>
        /// <param name="subType">The item type subtype id for this mesa object</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void MesaObjectInsertUpdate(int mesaObjType, string mesaObjName, string otherKey,
            DateTime createdDate, DateTime modifiedDate, ref Guid mesaObjId, int subType)
        {
            // Check rights
            if (!_requestManager.AllowedToCreate(mesaObjType))
            {
                SchemaObject[] objType = _requestManager.GetObjectTypeList(true, new int[] { mesaObjType });
                // No Rights, Bail.
                throw new SecurityException(string.Format("ERROR:  Insufficient rights to create or edit a new {0}.",
                    objType[0].SingularName));
            }

            // If the subtype is greater than 0, then check if it is valid.  If not, reset
            // the subtype to 0.
            if (false == _requestManager.IsValidSubType(mesaObjType, subType))
            {
                subType = 0;
            }

            // A new guid is made on the client when none is given, so the request always carries a
            // non-empty id.
            if (Guid.Empty == mesaObjId)
            {
                mesaObjId = Guid.NewGuid();
            }

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Set,
                    Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectInsertUpdate,
                    8);

                // Created and modified dates are sent as UTC unless they are DateTime.MinValue.
                if (DateTime.MinValue != createdDate)
                {
                    createdDate = createdDate.ToUniversalTime();
                }

                if (DateTime.MinValue != modifiedDate)
                {
                    modifiedDate = modifiedDate.ToUniversalTime();
                }

                request.SetRequestParam(0, mesaObjType);
                request.SetRequestParam(1, mesaObjName);
                request.SetRequestParam(2, this.currentUserId);
                request.SetRequestParam(3, otherKey);
                request.SetRequestParam(4, createdDate);
                request.SetRequestParam(5, modifiedDate);
                request.SetRequestParam(6, mesaObjId);
                request.SetRequestParam(7, subType);

                if (this.Request(request, 1, out response))
                {
                    // The id returned by the server replaces the one sent, and only then is the
                    // added event raised.
                    mesaObjId = MesaUtilsBase.ParseGuid(response.GetRequestParam(0));
                    this.FireObjectAdded(mesaObjId, mesaObjName, mesaObjType);
                }
            }
            catch (Exception ex)
            {
                // Let the caller know things have gone bad.
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Updates a row in the objects based on the parameters provided.  This call uses the
        /// LoggedInUser as the external key and sets the modified datetime as Getutcdate
        /// </summary>
        /// <param name="mesaObjType">integer representation of the object type</param>
        /// <param name="mesaObjName">name of object being updated</param>
        /// <param name="mesaObjId">You can pass an mesaobjectid to be inserted, pass Guid.Empty and it will generate and return a new one.</param>
        /// <param name="subType">The item type subtype id for this mesa object</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void MesaObjectInsertUpdate(int mesaObjType, string mesaObjName, ref Guid mesaObjId, int subType)
        {
            // In this overload the rights check is inside the try block, so its SecurityException
            // goes through the handler below and mesaObjId is reset to Guid.Empty.
            if (false == _requestManager.IsValidSubType(mesaObjType, subType))
            {
                subType = 0;
            }

            try
            {
                // Check rights
                if (!_requestManager.AllowedToCreate(mesaObjType))
                {
                    SchemaObject[] objType = _requestManager.GetObjectTypeList(true, new int[] { mesaObjType });

                    throw new SecurityException(string.Format("Insufficient rights to create or edit a new {0}.",
                        objType[0].SingularName));
                }
                if (Guid.Empty == mesaObjId)
                {
                    mesaObjId = Guid.NewGuid();
                }

                // Provide the Mesa Object Name in the insert, to be managed.
                mesaObjId = _requestManager.MesaObjectInsertUpdate(
                    mesaObjType, mesaObjName, this.currentUserId, mesaObjId, subType);

                this.FireObjectAdded(mesaObjId, mesaObjName, mesaObjType);
            }
            catch (Exception ex)
            {
                // The id is reset before handling so the caller never keeps a generated id for an
                // object that was not stored.
                mesaObjId = Guid.Empty;
                // Let the caller know things have gone bad.
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Exposed interface for setting the object as an 'other type'.
        /// </summary>
        /// <param name="objectType">Object type to set this as.</param>
        /// <param name="parentObjectID">ParentObjectId that will house the 'other'.</param>
        /// <param name="objectID">Object ID of the 'other'.</param>
        public void ObjectSetAsOther(int objectType, Guid parentObjectID, Guid objectID)
        {
            // An "other" is an ObjectSetAs call with item type 0.
            ObjectSetAs(objectType, 0, parentObjectID, objectID);
        }

        /// <summary>
        /// Sets the item type into the appropriate table within the Mesa database typed ObjectX
        /// </summary>
        /// <param name="objectType">What object are we setting the item type as.</param>
        /// <param name="itemType">What item type are we setting up.</param>
        /// <param name="parentObjectID">What is the parent mesa object id we are setting up.</param>
        /// <param name="objectID">Object ID of the Object being set</param>
        public void ObjectSetAs(int objectType, int itemType, Guid parentObjectID, Guid objectID)
        {
            try
            {
                _requestManager.ObjectSetAs(objectType, itemType, parentObjectID, objectID);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        #endregion

        #region **********  Relationship & Inactive Functions  **********

        /// <summary>
        /// Relates the specified guids or unrelates them based on the relate bool
        /// </summary>
        /// <param name="mesaObjId1">Source object</param>
        /// <param name="mesaObjId2">Relation object</param>
        /// <param name="relate">If true insert row into sql, else remove</param>
        /// <returns>Error message if any, else string.Empty</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectRelate(Guid mesaObjId1, Guid mesaObjId2, bool relate)
        {
            string result = string.Empty;

            try
            {
                _requestManager.MesaObjectRelate(mesaObjId1, mesaObjId2, relate);
            }
            catch (Exception ex)
            {
                // Exceptions are returned as text only, without the exception handler.
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Sets the item sub type into the objects row for the given mesa object id
        /// </summary>
        /// <param name="mesaObjId">Which mesa object id we are easing</param>
        /// <param name="subType">What subtype we are upserting</param>
        /// <returns>Error message if any, else string.Empty</returns>
        public string MesaObjectSetSubType(Guid mesaObjId, int subType)
        {
            string result = string.Empty;

            // Only negative subtypes are rejected; 0 is allowed and the event fires only after the
            // update succeeds.
            if (subType < 0)
            {
                result = string.Format("ERROR:  Invalid subtype specified.  Unable to set the subtype.");
            }
            else
            {
                try
                {
                    _requestManager.MesaObjectSetSubType(mesaObjId, subType);
                    this.FireObjectSubtypeChange(mesaObjId, subType);
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// Update a single objects inactive valueHolder and name
        /// </summary>
        /// <param name="mesaObjId">Object ot update</param>
        /// <param name="inactive">Inactive value</param>
        /// <returns>Error message if any, else string.Empty</returns>
        public string MesaObjectSetInactive(Guid mesaObjId, bool inactive)
        {
            string result = string.Empty;

            try
            {
                _requestManager.SetInactive(mesaObjId, inactive);
                // The event fires only if SetInactive did not throw; errors come back as text
                // without the exception handler.
                this.FireObjectInactiveChanged(mesaObjId, inactive);
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Sets the name of an object.  Fires an object name changed event.
        /// </summary>
        /// <param name="mesaObjId">Object to set the name on</param>
        /// <param name="name">Name to set the object to</param>
        /// <param name="objectType">Object type we are setting up</param>
        public void MesaObjectSetName(Guid mesaObjId, int objectType, string name)
        {
            CBRequest request = null;
            CBResponse response = null;

            this.BuildRequest(
                ref request,
                Torlaro.RequestResponseParameters.RequestType.Set,
                Torlaro.RequestResponseParameters.RequestMethodId.Set_MesaObjectSetName,
                2);

            request.SetRequestParam(0, mesaObjId);
            request.SetRequestParam(1, name);

            // The name changed event is raised only if the request succeeds; exceptions are not
            // caught here.
            if (this.Request(request, out response))
            {
                this.FireObjectNameChanged(mesaObjId, objectType, name);
            }
        }

        #endregion

        #region **********  Name & Type Functions **********

        /// <summary>
        /// Gets the Mesa Object Name and Type
        /// </summary>
        /// <param name="mesaObjId">Mesa Object of item to search for</param>
        /// <returns>Object Name and Type or Null object</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public NameGuidType MesaObjectGetNameType(Guid mesaObjId)
        {
            NameGuidType nameType = null;

            try
            {
                if (mesaObjId != Guid.Empty)
                {
                    CBRequest request = null;
                    CBResponse response = null;

                    this.BuildRequest(
                        ref request,
                        Torlaro.RequestResponseParameters.RequestType.Get,
                        Torlaro.RequestResponseParameters.RequestMethodId.Get_MesaObjectGetNameType,
                        1);

                    request.SetRequestParam(0, mesaObjId);

                    // The 4 is the number of response values expected: name, object type, subtype
                    // and inactive flag, read in that order below.
                    if (this.Request(request, 4, out response))
                    {
                        string name = response.GetRequestParam(0) as string;
                        int objType = MesaUtilsBase.ParseInteger(response.GetRequestParam(1), 0);
                        int subType = MesaUtilsBase.ParseInteger(response.GetRequestParam(2), 0);
                        bool inactive = MesaUtilsBase.ParseBoolean(response.GetRequestParam(3), false);

                        // An object type of 0 or less, including an unparseable value that
                        // defaults to 0, is treated as not found and leaves the result null.
                        if (objType > 0)
                        {
                            nameType = new NameGuidType(name, mesaObjId, objType, subType, inactive);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }

            return nameType;
        }

        /// <summary>
        /// Returns a dataset with three resultset tables having the given guidids, the objecttext, objecttypes
        /// and the object tables that correspond to the objects with the guidids.
        /// </summary>
        /// <param name="objectids">Comma separated guid of the objectids to return a dataset for</param>
        /// <param name="dsNameTypes">Provided dataset that will contain the three tables from the procedure</param>
        /// <returns>An potential error message</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectGetNameTypesMultiple(string objectids, ref DataSet dsNameTypes)
        {
            // A supplied dataset is cleared first, but on a successful request it is replaced by
            // the returned dataset rather than filled.
            if (null == dsNameTypes)
            {
                dsNameTypes = new DataSet();
            }
            else
            {
                dsNameTypes.Clear();
            }

            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_MesaObjectGetNameTypesMultiple,
                    1);

                request.SetRequestParam(0, objectids);

                if (this.Request(request, 1, out response))
                {
                    // If the response value is not a DataSet, the result becomes null even though
                    // a dataset was created above.
                    dsNameTypes = response.GetRequestParam(0) as DataSet;
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Returns the object names and types for the specified object ids
        /// </summary>
        /// <param name="objectids">Comma separated guid of the objectids to return</param>
        /// <param name="appendLookup">Whether or not we should get the lookup for any missing objets</param>
        /// <param name="lookupData">Lookup data provided to add objects to (if appending) and returns the dataset</param>
        /// <returns>An error message if there is a problem, else string.Empty</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectGetNameTypesMultiple(string objectids, bool appendLookup,
            ref LookupData lookupData)
        {
            // A null objectids throws here rather than returning an error message.
            if (objectids.Length == 0)
            {
                return MesaUtils.FormatErrorMsg("Invalid object ids provided.");
            }

            DataSet dsNameTypes = new DataSet();

            if (null == lookupData)
            {
                lookupData = new LookupData();
            }

            string result = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                this.BuildRequest(
                    ref request,
                    Torlaro.RequestResponseParameters.RequestType.Get,
                    Torlaro.RequestResponseParameters.RequestMethodId.Get_MesaObjectGetNameTypesMultiple,
                    1);

                request.SetRequestParam(0, objectids);

                if (this.Request(request, 1, out response))
                {
                    dsNameTypes = response.GetRequestParam(0) as DataSet;

                    // Without appending, the lookup is cleared and replaced by the returned
                    // dataset; with appending, rows are added to what it already holds.
                    if (false == appendLookup)
                    {
                        lookupData.Clear();
                        lookupData.DSObjects = dsNameTypes;
                    }
                    else
                    {
                        // Check for the resultset and if it has rows.
                        if (MesaUtilsBase.DSHasTableAndRowCount(
                            dsNameTypes, "objects", 5))
                        {
                            // Dataset is good, let's add names to the lookup and get 'em.
                            DataTable objects = dsNameTypes.Tables["objects"];

                            Guid id = Guid.Empty;
                            string name = string.Empty;
                            int type = 0;
                            int subtype = 0;
                            bool inactive = false;

                            for (int index = 0; index < objects.Rows.Count; index++)
                            {
                                DataRow row = objects.Rows[index];

                                // Column order is id, type, name, subtype, inactive; id and type
                                // are cast directly and throw if the column holds another type or
                                // null.
                                id = (Guid)row[0];
                                name = row[2].ToString();
                                type = (int)row[1];
                                subtype = MesaUtilsBase.ParseInteger(row[3], 0);
                                inactive = MesaUtilsBase.ParseBoolean(row[4], false);

                                lookupData.Add(id, type, name, subtype, inactive);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Returns the Mesa Object Id given a type and name
        /// </summary>
        /// <param name="mesaObjType">Mesa Object type of the item to search for</param>
        /// <param name="mesaObjName">Mesa Object name of the item to search for</param>
        /// <param name="mesaObjId">Output of the found object</param>
        /// <returns>Error message if any, else empty string.</returns>
        public string MesaObjectGetByName(int mesaObjType, string mesaObjName, ref Guid mesaObjId)
        {
            string result = string.Empty;
            // The output id is reset first so a failed or empty search always leaves Guid.Empty.
            mesaObjId = Guid.Empty;

            DataSet ds = new DataSet();
            result = this.MesaObjectsGetByName(mesaObjType, mesaObjName, ref ds);

            if (0 == result.Length)
            {
                try
                {
                    // At least 3 columns are required; only the first row's first column is used,
                    // so with duplicate names the first row returned wins.
                    if (MesaUtilsBase.DSHasTableAndRowCount(ds, "objects", 3))
                    {
                        mesaObjId = (Guid)ds.Tables["objects"].Rows[0][0];
                    }
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
            }

            return result;
        }

        #endregion
    }
}
