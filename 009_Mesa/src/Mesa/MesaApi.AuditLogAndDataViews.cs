/*
 * Exposes audit log queries, file uploads, field updates, data views and quick search, mostly as
 * thin calls into the request manager or as CBRequests built with BuildRequest, filled by
 * parameter index and sent through Request. Many methods catch exceptions, pass them to
 * CustomExceptionHandler and then return a fallback such as false, Guid.Empty, null or 0, or
 * return the exception message, where an empty string means success. Some calls depend on order:
 * the audit filters produce a result set ID that the page fetches require, PrepareForFileUpload
 * comes before UploadFile, and the lookup helpers all route through FindOperation. Comma-separated
 * field chains, whose bracketed nodes name object types, are resolved node by node into schema
 * items.
 */
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using Domain;
using FindObject;
using Models;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Mesa
{
    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        #region Misc

        /// <summary>
        /// The download state and buffer are passed by reference, so the request manager may update
        /// both; no exception handling is added here, so failures reach the caller.
        /// </summary>
        public int FileRead(ref MesaFile downloadFile, ref byte[] buffer, int bytesToRead)
        {
            return _requestManager.FileRead(ref downloadFile, ref buffer, bytesToRead);
        }

        public MesaFile EmailAttachmentDownload(EmailAttachmentInfo attachmentToDownload, long nextByteToRead)
        {
            // Stays null unless the request manager returns a file; when the call throws, the
            // exception goes to the handler and this null is returned.
            MesaFile rval = null;
            try
            {
                return _requestManager.EmailAttachmentDownload(attachmentToDownload, nextByteToRead);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return rval;
        }

        public int GetEmailSizeLimit()
        {
            try
            {
                // The request manager's value is cast to int; if the call throws, the handler runs
                // and the method falls through to return 0, so 0 also stands for a failed lookup.
                return (int)_requestManager.GetEmailSizeLimit();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return 0;
        }

        /// <summary>
        /// Returns true if the current logged in user has an ALLOW setting for all requested rights.
        /// Note that ALLOW OVERRIDE *is* applied if you request any rights with that setting.
        /// </summary>
        public bool IsAuthorized(Guid objectId, params SecurityRights[] rights)
        {
            // Delegates with objectType 0, so both overloads share one path, including the admin
            // shortcut and the ArgumentException for rights that carry no setting bits.
            return this.IsAuthorized(objectId, 0, rights);
        }

        /// <summary>
        /// Returns true if the current logged in user has an ALLOW setting for all requested rights.
        /// Note that ALLOW OVERRIDE *is* applied if you request any rights with that setting.
        /// objectId may be empty, and the system will determine if the user is authorized for the object type.
        /// (Generally for Create events.)
        /// </summary>
        public bool IsAuthorized(Guid objectId, int objectType, params SecurityRights[] rights)
        {
            try
            {
                // First see if the user is an admin.  If so, there is no reason to check anymore.
                if (IsUserAdmin()) { return true; }

                // A null params array yields false, but an empty array passes this check and then
                // fails the setting test below with an ArgumentException.
                if (rights == null) { return false; }

                // nRights starts with no bits set and collects only the four setting bits reported
                // in the requested values; no other bits of those values are copied into it. For
                // example, one value carrying Allow and another carrying Deny send Allow | Deny.
                int nRights = (int)SecurityRights.None;

                foreach (SecurityRights right in rights)
                {
                    if (((int)right).EnumHasSetting(SecurityRights.AllowOverride)) { nRights |= (int)SecurityRights.AllowOverride; }
                    if (((int)right).EnumHasSetting(SecurityRights.Deny)) { nRights |= (int)SecurityRights.Deny; }
                    if (((int)right).EnumHasSetting(SecurityRights.Set)) { nRights |= (int)SecurityRights.Set; }
                    if (((int)right).EnumHasSetting(SecurityRights.Allow)) { nRights |= (int)SecurityRights.Allow; }
                }

                // Reached when no requested value carries any of the four settings; the throw
                // happens inside the try, so it goes through HandleException like any other
                // failure instead of returning straight to the caller.
                if (nRights == (int)SecurityRights.None)
                {
                    throw new ArgumentException(@"Invalid security rights passed.  This method can only check for ALLOW rights.", "rights");
                }

                // The combined setting bits, the object ID and the object type are sent; an empty
                // objectId is passed as is.
                return _requestManager.IsAuthorized(objectId, objectType, nRights);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return false;
        }

        #endregion Misc

        #region Audit Log

        /// <summary>
        /// Creates an audit log result view based on the given filters.
        /// Returns the ID of the result set for use later in fetching pages of
        /// data from it.
        /// </summary>
        public Guid AuditLogFilterLog(Guid objectid, Guid userId, int objectType,
                                            DateTime minDate, DateTime maxDate,
                                            List<AuditLogSortCriteria> sortCriteria,
                                            out int totalRowCount)
        {
            // Assigned first because an out parameter must be set on every path; it stays 0 when
            // the request fails or an exception is caught.
            totalRowCount = 0;

            try
            {
                CBResponse response = null;
                // Builds a Run request for the filter method with room for six parameters, the six
                // values set below.
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_AuditLogFilterLog, 6);

                // All dates passed to the server need to be in UTC
                // because they are converted from UTC in the stored procedure before being used.
                if (minDate > SqlMinimumDate && minDate != DateTime.MaxValue) { minDate = minDate.ToUniversalTime(); }
                // Each bound is converted only when it lies strictly above SqlMinimumDate and is
                // not DateTime.MaxValue, so those sentinels reach the server unchanged; a
                // local-kind 14:00 in a UTC+2 zone is sent as 12:00 UTC.
                if (maxDate > SqlMinimumDate && maxDate != DateTime.MaxValue) { maxDate = maxDate.ToUniversalTime(); }

                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.ObjectId, objectid);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.UserId, userId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.ObjectType, objectType);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.MinDate, minDate);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.MaxDate, maxDate);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.SortCriteria, sortCriteria);

                // When Request returns false, nothing is read and the method falls through to
                // Guid.Empty with totalRowCount still 0.
                if (this.Request(request, 2, out response))
                {
                    // -1 is passed as the fallback, so a successful reply without a count sets
                    // totalRowCount to -1 rather than 0.
                    totalRowCount = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_AuditLogFilterLog.TotalRowCount, -1);
                    // This ID is the one AuditLogGetLogPage needs to page through the filtered
                    // rows.
                    return response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_AuditLogFilterLog.ResultSetId);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return Guid.Empty;
        }


        /// <summary>
        /// Creates an audit log result view based on the given filters.
        /// Returns the ID of the result set for use later in fetching pages of
        /// data from it.
        /// </summary>
        public Guid AuditLogFilterDeleteLog(Guid userId, int objectType,
                                                   DateTime minDate, DateTime maxDate,
                                                   List<AuditLogSortCriteria> sortCriteria,
                                                   out int totalRowCount)
        {
            totalRowCount = 0;

            try
            {
                CBResponse response = null;
                // Uses the delete-log method ID but the same six-slot layout and the same
                // parameter indices as AuditLogFilterLog; no object ID is set here.
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_AuditLogFilterDeleteLog, 6);

                // All dates passed to the server need to be in UTC
                // because they are converted from UTC in the stored procedure before being used.
                if (minDate > SqlMinimumDate && minDate != DateTime.MaxValue) { minDate = minDate.ToUniversalTime(); }
                // Same UTC rule as AuditLogFilterLog: bounds at or below SqlMinimumDate, and
                // DateTime.MaxValue, are sent unchanged.
                if (maxDate > SqlMinimumDate && maxDate != DateTime.MaxValue) { maxDate = maxDate.ToUniversalTime(); }

                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.UserId, userId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.ObjectType, objectType);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.MinDate, minDate);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.MaxDate, maxDate);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_AuditLogFilterLog.SortCriteria, sortCriteria);

                // The reply is read with the AuditLogFilterLog response indices; the returned ID
                // is the one AuditLogGetDeleteLogPage takes.
                if (this.Request(request, 2, out response))
                {
                    totalRowCount = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_AuditLogFilterLog.TotalRowCount, -1);
                    return response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_AuditLogFilterLog.ResultSetId);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Fetches a page of data from the audit log result set with the given ID.
        /// Analytics are NOT returned just raw results.
        /// </summary>
        public DataTable AuditLogGetLogPage(Guid resultSetId, int minRow, int pageSize)
        {
            // An empty ID is rejected before the try, so this ArgumentOutOfRangeException reaches
            // the caller directly instead of going through CustomExceptionHandler.
            if (resultSetId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("resultSetId", "Invalid audit log result set ID provided.");
            }

            try
            {
                CBResponse response = null;
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_AuditLogGetLogPage, 3);

                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.ResultSetId, resultSetId);
                // minRow and pageSize are forwarded without any range check here.
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.MinRow, minRow);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.PageSize, pageSize);

                // The page table is returned only when the request succeeds; a failed request and
                // a caught exception both end at return null.
                if (this.Request(request, 1, out response))
                {
                    return response.GetRequestParam<DataTable>(RequestResponseParameters.ResponseParms_Get_AuditLogGetLogPage.DataPage);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return null;
        }

        /// <summary>
        /// Fetches a page of data from the deleted records audit log result set with the given ID.
        /// Analytics are NOT returned just raw results.
        /// </summary>
        public DataTable AuditLogGetDeleteLogPage(Guid resultSetId, int minRow, int pageSize)
        {
            // Same early rejection of an empty ID as AuditLogGetLogPage, outside the try.
            if (resultSetId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("resultSetId", "Invalid audit log result set ID provided.");
            }

            try
            {
                CBResponse response = null;
                // Differs from AuditLogGetLogPage only in the method ID; the parameter and
                // response indices are the normal log page ones.
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_AuditLogGetDeleteLogPage, 3);

                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.ResultSetId, resultSetId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.MinRow, minRow);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_AuditLogGetLogPage.PageSize, pageSize);

                if (this.Request(request, 1, out response))
                {
                    return response.GetRequestParam<DataTable>(RequestResponseParameters.ResponseParms_Get_AuditLogGetLogPage.DataPage);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return null;
        }

        /// <summary>
        /// Clears logs that are older than the specified date.
        /// </summary>
        public void AuditLogClearLog(DateTime maxDate)
        {
            try
            {
                // The date goes to the request manager as given; failures go to the handler, and
                // the caller gets no result either way.
                _requestManager.AuditLogClearLog(maxDate);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        #endregion Audit Log

        #region File Uploads

        public void PrepareForFileUpload(ref Guid objectId)
        {
            try
            {
                // The request manager returns the object ID to upload against, which replaces the
                // caller's value; if the call throws, the assignment never runs and objectId keeps
                // its previous value.
                objectId = _requestManager.PrepareForAttachmentUpload(objectId);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Uploads a file to the server that will be associated with an object ID when saved.
        /// Must call <see cref="PrepareForFileUpload"/> to start the upload before calling this method.
        /// </summary>
        public Guid UploadFile(MesaFile uploadFile, UploadFileType fileType)
        {
            Int32 bytesRead = 0;

            string requestResult = string.Empty;
            // BytesRemaining is recomputed from FileSize and NextByte, so an upload that already
            // advanced NextByte resumes from there, and nothing is sent when no bytes remain.
            // Example: FileSize 250,000 and NextByte 0 give chunks of 100,000, 100,000 and 50,000
            // bytes.
            uploadFile.BytesRemaining = uploadFile.FileSize - uploadFile.NextByte;
            if (uploadFile.BytesRemaining > 0)
            {
                using (FileStream uploadStream = File.OpenRead(uploadFile.FilePathAndName))
                {
                    if (uploadStream == null)
                    {
                        throw new Exception(String.Format("Could not read file:{0}{1}", Environment.NewLine, uploadFile.FilePathAndName));
                    }

                    // Seeks to NextByte so the first chunk read starts where the previous upload
                    // stopped.
                    uploadStream.Position = uploadFile.NextByte;

                    // read in 100,000 bytes at a time
                    Byte[] Buffer = new byte[100000];

                    while (uploadFile.BytesRemaining > 0)
                    {
                        // The last chunk gets a buffer sized exactly to the remainder, so with
                        // 50,000 bytes left the buffer is 50,000 long rather than 100,000 with
                        // leftover bytes from the previous chunk behind them.
                        if (uploadFile.BytesRemaining < 100000)
                        {
                            Buffer = new byte[(Int32)uploadFile.BytesRemaining];
                        }

                        bytesRead = uploadStream.Read(Buffer, 0, Buffer.Length);
                        uploadFile.numberofUncompressedBytes = bytesRead;
                        // The MesaFile carries the chunk itself: the bytes, the count actually
                        // read and the advanced NextByte are all set before MesaUploadMakeRequest
                        // reads them.
                        uploadFile.FileContents_Bytes = Buffer;
                        uploadFile.NextByte += bytesRead;
                        requestResult = MesaUploadMakeRequest(uploadFile, fileType);

                        // MesaUploadMakeRequest reports failure as a non-empty message rather than
                        // an exception; turning it into an exception here ends the loop and leaves
                        // the method, since UploadFile has no catch of its own.
                        if (!String.IsNullOrEmpty(requestResult))
                        {
                            throw new Exception(requestResult);
                        }
                        uploadFile.BytesRemaining = uploadFile.BytesRemaining - bytesRead;
                    }
                }
            }
            // Returns the object ID the chunks were sent under, which this method reads from the
            // MesaFile but never changes.
            return uploadFile.MesaObjId;
        }

        /// <summary>
        /// Makes an upload request
        /// </summary>
        public string MesaUploadMakeRequest(MesaFile mesaFile, UploadFileType typeOfImport)
        {
            // A null file yields this message instead of an exception, and an empty string is
            // returned on success, so callers test the result for emptiness.
            if (mesaFile == null) { return "Invalid file management object.  Nothing done."; }

            string rval = string.Empty;
            try
            {
                // Each call sends one chunk: the buffer, the number of valid bytes in it and the
                // file path, keyed by the object ID.
                _requestManager.UploadAttachmentBytes(mesaFile.MesaObjId, typeOfImport, mesaFile.FileContents_Bytes, mesaFile.numberofUncompressedBytes, mesaFile.FilePathAndName);
            }
            catch (Exception ex)
            {
                // The exception goes to the handler without the second argument the other wrappers
                // pass, and its message becomes the return value.
                CustomExceptionHandler.HandleException(ex);
                rval = ex.Message;
            }
            return rval;
        }

        #endregion File Uploads

        #region Data Dictionary

        /// <summary>
        /// Sets given fields for the specified objects to a given value.
        /// </summary>
        public void SetFieldValues(string objectIds, int objectType, int parentFieldType, int itemType, Object value)
        {
            try
            {
                // Forwarded unchanged; errors go to the handler and the caller gets no result.
                _requestManager.SetFieldValues(objectIds, objectType, parentFieldType, itemType, value);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        #endregion Data Dictionary

        #region Dataview

        public string DataViewGet(int objecttype, ref DataSet dsDataView, ref bool isDefault)
        {
            string message = string.Empty;
            try
            {
                // The data set and default flag are passed by reference for the request manager to
                // fill; the returned string is empty on success and holds the exception message
                // otherwise.
                _requestManager.Get_DataView(objecttype, ref dsDataView, ref isDefault);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewClear(int objectType)
        {
            // These locals exist only to satisfy the ref parameters of DataViewOperation; whatever
            // it writes into them is discarded and only the message is returned.
            Int32 outInt = -1;
            Guid outGuid = Guid.Empty;
            DateTime outDate = DateTime.MinValue;
            string outVarChar = string.Empty;
            DataSet outDataSet = new DataSet();
            // The clear is a DataViewOperation call with the clear code and the object type in
            // argint1; the other arguments are -1, empty GUIDs, MinValue dates and empty strings.
            return this.DataViewOperation((int)FindObject.FindObject.DataViewOperation.DataViewClear, objectType, -1, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, string.Empty, string.Empty, ref outDataSet, ref outInt, ref outGuid, ref outDate, ref outVarChar);
        }

        #endregion Dataview

        #region QuickSearch

        public string Find(string args, string filter, int pageSize, ref Guid searchid, ref int totalPages)
        {
            string message = string.Empty;
            try
            {
                // args goes to the stored query call with an empty second argument; the result's
                // set ID and count are copied into the ref parameters, which keep their old values
                // if the call throws.
                CBChartFindResultsResponse result = _requestManager.RunStoredQueryForOutlook(args, string.Empty);
                searchid = result.resultSetId;
                totalPages = result.resultsCount;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string FindOperation(
            int operation,
            int argint1,
            int argint2,
            Guid argguid1,
            Guid argguid2,
            DateTime argdate1,
            DateTime argdate2,
            string argvarchar1,
            string argvarchar2,
            ref DataSet dsResults,
            ref Int32 outint,
            ref Guid outguid,
            ref DateTime outdatetime,
            ref string outvarchar
            )
        {
            string message = string.Empty;
            try
            {
                if (operation == (int)FindObject.FindObject.Operation.GetAutoCompleteSugestions)
                {
                    // Every % is removed from the hint before it is sent. This means the trailing %
                    // that LookupGetAutoCompleteSugestions appends does not reach the server. Only
                    // argint1 and argvarchar1 are forwarded; the out values are left as passed in.
                    dsResults = _requestManager.Get_AutoCompleteOutlook(argint1, argvarchar1.Replace("%", ""));
                    return message;
                }
                // The other operations go to the server's find operation; its reply has the layout of
                // the data view operation's reply.
                CBRequest request = null;
                CBResponse response = null;
                // The request is sized from the Count member of the find parameter enum, one slot
                // per index set below.
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_FindOperation, (int)RequestResponseParameters.RequestParms_FindOperation.Count);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.Operation, operation);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgInt1, argint1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgInt2, argint2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgGuid1, argguid1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgGuid2, argguid2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgDateTime1, argdate1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgDateTime2, argdate2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgVarChar1, argvarchar1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_FindOperation.ArgVarChar2, argvarchar2);
                // The ref outputs are overwritten only when Request succeeds; otherwise they keep
                // the values the caller passed, so the helpers below then return their initial -1,
                // Guid.Empty, MinValue or empty string.
                if (this.Request(request, 5, out response))
                {
                    dsResults = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.DataSet) as DataSet;
                    // Each output is parsed with a fallback, -1 for the integer; a missing data
                    // set, or a value that is not a DataSet, gives null through the as cast.
                    outint = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutInt).ParseInteger(-1);
                    outguid = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutGuid).ParseGuid();
                    outdatetime = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutDate).ParseDate();
                    outvarchar = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutVarchar).ParseString();
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string QuickViewOperation(
            int operation,
            int argint1,
            int argint2,
            Guid argguid1,
            Guid argguid2,
            DateTime argdate1,
            DateTime argdate2,
            string argvarchar1,
            string argvarchar2,
            ref DataSet dsResults,
            ref Int32 outint,
            ref Guid outguid,
            ref DateTime outdatetime,
            ref string outvarchar
            )
        {
            string message = string.Empty;
            try
            {
                // Unlike FindOperation and DataViewOperation, this hands every argument to the
                // request manager, which fills the ref outputs and returns the data set; the
                // returned string only carries an exception message.
                dsResults = _requestManager.QuickViewOperation(operation, argint1, argint2, argguid1, argguid2, argdate1, argdate2, argvarchar1, argvarchar2, ref outint, ref outguid, ref outdatetime, ref outvarchar);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewOperation(
            int operation,
            int argint1,
            int argint2,
            Guid argguid1,
            Guid argguid2,
            DateTime argdate1,
            DateTime argdate2,
            string argvarchar1,
            string argvarchar2,
            ref DataSet dsResults,
            ref Int32 outint,
            ref Guid outguid,
            ref DateTime outdatetime,
            ref string outvarchar
            )
        {
            string message = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                // Same request shape as FindOperation but under the data view method ID and its
                // own parameter indices.
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_DataViewOperation, 13);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.Operation, operation);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgInt1, argint1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgInt2, argint2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgGuid1, argguid1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgGuid2, argguid2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgDateTime1, argdate1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgDateTime2, argdate2);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgVarChar1, argvarchar1);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewOperation.ArgVarChar2, argvarchar2);
                // As in FindOperation, the outputs change only on success; DataViewClear discards
                // them in any case.
                if (this.Request(request, 5, out response))
                {
                    dsResults = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.DataSet) as DataSet;
                    outint = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutInt).ParseInteger(-1);
                    outguid = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutGuid).ParseGuid();
                    outdatetime = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutDate).ParseDate();
                    outvarchar = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewOperation.OutVarchar).ParseString();
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string FindGetPage(Guid searchid, Int32 nPageSize, Int32 nPageNbr, ref DataSet dsPage)
        {
            string message = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_FindGetPage, 3);
                // A null dsPage is replaced by an empty DataSet before the request, so a failed
                // request leaves the caller with an empty set rather than null; a successful reply
                // is assigned through an as cast and can still be null.
                if (dsPage == null) { dsPage = new DataSet(); }
                // Parameters are set by position: 0 the search ID, 1 the page size, 2 the page
                // number.
                request.SetRequestParam(0, searchid);
                request.SetRequestParam(1, nPageSize);
                request.SetRequestParam(2, nPageNbr);

                if (this.Request(request, 1, out response))
                {
                    dsPage = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_FindGetPage.PagedResults) as DataSet;
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public DataSet LookupGetAutoCompleteSugestions(int objectType, string hint)
        {
            Int32 outInt = -1;
            Guid outGuid = Guid.Empty;
            DateTime outDate = DateTime.MinValue;
            string outVarChar = String.Empty;
            // Starts null and stays null when FindOperation fails, since its message is discarded
            // here.
            DataSet outDataSet = null;
            this.FindOperation(
                (int)FindObject.FindObject.Operation.GetAutoCompleteSugestions,
                objectType,
                -1,
                Guid.Empty,
                Guid.Empty,
                DateTime.MinValue,
                DateTime.MinValue,
                hint + "%",
                String.Empty,
                ref outDataSet,
                ref outInt,
                ref outGuid,
                ref outDate,
                ref outVarChar);

            return outDataSet;
        }

        public string LookupGetScrollHint(int objectType, Guid searchID, int rowNbr)
        {
            Int32 outInt = -1;
            Guid outGuid = Guid.Empty;
            DateTime outDate = DateTime.MinValue;
            string outVarChar = String.Empty;
            DataSet outDataSet = null;
            // For the scroll hint the row number goes in argint1 and the object type in argint2,
            // the reverse of the autocomplete call, with the search ID in argguid1.
            this.FindOperation(
                (int)FindObject.FindObject.Operation.GetScrollHint,
                rowNbr,
                objectType,
                searchID,
                Guid.Empty,
                DateTime.MinValue,
                DateTime.MinValue,
                String.Empty,
                String.Empty,
                ref outDataSet,
                ref outInt,
                ref outGuid,
                ref outDate,
                ref outVarChar);

            // The hint comes back in the string output; it stays String.Empty when the request
            // fails.
            return outVarChar;
        }

        public Int32 FindResultsGetCount(Guid findResultsID)
        {
            Int32 outInt = -1;
            Guid outGuid = Guid.Empty;
            DateTime outDate = DateTime.MinValue;
            string outVarChar = string.Empty;
            DataSet outDataSet = null;
            // Only the result set ID is sent, in argguid1; the count arrives in the integer
            // output.
            this.FindOperation((int)FindObject.FindObject.Operation.GetResultsCount,
                0,
                0,
                findResultsID,
                Guid.Empty,
                DateTime.MinValue,
                DateTime.MinValue,
                string.Empty,
                string.Empty,
                ref outDataSet,
                ref outInt,
                ref outGuid,
                ref outDate,
                ref outVarChar);

            // -1 results from a failed request or a count the parser could not read.
            return outInt;
        }

        public Guid FindResultsClone(Guid resultsID)
        {
            Guid outGuid = Guid.Empty;
            Int32 outInt = -1;
            DateTime outDate = DateTime.MinValue;
            string outVarChar = string.Empty;
            DataSet outDataSet = null;

            // The current user's ID is read from the OutlookRequestManager singleton and sent as
            // the second GUID, next to the source result set ID.
            this.FindOperation((int)FindObject.FindObject.Operation.CloneResults,
                0,
                0,
                resultsID,
                global::MesaApi.OutlookRequestManager.Instance.UserData.UserId,
                DateTime.MinValue,
                DateTime.MinValue,
                string.Empty,
                string.Empty,
                ref outDataSet,
                ref outInt,
                ref outGuid,
                ref outDate,
                ref outVarChar);
            // The clone's ID comes back in the GUID output; Guid.Empty is returned when the
            // request fails.
            return outGuid;
        }

        public string DropUserResults()
        {
            string message = string.Empty;
            // Returns at once with an empty message when not logged in, so nothing is sent.
            if (!LoggedIn) { return message; }
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                // Builds a Logout request with no parameters and sends it; the reply is not
                // examined, so only an exception produces a message.
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Logout, RequestResponseParameters.RequestMethodId.Logout_Logout, 0);
                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string FindClearResults(Guid searchid)
        {
            string message = string.Empty;
            try
            {
                // The request manager does the clear; the message is empty on success.
                _requestManager.ClearResultSet(searchid);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewGetQuickFields(int objecttype, ref List<Field> fields)
        {
            string message = string.Empty;
            // FindObject is constructed before the try, so an exception from its constructor
            // reaches the caller instead of becoming the returned message.
            FindObject.FindObject fo = new FindObject.FindObject(objecttype, this);
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_FindGetCommonFields, 1);
                request.SetRequestParam(0, objecttype);
                // Rows are appended to the caller's list, which must be non-null and is not
                // cleared first.
                if (this.Request(request, 1, out response))
                {
                    DataSet dsData = new DataSet();
                    dsData = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewGetQuickFields.DataView) as DataSet;
                    // Any table count other than one ends the method with an empty message and no
                    // fields added; a reply value that is not a DataSet makes dsData null, and the
                    // exception from reading Tables becomes the message.
                    if (dsData.Tables.Count != 1) { return string.Empty; }
                    foreach (DataRow row in dsData.Tables[0].Rows)
                    {
                        FindObject.Field field = new FindObject.Field(row);
                        // Each row's field is replaced by the instance SearchByFullFieldID finds
                        // for the same full field ID, and the row-built field is kept when none is
                        // found.
                        FindObject.Field srchField = fo.SearchByFullFieldID(field.FullFieldId);
                        if (srchField != null) { field = srchField; }
                        fields.Add(field);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewGetObjectFields(int objecttype, int nodeobjecttype, string treechain, ref List<Field> fields)
        {
            string message = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_DataViewGetObjectFields, 3);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewGetObjectFields.ObjectType, objecttype);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewGetObjectFields.NodeObjectType, nodeobjecttype);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewGetObjectFields.TreeChain, treechain);
                if (this.Request(request, 1, out response))
                {
                    DataSet dsData = new DataSet();
                    dsData = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_DataViewGetObjectFields.ObjectFields) as DataSet;
                    // Same single-table rule as DataViewGetQuickFields, but rows are added as
                    // built, with no lookup.
                    if (dsData.Tables.Count != 1) { return string.Empty; }
                    foreach (DataRow row in dsData.Tables[0].Rows)
                    {
                        FindObject.Field field = new FindObject.Field(row);
                        fields.Add(field);
                    }
                }
                // The sort runs even when the request fails, so fields already in the caller's
                // list are reordered; the order comes from Field's own comparison.
                fields.Sort();
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewSetQuickFields(int objecttype, List<Field> fields)
        {
            string message = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_DataViewCommonFields, 2);
                StringBuilder sbFFIDs = new StringBuilder();
                foreach (FindObject.Field field in fields)
                {
                    // Each field's CSV form is followed by a semicolon, and the regex below
                    // removes the final one; fields whose CSV forms are A and B become "A;B", and
                    // an empty list sends an empty string.
                    sbFFIDs.AppendFormat("{0};", field.FullFieldIdToCSV());
                }
                Regex r = new Regex(";$");
                string fullfieldids = r.Replace(sbFFIDs.ToString(), "");
                request.SetRequestParam(0, objecttype);
                request.SetRequestParam(1, fullfieldids);
                // The reply is not checked; only an exception yields a message.
                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        public string DataViewSave(int objecttype, List<Field> fields)
        {
            // The WriteCore check happens before any request, and its refusal is returned as the
            // message just like an error.
            if (!HasSecurityRights(UserPermissions.WriteCore))
            {
                return "You do not have rights to edit the search data views.";
            }
            string message = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_DataViewSelectedFields, 2);
                string data = string.Empty;
                // A null list sends an empty string, the same as an empty list.
                if (fields != null)
                {
                    StringBuilder sbFFIDs = new StringBuilder();
                    foreach (FindObject.Field field in fields)
                    {
                        // Here each field contributes ToDataViewArgs rather than its full field
                        // ID, joined with semicolons in the same way.
                        sbFFIDs.AppendFormat("{0};", field.ToDataViewArgs());
                    }
                    Regex r = new Regex(";$");
                    data = r.Replace(sbFFIDs.ToString(), "");
                }
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewSetSelectedFields.ObjectType, objecttype);
                request.SetRequestParam(RequestResponseParameters.RequestParms_DataViewSetSelectedFields.Args, data);
                this.Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                message = ex.Message;
            }
            return message;
        }

        private string ParentChain(string chain)
        {
            // Drops the last comma-separated node: "[5],12,7" becomes "[5],12". A chain with one
            // node, including an empty string, gives an empty result.
            string[] nodes = chain.Split(',');
            if (nodes.Length < 2) { return string.Empty; }
            int position = nodes.Length - 1;
            StringBuilder sbNewChain = new StringBuilder();
            // Rejoins nodes 0 through the second to last, putting a comma before every node but
            // the first.
            for (int i = 0; i <= position - 1; i++)
            {
                if (sbNewChain.Length == 0)
                {
                    sbNewChain.Append(nodes[i]);
                }
                else
                {
                    sbNewChain.AppendFormat(",{0}", nodes[i]);
                }
            }
            return sbNewChain.ToString();
        }

        private int GetNodeObjectType(string chain)
        {
            int rval = -1;
            // An empty chain gives -1 without splitting.
            if (chain.Length == 0) { return rval; }
            string[] nodes = chain.Split(',');
            int position = nodes.Length - 1;
            // A bracketed last node such as "[5]" names an object type and becomes the fallback
            // result 5.
            if (nodes[position].StartsWith("["))
            {
                rval = nodes[position].Replace("[", "").Replace("]", "").ParseInteger(-1);
            }
            // With two or more nodes, the last is read as an item ID and the one before, brackets
            // removed, as its type; for "[5],12" item 12 of type 5 is looked up, and its
            // LookupType is returned when found.
            if (nodes.Length > 1)
            {
                int ftids = nodes[position].ParseInteger(-1);
                int tablepos = nodes[position - 1].Replace("[", "").Replace("]", "").ParseInteger(-1);
                if (tablepos != -1 && ftids != -1)
                {
                    SchemaItem srchItem = _requestManager.ItemGet(tablepos, ftids);
                    if (srchItem != null)
                    {
                        return srchItem.LookupType;
                    }
                }
            }
            // Either -1 or the bracketed type found above, when no schema item was resolved.
            return rval;
        }

        public SchemaItem DataViewGetItemFromChain(string chain)
        {
            string[] nodes = chain.Split(',');
            // Chains with fewer than two nodes cannot name an item and give null.
            if (nodes.Length < 2)
            {
                return null;
            }
            int lastItemPosition = nodes.Length - 1;
            // A bracketed last node names an object type rather than an item, so there is no item
            // to return.
            if (nodes[lastItemPosition].StartsWith("["))
            {
                return null;
            }
            string lastObjectType = string.Empty;
            int position = lastItemPosition - 1;
            // Walks back from the second to last node to the nearest bracketed node; if none is
            // bracketed the loop runs out and node 0 supplies the starting type.
            for (; position >= 0; position--)
            {
                lastObjectType = nodes[position];
                if (lastObjectType.StartsWith("[")) { break; }
            }
            SchemaItem srchItem = null;
            int ObjectType = lastObjectType.Replace("[", "").Replace("]", "").ParseInteger(-1);
            // The forward walk starts just after the bracketed node, or at node 0 when none was
            // found.
            position++;
            // Each node is looked up under the current type, and a found item's LookupType becomes
            // the type for the next node. Example: for "[5],12,7", item 12 is read under type 5;
            // if its LookupType is 9, item 7 is read under type 9 and returned.
            for (; position < nodes.Length; position++)
            {
                int ftids = nodes[position].ParseInteger(-1);
                srchItem = _requestManager.ItemGet(ObjectType, ftids);
                if (srchItem != null)
                {
                    ObjectType = srchItem.LookupType;
                }
            }
            // Only the last lookup decides the result, so a miss on the final node gives null even
            // when earlier nodes resolved.
            return srchItem;
        }

        private bool IsAddressField(string chain)
        {
            // True only when the chain resolves to an item whose control type is Address; an
            // unresolved chain gives false.
            SchemaItem field = this.DataViewGetItemFromChain(chain);
            if (field != null)
            {
                if (field.CtrlType == (Int32)ItemCtrlType.Address)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion Dataview
    }
}
