using System;
using System.Data;
using System.Windows.Forms;
using MesaUtilities;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using Mesa.Config;
using System.Globalization;
using Domain;
using System.Runtime.CompilerServices;

#if !OUTLOOK && !SERVICE && !WORD && !MDAGENT && !UWPAPP && !MESASYNC && !MDB && !WEBAPI
#endif

namespace Mesa
{
    public partial class MesaApi: IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
// Duplicate of the members built from MesaApi.Connection.cs / MesaAPI.cs (the fuller copies).
#if DUPLICATE
        #region *** Property Declaration ***

        private int maxToList;
        public int MaxToList
        {
            set
            {
                maxToList = value;
            }
            get
            {
                return MesaUtils.ToNoDBMaximumResults(maxToList);
            }
        }

        private bool readOnlyUser;
        public UsersObject UserObjects { get; }
        public MesaSchema Schema { get; }
        private DayOfWeek firstDayOfWeek;
        private bool showInactiveObjects;
        private bool showInactiveObjectsOverride;
        private MesaUtilities.AppSettings userSettings;
        protected Guid currentUserId;
        private bool firstDayOfWeekIsSunday;

        public bool FirstDayOfWeekIsSunday
        {
            get 
            { 
                return firstDayOfWeekIsSunday; 
            }
        }

        #endregion

        #region *** Event/Work Distribution ***

        public bool ProvideObjectChangeEvents { get; set; } = false;

        #endregion

        #region *** ShowInactiveObjects ***

        public bool ShowInactiveObjects
        {
            set
            {
                if (LoggedIn)
                {
                    showInactiveObjects = value;

                    ShowInactiveObjectsOnServer(value);
                }
            }
            get
            {
                return showInactiveObjects;
            }
        }

        public bool ShowInactiveObjectsOverride
        {
            set
            {
                showInactiveObjectsOverride = value; 
            }
            get
            {
                return showInactiveObjectsOverride;
            }
        }


        #endregion //***ShowInactiveObjects

        public bool LoggedIn { get; }
#endif


