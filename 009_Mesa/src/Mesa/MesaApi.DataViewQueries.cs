using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;

using System.ServiceProcess;
using System.IO.Compression;
using System.Linq;
using System.Timers;

using MesaUtilities;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using Domain;

namespace Mesa
{
	/// <summary>
	/// This is the primary Client interface point in which an application will access the MesaSystem.
	/// </summary>
	public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
	{
        /// <summary>
        /// Create or update the specified data view.
        /// 
        /// When creating a new WorkView the queryId should be negative.
        /// </summary>
        /// <param name="queryid">Id of the Query to save</param>
        /// <param name="description">Description of the query</param>
        /// <param name="status">Status (Active/Inactive/Both) of objects to include in the query</param>
        /// <param name="classes">Comma delimited list of additional classes to include in the query</param>
        /// <param name="bPublic">Is the query public</param>
        /// <param name="conditions">Optional list of query conditions</param>
        /// <param name="reportFormulaProgress">If true the server will initiate recalculation of formula fields for included candidates.  The calculationId will be reported to the client so status can be followed</param>
        /// <param name="formulaCalculationHandle">Handle for the asynchronous formula calculation</param>
        public void StoredQuerySave(ref int queryid, int objecttype, string description, ActiveObjects status, string classes, bool bPublic,
                                    List<FindObject.Condition> conditions, bool reportFormulaProgress, out Guid formulaCalculationHandle)
        {
            formulaCalculationHandle = Guid.Empty;
            // The last argument equals the number of parameters set below (eight), as in the other
            // requests in this file. Keep the two in step.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_DataViewQuerySave, 8);

            // Serialize the conditions
            StringBuilder sb = new StringBuilder();
            if (conditions != null)
                foreach (FindObject.Condition con in conditions)
                {
                    // Conditions are joined with ';' and no trailing separator. Two conditions
                    // give "a;b", one gives "a", and a null or empty list sends an empty string.
                    if (sb.Length != 0)
                        sb.Append(";");

                    sb.Append(con.ToStoredQueryArgs());
                }

            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.QueryID, queryid);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.ObjectType, objecttype);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.Description, description);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.Status, status);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.Classes, classes);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.Public, bPublic);
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.Arguments, sb.ToString());
            request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewQuerySave.ReportFormulaProgress, reportFormulaProgress);

            CBResponse response = null;
            this.Request(request, out response);
            // The server's id replaces the caller's value, and it becomes -1 if the response lacks
            // it. A new view is saved with a negative id, and the id the server assigns comes back
            // through this ref parameter.
            queryid = response.GetRequestParamInt(RequestResponseParameters.ResposeParms_DataViewQuerySave.QueryId, -1);
            // Only a response with more than one parameter carries the calculation handle. With a
            // single parameter the handle stays Guid.Empty, as set at the top of the method.
            if (response.Count > 1)
                formulaCalculationHandle = response.GetRequestParamGuid(RequestResponseParameters.ResposeParms_DataViewQuerySave.FormulaCalculationHandle);
        }

        /// <summary>
        /// Delete the specified data view.
        /// </summary>
        /// <param name="queryid">The ID of the data view to delet.e.</param>
        /// <param name="reportFormulaProgress">If true the server will initiate recalculation of formula fields for included candidates.  The calculationId will be reported to the client so status can be followed</param>
        /// <param name="formulaCalculationHandle">Handle for the asynchronous formula calculation</param>
        public void DataViewQueryDelete(int queryid, bool reportFormulaProgress, out Guid formulaCalculationHandle)
        {
            // A delete is sent as a save with object type -1, empty description and classes, no
            // conditions and not public. queryid is passed by value here, so the id the server
            // returns is discarded.
            StoredQuerySave(ref queryid, -1, String.Empty, ActiveObjects.Active, String.Empty, false, null, reportFormulaProgress, out formulaCalculationHandle);
        }

        /// <summary>
        /// Retrieve a Data View.
        /// </summary>
        /// <param name="queryid">ID of the query to read</param>
        /// <param name="findobject">The FindObject for which the query should be valid.</param>
        /// <param name="conditions">Associated query conditions</param>
        /// <param name="status">Associated item status</param>
        /// <param name="classes">Associated item classes</param>
        /// <returns>"" for Success or an error message</returns>
        public string DataViewQueryRead(int queryid, FindObject.FindObject findobject, out List<FindObject.Condition> conditions, out ActiveObjects status, out string classes)
        {
            // Only the field list of findobject is used to rebuild the conditions, so a null
            // findobject throws here.
            return DataViewQueryRead(queryid, findobject.Fields, out conditions, out status, out classes);
        }

        /// <summary>
        /// Retrieve a Data View.
        /// </summary>
        /// <param name="queryid">ID of the query to read</param>
        /// <param name="findFieldList">List of Field's available in the data view</param>
        /// <param name="conditions">Associated query conditions</param>
        /// <param name="status">Associated item status</param>
        /// <param name="classes">Associated item classes</param>
        /// <returns>"" for Success or an error message</returns>
        public string DataViewQueryRead(int queryid, List<FindObject.Field> findFieldList, out List<FindObject.Condition> conditions, out ActiveObjects status, out string classes)
        {
            // Outputs get defaults first, so a failed read leaves active-only status, no classes
            // and an empty list rather than nulls.
            status = ActiveObjects.Active;
            classes = String.Empty;
            conditions = new List<FindObject.Condition>();
            string errorMessage = String.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_DataViewQueryRead, 1);
                request.SetRequestParam(0, queryid);
                // A false result leaves the defaults in place and still returns an empty string,
                // so an empty message alone does not prove the view was read.
                if(Request(request, 3, out response))
                {
                    DataSet ds = response.GetRequestParam((int)RequestResponseParameters.ResposeParms_DataViewQueryRead.Query) as DataSet;
                    status = MesaUtilsBase.ParseEnumerator(response.GetRequestParam((int)RequestResponseParameters.ResposeParms_DataViewQueryRead.Status), ActiveObjects.Active);
                    classes = MesaUtilsBase.ParseString(response.GetRequestParam((int)RequestResponseParameters.ResposeParms_DataViewQueryRead.Classes));
                    conditions = FindObject.FindObjectWorker.GetConditionsList(this.Schema, findFieldList, ds);
                }
            }
            catch(Exception er)
            {
                // Exceptions are reported and returned as the message instead of propagating to
                // the caller.
                CustomExceptionHandler.HandleException(er);
                errorMessage = er.Message;
            }
            return errorMessage;
        }

        /// <summary>
        /// List the available Data Views for a given object.
        /// </summary>
        /// <param name="objecttype"></param>
        /// <param name="getPublicQueries"></param>
        /// <param name="queries">Dataset of queries, from the dbo.vmsSystemDynamicQuery view</param>
        /// <returns>"" for Success or an error message</returns>
        public string DataViewQueryList(int objecttype, bool getPublicQueries, ref DataSet queries)
        {
            if (queries == null)
                queries = new DataSet();

            string errorMessage = String.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_DataViewQueryList, 2);
                request.SetRequestParam(0, objecttype);
                request.SetRequestParam(1, getPublicQueries);
                if(Request(request, 1, out response))
                    queries = response.GetRequestParam((int)RequestResponseParameters.ResposeParms_DataViewQueryList.Queries) as DataSet;
            }
            catch(Exception er)
            {
                CustomExceptionHandler.HandleException(er);
                errorMessage = er.Message;
            }
            return errorMessage;
        }

        /// <summary>
        /// Remove items from the result set for the client based on the contacts returned from a CampaignActivity.
        /// </summary>
        /// <param name="resultSetId">The result set that should be modified</param>
        /// <param name="parentItems">The parent items to remove from the resultSet.  All linked 
        /// items are also removed.</param>
        public void FindRemoveLinkedItems(Guid resultSetId, List<Guid> parentItems)
        {
            CBRequest request = null;
            CBResponse response = null;

            BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_FindRemoveLinkedItems, 2);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_FindRemoveLinkedItems.ResultSetId, resultSetId);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_FindRemoveLinkedItems.ParentItemList, parentItems);

            // The response is not inspected, and nothing is returned to the caller.
            Request(request, out response);
        }

        /// <summary>
        /// Remove items from a resultset that are from a distribution list.
        /// </summary>
        /// <param name="resultSetId"></param>
        /// <param name="itemList"></param>
        public void FindRemoveItems(Guid resultSetId, List<Guid> itemList)
        {
            CBRequest request = null;
            CBResponse response = null;

            BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_FindRemoveItems, 2);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_FindRemoveItems.ResultSetId, resultSetId);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_FindRemoveItems.ItemList, itemList);

            Request(request, out response);
            ReportingPackResults(resultSetId, out _); //Re-pack the results after removing the items.  It is not critical that this succeed.
        }

        /// <summary>
        /// Retrieve the contacts of the specified activity that have no e-mail address.
        /// </summary>
        /// <param name="activityid"></param>
        /// <param name="dsContacts"></param>
        public void NotifyGetContactsWithNoEmail(Guid activityid, out DataSet dsContacts)
        {
            // dsContacts stays null if the request returns false or throws. The exception goes to
            // the handler and is not rethrown here.
            dsContacts = null;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_NotifyGetConctactsWithNoEmail, 1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_NotifyGetContactsWithNoEmail.ActivityId, activityid);

                CBResponse response = null;
                if (this.Request(request, 1, out response))
                {
                    dsContacts = response.GetRequestParam<DataSet>((int)RequestResponseParameters.ResposeParms_NotifyGetContactsWithNoEmail.Contacts);
                }
            }
            catch (Exception er)
            {
                CustomExceptionHandler.HandleException(er, true);
            }
        }

        /// <summary>
        /// Static, so it is shared by every MesaApi instance and set when the type is first used.
        /// </summary>
        private static Domain.CBRestRequestManager _requestManager = global::MesaApi.OutlookRequestManager.Instance;

        public enum CopyMapOp
        {
            Create = 0,
            Read = 1,
            Update = 2,
            Delete = 3
        }

        public enum DuplicatesActionID
        {
            Renumerate = 0,
            Group = 1,
            Ungroup = 2,
            ReplaceWithMerged = 3,
            GroupCount = 4
        }

		public enum TabularViewSection
		{
			Search = 0,
			Custom = 1,
			History = 2
		}

		public enum TabularViewSize
		{
			Small = 0,
			Large = 1
		}

