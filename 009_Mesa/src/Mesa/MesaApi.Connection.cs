namespace Mesa
{
    using System;
    using System.Data;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;

    using MesaUtilities;
    using Mesa;
    using Torlaro;
    using RequestResponseParameters = Torlaro.RequestResponseParameters;
    using CBError = Torlaro.CBError;
    using System.Reflection;
    using Domain;
    using Mesa.Config;

    /// <summary>
    /// Summary description for MesaApi.
    /// </summary>
    public partial class MesaApi : IDataDictionaryModel, // for dd
        IChartModel, IChartPagesModel
        , IFormulaProcessorModel// for charting
    {
        public UsersObject UserObjects
        {
            get
            {
                if (_users == null)
                {
                    _users = new UsersObject(this);
                }
                return _users;
            }
        }

        public MesaSchema Schema
        {
            get
            {
                return MesaSchema.Instance;
            }
        }

        public event MesaApiEventHandler MesaApiWork;

        public MesaUtilities.TransportMode TransportMode
        {
            get
            {
                return transportMode;
            }
            set
            {
                transportMode = value;
            }
        }

        public IMainForm MainForm
        {
            get
            {
                return _mainForm;
            }
            set
            {
                _mainForm = value;
            }
        }

        public IAuxAppMain AuxAppMain
        {
            get
            {
                return _auxAppMain;
            }
            set
            {
                _auxAppMain = value;
            }
        }

        public Guid sessionId = Guid.Empty;
        public MyInfo MyInformation = new MyInfo(); // start out empty

        public int LicensedUserCount
        {
            get
            {
                int userCount = -1;
                if (LoggedIn == true)
                {
                    userCount = UserObjects._licensedUserCount;
                }

                return userCount;
            }
        }

        public bool MailConfigured
        {
            get
            {
                return mailConfigured;
            }
        }

        public bool NotificationServiceInitialized
        {
            get
            {
                return notificationServiceInitialized;
            }
        }

        public int MaxToList
        {
            get
            {
                return maxToList;
            }
            set
            {
                maxToList = value;
                if (maxToList < 0)
                {
                    maxToList = 0;
                }
            }
        }

        public bool ReadOnlyUser
        {
            get
            {
                return readOnlyUser;
            }
        }

        public bool FirstDayOfWeekIsSunday
        {
            get
            {
                return firstDayOfWeekIsSunday;
            }
        }

        public System.DayOfWeek FirstDayOfWeek
        {
            get
            {
                return firstDayOfWeek;
            }
        }

        public int MissingIconIndex
        {
            get
            {
                return missingIconIndex;
            }
            set
            {
                missingIconIndex = value;
            }
        }

        public bool ProvideObjectChangeEvents
        {
            get
            {
                return provideObjectChangeEvents;
            }
            set
            {
                provideObjectChangeEvents = value;
            }
        }

        public bool ShowInactiveObjects
        {
            get
            {
                return showInactiveObjects;
            }
            set
            {
                showInactiveObjects = value;
                ShowInactiveObjectsOnServer(showInactiveObjects);
            }
        }

        public bool ShowInactiveObjectsOverride
        {
            get
            {
                return showInactiveObjectsOverride;
            }
            set
            {
                showInactiveObjectsOverride = value;
            }
        }

        public string CurrentDataServer
        {
            get
            {
                return currentDataServer;
            }
        }

        public string ConnectedServerURL
        {
            get
            {
                return ClientConfig.GetServerUrl(connectedServer);
            }
        }

        public Mesa.Config.CbServerInfo ConnectedServer
        {
            get
            {
                return connectedServer;
            }
        }

        public bool LoggedIn
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return cbTransport != null && sessionId != Guid.Empty;
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                return serverExpirationDate;
            }
        }

        public MesaUtilities.Edition ServerEdition
        {
            get
            {
                return serverEdition;
            }
        }

        // Added to protect dates in the Sql database.  stored as date min 1753.  (sql doesn;t do dates less than that.
        private readonly DateTime SqlMinimumDate = new DateTime(1753, 1, 1, 0, 0, 0);

        protected TransportMode transportMode = TransportMode.RemoteHttpErrorSink;
        private AppSettings userSettings = new AppSettings();
        private ServerRegistry registry = new ServerRegistry();
        protected Guid currentUserId = Guid.Empty;
        private string curLoginName = string.Empty;
        private Guid guidSysAdminId = new Guid("a3f13d51-9f5a-4088-bf5e-f701cd31bc59");
        private DateTime buildExpirationDate = DateTime.MinValue;
        private DateTime serverExpirationDate = DateTime.MinValue;
        private string securitySettings = string.Empty;
        private bool firstDayOfWeekIsSunday = true;
        private bool provideObjectChangeEvents = true;
        private string currentDataServer = string.Empty;
        private int _pagingSize = -1;

        public MesaApi()
        {
        }

        /// <summary>
        /// GetSlimlinkedRecordset
        /// </summary>
        /// <param name="relatedTo"></param>
        /// <param name="parentChain"></param>
        /// <param name="activeStatus"></param>
        /// <param name="dataset"></param>
        /// <param name="recordsetID"></param>
        /// <returns></returns>
        public string TabularGetSlimLinkedRecordset(Guid relatedTo, string parentChain, int activeStatus, ref System.Data.DataSet dataset, ref Guid recordsetID)
        {
            string err = string.Empty;
            try
            {
                CBRequest cbReq = null; CBResponse cbResponse = null;
                BuildRequest(ref cbReq, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_SlimLinkedRecordset, 3);
                // REquest Details
                //param 0:  Guid that contains related-to item
                //param 1:  filter chain
                //param 2:  active status
                cbReq.SetRequestParam(0, relatedTo);
                cbReq.SetRequestParam(1, parentChain);
                cbReq.SetRequestParam(2, activeStatus);

                // Asking for exactly 2 response parameters makes a response of any other non-zero
                // size throw rather than fill dataset and recordsetID wrongly.
                if (Request(cbReq, 2, out cbResponse))
                {
                    //Response Details
                    //param 0:  Dataset of slim result set
                    //param 1:  Recordset guid for paging
                    dataset = cbResponse.GetRequestParam(0) as DataSet;
                    recordsetID = MesaUtilities.MesaUtilsBase.ParseGuid(cbResponse.GetRequestParam(1));
                }
            }
            catch (Exception exDebug)
            {
                CustomExceptionHandler.HandleException(exDebug);
                err = exDebug.Message;
            }

            return err;
        }

        // *bool
        // 0:  Request was processed, but no response was expected
        // 1:  Request was processed and response was expected
        // Throws Exception
        protected bool Request(CBRequest cbRequest)
        {
            CBResponse cbResponse = null;
            return Request(cbRequest, out cbResponse);
        }

        protected bool Request(CBRequest cbRequest, out CBResponse cbResponse)
        {
            return Request(cbRequest, 0, out cbResponse);
        }

        //setting responseParameterCount to 0 will not inspect the value, anything else will enforce the number of resposne parameters
        protected bool Request(CBRequest cbRequest, int responseParameterCount, out CBResponse cbResponse)
        {
            bool success = true;

            string err = string.Empty;
            cbResponse = null;
            
            // A false return alone does not stop processing: if a response came back, its
            // ErrorText replaces err below and the session checks still run.
            if ((cbTransport.Request(cbRequest, ref cbResponse) == false))
            {
                if (cbResponse!=null)
                {
                    err = cbResponse.ErrorText;
                }
                else
                {
                    err = ErrMsgUnableToTransmitRequest;
                }
            }

            // Any response overwrites err with its ErrorText, so a non-empty ErrorText is thrown
            // even when the transport reported success.
            if (cbResponse != null)
            {
                err = cbResponse.ErrorText;

                //bad session
                if (cbResponse.ErrorCode == (int)CBError.C_INVALID_SESSION || cbResponse.ErrorCode == (int)CBError.C_NOT_LOGGED_IN)
                {
                    // Need to reconnect.
                    this.sessionId = Guid.Empty;
                    if (_mainForm != null)
                    {
                        // An end-session request is never retried; a lapsed session there just
                        // falls through to the error throw.
                        if (cbRequest.RequestType != RequestResponseParameters.RequestType.Logout)
                        {
                            this._mainForm.DoReconnect();
                            SplashManager.Splash_Stop();
                            if (this.LoggedIn)
                            {
                                //This is hacky  This request is already built, but session badened.
                                cbRequest.SessionId = this.sessionId;
                                return this.Request(cbRequest, responseParameterCount, out cbResponse);
                            }
                            else
                            {
                                //Reconnect failed.  Close this baby.
                                this._mainForm.Exit();
                            }
                        }
                    }
                }
            }

            // Runs before the parameter count checks, so a server error always wins over a count
            // mismatch.
            ThrowExceptionIfError(cbResponse, err);


            if (cbResponse != null)
            {
                //make sure the number of responsep param
                if (cbResponse.Count == 0)
                {
                    if (responseParameterCount != 0)
                    {
                        success = false;
                    }
                }
                else if (responseParameterCount > 0)
                {
                    if (cbResponse.Count != responseParameterCount)
                    {
                        throw new Exception("The number of response parameters returned was not correct.");
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Maps server error codes to typed exceptions so callers can tell a rights failure or an
        /// unsupported request from other errors; no error text means no throw, whatever the code.
        /// </summary>
        private void ThrowExceptionIfError(CBResponse cbResponse, string err)
        {
            if (string.IsNullOrEmpty(err) == false)
            {
                if (cbResponse != null)
                {
                    if (cbResponse.ErrorCode == (int)Torlaro.CBError.C_INSUFFICIENT_RIGHTS)
                    {
                        throw new MesaUtilities.SecurityException(err);
                    }
                    else if (cbResponse.ErrorCode == (int)CBError.C_UNSUPPORTED_OPERATION)
                    {//bad request
                        throw new NotSupportedException(err);
                    }
                }

                throw new Exception(err); 
            }
        }

        //output_lookupData.MesaOjbType - the type of results got
        // if itemType is 2GB group, then it specifies the setType
        // returns error
        private string AppendFindLookupData(ref LookupRequest lookupReq, int itemType, string find, int sysItemTypeSet, int maxCount)
        {
            if (LoggedIn == false)
            {
                return "User not logged in.";
            }

            string err = string.Empty;
            if (lookupReq == null || lookupReq.LookupDataRet == null)
            {
                return err;
            }

            // A non-empty result list before the find means earlier finds are being merged, so
            // duplicates must be removed after this append.
            bool doingMultiFind = lookupReq.LookupDataRet.Count > 0;
            System.Data.DataSet dsFindRet = new System.Data.DataSet("objects");//tbl objects has fields. ObjectID, Type, Name

            err = GetObjectFind(ref lookupReq, itemType, find, sysItemTypeSet
                , maxCount, lookupReq.FindInactive
                , ref dsFindRet);

            // Parse the returned data set.
            if (err.Length == 0)
            {
                //parse and append
                string name = string.Empty;
                Guid objectId = Guid.Empty;
                int oType = 0;
                int count = 0;
                bool bInactive = true;

                try
                {
                    // Rows are read by column position: 0 id, 1 type, 2 name, 3 count, 4 inactive
                    // flag.
                    if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(dsFindRet, "objects", 3) == true)
                    {
                        DataTable tbl = dsFindRet.Tables["objects"];

                        DataRow dr = null;
                        for (int row = 0; row < tbl.Rows.Count; row++)
                        {
                            dr = tbl.Rows[row];

                            objectId = (Guid)dr[0];
                            name = dr[2].ToString();
                            oType = (int)dr[1];
                            // A non-int count, including DBNull, is taken as 0.
                            count = dr[3] is int ? (int)dr[3] : 0;
                            bInactive = MesaUtilities.MesaUtilsBase.ParseBoolean(dr[4], false);

                            lookupReq.LookupDataRet.Add(objectId, oType, name, count, bInactive);
                        }
                        
                        //add the configured items
                        if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(dsFindRet, "configureditems", 4) == true)
                        {
                            lookupReq.LookupDataRet.DSObjects.Merge(dsFindRet.Tables["configureditems"]);
                        }

                        if (doingMultiFind == true)//remove duplicates
                        {
                            lookupReq.LookupDataRet.RemoveDuplicates();
                        }

                        // With a single search object, the result type is taken from the last row
                        // read; a type of 0 or less leaves it unchanged.
                        if (lookupReq.SearchObjectCount == 1)
                        {
                            if (oType > 0)
                            {
                                lookupReq.LookupDataRet.ObjectType = oType;
                            }
                        }
                    }
                }
                catch (Exception exDebug)
                {
                    // A bad row stops the append part way, so rows added before it stay in the
                    // result.
                    err = "ERROR:  Unable to properly append find lookup data.\r\n\r\nReason: " + exDebug.Message;
                }
            }

            return err;
        }

        private bool ValidApiWorkEvent()
        {
            return (MesaApiWork != null);
        }

        /// <summary>
        /// Only rows whose key and value are both strings are loaded; the changed flag is reset
        /// afterwards so loading does not count as a user edit.
        /// </summary>
        private void LoadUserSettings(System.Data.DataTable datTblUserCfg)
        {
            if (datTblUserCfg != null)
            {
                DataRow dr = null;
                for (int i = 0; i < datTblUserCfg.Rows.Count; i++)
                {
                    dr = datTblUserCfg.Rows[i];
                    if (dr["key"] is string && dr["value"] is string)
                    {
                        userSettings.Set(dr["key"].ToString(), dr["value"].ToString());
                    }
                }

                userSettings.ChangedUserSetting = false;
            }
        }

        private void LoadAppRegistry()
        {
            try
            {
                System.Data.DataTable datTblRegistry = _requestManager.Get_GetAppRegistry();
                // Cleared after the fetch succeeds, so a failed fetch keeps the old registry; a
                // bad row partway still leaves it partly filled.
                registry.ClearAll();

                foreach (System.Data.DataRow dr in datTblRegistry.Rows)
                {
                    registry.Set((string)dr["key"], (string)dr["subkey"], (string)dr["data"]);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        public Mesa.Config.CbServerInfo GetServerInformation(string friendlyName)
        {
            return Mesa.Config.ClientConfig.Instance.GetServerByName(friendlyName);
        }

        private string ConnectToServer(Mesa.Config.CbServerInfo serverToConnectTo)
        {
            string err = string.Empty;
            try
            {
                // A new transport is always created, so a null server or one without a machine
                // name still gives a transport with default target settings.
                cbTransport = new CBTransport(transportMode);

                if (serverToConnectTo != null && string.IsNullOrEmpty(serverToConnectTo.MachineName) == false)
                {
                    cbTransport.RemoteServer = serverToConnectTo.MachineName;

                    cbTransport.InstanceName = serverToConnectTo.InstanceName;

                    cbTransport.Port = serverToConnectTo.Port;

                    cbTransport.URL = ClientConfig.GetServerUrl(serverToConnectTo);
                }
            }
            catch (Exception exDebug)
            {
                //Remoting specific.  This code is purely for status reporting.
                CustomExceptionHandler.HandleException(exDebug);
                err = exDebug.Message;

                // The transport is rebuilt on failure so cbTransport is never left half
                // configured.
                cbTransport = new CBTransport(transportMode);
            }

            return err;
        }

        // this makes sure that only one thread is running this at a time.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private string MesaObjectGetByObjectIdSync(System.Guid mesaObjId, ref MesaObject mesaObj)
        {
            string err = string.Empty;
            // Cleared first so a failure or an empty id can never hand back a stale object.
            mesaObj = null;

            try
            {
                // Perform remoting call to server.
                if (mesaObjId != Guid.Empty)
                {

                    System.Data.DataSet DataSet = _requestManager.MesaObjectGetCompleteObject(mesaObjId);

                    if (DataSet != null)
                    {
                        mesaObj = new MesaObject(DataSet);

                        // Dates are converted before SetOldValues so the converted values become
                        // the baseline and are not seen as user changes.
                        ConvertObjectDates(ref mesaObj, true);
                        mesaObj.SetOldValues();
                    }
                }
            }
            catch (Exception exDebug)
            {
                CustomExceptionHandler.HandleException(exDebug);
                err = exDebug.Message;
            }

            // An empty id also ends here, so it reports "not found" rather than success.
            if ((err.Length == 0) && (mesaObj == null))
            {
                err = "No object found with the specified Object Id.";
            }

            return err;
        }

        private string GetHostApplicationName()
        {
            string name = string.Empty;

            name = Path.GetFileName(Application.ExecutablePath) + "|" + GetThisVersionInfo();
            return name;
        }

        private string GetProcessId()
        {
            return "PID: " + System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
        }

        private string GetHostComputerName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// Builds "Hostname: name   IP: a, b"; a comma is placed before every address after the
        /// first.
        /// </summary>
        private string GetHostComputerInformation()
        {
            System.Text.StringBuilder sb = new StringBuilder(255);

            string strHostName = GetHostComputerName();

            sb.AppendFormat("Hostname: {0}   IP: ", strHostName);

            IPHostEntry hst = Dns.GetHostEntry(strHostName);

            IPAddress ip = null;
            for (int i = 0; i < hst.AddressList.Length; i++)
            {
                ip = hst.AddressList[i];

                if (ip != null)
                {
                    if (i > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(ip.ToString());
                }
            }

            return sb.ToString();
        }

        private string GetBrowserInformation()
        {
            return "Mozilla 1.2";
        }

        //
        // confirms that the object datatable has tblName named object_{mesaobj.type)
        // confirms that the item datatable has tblName named items_{mesaobj.type)
        //
        internal static string CorrectMesaObjectTables(MesaSchema schema, ref DataSet dsMesaObj)
        {
            string err = string.Empty;
            DataTable tblXfer = null;

            // Get the object type.
            int objectType = 0;
            objectType = MesaUtilities.MesaUtilsBase.ParseInteger(dsMesaObj.Tables[0].Rows[0]["type"], (int)ObjectTypes.None);

            // Make sure all tables have correct names.
            for (int tblIndx = 0; tblIndx < dsMesaObj.Tables.Count; tblIndx++)
            {
                tblXfer = dsMesaObj.Tables[tblIndx];

                if (tblXfer.TableName.StartsWith("properties_") == true)
                {
                    if (dsMesaObj.Tables.Contains("properties") == false)
                    {
                        tblXfer.TableName = "properties";
                    }
                }
                else if (tblXfer.TableName.StartsWith("itemsbulk_") == true || tblXfer.TableName == "itemsbulk")
                {
                    if (dsMesaObj.Tables.Contains("itemsbulk") == false)
                    {
                        tblXfer.TableName = "itemsbulk";
                    }

                    CorrectMesaObjectItemsBulk(tblXfer);
                }
                else if (tblXfer.TableName.StartsWith("items_") == true || tblXfer.TableName == "items")
                {
                    if (dsMesaObj.Tables.Contains("items") == false)
                    {
                        tblXfer.TableName = "items";
                    }

                    CorrectMesaObjectItems(objectType, schema, tblXfer);
                }
            } // end for

            // Accepts the corrections so they are not reported as pending changes when the object
            // is later saved.
            dsMesaObj.AcceptChanges();

            return err;
        }

        // We need to correct any bad types.
        internal static string CorrectMesaObjectItems(int objectType, MesaSchema schema, DataTable tbl)
        {
            string err = string.Empty;
            DataRow dr = null;
            int itemType = 0;
            object itemVal = null;
            TypeCode typeCode = TypeCode.String;
            bool isValidConversion = false;

            SchemaItem schemaItem = null;

            // Update all of the item types.
            for (int row = 0; row < tbl.Rows.Count; row++)
            {
                dr = tbl.Rows[row];
                itemType = (int)dr[0];
                itemVal = dr[1];

                if (System.DBNull.Value != itemVal)
                {
                    typeCode = TypeCode.String;
                    schemaItem = _requestManager.ItemGet(objectType, itemType);

                    if (schemaItem != null)
                    {
                        typeCode = MesaUtilities.MesaUtilsBase.GetTypeCode(schemaItem.CtsDataType);
                    }

                    // isValidConversion and err are not reset per row, so their values from an
                    // earlier row apply to a row whose value is DBNull.
                    err = MesaUtilities.MesaUtils.VerifyItemValueType(ref itemVal, typeCode, ref isValidConversion);

                    if (err.Length > 0)
                    {
                        dr[1] = System.DBNull.Value;
                    }
                }

                if (isValidConversion == true && err.Length == 0)
                {
                    dr[1] = itemVal;
                }
            }

            return err;
        }

        // reverse wordwrap
        internal static void CorrectMesaObjectItemsBulk(DataTable tbl)
        {
            DataRow dr = null;
            int colVal = 2;

            for (int row = 0; row < tbl.Rows.Count; row++)
            {
                dr = tbl.Rows[row];
                if (dr[colVal] is string && ((string)dr[colVal]).Length > 0)
                {
                    if (((string)dr[colVal])
                        .IndexOf(System.Environment.NewLine.Substring(1, 1)) > 0)
                    {
                        dr[colVal] = ((string)dr[colVal]).Replace(System.Environment.NewLine.Substring(1, 1), System.Environment.NewLine);
                    }
                }
            }
        }

        // Creates and populates the passed arrayList with Object names for all available
        //   features for the system.  * This is used to provide ONLY user context sensitive
        //   features such as faxes, IMs etc... so menu items would actually be generated
        //   accordingly.
        //
        // This function should be called whenever an event occurs that would change user
        //   rights.  Login would be one event, but they could also be re-assigned rights
        //   to various objects, or added to the public/private groups table. etc...
        //
        // Returns the quantity of feature objects available to the current user
        //   as well as all feature object names in the passed StringCollection
        // Will return 0 if user is most likely not logged in.
        public int GetFeatures(ref ArrayList features)
        {
            // We don't need to check explicitly for login before proceeding
            //   as we're checking initial user settings.
            if ((LoggedIn == true)
                && (features != null))
            {
                features.Add("Locked");
                features.Add("Fax");
                features.Add("Delete");
                features.Add("Undo");
                features.Add("Redo");
                features.Add("Print");
                features.Add("Print Preview");
                features.Add("Phone");
                features.Add("Conference");
                features.Add("Schedule");
                features.Add("Play Media");
                features.Add("Scan");
                features.Add("Reports");
                features.Add("Spelling");
                features.Add("Mail Merge");
            }

            // The count includes anything already in the list, and the list is left unchanged when
            // not logged in.
            return features != null ? features.Count : 0;
        } //end GetFeatures

        // This function returns client and remoting server information that would be useful to show in a
        // pop up box to the user under the About menu.
        public string GetAboutInfo()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            sb.AppendFormat("\r\nVersion: {0}", asm.GetName().Version.ToString());

            sb.AppendFormat("\r\nBuild date: {0}", System.IO.File.GetLastWriteTime(asm.Location));

            sb.AppendFormat("\r\nTorlaro location: {0}", MesaUtilities.MesaUtilsBase.GetAssemblyDirectory());

            if (LoggedIn == true)
            {
                if (this.cbTransport != null)
                {
                    // Without this, a session exists only when cbTransport is set, since LoggedIn
                    // requires it.
                    sb.AppendFormat("{0}Connected to server: {1}{0}Instance: {2}", System.Environment.NewLine, this.cbTransport.RemoteServer, this.cbTransport.InstanceName);
                }
                else
                {
                    //on the server
                    sb.AppendFormat("{0}Connected to server: {1}   ID: {2}", System.Environment.NewLine, currentDataServer);
                }

                if (string.IsNullOrEmpty(curLoginName) == false)
                {
                    sb.AppendFormat("\r\nLogged in as {0}", curLoginName);
                }
                else
                {
                    sb.Append("\r\nUnknown login name.");
                }
            }
            else
            {
                sb.Append("\r\nNot logged in.");
            }

            // Checked even when not logged in, so the read-only mark follows the last known state.
            if (readOnlyUser == true)
            {
                sb.AppendFormat(" (Read-only)");
            }

            string txMode = "Unknown";

            switch (TransportMode)
            {
                case TransportMode.RemoteHttp:
                    {
                        txMode = "HTTP";
                        if (this.cbTransport != null)
                        {
                            if (cbTransport.IsSSLEnabled() == true)
                            {
                                txMode = "HTTPS";
                            }
                        }
                    }
                    break;

                default:
                    {
                        txMode = TransportMode.ToString();
                    }
                    break;
            }

            sb.AppendFormat("\r\nConnection type: {0}", txMode);

            return sb.ToString();
        }  //end GetAboutInfo()

        public AboutInfo GetAboutInfoNew()
        {
            AboutInfo info = new AboutInfo();

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            info.Version = string.Format("{0}", asm.GetName().Version.ToString());

            info.BuildDate = System.IO.File.GetLastWriteTime(asm.Location);

            info.Location = MesaUtilities.MesaUtilsBase.GetAssemblyDirectory();

            if (LoggedIn == true)
            {
                if (this.cbTransport != null)
                {
                    info.Server = this.cbTransport.RemoteServer;
                    info.Instance = this.cbTransport.InstanceName;
                    if (this.TransportMode == TransportMode.RemoteHttp)
                    {
                        if (this.cbTransport.IsSSLEnabled() == true)
                        {
                            info.ConnectionType = "HTTPS";

                            // The seal is only fetched over HTTPS; other modes leave SSLSeal
                            // unset.
                            string sslseal = _requestManager.GetServerSetting("SSLSeal");
                            info.SSLSeal = sslseal;
                        }
                        else
                        {
                            info.ConnectionType = "HTTP";
                        }

                    }
                    else
                    {
                        info.ConnectionType = this.TransportMode.ToString();
                    }
                }

                info.LoginName = curLoginName;

                info.ReadOnly = readOnlyUser;
            }

            return info;
        }

        // When saving object items or settings the dataSet items may be a different type
        // due to user setting dates during objects pops or externally setting a message
        // string value, where the datatype is different.  This function
        // will reset the datatype according to the info in the _dsItemSchema datatable
        public void VerifyType(int objectType, int itemType, ref object itemVal)
        {
            if ((itemVal == null) || (System.DBNull.Value == itemVal) || (itemType <= 0))
            {
                return;
            }

            System.Type itemStd = this.Schema.ItemCtsTypeGet(objectType, itemType);

            if (itemVal.GetType() != itemStd)
            {
                MesaUtilities.MesaUtils.PerformValueConversion(ref itemVal, itemStd);
            }
        }

        // returns true if the givin hideMode is currently set on the server
        // users can only get the hide mode that is currently on the server
        public bool HideModeEnabled(int mesaObjType, MesaUtilities.HideModes hideModeToTest)
        {
            if (this.LoggedIn == false)
            {
                return false;
            }
            bool modeEnabled = false;

            // A type not in the schema gives -1, which has every flag set, so any mode tests as
            // enabled.
            int hideMode = this.ObjectHideModeGet(mesaObjType);

            modeEnabled = ((hideModeToTest & (MesaUtilities.HideModes)hideMode) != 0 ? true : false);

            // Non-admins also count as hidden any type carrying the admin hide flag, whatever mode
            // was asked for.
            if (modeEnabled == false)
            {
                if (this.IsUserAdmin() == false)
                {
                    modeEnabled = ((MesaUtilities.HideModes.AdminOnly & (MesaUtilities.HideModes)hideMode) != 0 ? true : false);
                }
            }

            return modeEnabled;
        }

        // Returns hide mode.  -1 if not found.
        public int ObjectHideModeGet(int objectType)
        {
            int hideMode = -1;
            SchemaObject schemaObj = null;
            schemaObj = _requestManager.GetSchemaObject(objectType);
            if (schemaObj != null)
            {
                hideMode = schemaObj.HideMode;
            }

            return hideMode;
        }

        public bool ValidmesaObjType(int mesaObjType)
        {
            return ((this.LoggedIn == true) && mesaObjType > 0);
        }

        public void ShowErrMsg(string msg)
        {

        }

        public void ShowFormatedErrMsg(string error, string reason)
        {
            this.ShowErrMsg(MesaUtilities.MesaUtils.FormatErrorMsg(error, reason));
        }

        public bool SetUserSetting(string key, string settingValue)
        {
            if (this.readOnlyUser == true)
            {
                return false;   // settings are not allowed for the read-only user
            }

            bool rtCode = false;

            // A null key throws here rather than returning false.
            if (key.Length > 0)
            {
                rtCode = this.userSettings.Set(key, settingValue);
            }

            return rtCode;
        }

        public bool RemoveUserSetting(string key)
        {
            if (this.readOnlyUser == true)
            {
                return false;   // settings are not allowed for the read-only user
            }

            bool rtCode = false;

            if (key.Length > 0)
            {
                rtCode = this.userSettings.Remove(key);
            }

            return rtCode;
        }

        public bool WipeUserSettings()
        {
            if (this.readOnlyUser == true)
            {
                return false;   // settings are not allowed for the read-only user
            }

            this.userSettings.Clear();
            return true;
        }

        public Guid GetCurrentUserId()
        {
            return this.currentUserId;
        }

        // Returns true if currently logged in User is the same as the passed object Guid.
        // else returns false.
        // This function also checks to make sure that the mesaUserId passed is a user object.
        public bool IsLoggedInUser(Guid mesaUserId)
        {
            if (this.LoggedIn == false)
            {
                return false;
            }

            bool sameUser = false;

            // An empty current id never matches, even when an empty id is passed in.
            if (Guid.Empty != this.currentUserId)
            {
                sameUser = this.currentUserId == mesaUserId;
            }

            return sameUser;
        }

        public bool IsUserAdmin()
        {
            if (this.LoggedIn == false)
            {
                return false;
            }

            return this.isUserAdmin;
        }

        /// <summary>
        /// Another user's admin state comes from the user list; an unknown user is not an admin.
        /// This overload does not check login for other users.
        /// </summary>
        public bool IsUserAdmin(Guid mesaUserId)
        {
            bool isAdmin = false;

            if (mesaUserId == this.currentUserId)
            {
                isAdmin = this.IsUserAdmin();
            }
            else
            {
                // Check this objectId, and determine if its admin.
                User userInfo = this.UserObjects.GetUserInfoWithUserId(mesaUserId);

                if (userInfo != null)
                {
                    isAdmin = userInfo.IsAdmin;
                }
            }

            return isAdmin;
        }

        //sys admin is an account built into administration
        [System.Diagnostics.DebuggerStepThrough]
        public bool IsUserSysAdmin()
        {
            if (this.LoggedIn == false)
            {
                return false;
            }

            return this.currentUserId == guidSysAdminId;
        }

        public bool IsUserSysAdmin(Guid mesaUserId)
        {
            if (this.LoggedIn == false)
            {
                return false;
            }

            // Only compares the passed id with the built-in sys admin id; login is the only other
            // condition.
            return (mesaUserId == guidSysAdminId);
        }

        //Gets the name for object of type mesaObjType.  Currently used for users, ccAdmin, groups and zones
        public bool MesaObjectGetName(Guid mesaUserId, ref string mesaObjName)
        {
            bool rtCode = false;

            if (this.LoggedIn == false)
            {
                return rtCode;
            }

            // User lookup is tried first; only a non-user id costs a full object fetch.
            if (Guid.Empty != mesaUserId)
            {
                string loginName = string.Empty;
                if (this.GetUserInfoWithUserId(mesaUserId, ref mesaObjName, ref loginName) == true)
                {
                    rtCode = true;
                }
                else
                {
                    MesaObject mesaObj = null;
                    if (this.MesaObjectGet(mesaUserId, ref mesaObj).Length == 0 && mesaObj != null)
                    {
                        mesaObjName = mesaObj.Name;
                        rtCode = true;
                    }
                }
            }
            return rtCode;
        }

        // Gets the list of object that a another object is related to.  The list contains the meta data objects
        // for display in an OUTLOOK bar.  -- or other.
        // ARGS
        //  <in>    mesaObjId		-	mesaObject to find list related to
        //  <in>	mesaObjTypeToGet-	object type to get related list.  0 uses view.
        //
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectGetRelatedList(ref LookupData lookupData, int mesaObjTypeToGet, Guid mesaObjId)
        {
            if (LoggedIn == false)
            {
                return "User not logged in.";
            }

            string err = string.Empty;
            int numListed = 0;
            // Starts false so the parent id is always set on the result, with an empty name and
            // type 0 when it was not among the rows.
            bool parentFound = false;// parent must be included even if not checked

            if (lookupData == null)
            {
                lookupData = new LookupData();
            }
            else
            {
                lookupData.Clear();
            }

            err = GetAllRelatedObjects(mesaObjId, mesaObjTypeToGet, false, ref lookupData.DSObjects, ref numListed);

            if (err.Length > 0)
            {
                this.ShowErrMsg(err);
            }
            else if (numListed > 0)
            {
                string name = string.Empty;
                Guid objectId = Guid.Empty;
                int oType = -1;
                                // First pass need to be able to retrieve parent row and set as parent info.
                try
                {
                    if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(lookupData.DSObjects, "objects", 1) == true)
                    {
                        DataTable tbl = lookupData.DSObjects.Tables["objects"];

                        DataRow dr = null;
                        for (int row = 0; row < tbl.Rows.Count; row++)
                        {
                            dr = tbl.Rows[row];

                            objectId = (Guid)dr[0];

                            oType = (int)dr[1];

                            if (objectId == mesaObjId)
                            {
                                // This is the parent.  We need to set it.
                                lookupData.SetParentInfo(dr[2].ToString(), objectId, oType);

                                parentFound = true;

                                // The parent row is taken out so callers see only related objects;
                                // the loop then stops, since the row set changed.
                                lookupData.DSObjects.Tables["objects"].Rows.Remove(dr);

                                break;
                            }
                        }
                    }
                }
                catch (Exception exDebug)
                {
                    err = exDebug.Message;
                }
            }

            if (parentFound == false)
            {
                lookupData.SetParentInfo("", mesaObjId, 0);
            }

            return err;
        }

        // this makes sure that only one thread is running this at a time.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectGet(System.Guid mesaObjId, ref MesaObject mesaObj)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }
            string err = string.Empty;

            // Cleared on every call, so an empty id returns no error and a null object.
            mesaObj = null;

            if (mesaObjId != System.Guid.Empty)
            {
                if (mesaObj == null)
                {
                    err = MesaObjectGetByObjectId(mesaObjId, ref mesaObj);
                }

                if (err.Length == 0 && mesaObj == null)
                {
                    err = "ERROR:  A specified object doesn't exist in database.";
                }
            }

            return err;
        }

        // This function wipes out the entire mesa object at once.  Including items properties relations etc.
        // It doesnt remove from local container of related objects.  nor does it remove from the results of queries
        //  It does remove it from the cache
        public string MesaObjectSetInactive(MesaUtilities.NameGuidType nameType, bool inactive)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }

            if (nameType == null)
            {
                return "Invalid object sent to set the inactive status.";
            }

            string err = string.Empty;

            // The flag on nameType is only changed after the server call succeeds, so local state
            // never runs ahead of the server.
            err = this.MesaObjectSetInactive(nameType.GuidId, inactive);

            if (err.Length == 0)
            {
                nameType.Inactive = inactive;
            }

            return err;

        }

        // This function wipes out the entire mesa object at once.  Including items properties relations etc.
        // It doesnt remove from local container of related objects.  nor does it remove from the results of queries
        //  It does remove it from the cache
        public string MesaObjectSetInactive(MesaObject mesaObj, bool inactive)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }
            if (mesaObj == null)
            {
                return "Invalid object sent to set the inactive status.";
            }

            string err = string.Empty;

            err = this.MesaObjectSetInactive(mesaObj.ObjectId, inactive);

            if (err.Length == 0)
            {
                mesaObj.Inactive = inactive;
            }

            return err;

        }

        public string MesaObjectCreateHistory(string newMesaObjName, string regarding, Guid objIdParent, ref Guid objIdNew)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }

            string err = string.Empty;

            // Only try and create the object if allowed.
            if (_requestManager.AllowedToCreate((int)ObjectTypes.History) == false)
            {
                return "ERROR:  Insufficient rights to create the history item.";
            }

            // Create the object, if none passed by user.
            try
            {
                // A new history always gets created here with subtype 0; failure returns at once
                // with the message.
                this.MesaObjectInsertUpdate((int)ObjectTypes.History, newMesaObjName, ref objIdNew, 0);
            }
            catch (Exception exDebug)
            {
                CustomExceptionHandler.HandleException(exDebug);
                return exDebug.Message;
            }

            if (Guid.Empty != objIdNew && err.Length == 0)
            {
                if (regarding.Length > 0)
                {
                    MesaObject mesaObj = null;
                    err = this.MesaObjectGet(objIdNew, ref mesaObj);

                    if ((err.Length == 0) && (mesaObj != null))
                    {
                        if (err.Length == 0)
                        {
                            mesaObj.VerifyTables();
                            mesaObj.DSMesaObject.Tables["items"].Rows.Add(1211, regarding);
                            err = this.MesaObjectSave(ref mesaObj);
                        }
                    }
                }
                // The relate result replaces any earlier error, so a failed fetch or save is not
                // reported if relating succeeds.
                err = this.MesaObjectRelate(objIdParent, objIdNew, true);
            }

            return err;
        }

        // ADDS a child to a parent object
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string MesaObjectInsertUpdateThenRelate(int mesaObjType, string mesaObjName, ref System.Guid mesaObjId1, int mesaObjParentType, System.Guid mesaObjIdParent, int subType)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }

            if (this.readOnlyUser == true)
            {
                return "User has read-only permission.";
            }

            if (mesaObjType < 1 || mesaObjParentType < 1)
            {
                return "Invalid Torlaro object type specified.";
            }

            if (Guid.Empty == mesaObjIdParent)
            {
                return "ERROR:  Invalid parent id specified.  Nothing done.";
            }

            // Only try and create the object if allowed.
            if (_requestManager.AllowedToCreate(mesaObjType) == false)
            {
                // Only the first returned type is used for the name; an empty list would throw
                // here.
                SchemaObject[] types = _requestManager.GetObjectTypeList(true, new int[] { mesaObjType });
                return string.Format("ERROR:  Insufficient rights to create a new {0}.", types[0].SingularName);
            }

            if (_requestManager.IsValidSubType(mesaObjType, subType) == false)
            {
                // An invalid subtype falls back to 0 instead of failing the create.
                subType = 0;
            }

            // Create the object, if none passed by user.
            string err = string.Empty;

            // A caller-supplied id is kept, so the same call can update an existing object.
            if (System.Guid.Empty == mesaObjId1)
            {
                mesaObjId1 = Guid.NewGuid();
            }

            try
            {
                this.MesaObjectInsertUpdate(mesaObjType, mesaObjName, ref mesaObjId1, subType);

                // The new object is related to the parent only after the insert succeeds; an
                // insert exception skips the relate.
                err = MesaObjectRelate(mesaObjId1, mesaObjIdParent, true);
            }
            catch (Exception exDebug)
            {
                CustomExceptionHandler.HandleException(exDebug);
                err = exDebug.Message;
            }

            return err;
        }

        //Create new item--no relation at the moment.
        //called by program to create new objects of any object type because it doesn't
        //take any mesa object. it just creates a blank object and returns the id
        //it references the default string name for the type.  ie. newMesaObjName = "New Note"
        public string CreateNewObject(int mesaObjType, ref string newName, ref Guid guidNewMesaObjId, int subType)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }

            string err = string.Empty;

            if (this.LoggedIn)
            {
                // Only try and create the object if allowed.
                if (_requestManager.AllowedToCreate(mesaObjType) == false)
                {
                    SchemaObject[] types = _requestManager.GetObjectTypeList(true, new int[] { mesaObjType });
                    return string.Format("ERROR:  Insufficient rights to create a new {0}.", types[0].SingularName);
                }

                // Cleared before the create, so an invalid type returns no error with an empty id.
                guidNewMesaObjId = System.Guid.Empty;

                if (this.ValidmesaObjType(mesaObjType) == true)
                {
                    //if no new name, get default
                    if (newName.Length == 0)
                    {
                        // This is a new object, not retrieved from the server.  You need to conect
                        // the new object to the schema server.

                        SchemaObject[] types = _requestManager.GetObjectTypeList(true, new int[] { mesaObjType });

                        // Gives a default name like "New " plus the type's singular name.
                        newName = "New " + types[0].SingularName;
                    }

                    try
                    {
                        MesaObjectInsertUpdate(mesaObjType, newName, ref guidNewMesaObjId, subType);
                    }
                    catch (Exception exDebug)
                    {
                        CustomExceptionHandler.HandleException(exDebug);
                        return exDebug.Message;
                    }
                }
            }

            return err;
        }

        public string MesaObjectSave(ref MesaObject mesaObj)
        {
            if (this.LoggedIn == false)
            {
                return "User not logged in.";
            }

            if (this.readOnlyUser == true)
            {
                return "User has read-only permission.";
            }

            // It could be considered acceptible to return a message string here acknowledging that no changes where
            // made to the object.  The current approach adheres to the the philosophy that a function should ideally
            // be called after validating that changes have been made to an object.
            if (!mesaObj.HasChanges())
            {
                return string.Empty;
            }

            return this.MesaObjectSave(ref mesaObj, DateTime.MinValue);
        }

    }
}
