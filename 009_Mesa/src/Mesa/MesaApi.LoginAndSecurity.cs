using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using MesaUtilities;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using Mesa.Config;
using Domain;
using MesaApi;

namespace Mesa
{
    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        #region Object Wrappers (A-L)

        /// <summary>
        /// Retrieves an object matching the name and type specified.
        /// </summary>
        /// <param name="mesaObjType">The object type to match on</param>
        /// <param name="mesaObjName">The exact object name for the object desired</param>
        /// <param name="dsFoundObjects">The returned packaged object</param>
        /// <returns>An empty string if successful, otherwise the error message</returns>
        public string MesaObjectsGetByName(int mesaObjType, string mesaObjName, ref DataSet dsFoundObjects)
		{
			string retVal = string.Empty;
			
			try
			{
				CBRequest cbRequest = null;
				CBResponse cbResponse = null;

				BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MesaObjectGetByName, 2);
				cbRequest.SetRequestParam(0, mesaObjType);
				cbRequest.SetRequestParam(1, mesaObjName);

                if (Request(cbRequest, 1, out cbResponse))
                {
                    dsFoundObjects = cbResponse.GetRequestParam(0) as DataSet;
                }
			}
			catch (Exception ex)
			{
                CustomExceptionHandler.HandleException(ex);

                retVal = ex.Message;
			}
			return retVal;
		}

		/// <summary>
		/// Locates the torlaro Guid for the specified other key value
		/// </summary>
		/// <param name="otherKey">Other key value to look for</param>
		/// <param name="objectType">The type of object of which to return the guid from</param>
		/// <param name="guidRet">The torlaro object ID found</param>
		/// <returns>An empty string if successful, otherwise the error message</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
		public string MesaObjectGetIdByOtherKey(string otherKey, int objectType, ref Guid guidRet)
		{
			string retVal = string.Empty;
			try
			{
				CBRequest cbRequest = null;
				CBResponse cbResponse = null;

				BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Get,
					RequestResponseParameters.RequestMethodId.Get_MesaObjectGetIdByOtherKey, 2);
				cbRequest.SetRequestParam(0, otherKey);
				cbRequest.SetRequestParam(1, objectType);
				if (Request(cbRequest, 1, out cbResponse))
				{
                    guidRet = MesaUtilities.MesaUtilsBase.ParseGuid(cbResponse.GetRequestParam(0));
				}
			}
			catch (Exception ex)
			{
                CustomExceptionHandler.HandleException(ex);

				retVal = ex.Message;
			}
			return retVal;
        }

        /// <summary>
        /// Returns all objects that are logically linked to the object for which <paramref name="mesaObjId"/> is the unique identifier.
        /// </summary>
        /// <param name="mesaObjId">Unique identifier of the object to retrieve relationships for</param>
        /// <param name="mesaObjType">Type of the object that is specified in <paramref name="mesaObjId"/></param>
        /// <param name="replaceUsers">Indicates if users should be replaced with contacts.</param>
        /// <param name="dsRelatedObjects">Retrieved data will be placed here</param>
        /// <param name="addedCount">Returns the number of related objects found</param>
        /// <returns>A blank error message on success, a non-blank error description on failure</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetAllRelatedObjects(Guid mesaObjId, int mesaObjType, bool replaceUsers, ref DataSet dsRelatedObjects, ref int addedCount)
        {
            if (mesaObjId == Guid.Empty)
            {
                return "Invalid Torlaro object id specified.";
            }
            string retVal = string.Empty;
            try
            {
                CBRequest cbRequest = null;
                CBResponse cbResponse = null;

                BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Get,
                    RequestResponseParameters.RequestMethodId.Get_GetAllRelatedObjects, 3);
                cbRequest.SetRequestParam(0, mesaObjId);
                cbRequest.SetRequestParam(1, mesaObjType);
                cbRequest.SetRequestParam(2, replaceUsers);
                if (Request(cbRequest, 2, out cbResponse))
                {
                    dsRelatedObjects = cbResponse.GetRequestParam(0) as DataSet;
                    addedCount = MesaUtilities.MesaUtilsBase.ParseInteger(cbResponse.GetRequestParam(1), 0);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                
                retVal = ex.Message;
            }
            return retVal;
        }


        /// <summary>
        /// Downloads the specified e-mail from the database
        /// </summary>
        /// <param name="emailId">Unique identifier of the email to retrieve from the database</param>
        /// <returns>The downloaded email, or null if it could not be retrieved</returns>
        public MesaUtilities.Email EmailDownload(Guid emailId)
        {
            if (Guid.Empty == emailId)
            {
                throw new ArgumentNullException("emailId", "No e-mail ID was provided");
            }
            try
            {
                CBResponse cbResponse = null;
                CBRequest cbRequest = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_EmailDownload, 1);
                cbRequest.SetRequestParam(0, emailId);
                if (Request(cbRequest, 1, out cbResponse))
                {
                    MesaUtilities.Email retVal = cbResponse.GetRequestParam(0) as MesaUtilities.Email;
                    retVal.ToLocal();
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
            return null;
		}


		/// <summary>
		/// This is used to insert update delete torlaro.maintenance communication rows
		/// </summary>
		/// <param name="maintenanceActionType">Maintenance action type</param>
		/// <param name="parm1">Parameter 1</param>
		/// <param name="parm2">Parameter 2</param>
		/// <param name="parm3">Parameter 3</param>
		/// <param name="maxTries">Maximum number of tries to attempt</param>
		/// <returns>An empty string if successful, otherwise the error message</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public string AddMaintenanceAction(MesaUtilities.MesaMaintenanceAction maintenanceActionType, object parm1, object parm2, object parm3, int maxTries)
		{
			string retVal = string.Empty;
			
			try
			{
				if (parm1 == DBNull.Value)
				{
					parm1 = null;
				}

				if (parm2 == DBNull.Value)
				{
					parm2 = null;
				}

				if (parm3 == DBNull.Value)
				{
					parm3 = null;
				}
				
				CBRequest cbRequest = null;
				CBResponse cbResponse = null;
				BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_AddMaintenanceAction, 5);

				// Date values are converted prior to processing as an additional special case
				if (parm1 is DateTime)
				{
					MesaUtils.ConvertDateObject(ref parm1, false);
				}
				if (parm2 is DateTime)
				{
					MesaUtils.ConvertDateObject(ref parm2, false);
				}
				if (parm3 is DateTime)
				{
					MesaUtils.ConvertDateObject(ref parm3, false);
				}

				cbRequest.SetRequestParam(0, maintenanceActionType);
				cbRequest.SetRequestParam(1, parm1);
				cbRequest.SetRequestParam(2, parm2);
				cbRequest.SetRequestParam(3, parm3);
				cbRequest.SetRequestParam(4, maxTries);

				Request(cbRequest, out cbResponse);
			}
			catch (Exception ex)
			{
				retVal = ex.Message;
			}
			return retVal;
		}

        #endregion

        #region Object Wrappers (O-S)

        /// <summary>
        /// Logs into a TorlaRo torlaro system. You must specify a username or password. However, if it is a
        /// valid system, you will be logged in as a "guest."
        /// NOTE: This function must be called and return successfully in order to perform additional actions.
        /// </summary>
        /// <param name="loginName">The username to use to login to torlaro.</param>
        /// <param name="loginPwd">The password to use to login to torlaro.</param>
        /// <param name="usageProfile">The profile to associate the current user with</param>
        /// <returns>An empty string on success, a description of the error on failure</returns>
        public string Login(ref string loginName, string loginPwd, ref string availableServer, string usageProfile, bool silent, ref bool shouldPromptForLogin)
        {
            string retVal = string.Empty;
            shouldPromptForLogin = !silent;

            CbServerInfo availableServerInfo = GetServerInformation(availableServer);
            if (availableServerInfo != null)
            {
                retVal = Login(loginName, loginPwd, availableServerInfo);
            }
            shouldPromptForLogin = !LoggedIn;

            // On successful login, update client configuration data
            if (LoggedIn)
            {
                bool didConfigurationChange = false;

                // If the server name is different, it is new information to store
                if (ClientConfig.Instance.LastServerConnected != availableServer)
                {
                    ClientConfig.Instance.LastServerConnected = availableServer;
                    didConfigurationChange = true;
                }

                CbServerInfo cfgServer = ClientConfig.Instance.GetServerByName(availableServer);
                if (cfgServer != null)
                {
                    // If the username is different, it is new information to store
                    if (cfgServer.UserName != loginName)
                    {
                        cfgServer.UserName = loginName;
                        didConfigurationChange = true;
                    }

                    // If the setting to store passwords is on, store it.  If it is off, keep blank
                    if (ClientConfig.Instance.SavePassword)
                    {
                        // If the password is different, it is new info to store
                        if (cfgServer.Password != loginPwd)
                        {
                            cfgServer.Password = loginPwd;
                            didConfigurationChange = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(cfgServer.Password))
                    {
                        cfgServer.Password = string.Empty;
                        didConfigurationChange = true;
                    }
                }

                // Only save new info if something has changed
                if (didConfigurationChange)
                {
                    ClientConfig.Instance.Save();
                }
            }
            // Prompt again for login on errors other than an invalid login or a failed connection
            if (!string.IsNullOrEmpty(retVal))
            {
                if (retVal.ToLower().IndexOf("invalid login") == -1 &&
                    retVal.ToLower().IndexOf("unable to connect") == -1)
                {
                    shouldPromptForLogin = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Logs into a TorlaRo torlaro system. You must specify a username or password. However, if it is a
        /// valid system, you will be logged in as a "guest."
        /// NOTE: This function must be called and return successfully in order to perform additional actions.
        /// </summary>
        /// <param name="loginName">The username to use to login to torlaro.</param>
        /// <param name="loginPwd">The password to use to login to torlaro.</param>
        /// <param name="serverToConnectTo">The server information to connect to</param>
        /// <returns>An empty string on success, a description of the error on failure</returns>
        public string Login(string loginName, string loginPwd, CbServerInfo serverToConnectTo)
		{
            // Update Splash Text
            Mesa.SplashManager.Splash_DisplayText("Loading System Files");

            if (buildExpirationDate != DateTime.MinValue && DateTime.Now >= buildExpirationDate)
            {
                return string.Format("This version of torlaro expired on {0}.  Please acquire an updated copy in order to continue use.", buildExpirationDate.ToLongDateString());
            }
            string retVal = string.Empty;

            currentUserId = Guid.Empty;
            isUserAdmin = false;

            // Reset the schema so that any new entity types added since an application was last run will be loaded.
            Schema.Clear();

            Mesa.SplashManager.Splash_DisplayText("Connecting to server...");

            DateTime requestedUTCtime = DateTime.MinValue;

            Logout();   // In case there is a lingering connection or other session on the client side, log out the old session.
            userSettings.Clear();
            retVal = ConnectToServer(serverToConnectTo); // here RestServer is connect to specific server
            
                // Use the existing connection
                if (string.IsNullOrEmpty(retVal))
                {
                    currentDataServer = cbTransport.RemoteServer;

                    if (!string.IsNullOrEmpty(loginName))
                    {
                        try
                        {
                            string secondPasswordObscured = string.Empty;
                            if (!string.IsNullOrEmpty(loginPwd))
                            {
                                secondPasswordObscured = MesaUtilsBase.EncryptSHA1(MesaUtilsBase.EncryptSHA1(loginPwd));
                            }

                            CBRequest cbRequest = null;
                            BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Login, RequestResponseParameters.RequestMethodId.Login_Login, 5);
                            cbRequest.SetRequestParam(0, loginName);
                            cbRequest.SetRequestParam(1, secondPasswordObscured);
                            cbRequest.SetRequestParam(2, GetHostApplicationName());
                            cbRequest.SetRequestParam(4, TimeZone.CurrentTimeZone);
                            if (requestedUTCtime != DateTime.MinValue)
                            {
                                cbRequest.SetRequestParam(3, requestedUTCtime);
                            }
                            CBResponse cbResponse = null;
                            Request(cbRequest, out cbResponse);
                            dsUserCfg = cbResponse.GetRequestParam<DataSet>(RequestResponseParameters.ResponseParms_Login_Login.UserConfiguration);
                            isUserAdmin = cbResponse.GetRequestParamBool(RequestResponseParameters.ResponseParms_Login_Login.UserIsAdmin, false);
                            mailConfigured = cbResponse.GetRequestParamBool(RequestResponseParameters.ResponseParms_Login_Login.MailConfigured, false);
                            sessionId = OutlookRequestManager.Instance.UserData.SessionId;
                            currentUserId = OutlookRequestManager.Instance.UserData.UserId;
                         
                        }
                        catch (Exception ex)
                        {
                            if (!ex.Message.ToLower().StartsWith("invalid user name or password"))
                            {
                                Mesa.CustomExceptionHandler.HandleException(ex);
                            }
                            retVal = ex.Message;
                        }

                    }

                    // Forget what the user typed in as their password: it shouldn't be stored
                    loginPwd = string.Empty;

                    if (LoggedIn)
                    {
                        if (_users != null)
                        {
                            _users.Reload();
                        }
                        connectedServer = serverToConnectTo;

                        // Keep the logged-in user's object for the callers of MyInformation
                        MesaObject me = null;
                        if (string.IsNullOrEmpty(MesaObjectGet(currentUserId, ref me)) && me != null) { MyInformation = new MyInfo(me); }

                        // Verify the database edition, and if allowed, load the app registry
                        LoadAppRegistry();

                        if (dsUserCfg != null && dsUserCfg.Tables.Contains("usercfgitem"))
                        {
                            LoadUserSettings(dsUserCfg.Tables["usercfgitem"]);

                            // If user settings exists, update related property values here
                            UpdatePropertiesFromUserSettings();
                        }

                        // Update Splash Text
                        Mesa.SplashManager.Splash_DisplayText("Loading user interface...");
                    }
                }
            
            return retVal;
		}


		/// <summary>
		/// Returns a string containing the version information for this file; drawn from the assembly for the current executing assembly
		/// </summary>
		/// <returns>The version of the executing assembly</returns>
		private string GetThisVersionInfo()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}


		/// <summary>
		/// Logs the user out of DesktopTorlaro and returns the system to the pre-logged in mode; closing all connections to the server.
		/// </summary>
		/// <returns>Blank string on success, error message on failure</returns>
		public string Logout()
		{
			string retVal = string.Empty;		
			MyInformation.Clear();
			currentUserId = Guid.Empty;
			currentDataServer = string.Empty;
			connectedServer = null;
			serverEdition = Edition.Mail;
			securitySettings = string.Empty;

            if (cbTransport != null) { cbTransport.Close(); }
            try
            {
                if (LoggedIn)
                {
                    _requestManager.Logout();
                }
            }
            catch (Exception ex)
            {
                retVal = ex.Message;
            }
            sessionId = Guid.Empty;

			return retVal;
		}

		/// <summary>
		/// This function simplifies request creation by returning a request as well as attempting to populate the most common
		/// items automatically based off the created requestType and requestMethodId.
		/// </summary>
		/// <param name="requestType">Request Type to create</param>
		/// <param name="requestMethodId">Request Method ID (what information is being requested)</param>
		/// <param name="requestParmCount">Number of request containers (parameters) the caller will fill; passed into request creation</param>
		/// <returns>A request containing the sessionID to use for the current session, and all of the items required to process the request</returns>
		protected CBRequest BuildRequest(RequestResponseParameters.RequestType requestType, RequestResponseParameters.RequestMethodId requestMethodId, int requestParmCount)
		{
			CBRequest cbRequest = null;
			BuildRequest(ref cbRequest, requestType, requestMethodId, requestParmCount);

			return cbRequest;
		}

        /// <summary>
        /// This function simplifies request creation by returning a request as well as attempting to populate the most common
        /// items automatically based off the created requestType and requestMethodId.
        /// </summary>
        /// <param name="cbRequest">Request object to populate</param>
        /// <param name="requestType">Request Type to create</param>
        /// <param name="requestMethodId">Request Method ID (what information is being requested)</param>
        /// <param name="requestParmCount">Number of request containers (parameters) the caller will fill; passed into request creation</param>
        protected void BuildRequest(ref CBRequest cbRequest, RequestResponseParameters.RequestType requestType, RequestResponseParameters.RequestMethodId requestMethodId, int requestParmCount)
        {
            switch (requestType)
            {
                case RequestResponseParameters.RequestType.Login:
                    {
                        break;
                    }
                default:
                    if (!LoggedIn)
                    {
                        throw new NotLoggedInException();
                    }
                    break;
            }

            if (cbTransport == null)
            {
                throw new Exception("Invalid API instance.");
            }

            if (requestType != RequestResponseParameters.RequestType.Login && sessionId == Guid.Empty)
            {
                throw new Exception("User not logged in.");
            }

            cbRequest = new CBRequest(requestType, requestMethodId, requestParmCount);
            if (cbRequest == null)
            {
                throw new Exception("Unable to generate a request for the server.");
            }

            cbRequest.SessionId = sessionId;
		}

		/// <summary>
		/// Deletes the linked relationship between two objects only if the two objects are not associated any other way
		/// </summary>
		/// <param name="parentObjectId">Parent Object Id</param>
		/// <param name="objectId">Object Id</param>
		/// <returns>An empty string if successful, otherwise the error message</returns>
		public string MesaObjectDeleteIfUnrelated(Guid parentObjectId, Guid objectId)
		{
			string retVal = string.Empty;

			try
			{
				CBRequest cbRequest = null;
				CBResponse cbResponse = null;
				BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Set, 
					RequestResponseParameters.RequestMethodId.Set_DeleteIfUnrelated, 2);

				cbRequest.SetRequestParam(0, parentObjectId);
				cbRequest.SetRequestParam(1, objectId);

				Request(cbRequest, out cbResponse);
			}
			catch (Exception ex)
			{
                Mesa.CustomExceptionHandler.HandleException(ex);
				retVal = ex.Message;
			}
			return retVal;
		}		
		

        public string EntityDeleteRows(int objectType, string objectIdentifiers)
        {
            string retVal = string.Empty;

            try
            {
                CBRequest cbRequest = null;
                CBResponse cbResponse = null;
                BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Set,
                    RequestResponseParameters.RequestMethodId.Set_EntityDeleteRows, 2);

                cbRequest.SetRequestParam(0, objectType);
                cbRequest.SetRequestParam(1, objectIdentifiers);

                Request(cbRequest, out cbResponse);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex);
                retVal = ex.Message;
            }
            return retVal;
        }

		/// <summary>
		/// Converts all of the dates in a package of MesaDataObject from UTC to Local or vica versa
		/// </summary>
		/// <param name="mesaObj">The object whose dates need converting</param>
		/// <param name="local">True if the dates are to be converted to local, false if they are to be converted to UTC</param>
		private void ConvertObjectDates(ref MesaObject mesaObj, bool local)
		{
			if (mesaObj != null && mesaObj.DSMesaObject.DSHasTableAndRowCount("items", 2))
			{
				DataRow dr = null;
				int itemType = 0;
				DateTime dt = DateTime.MinValue;
				DataTable dtItems = mesaObj.DSMesaObject.Tables["items"];
				for (int i = 0; i < dtItems.Rows.Count; i++)
				{
					dr = dtItems.Rows[i];
					itemType = MesaUtilities.MesaUtilsBase.ParseInteger(dr[0], 0);
					Type dateCheck = Schema.ItemCtsTypeGet(mesaObj.ObjectType, itemType);
					if (dateCheck == typeof(DateTime))
					{
						dt = MesaUtilities.MesaUtilsBase.ParseDate(dr[1]);
						if (dt != DateTime.MinValue)
						{
							if (_requestManager.IsDateWithTime(mesaObj.ObjectType, itemType))
							{
								if (local)
								{
									dr[1] = dt.ToLocalTime();
								}
								else
								{
									dr[1] = dt.ToUniversalTime();
								}
							}
							else
							{
								dr[1] = dt.Date;
							}
						}
					}
				}
			}
        }


        #endregion

        #region Security

        /// <summary>
        /// Determines if a user has a specific permission/access right. If the user is logged into an administrative account, they
        /// have all security rights automatically. Otherwise the system will query the server to see if the permission is available
        /// to the user.
        /// <param name="permission">The permission it is being requested the user determine if he has.</param> 
        /// </summary>
        public bool HasSecurityRights(UserPermissions permission)
        {
            // Check to make sure the system user administrator, because they have all rights to everything.
            bool isAdmin = IsUserSysAdmin();

            // Not an admin user? Then check the server
            if (!isAdmin && LoggedIn)
            {
                isAdmin = _requestManager.HasPermissions(permission);
            }
            return isAdmin;
        }

        #endregion

        #region Users

        /// <summary>
        /// Retrieves a table containing all roles with a type, which is nothing, user, or roles.
        /// </summary>
        /// <param name="type">0 = nothing, 1 = user, 2 = roles</param>
        public DataSet UsersGetRoles(int type, bool findInactive)
        {
            return UsersGetRoles(type, string.Empty, findInactive, true);
        }

        /// <summary>
        /// Retrieves a report containing all roles with a type, which is nothing, user, or roles.
        /// </summary>
        /// <param name="type">0 = nothing, 1 = user, 2 = roles</param>
        public DataTable UsersGetRoles(int type, string nameSearchString, bool findInactive)
        {
            DataTable retVal = null;
            DataSet dsRet = UsersGetRoles(type, nameSearchString, findInactive, false);
            if (dsRet != null && dsRet.Tables.Count > 0)
            {
                retVal = dsRet.Tables[0];
            }
            return retVal;
        }

        private DataSet UsersGetRoles(int type, string nameSearchString, bool findInactive, bool getFullRoleDetails)
        {
            return _requestManager.UsersGetRoles(type, nameSearchString, findInactive, getFullRoleDetails);
        }

        /// <summary>
        /// Gets the user information with a user Id
        /// </summary>
        public bool GetUserInfoWithUserId(Guid mesaUserId, ref string userName, ref string otherKey)
        {
            if (!LoggedIn)
            {
                return false;
            }
            User userInfo = UserObjects.GetUserInfoWithUserId(mesaUserId);
            if (userInfo != null)
            {
                otherKey = userInfo.OtherKey;
                userName = userInfo.UserName;
            }
            return userInfo != null;
        }

        /// <summary>
        /// Returns the Username of the Currently logged in user.
        /// </summary>
        /// <returns>The current login's name or a blank string if not logged in.</returns>
        public string GetCurrentLoginName()
        {
            return UserObjects.GetContactFullNameFromUserId(currentUserId);
        }

        /// <summary>
        /// Retrieves the list of roles into a RoleList object
        /// </summary>
        public RoleList GetRoleList()
        {
            return UserObjects.GetFullRoleList();
        }

        #endregion

        #region Default / Security Settings

        /// <summary>
        /// Returns the default security settings for the current user.
        /// </summary>
        /// <param name="objectType">Type for which default security describes.</param>
        /// <returns>On success, a DataSet containing the default permissions</returns>
        public DataSet GetDefaultSecurityByType(int objectType)
        {
            return GetDefaultSecurityByType(currentUserId, objectType);
        }

        /// <summary>
        /// Returns the default security settings for the specified user.
        /// </summary>
        /// <param name="objectType">Type for which default security describes.</param>
        /// <param name="userId">Unique identifier for the user to find default security for.</param>
        /// <returns>On success, a DataSet containing the default permissions</returns>
        public DataSet GetDefaultSecurityByType(Guid userId, int objectType)
        {
            if (userId == Guid.Empty)
            {
                throw new Exception("No user was provided to find security settings for.");
            }
            if (!IsLoggedInUser(userId) && !HasSecurityRights(UserPermissions.CanViewSecurity))
            {
                throw new Exception("You do not have rights to view other users' security settings.");
            }

            DataSet dsRet = null;
            CBRequest cbRequest = null;
            CBResponse cbResponse = null;
            try
            {
                BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Get,
                    RequestResponseParameters.RequestMethodId.Get_GetDefaultValues, 2);
                cbRequest.SetRequestParam(0, userId);
                cbRequest.SetRequestParam(1, objectType);
                if (Request(cbRequest, 1, out cbResponse))
                {
                    dsRet = cbResponse.GetRequestParam(0) as DataSet;
                }
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
            return dsRet;
        }

        /// <summary>
        /// Determines if the current user may edit the security of an item owned by the specified owner.
        /// </summary>
        /// <param name="ownerId">Unique identifier of the owner of the item.</param>
        /// <returns>True if the current user is an administrator, the owner, or a member of the owner</returns>
        public bool AllowedToEditSecurity(Guid ownerId)
        {
            bool retVal = false;
            if (LoggedIn && ownerId != Guid.Empty)
            {
                if (IsUserAdmin() || IsLoggedInUser(ownerId) || UserObjects.IsMember(ownerId))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Return the datatable contained within the dataset containing the default values from the database.
        /// </summary>
        /// <param name="objectType">The type to retrieve defaults for.</param>
        /// <param name="allFields">True if all fields should be returned, false if just fields with defaults assigned.</param>
        /// <returns>A dataset containing the default values.</returns>
        /// <remarks>
        /// The data source for this is a stored procedure called DefaultObjectGetValuesFromType.
        /// </remarks>
        public DataTable GetDefaultValues(int objectType, bool allFields)
        {
             return GetDefaultValues(currentUserId, objectType, allFields);
        }

		/// <summary>
		/// Return the datatable contained within the dataset containing the default values from the database for a particular user
		/// </summary>
		/// <param name="objectType">The type to retrieve defaults for.</param>
        /// <param name="allFields">True if all fields should be returned, false if just fields with defaults assigned.</param>
		/// <returns>A dataset containing the default values.</returns>
		/// <remarks>
		/// The data source for this is a stored procedure called DefaultObjectGetValuesFromType.
		/// </remarks>
		public DataTable GetDefaultValues(Guid userId, int objectType, bool allFields)
		{
            if (objectType <= 0)
            {
                throw new ArgumentException("Invalid object type supplied", "objectType");
            }

            if (userId == Guid.Empty)
            {
                throw new ArgumentException("Invalid user ID supplied", "userId");
            }

			if (!IsLoggedInUser(userId) && !HasSecurityRights(UserPermissions.CanViewSecurity))
            {
                throw new MesaUtilities.SecurityException("You do not have rights to view other users' default values.");
            }

            try
			{
                DataSet dsGenericData = _requestManager.GetDefaultValues(userId, objectType, allFields);

                // Get the profiled data in the filters table.
                DataTable dtRetVal = dsGenericData.Tables[0];

                // If there isn't a profiled object definition, just get the profiled data.
                if (dtRetVal == null)
                {
                    DataSet tempDS = dsGenericData;
                    if (tempDS != null && tempDS.Tables.Count > 0)
                    {
                        dtRetVal = tempDS.Tables[0].Copy();
                    }
                }
				
                // Now munge datetime information.
                if (dtRetVal != null && dtRetVal.Columns.Contains("ctsdatatype"))
				{
					for (int i = 0; i < dtRetVal.Rows.Count; i++)
					{
						DataRow row = dtRetVal.Rows[i];
                        if (MesaUtilsBase.GetType(MesaUtilsBase.ParseString(row["ctsdatatype"])) == typeof(DateTime) &&
							MesaUtilsBase.ParseInteger(row["value"], -1) == 1)
						{
                            row["value"] = DateTime.Now;
						}
					}
				}
                return dtRetVal;
			}
			catch(Exception ex)
			{
                Mesa.CustomExceptionHandler.HandleException(ex, true);
			}
            return null;
		}

        /// <summary>
        /// Return the datatable contained within the dataset containing the default values from the database.
        /// </summary>
        /// <param name="objectType">Object type to retrieve the object default for.</param>
        /// <param name="fieldType">Field type to retrieve the value from.</param>
        /// <returns>Default value for the specified data point on the specified type</returns>
        public object GetDefaultValue(int objectType, int fieldType)
		{
            return GetDefaultValue(currentUserId, objectType, fieldType);
		}

        /// <summary>
        /// Return the datatable contained within the dataset containing the default values from the database.
        /// </summary>
        /// <param name="userId">Unique identifer of the user to return the default for</param>
        /// <param name="objectType">Object type to retrieve the object default for.</param>
        /// <param name="fieldType">Field type to retrieve the value from.</param>
        /// <returns>Default value for the specified data point on the specified type</returns>
        public object GetDefaultValue(Guid userId, int objectType, int fieldType)
        {
            object toRet = null;

            DataTable dtDefaults = GetDefaultValues(userId, objectType, false);
            if (dtDefaults != null && dtDefaults.Rows.Count > 0 && dtDefaults.Columns.Contains("value")
                && dtDefaults.Columns.Contains("itemtype"))
            {
                DataRow toCheck = null;
                for (int i = 0; i < dtDefaults.Rows.Count; i++)
                {
                    toCheck = dtDefaults.Rows[i];
                    if (MesaUtilsBase.ParseInteger(toCheck["itemtype"], -1) == fieldType)
                    {
                        toRet = toCheck["value"];
                    }
                }
            }
            return toRet;
        }

        /// <summary>
        /// Sends the current settings to the back-end.
        /// </summary>
        /// <param name="changes">The profiled filter data to send in.</param>
        public void SetDefaultValues(DataSet changes)
        {
            SetDefaultValues(currentUserId, changes);
        }

        /// <summary>
        /// Sends the current settings to the back-end.
        /// </summary>
        /// <param name="userId">Unique identifer of the user to set the defaults for</param>
        /// <param name="changes">The profiled filter data to send in.</param>
        public void SetDefaultValues(Guid userId, DataSet changes)
        {
            if (userId == Guid.Empty)
            {
                throw new Exception("Invalid user ID supplied");
            }

			if (!IsLoggedInUser(userId) && !HasSecurityRights(UserPermissions.CanViewSecurity))
			{
                throw new Exception("You do not have rights to change other users' default values.");
			}

			CBRequest cbRequest = null;
			CBResponse cbResponse = null;
            if (changes != null && changes.Tables.Count > 0)
            {
                try
                {
                    BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Set,
                        RequestResponseParameters.RequestMethodId.Set_SetDefaultValues, 2);
                    cbRequest.SetRequestParam(0, userId);
                    cbRequest.SetRequestParam(1, changes);

                    Request(cbRequest, out cbResponse);
                }
                catch (Exception ex)
                {
                    Mesa.CustomExceptionHandler.HandleException(ex, true);
                }
            }
        }

        #endregion

        #region Registry

        /// <summary>
		/// Saves a single registry key in the local memory copy of the registry
		/// </summary>
		/// <param name="key">The registry key (typically the machine GUID or the user ID)</param>
		/// <param name="subkey">The registry subkey to store the value in</param>
		/// <param name="value">The value to store</param>
		public void RegistrySetKeyValue(string key, string subkey, string value)
		{
			registry.Set(key, subkey, value);
		}

		/// <summary>
		/// Retrieves a single registry key off the client machine
		/// </summary>
		/// <param name="key">The registry key (typically the machine GUID or the user ID)</param>
		/// <param name="subkey">The registry subkey to store the value in</param>
		/// <param name="value">The result value of the lookup</param>
		/// <returns>True if the value was found</returns>
		public bool RegistryGetKeyValue(string key, string subkey, ref string value)
		{
			return registry.Get(key, subkey, ref value);
		}

		/// <summary>
		/// Retrieves a single registry key off the client machine
		/// </summary>
		/// <param name="key">The registry key (typically the machine GUID or the user ID)</param>
		/// <param name="subkey">The registry subkey to store the value in</param>
		/// <returns>The stored value, or an empty string if not found</returns>
		public string RegistryGetKeyValue(string key, string subkey)
		{
            string sDefaultValue = string.Empty;
            registry.Get(key, subkey, ref sDefaultValue);
			return sDefaultValue;
		}

        /// <summary>
		/// Save the app registry from the client using the current user building it with the given csv paramaters strings (if any).
		/// </summary>
        public string SaveAppRegistry(string csvParams)
        {
            if (csvParams.Length == 0)
                return string.Empty;

            return string.Empty;
        }
 
        /// <summary>
        /// Save the app registry from the client using the current user.
        /// </summary>
        public string SaveAppRegistry()
        {
            if (!LoggedIn)
            {
                return "User not logged in.";
            }                       

            string retVal = string.Empty;
            try
            {
                DataSet AppRegDataSet = new DataSet("AppRegistry");
                DataTable dataTable = AppRegDataSet.Tables.Add("registry");
                dataTable.Columns.Add("key", typeof(string));
                dataTable.Columns.Add("subkey", typeof(string));
                dataTable.Columns.Add("value", typeof(string));
                registry.PopulateTable(ref dataTable);
                string rowString = string.Empty;
                StringBuilder dbSaveParamBuilder = new StringBuilder();
                foreach (DataRow row in dataTable.Rows)
                {
                    rowString =
                        string.Format("{0},{1},{2};", row["key"], row["subkey"], ServerRegistry.EncodeSpecialChars((string)(row["value"])));
                    if ((dbSaveParamBuilder.Length + rowString.Length) > 8000)
                    {
                        SaveAppRegistry(dbSaveParamBuilder.ToString());
                        dbSaveParamBuilder.Length = 0;
                    }
                    dbSaveParamBuilder.Append(rowString);
                }
                SaveAppRegistry(dbSaveParamBuilder.ToString());
            }
            catch (Exception ex)
            {
                retVal = string.Format("ERROR:  Unable to properly save the registry.\r\n\r\nReason: {0}", ex.Message);
            }
            return retVal;
        }
        #endregion

        #region Entity-Specific Methods

        /// <summary>
        /// This returns an empty object in the classed data set structure with the internal informaation
        /// already being placed within it.  This was added to speed up overall performance by providing
        /// all the information in one db trip.
        /// </summary>
        public DataSet GetObjectData(Guid objectid, out bool canEdit)
        {
            canEdit = false;
            DataSet retVal = null;

            try
            {
                retVal = _requestManager.GetObjectData(objectid, out canEdit);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
            return retVal;
        }

        /// <summary>
        /// Returns a object containing the type and GuidId for the specified object id
        /// </summary>
        /// <param name="objectid"></param>
        public NameGuidType GetNameGuidType(Guid objectid)
        {
            NameGuidType retVal = NameGuidType.Empty;

            try
            {
                retVal = _requestManager.GetNameGuidType(objectid);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
            return retVal;
        }

        #endregion

        #region Saving Data

        // Primary call for saving an object
        public void SaveObject(Guid objectId, int objectType, DataSet dsChanges)
        {
            string newName;
            SaveObject(objectId, objectType, dsChanges, out newName);
        }

        // Primary call for saving an object
        public void SaveObject(Guid objectId, int objectType, DataSet dsChanges, out string newName)
        {
            newName = string.Empty;
            try
            {
                // Send the save package to the Domain Layer, as a DiffGram: it carries each row's
                // state, so a cleared value (a deleted row) reaches the server too.
                System.IO.StringWriter changesXml = new System.IO.StringWriter();
                dsChanges.WriteXml(changesXml, XmlWriteMode.DiffGram);
                newName = _requestManager.Set_SaveObjectForOutlook(objectId, objectType, changesXml.ToString());

                if (!string.IsNullOrEmpty(newName))
                {
                    FireObjectNameChanged(objectId, objectType, newName);
                }
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
        }

        #endregion

        #region New Entity-Specific Methods

        /// <summary>
        /// Updates core entity data
        /// </summary>
        /// <param name="entityData">The data to save</param>
        public void UpdateEntity(EntityData entityData)
        {
            try
            {
                CBKeyValuePairCollection parameters = new CBKeyValuePairCollection();
                if (entityData.ArrayFieldData.Count > 0)
                {
                    foreach (FieldData itemData in entityData.ArrayFieldData.ToArray())
                    {
                        parameters.Add(entityData.ObjectType + ":" + itemData.FieldID, itemData.Value.ParseString());
                    }
                }

                _requestManager.UpdateEntity(entityData.ObjectID, entityData.ObjectType, parameters);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
        }

        #endregion
        /// <summary>
        /// This returns an empty object in the classed data set structure with the internal informaation
        /// already being placed within it.  This was added to speed up overall performance by providing
        /// all the information in one db trip.  Additionally, the Guid Id and type are already set in the
        /// dataset.
        /// </summary>
        public DataSet GetNewBlankObject(Guid objectid, int objectType)
        {
            bool canEdit = false;
            DataSet dsRet = GetObjectData(Guid.Empty, out canEdit);
            dsRet.Tables[0].Rows[0]["objectid"] = objectid;
            dsRet.Tables[0].Rows[0]["type"] = objectType;
            dsRet.AcceptChanges();
            return dsRet;
        }

        #region Additional Functions used during object tracking / addin specific activities

        /// <summary>
        /// Returns all of the entities that are linked with the specified email addresses.  Those entities
		/// must also match the linked type specified
        /// </summary>
		/// <param name="emailAddresses">The email addresses to times against</param>
        /// <param name="linkedTypes">List of linked types to restrict by</param>
		/// <returns>A List with all of the needed results</returns>
        public List<LinkedObject> EmailAddressGetAllLinkedItems(List<string> emailAddresses, List<int> linkedTypes)
        {
            return EmailAddressGetAllLinkedItems(emailAddresses, linkedTypes, false, null);
        }

        /// <summary>
        /// Returns all of the entities that are linked with the specified email addresses.  Those entities
        /// must also match the linked type specified
        /// </summary>
        /// <param name="emailAddresses">The email addresses to times against</param>
        /// <param name="linkedTypes">List of linked types to restrict by</param>
        /// <param name="includeInactive">Indicates if inactive should also be included or not</param>
        /// <param name="emailIds">The list of email IDs the addresses come from</param>
        /// <returns>A List with all of the needed results</returns>
        public List<LinkedObject> EmailAddressGetAllLinkedItems(List<string> emailAddresses, List<int> linkedTypes, bool includeInactive, List<Guid> emailIds)
        {
            LinkedObject[] linkedObjects = _requestManager.EmailAddress_GetAllLinkedItems(emailAddresses, linkedTypes, includeInactive, emailIds);

            List<LinkedObject> retVal = new List<LinkedObject>();
            if (linkedObjects != null)
            {
                retVal.AddRange(linkedObjects);
            }
            return retVal;
        }

        public string GetServerRegistryKeyValue(string userid, string key, string subkey)
        {
            return _requestManager.GetServerRegistryValue(key, subkey, userid);
        }

        /// <summary>
        /// Returns a list containing the unique identifier of the current user.
        /// </summary>
        /// <returns></returns>
        public List<Guid> GetUserEmailAddresses(bool primaryOnly)
        {
            return new List<Guid>() { OutlookRequestManager.Instance.UserData.UserId };
        }
        public List<EmailAddress> GetEmailAddresses(List<Guid> linkedItems, bool primaryOnly)
        {
            List<EmailAddress> emailAddresses = null;
            if (linkedItems != null && linkedItems.Count > 0)
            {
                try
                {
                    emailAddresses = _requestManager.GetEmailAddresses(linkedItems, primaryOnly);
                }
                catch (Exception ex)
                {
                    Mesa.CustomExceptionHandler.HandleException(ex, true);
                }
            }
            return emailAddresses;
        }
        /// <summary>
        /// Creates a relationship based upon the e-mail link settings
        /// </summary>
        /// <param name="newObjectType">The object type of the new object to create</param>
        /// <param name="newObjectID">The ID of the new object to create</param>
        /// <param name="relatedTo">The object to link the new object to using the default linkage settings</param>
        /// <returns>Empty string or error message</returns>
        public string CreateRelatedEntityPlaceholder(int newObjectType, Guid newObjectID, Guid relatedTo)
        {
            string retVal = string.Empty;
            try
            {
                if (!_requestManager.AllowedToCreate(newObjectType))
                {
                    SchemaObject[] so = _requestManager.GetObjectTypeList(true, new int[] { newObjectType });
                    retVal = string.Format("Insufficient rights to create or edit a new {0}.", so[0].SingularName);
                    return retVal;
                }

                _requestManager.EntityCreatePlaceholder(newObjectType, newObjectID, relatedTo);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
                retVal = ex.Message;
            }
            return retVal;
        }

        public NameGuidType CreateNewRelated(int newObjectType, string newObjectName, int parentType, Guid parentId)
        {
            // Ensure the parent is an existing GUID and they chose a target object type
            if (parentId != Guid.Empty && newObjectType > 0)
            {
                // Create a new placeholder
                Guid objectGuid = Guid.NewGuid();
                string returnedMsg = MesaObjectInsertUpdateThenRelate(newObjectType, newObjectName, ref objectGuid, parentType, parentId, 0);
                if (!string.IsNullOrEmpty(returnedMsg))
                {
                    throw new Exception(returnedMsg);
                }
                return new NameGuidType(newObjectName, objectGuid, newObjectType);
            }
            return null;
        }
        #endregion

        public DataTable GetFieldInformation(int objectType)
        {
            return GetFieldInformation(objectType, false);
        }

        public DataTable GetFieldInformation(int objectType, bool filterOutFormulas)
        {
            DataTable retVal = null;
            try
            {
                retVal = _requestManager.GetFieldInformation(objectType, filterOutFormulas);
            }
            catch (Exception ex)
            {
                Mesa.CustomExceptionHandler.HandleException(ex, true);
            }
            return retVal;
        }

		/// <summary>
		/// Returns a string containing the server version, connecting to the specified server first if one is given.
		/// </summary>
		/// <returns>The server version, or an empty string on failure</returns>
		public string GetServerVersion(CbServerInfo serverInfo)
		{
			string retVal = string.Empty;
			CBRequest cbRequest = null;
			CBResponse cbResponse = null;
			try
			{
				if (serverInfo != null)
					ConnectToServer(serverInfo);

				BuildRequest(ref cbRequest, RequestResponseParameters.RequestType.Login, RequestResponseParameters.RequestMethodId.Login_GetServerVersion, 0);
				if (Request(cbRequest, 1, out cbResponse))
				{
					retVal = MesaUtilsBase.ParseString(cbResponse.GetRequestParam(0));
				}
			}
			catch(Exception ex)
			{
                Mesa.CustomExceptionHandler.HandleException(ex, true);
			}
			return retVal;
		}
	}
}