        #region *** MesaObjectSave ***
        /// <summary>
        /// MesaObjectSave
        /// </summary>
        /// <returns>string containing any Mesa error message, if successful an empty string is returned</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string MesaObjectSave(ref MesaObject mesaObj, DateTime forcedModifiedTime)
        {
            string errMsg = string.Empty;

            try
            {
                if (mesaObj.HasChanges())
                {
                    if (mesaObj.DSMesaObject.Tables.Contains("items"))
                    {
                        DataTable dt = mesaObj.DSMesaObject.Tables["items"];
                        CorrectMesaObjectItems(mesaObj.ObjectType, Schema, dt);
                    }

                    ConvertObjectDates(ref mesaObj, false);

                    MesaObjectUpdateResults mouResults = mesaObj.GetNewUpdateResults(forcedModifiedTime);
                    mouResults.ConvertDates(false);

                    CBRequest cbReq = null;
                    CBResponse cbRet = null;
                    BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6022, 1);
                    
                    cbReq.SetRequestParam(0, mouResults);
                    if (Request(cbReq, 1, out cbRet))
                    {
                            mouResults = cbRet.GetRequestParam(0) as MesaObjectUpdateResults;
                    }
                    else
                    {
                        mouResults = null;
                    }

                    if (mouResults == null)
                    {
                        errMsg = "ERROR:  Unable to save the object.";
                    }

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        mesaObj.AbortChanges();
                    }
                    else
                    {
                        mouResults.ConvertDates(true);
                        
                        mesaObj.UpdateFromUpdateResults(mouResults);

                        ConvertObjectDates(ref mesaObj, true);

                        // Handle Special Situations
                        NameGuidTypeChange ngtc = new NameGuidTypeChange(new NameGuidType(mouResults.MesaObjName, mouResults.MesaObjId, mouResults.MesaObjType, mouResults.MesaObjSubType, mouResults.MesaObjInactive));
                        
                        if (mouResults.NameChanged)
                        {
                            ngtc.SetChanged(NameGuidTypeChanges.NameChanged);
                        }

                        if (mouResults.SubTypeChanged)
                        {
                            ngtc.SetChanged(NameGuidTypeChanges.SubtypeChanged);      
                        }

                        if (mouResults.InactiveChanged)
                        {
                            ngtc.SetChanged(NameGuidTypeChanges.InactiveChanged);
                        }

                        if (ngtc.Changes > 0)
                        {
                            FireObjectUpdated(ngtc);
                        }

                        if (mouResults.MesaObjType == 2)
                        {
                            FireObjectModified(mouResults.MesaObjId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }
        #endregion


        public void AutoConnectIfSelected()
        {
            string serverName = string.Empty;
            string userName = string.Empty;
            string password = string.Empty;
            string dataTableGroupName = "All";

            if (!Mesa.Config.ClientConfig.Instance.ConnectAutomatically || string.IsNullOrEmpty(Mesa.Config.ClientConfig.Instance.LastServerConnected))
                return;

            serverName = Mesa.Config.ClientConfig.Instance.LastServerConnected;
            CbServerInfo cbServerInfo = Mesa.Config.ClientConfig.Instance.GetServerByName(serverName);
            if (cbServerInfo != null)
            {
                userName = cbServerInfo.UserName;
                password = cbServerInfo.Password;
                if (!string.IsNullOrEmpty(userName))
                {
                    bool bCachedSession = false;
                    Login(ref userName, password, ref serverName, dataTableGroupName, true,ref bCachedSession);
                }
            }
        }

        public void UpdatePropertiesFromUserSettings()
        {
            string settingValue = string.Empty;


            GetUserSetting("FirstDayOfWeekIsSunday", ref settingValue);
            firstDayOfWeekIsSunday = settingValue.ParseBoolean();
            if (firstDayOfWeekIsSunday) {
                firstDayOfWeek = DayOfWeek.Sunday;
            }
            else {
                firstDayOfWeek = DayOfWeek.Monday;
            }

            GetUserSetting("ShowInactiveObjects", ref settingValue);
            showInactiveObjects = settingValue.ParseBoolean();
            showInactiveObjectsOverride = showInactiveObjects;

            if (GetUserSetting("MaxListCount", ref settingValue))
            {
                MaxToList = settingValue.ParseInteger();
            }
        }        


        public string MesaObjectGetByObjectId(Guid mesaObjId, ref MesaObject mesaObj)
        {
            string errMsg = string.Empty;


            if (!LoggedIn)
            {
                return "User not logged in.";
            }

            try
            {
                errMsg = MesaObjectGetByObjectIdSync( mesaObjId, ref mesaObj);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return errMsg;

        }

        public string SetItem(ref MesaObject mesaObj, int itemType, object itemValue)
        {
            if (!LoggedIn)
            {
                return "User not logged in.";
            }

            if (this.readOnlyUser)
            {
                return "User has read-only permission.";
            }

            return "";
        }

        public string GetItemText(MesaObject mesaObj, int itemType)
        {
            return string.Empty;
        }

        public void FireObjectModified(Guid mesaObjId)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {
                    MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.Modified, mesaObjId);
                    MesaApiWork(this, we);
                }
            }
        }

        public void FireObjectUpdated(NameGuidTypeChange nameTypeChange)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {
                    if (nameTypeChange != null)
                    {
                        MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.Updated, nameTypeChange);
                        MesaApiWork(this, we);
                    }
                }
            }
        }


        public void FireObjectInactiveChanged(Guid mesaObjId, bool isInactive)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {

                    NameGuidTypeChange newChange = new NameGuidTypeChange(new NameGuidType() { Inactive = isInactive,  GuidId = mesaObjId }, NameGuidTypeChanges.InactiveChanged);
                    FireObjectUpdated(newChange);
                }
            }
        }


        public void FireObjectAdded(Guid mesaObjId, string objectName, int objectType)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {
                    NameGuidTypeChange newChange = new NameGuidTypeChange(new NameGuidType() { GuidId = mesaObjId, Name = objectName, Type = objectType, }, NameGuidTypeChanges.NameChanged);

                    MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.Added, newChange);
                    MesaApiWork(this, we);
                }
            }
        }

        public void FireObjectDeleted(Guid mesaObjId)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {
                    MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.Deleted, mesaObjId);
                    MesaApiWork(this, we);
                }
            }
        }

        public void FireObjectDeleted(NameGuidType ngt)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {
                    MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.Deleted, ngt);
                    MesaApiWork(this, we);
                }
            }
        }


        public void FireObjectSubtypeChange(Guid mesaObjId, int subType)
        {
            if (this.ProvideObjectChangeEvents)
            {
                if (ValidApiWorkEvent())
                {

                    NameGuidTypeChange newChange = new NameGuidTypeChange(new NameGuidType() { SubType = subType, GuidId = mesaObjId }, NameGuidTypeChanges.SubtypeChanged);
                    FireObjectUpdated(newChange);
                }
            }
        }

        public void FireDataViewChanged(int objecttype)
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.DataViewChanged, objecttype);
            this.MesaApiWork(this, we);
        }

        public void FireObjectTypeAdded(int objectType)
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.ObjectTypeAdded, objectType);
            this.MesaApiWork(this, we);
        }

        public void FireCalendarUpdateMoreInfo()
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.CalendarChanged, null);
            this.MesaApiWork(this, we);
        }

        public void FireQuickFieldsChanged(int objecttype)
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.QuickFieldsChanged, objecttype);
            this.MesaApiWork(this, we);
        }


        public void FireCalendarChanged()
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.CalendarChanged, null);
            this.MesaApiWork(this, we);
        }

        public void FirePackResults(int objectType)
        {
            MesaWorkEventArgs we = new MesaWorkEventArgs(MesaWorkType.PackResults, objectType);
            this.MesaApiWork(this, we);
        }


        public string BatchDelete(int objectType, Guid resultID, bool allSelected)
        {
            string errMsg = string.Empty;

            try
            {
                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6104,3);

                cbReq.SetRequestParam(0, objectType);
                cbReq.SetRequestParam(1, resultID);
                cbReq.SetRequestParam(2, allSelected);

                Request(cbReq, 0, out cbRet);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }

            return errMsg;
        }


        public void FireObjectNameChanged(Guid objectId, int objectType, string newName)
        {
            try
            {
                if (this.ProvideObjectChangeEvents)
                {
                    if (ValidApiWorkEvent())
                    {
                        NameGuidTypeChange ngtc = new NameGuidTypeChange(new NameGuidType { GuidId = objectId, Type = objectType, Name = newName }, NameGuidTypeChanges.NameChanged);
                        FireObjectUpdated(ngtc);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        // static functions

        #region *** Is Mesa API Valid/Logged In ***
        // "static" implementation so that this function can be used in places where there is no Mesa API

        public static bool ValidAPI(MesaApi mesaApi)
        {
            return ValidAPI(mesaApi, false);
        }
        public static bool ValidAPI(MesaApi mesaApi, bool showErrMsg)
        {
            return ValidAPI(mesaApi, showErrMsg, false);
        }

        public static bool ValidAPI(MesaApi mesaApi, bool showErrMsg, bool throwException)
        {
            if ( (mesaApi != null) && (mesaApi.LoggedIn) )
            {
                return true;
            }
            else
            {
                if (showErrMsg)
                {
                    MesaUtils.ShowErrMsg("ERROR:  The current Mesa API is not valid.\r\n\r\nUnable to receive Mesa data at this time.");
                }

                if (throwException)
                {
                    throw new NotLoggedInException();
                }

                return false;
                
            }
        }
        #endregion


        #region *** MesaObjectGetRelatedObjects Overloads ***

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string MesaObjectGetRelatedObjects(ref LookupData lookupData, string objIdArray, string objTypeArray)
        {
            return this.MesaObjectGetRelatedObjects(ref lookupData, objIdArray, objTypeArray, false);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string MesaObjectGetRelatedObjects(ref LookupData lookupData, string objIdArray, string objTypeArray, int findInactive)
        {
            return this.MesaObjectGetRelatedObjects(ref lookupData, objIdArray, objTypeArray, findInactive, false);
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string MesaObjectGetRelatedObjects(ref LookupData lookupData, string objIdArray, string objTypeArray, bool replaceUsers)
        {
            int findInactive = (ShowInactiveObjectsOverride == true) ? 2 : 0;
            return this.MesaObjectGetRelatedObjects(ref lookupData, objIdArray, objTypeArray, findInactive, replaceUsers);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string MesaObjectGetRelatedObjects(ref LookupData lookupData, string objIdArray, string objTypeArray, int findInactive, bool replaceUsers)
        {

            string errMsg = string.Empty;
            try
            {
                lookupData = null;

                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId) 4037,4);

                cbReq.SetRequestParam(0, objIdArray);
                cbReq.SetRequestParam(1, objTypeArray);
                cbReq.SetRequestParam(2, findInactive);
                cbReq.SetRequestParam(3, replaceUsers);

                if (Request(cbReq, 1, out cbRet))
                {
                    lookupData = new LookupData(cbRet.GetRequestParam(0) as DataSet);
                }

            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }

        #endregion

        #region *** AppendFindLookupData Overloads ***

        public string AppendFindLookupData(ref LookupRequest lookupReq)
        {
            if (!LoggedIn)
            {
                return "User not logged in.";
            }

            string errMsg = string.Empty;

            if (lookupReq == null)
            {
                errMsg = "ERROR:  Empty lookup request.";
            }
            else
            {
                if (lookupReq.MaxCount < 1)
                {
                    lookupReq.MaxCount = this.MaxToList;
                }

                if (lookupReq.InitialItemType == 0)
                {
                    lookupReq.InitialItemType = 1026;
                }

                errMsg = this.AppendFindLookupData(ref lookupReq, lookupReq.InitialItemType, lookupReq.FindText, lookupReq.SysItemTypeSet, lookupReq.MaxCount);
                lookupReq.LastResultCount = lookupReq.LookupDataRet.Count;
            }

            return errMsg;
        }
        #endregion

        #region *** User Settings ***
        /// <summary>
        /// This function will give you the specified setting for the current user from the loaded user settings.
        /// If no "defaultcountry" setting exists, the current region is used and stored as the user setting.
        /// </summary>
        public bool GetUserSetting(string key, ref string settingValueRet)
        {
            bool boolRet = false;

            if ((key.Length > 0) && (this.userSettings != null) && (this.userSettings.Count() > 0))
            {
                object valueRet = null;
                boolRet = this.userSettings.Get(key, ref valueRet);
                if (boolRet)
                {
                    settingValueRet = valueRet.ToString();
                }
            }

            if (!boolRet && key.ToLower() == "defaultcountry")
            {
                settingValueRet = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                if (settingValueRet.Length > 0) {
                    boolRet = true;
                    SetUserSetting(key, settingValueRet);
                }
            }

            return boolRet;

        }


        /// <summary>
        /// This function will give you the specified setting for the given user as returned by the server.
        /// </summary>
        public bool GetUserSetting(Guid userId, string key, ref string settingValueRet)
        {
            settingValueRet = string.Empty;
            if (!LoggedIn || userId == Guid.Empty || key == null || key.Length == 0)
            {
                return false;
            }

            string errMsg = string.Empty;
            CBRequest cbReq = null;
            CBResponse cbRet = null;

            try
            {
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId) 4051, 2);

                cbReq.SetRequestParam(0, userId);
                cbReq.SetRequestParam(1, key);

                if (Request(cbReq, 1, out cbRet))
                {
                    settingValueRet = cbRet.GetRequestParam(0) as string;
                }

            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                return false;
            }

            if ((errMsg.Length == 0) && (settingValueRet != null))
            {
                return (settingValueRet.Length > 0);
            }
            else
            {
                return false;
            }
        }

        #endregion

        public LookupData GetAllObjectsForType(int mesaObjType)
        {
            return GetAllObjectsForType(mesaObjType, 0, QuickListOptions.IncludeNoSearchObjects, this.showInactiveObjects); // QuickListOptions.IncludeNoSearchObjects is set to include all objects
        }
        public LookupData GetAllObjectsForType(int mesaObjType, QuickListOptions listOptions)
        {
            return GetAllObjectsForType(mesaObjType, this.MaxToList, listOptions, this.showInactiveObjects);
        }
        public LookupData GetAllObjectsForType(int mesaObjType, int maxToList, QuickListOptions listOptions, bool findInactive)
        {
            if (mesaObjType < 1)
            {
                throw new Exception("Invalid object type specified in GetAllObjectsForType.");
            }

            LookupData lookupData = null;
            string errMsg = string.Empty;

            CBRequest cbReq = null;
            CBResponse cbRet = null;
            BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId) 4021, 4);
            cbReq.SetRequestParam(0,mesaObjType);
            cbReq.SetRequestParam(1, maxToList); 
            cbReq.SetRequestParam(3, listOptions);
            cbReq.SetRequestParam(2, findInactive);

            if (Request(cbReq, 1, out cbRet ))
            {
                lookupData = new LookupData(cbRet.GetRequestParam(0) as DataSet);
            }
            return lookupData;
        }


        #region *** Current/Any User NameType ***
        public NameGuidType GetCurrentUserNameType()
        {
            return GetUserNameType(global::MesaApi.OutlookRequestManager.Instance.UserData.UserId);
        }

        /// <remarks>
        /// Current:   Returns the user name without a call to the database.  The intention is for this to be as fast as possible.
        /// </remarks>
        public NameGuidType GetUserNameType(Guid userId)
        {
            return this.UserObjects.GetUserObject(userId);
        }
        #endregion

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataSet ActvitiesRefreshReminders(DateTime lastRetrievalTime)
        {
            DataSet dsReminders = null;
            try
            {
                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId) 4002, 1);

                cbReq.SetRequestParam(0, lastRetrievalTime.ToString());

                if (Request(cbReq, 1, out cbRet))
                {
                    dsReminders = cbRet.GetRequestParam(0) as DataSet;
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return dsReminders;
        }

        #region ********** Server Settings ************

#if DUPLICATE // built from MesaApi.Connection.cs
        private int _pagingSize = -1;
#endif
        public int GetPagingSize()
        {
            if (_pagingSize != -1) return _pagingSize;
            _pagingSize = _requestManager.GetServerSettingInt("PagingSize", 500);
            return _pagingSize;
        }

#if DUPLICATE // built from MesaApi.DataViewQueries.cs
        private static CBRestRequestManager _requestManager;
#endif
        public string GetServerSetting(string settingKey)
        {
            return _requestManager.GetServerSetting(settingKey);
        }

        public string GetServerSetting(string settingKey, out string parm1, out string parm2)
        {
            string errMsg = string.Empty;
            parm1 = string.Empty;
            parm2 = string.Empty;

            try
            {
                CBResponse cbRet = null;

                CBRequest cbReq = BuildRequest(RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId)4010, 1);
                cbReq.SetRequestParam(RequestResponseParameters.RequestParms_Get_GetServerSetting.SettingsKey, settingKey);

                if (Request(cbReq, 3, out cbRet))
                {
                    errMsg = cbRet.GetRequestParamString(RequestResponseParameters.ResponseParms_Get_GetServerSetting.Value);
                    parm1 = cbRet.GetRequestParamString(RequestResponseParameters.ResponseParms_Get_GetServerSetting.Parm1);
                    parm2 = cbRet.GetRequestParamString(RequestResponseParameters.ResponseParms_Get_GetServerSetting.Parm2);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return errMsg;
        }

        public void SetServerSetting(string settingKey, string settingValue)
        {
            SetServerSetting(settingKey, settingValue, string.Empty, string.Empty);
        }

        public void SetServerSetting(string settingKey, string settingValue, string parm1, string parm2)
        {
            if (!IsUserAdmin())
            {
                throw new SecurityException("Only administrators are allowed to edit server level settings.");
            }

            try
            {
                CBRequest cbReq = BuildRequest(RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6120, 4);
                cbReq.SetRequestParam(RequestResponseParameters.RequestParms_Set_SetServerSetting.SettingsKey, settingKey);
                cbReq.SetRequestParam(RequestResponseParameters.RequestParms_Set_SetServerSetting.Value, settingValue);
                cbReq.SetRequestParam(RequestResponseParameters.RequestParms_Set_SetServerSetting.Parm1, parm1);
                cbReq.SetRequestParam(RequestResponseParameters.RequestParms_Set_SetServerSetting.Parm2, parm2);

                Request(cbReq);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }
        #endregion ******* Server Settings **************



        public void ChangePassword(string oldPassword, string newPassword)
        {
            ChangePassword(global::MesaApi.OutlookRequestManager.Instance.UserData.UserId, oldPassword, newPassword, true);
        }

        public void ChangePassword(Guid userId, string newPassword)
        {
            ChangePassword(userId, string.Empty, newPassword, false);
        }

        private void ChangePassword(Guid userId, string oldPassword, string newPassword, bool validateOldPassword)
        {
            if (!validateOldPassword && !this.HasSecurityRights(UserPermissions.SetUserPassword))
            {
                if (userId == currentUserId)
                {
                    validateOldPassword = true;
                }
                else
                {
                    throw new Exception("You do not have sufficient security rights to change other user's passwords");
                }
            }

            if (userId != Guid.Empty)
            {
                CBRequest cbReq = null;
                CBResponse cbRet = null;
                string encryptedOldPassword = string.Empty;

                if (!String.IsNullOrEmpty(oldPassword))
                {
                    encryptedOldPassword = oldPassword.EncryptSHA1().EncryptSHA1();
                }

                string encryptedNewPassword = string.Empty;

                if (!String.IsNullOrEmpty(newPassword))
                {
                    encryptedNewPassword = newPassword.EncryptSHA1().EncryptSHA1();
                }

                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6003, 4);

                cbReq.SetRequestParam(0, userId);
                cbReq.SetRequestParam(1, encryptedOldPassword);
                cbReq.SetRequestParam(2, encryptedNewPassword);
                cbReq.SetRequestParam(3, validateOldPassword);

                Request(cbReq, out cbRet);
            }
        }



        public SchemaItem ItemGet(int objectType, int itemType)
        {
            return _requestManager.ItemGet(objectType, itemType);
        }

        private string ShowInactiveObjectsOnServer(bool show)
        {
            string errMsg = string.Empty;
            try
            {
                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6044, 1);
                cbReq.SetRequestParam(0, show);
                Request(cbReq, out cbRet);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }
        #region *** SaveUserSettings Overloads ***
        public string SaveUserSettings(SettingsType settingsType)
        {
            if (!LoggedIn)
            {
                return "User not logged in.";
            }

            if (readOnlyUser)
            {
                return "User has read-only permission.";
            }

            return SaveUserSettings(settingsType, string.Empty);
        }


        public string SaveUserSettings(SettingsType settingsType, string settings)
        {
            string errMsg = string.Empty;
            try
            {
                if (settingsType == SettingsType.UserSettings)
                {
                    DataSet dsSettings = new DataSet("UserCfgItems");
                    DataTable dt = dsSettings.Tables.Add("usercfgitem");
                    dt.Columns.Add("key", typeof(string));
                    dt.Columns.Add("value", typeof(string));

                    this.userSettings.PopulateTable(ref dt);
                    settings = dsSettings.GetXml();
                }

                CBRequest cbReq = null;
                CBResponse cbRet = null;

                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6032,2);

                cbReq.SetRequestParam(0, settingsType);
                cbReq.SetRequestParam(1, settings);
                Request(cbReq, out cbRet);

                if (settingsType == SettingsType.UserSettings)
                {
                    this.userSettings.ChangedUserSetting = errMsg.Length == 0;
                }
            }
            catch (Exception ex)
            {
                errMsg = string.Format("ERROR:  Unable to properly save the configuration.\r\n\r\nReason: {0}", ex.Message);
            }
            return errMsg;
        }

        #endregion

        #region ********************** LookupGetObjects *********************

        public string LookupGetObjects(ref Guid lookupId, int objecttype, int startrow, int pagesize, string search, bool bAsc, bool bGetLastRow, ref DataSet dsObjects, ref int rowCount)
        {
            string errMsg = string.Empty;
            try
            {
                dsObjects = _requestManager.LookupGetObjectsOutlook(ref lookupId, objecttype, startrow, pagesize, search, bAsc, bGetLastRow, ref rowCount);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }

        #endregion
        #region ********************** LookupClear *********************
        // This is used to clear a Lookup in preperation for another faster query to be posted
        public string LookupClear(Guid lookupId)
        {
            string errMsg = string.Empty;
            try
            {
                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Set, (RequestResponseParameters.RequestMethodId) 6066, 1);
                cbReq.SetRequestParam(0, lookupId);
                Request(cbReq, out cbRet);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }
        #endregion
        #region ********************** UsersCreateContacts *********************
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string UsersCreateContacts()
        {
            string errMsg = string.Empty;
            try
            {
                _requestManager.UsersCreateContacts();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }
        #endregion

        public string MesaObjectGetObjectByItemValue(int mesaObjType, int itemType, object itemValue, ref Guid mesaObjIdResult)
        {
            mesaObjIdResult = Guid.Empty;
            if (mesaObjType < 1)
            {
                return "Invalid object type specified.";
            }
            if (itemType < 1)
            {
                return "Invalid item type specified.";
            }
            if (itemValue == null)
            {
                return "Invalid item value specified.";
            }

            string errMsg = string.Empty;

            try
            {
                mesaObjIdResult = _requestManager.MesaObjectGetObjectByItemValue(mesaObjType, itemType, itemValue);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                errMsg = ex.Message;
            }
            return errMsg;
        }

        public string MesaObjectGetObjectListByItemValue(int mesaObjType, int itemType, object itemValue, ref LookupData lookupData)
        {
            string errMsg = string.Empty;

            if (lookupData == null)
            {
                errMsg = "ERROR:  Invalid lookup object.  Unable to request data from the database.";
                return errMsg;
            }

            try
            {
                lookupData.Clear();
                lookupData.ObjectType = 0;

                CBRequest cbReq = null;
                CBResponse cbRet = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, (RequestResponseParameters.RequestMethodId) 4031, 3);
                cbReq.SetRequestParam(0, mesaObjType);
                cbReq.SetRequestParam(1, itemType);
                cbReq.SetRequestParam(2, itemValue);

                if (Request(cbReq, 1, out cbRet))
                {
                    lookupData.DSObjects = cbRet.GetRequestParam(0) as DataSet;
                    lookupData.ObjectType = mesaObjType;
                }
            }
            catch (Exception ex)
            {
                errMsg = string.Format("ERROR:  Unable to execute MesaObjectGetObjectListByItemValue.\r\n\r\nReason: {0}", ex.Message);
            }

            return errMsg;
        }
    }
}