#if DUPLICATE // MesaUtilities.TabularViewType (the fuller copy) builds
		public enum TabularViewType
		{
			RelatedTab = 0,
			ItemExplorer = 1,
			CustomView = 2,
			TaskList = 3,
			Export = 4,
			DuplicatesWorkbench = 5,
			Lookup = 6
		}
#endif

		/// <summary>
		/// Numbering starts at 1, so an unset field of this type holds 0, which matches no member.
		/// </summary>
		public enum TabularViewUpdateOp
		{
			Full = 1,
			Detail = 2,
			ShowFromLinked = 3
		}
    }

    /// <summary>
    /// Appends one option per row of the first table and keeps any entries already in the list.
    /// Throws if the DataSet has no tables. -1 is the fallback passed for objecttype and position.
    /// </summary>
    class ItemTypeOptionAdapter
    {
        public void Fill(List<ItemTypeOption> list, DataSet dataSet)
        {
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                int objectType = MesaUtilsBase.ParseInteger(row["objecttype"], -1);
                int position = MesaUtilsBase.ParseInteger(row["position"], -1);
                ItemTypeOption itop = new ItemTypeOption(objectType, position, true);
                list.Add(itop);
            }
        }
    }

    /// <summary>
    /// Singleton Splash Screen
    /// </summary>
    public static class SplashManager
    {
        public static Form_Splash form_Splash = null;
        /// <summary>
        /// This is to kill the Singleton splash screen if it has hung around for more than the 
        /// specified amount of time without anything explicitly killing it.
        /// </summary>
        public static System.Timers.Timer timer = null;

        private static bool _closeRequested = false;

        private static bool _stopPending = false;
        private static readonly object _stopLock = new object();

        /// <summary>
        /// Runs the splash on its own thread with its own message loop, so the caller keeps working
        /// while it is shown.
        /// </summary>
        public static void Splash_Display()
        {
            // Don't bother with the Splash Screen in Outlook
            if (System.Windows.Forms.Application.ExecutablePath.ToLower().Trim().EndsWith("outlook.exe"))
                return;

            lock (_stopLock)
                _stopPending = false;

            // The interval is in milliseconds, so 10000 is ten seconds.
            timer = new System.Timers.Timer();
            timer.Interval = 10000;
            timer.Elapsed += timer_Elapsed;
            timer.Start();

            Thread t = new Thread(new ThreadStart(StartThread));
            // A background thread lets the process exit even if the splash loop is still running.
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Just in case there is a superfluous Splash Screen hanging around after an expected amount
        /// of time, have it kill itself so that it isn't causing Exceptions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Splash_Stop();
            timer.Stop();
        }

        /// <summary>
        /// Thread to run the Splash Screen on to support writing messages to it.
        /// </summary>
        public static void StartThread()
        {
            // This flag is true only while Splash_Stop is running, because Stop resets it in its
            // finally block. If this thread starts during that window, no form is created.
            if (_closeRequested)
            {
                _closeRequested = false;
                return;
            }

            form_Splash = new Form_Splash();
            form_Splash.Load += form_Splash_Load;
            // Application.Run blocks this thread until the form closes.
            System.Windows.Forms.Application.Run(form_Splash);
        }

        /// <summary>
        /// Closes the form once it has loaded if a stop arrived before its handle existed.
        /// </summary>
        private static void form_Splash_Load(object sender, EventArgs e)
        {
            lock (_stopLock)
            {
                if (!_stopPending)
                    return;
                form_Splash = null;
            }
            ((Form_Splash)sender).Close();
        }

        /// <summary>
        /// Display a message on the Splash Screen.
        /// </summary>
        public static void Splash_DisplayText(string text)
        {
            // Text sent before the splash thread has created the form is dropped.
            if (text == null)
                return;
            if (form_Splash == null)
                return;
            form_Splash.SetMessage(text);
        }

        /// <summary>
        /// Kill the Thread explicitly.
        /// </summary>
        public static void Splash_Stop()
        {
            // Form_Splash's Deactivate handler calls back into this method, so a nested call made
            // while a stop is already running returns at once.
            if (_closeRequested)
                return;

            _closeRequested = true;

            try
            {
                lock (_stopLock)
                {
                    if (form_Splash == null || !form_Splash.IsHandleCreated)
                    {
                        _stopPending = true;
                        return;
                    }
                }
                if (form_Splash != null && !form_Splash.IsDisposed)
                {
                    // The form may only be closed from the thread that created it, so Invoke runs
                    // KillMe on the splash thread. On that thread the form is closed directly.
                    if (form_Splash.InvokeRequired)
                        form_Splash.Invoke(new EventHandler(form_Splash.KillMe));
                    else
                        form_Splash.Close();
                    // Cleared so that Splash_DisplayText stops sending text to the closed form.
                    form_Splash = null;
                }
            }
            finally
            {
                // Reset here so that a later Splash_Display can show and stop a splash again.
                _closeRequested = false;
            }
        }
    }
}
