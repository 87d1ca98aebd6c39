/*
 * Client-side import operations for MesaApi. Each method checks the Import permission, fills a
 * CBRequest slot by slot, sends it with Request, and reads typed values back out of the
 * CBResponse. Most methods send the permission check's exception straight to the caller. Failures
 * inside the try blocks go to CustomExceptionHandler.HandleException, and if that returns, the
 * method returns the default set at its start (Guid.Empty, null, false or 0). A typical import
 * runs through these calls: upload or locate a file, prepare a database and read schemas, preview
 * pages, prepare a mapping, commit it and optionally delete data or tables afterwards.
 */
namespace Mesa
{
using System;
using System.Collections.Generic;
using System.Data;

using Mesa;
using MesaUtilities;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;


    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        /// <summary>
        /// Sends the mapping, file id and database name for a prepare step and returns the
        /// pre-import id the server issues; that id is what Import_Commit takes as importId. It
        /// returns Guid.Empty, and addedClasses stays null, when Request reports failure or an
        /// exception is handled.
        /// </summary>
        public Guid Import_Prepare(MappingObject mappingObject, Guid importFileId, string databaseName, out DataTable addedClasses)
        {
            Guid returnValue = Guid.Empty;
            // The out parameter is assigned before the rights check so it is definitely set on
            // every path, including the throw.
            addedClasses = null;

            // The permission check sits outside the try, so this exception reaches the caller
            // directly instead of passing through CustomExceptionHandler.
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                // The request is sized by the Count member of its parameter enum, and each
                // SetRequestParam below writes one named slot of that size.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_Prepare, (int)RequestResponseParameters.RequestParms_Set_ImportPrepare.Count);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportPrepare.ImportFileId, importFileId);     // Guid (not ImportUploadResults)
                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportPrepare.MappingObject, mappingObject);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportPrepare.DatabaseName, databaseName); 

                if (Request(request, (int)RequestResponseParameters.ResponseParms_Import_Prepare.ResponseParamsMax, out response))
                {
                    // The "as" cast yields null rather than throwing if the slot holds something
                    // other than a DataTable.
                    addedClasses = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Import_Prepare.mpResultDataTable) as DataTable;              
                    // ParseGuid converts whatever object the server put in the pre-import id slot
                    // into a Guid.
                    returnValue = MesaUtilsBase.ParseGuid(response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Import_Prepare.mpPreImportId));
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Commits an import using the id returned by Import_Prepare and hands back any fields the
        /// server reports as added. On failure addedFields remains null and nothing signals the
        /// error apart from the exception handler.
        /// </summary>
        public void Import_Commit(MappingObject mappingObject, Guid importFileId, Guid importId, out DataTable addedFields)
        {
            addedFields = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_Commit, (int)RequestResponseParameters.RequestParms_Set_ImportCommit.Count);

                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportCommit.ImportFileId, importFileId);         // Guid (not ImportUploadResults)
                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportCommit.MappingObject, mappingObject);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Set_ImportCommit.ImportId, importId);
                // The response is expected to carry one parameter, the result table read below.
                if (Request(request, 1, out response))
                {
                    addedFields = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Run_Import.mpResultDataTable) as DataTable;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

		/// <summary>
		/// Asks the server to delete the data belonging to one import id. The send result is not
		/// inspected, so the only visible sign of failure is the exception handler.
		/// </summary>
		public void ImportDeleteData(Guid importId)
		{
			CBRequest req = null;
			CBResponse rsp = null;
			try
			{
				BuildRequest(ref req, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ImportDeleteData, (int)RequestResponseParameters.RequestParams_Set_ImportDeleteData.Count);
				req.SetRequestParam(RequestResponseParameters.RequestParams_Set_ImportDeleteData.ImportId, importId);
				Request(req, out rsp);
			}
			catch (Exception e)
			{
				CustomExceptionHandler.HandleException(e, true);
			}
		}

        /// <summary>
        /// Returns the server's table of data files for the given upload type, or null if the
        /// request fails.
        /// </summary>
        public DataTable Import_GetServerDataFiles(UploadFileType typeOfImport)
        {
            DataTable returnValue = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                // This request has a single positional slot, so index 0 is the upload type.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_ServerDataFiles, 1);
                request.SetRequestParam(0, typeOfImport);
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam(0) as DataTable;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Wraps one id into a one-element list and reuses the batch delete. An empty Guid causes
        /// no request at all, and in that case no permission check runs either.
        /// </summary>
        public void Import_DeleteTable(Guid importFile, bool deleteFile)
        {
            if (importFile != Guid.Empty)
            {
                List<Guid> lstIds = new List<Guid>(1);
                lstIds.Add(importFile);
                Import_DeleteTables(lstIds, deleteFile);
            }
        }

        /// <summary>
        /// Sends the whole id list in one request, together with a flag that is passed through to
        /// the server unchanged.
        /// </summary>
        public void Import_DeleteTables(List<Guid> importFiles, bool deleteFiles)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to remove an import settings file.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_DeleteTable, (int)RequestResponseParameters.RequestParams_Set_Import_DeleteTable.Count);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_DeleteTable.ImportFiles, importFiles);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_DeleteTable.DeleteFile, deleteFiles);
                Request(request, out response);
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Removes a stored import settings file by id through a one-parameter Set request.
        /// </summary>
        public void SettingsFile_Remove(Guid guid)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to remove an import settings file.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_DeleteSettingsFile, 1);
                request.SetRequestParam(0, guid);
                Request(request, out response);
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Sends a settings object to the server and returns the id it assigns. The result is
        /// Guid.Empty when the request fails or throws.
        /// </summary>
        public Guid ImportSaveSettings(ImportSettingsFile settingsFile)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to save an import settings file.");
            }

            Guid returnValue = Guid.Empty;
            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ImportSaveSettings, 1);
                request.SetRequestParam(0, settingsFile);
                if (Request(request, 1, out response))
                {
                    returnValue = MesaUtilsBase.ParseGuid(response.GetRequestParam(0));
                }
            }
            catch (Exception e)
            {
                // The value is reset here so a half-finished assignment can never leak out when
                // the handler returns.
                returnValue = Guid.Empty;
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Loads a settings file for a given data file and database. It returns null when the
        /// request fails or the response slot does not hold an ImportSettingsFile.
        /// </summary>
        public ImportSettingsFile ImportLoadSettings(Guid settingsFileId, Guid dataFileId, string databaseName)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to load an import settings file.");
            }

            ImportSettingsFile returnValue = null;
            CBRequest request = null;
            CBResponse response = null;

            try
			{
				// The literal 3 must match the three named slots set below; a fourth
				// SetRequestParam would need a larger request.
				BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ImportLoadSettings, 3);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_ImportLoadSettings.SettingsFileId, settingsFileId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_ImportLoadSettings.DataFileId, dataFileId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_ImportLoadSettings.DatabaseName, databaseName);
				if (Request(request, (int)RequestResponseParameters.ResponseParams_Get_ImportLoadSettings.Count, out response))
				{
					returnValue = response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_ImportLoadSettings.ImportSettingsFile) as ImportSettingsFile;
				}
			}
			catch (Exception e)
			{
				CustomExceptionHandler.HandleException(e, true);
			}

            return returnValue;
        }

        /// <summary>
        /// Lists the settings files stored on the server for one upload type; it follows the same
        /// single-slot pattern as Import_GetServerDataFiles.
        /// </summary>
        public DataTable Import_GetServerSettingsFiles(UploadFileType typeOfImport)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to view import settings files.");
            }

            DataTable returnValue = null;

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_ServerSettingsFiles, 1);
                request.SetRequestParam(0, typeOfImport);
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam(0) as DataTable;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Asks the server whether a file with this path, size and upload type is already known,
        /// and returns its id or Guid.Empty. There is no try block here, so every failure reaches
        /// the caller unhandled, including an InvalidCastException from the casts below.
        /// </summary>
        public Guid ImportFileExists(string filePath, long fileSize, UploadFileType typeOfImport, out int nextByte)
        {
            Guid returnValue = Guid.Empty;
            // nextByte stays 0 unless the server returns a non-empty id.
            nextByte = 0;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to check if an import file exists.");
            }

            CBRequest request = null;
            CBResponse response = null;

            BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ImportFileExists, 3);
            request.SetRequestParam(0, filePath);
            request.SetRequestParam(1, fileSize);
            request.SetRequestParam(2, typeOfImport);
            if (Request(request, (int)RequestResponseParameters.ResponseParms_Get_ImportFileExists.Count, out response))
            {
                // The direct (Guid) cast requires the slot to hold a boxed Guid; a null slot would
                // throw rather than give Guid.Empty.
                returnValue = (Guid)response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Get_ImportFileExists.Id);
                if (returnValue != Guid.Empty)
                {
                    // Read only for a known file, because the server's byte position is meaningful
                    // only when the id refers to an existing file.
                    nextByte = (int)response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Get_ImportFileExists.NextByte);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Requests a page of rows from an import data table
        /// </summary>
        public DataTable Import_GetDataPage(string database, string dataTable, int firstRecord, int pageSize)
        {
            // Sends the table name, the first record and the page size, so a caller can walk the
            // table by adding pageSize to firstRecord, for example 0, 100, 200 with a page size of
            // 100.
            DataTable returnValue = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to view import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                // The four slots are positional: 0 database, 1 table, 2 first record, 3 page size.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_GetDataPage, 4);
                request.SetRequestParam(0, database);
                request.SetRequestParam(1, dataTable);
                request.SetRequestParam(2, firstRecord);
                request.SetRequestParam(3, pageSize);
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam(0) as DataTable;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Requests a sorted page of rows from an import data table
        /// </summary>
        public DataTable Import_GetSortedDataPage(string database, string dataTable, int pageSize, List<FieldExpression> sortColumns)
        {
            // Unlike Import_GetDataPage, this request has no first-record slot: slot 2 is the page
            // size and slot 3 is the list of sort columns.
            DataTable returnValue = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to view import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_GetSortedDataPage, 4);
                request.SetRequestParam(0, database);
                request.SetRequestParam(1, dataTable);
                request.SetRequestParam(2, pageSize);
                request.SetRequestParam(3, sortColumns);
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam(0) as DataTable;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Uploads a data file into SQL
        /// </summary>
        /// <param name="saveLogin">True to save the Login as an Admin database connection</param>
        public ImportUploadResults Import_UploadFileToSQL(Guid importFileId, UploadFileType typeOfImport, string userName, string password, bool saveLogin)
        {
            // Uploads a registered import file into SQL, optionally with admin credentials. There
            // is no try block here, so errors from BuildRequest, encryption or Request reach the
            // caller directly.
            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to remove an import settings file.");
            }

            // This overload of BuildRequest returns the request instead of filling a ref
            // parameter.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_UploadFileToSQL, 5);

            string encUserName = string.Empty;
            // Null or empty credentials are sent as string.Empty; only non-empty values are
            // encrypted with the DPAPI helper before being placed in the request.
            if ((userName != null) && (userName.Length > 0))
            {
                encUserName = MesaSecurity.EncryptionHelper.GetEncryptedDPAPIString(userName, "ADMIN_DB_KEY_PLACEHOLDER");
            }

            string encPassword = string.Empty;
            if ((password != null) && (password.Length > 0))
            {
                encPassword = MesaSecurity.EncryptionHelper.GetEncryptedDPAPIString(password, "ADMIN_DB_KEY_PLACEHOLDER");
            }

            request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_UploadFileToSQL.ImportFileId, importFileId);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_UploadFileToSQL.TypeOfImport, typeOfImport);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_UploadFileToSQL.EncryptedUserName, encUserName);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_UploadFileToSQL.EncryptedPassword, encPassword);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_UploadFileToSQL.SaveLogin, saveLogin);
            CBResponse response;
            // The boolean result of Request is ignored, and the upload result is read straight
            // from slot 0.
            Request(request, out response);

            return response.GetRequestParam(0) as ImportUploadResults;
        }

        /// <summary>
        /// Creates an ImportTables and overwrites the database name with the one returned by the server
        /// </summary>
        public void Import_PrepareDatabase(Guid importFileId, UploadFileType typeOfImport, ref string databaseName, out ImportTables tableList)
        {
            // Sends the file id, upload type and requested database name. On success it replaces
            // the caller's databaseName with the name the server returns; on failure databaseName
            // keeps the value it had and tableList stays null.
            tableList = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to remove an import settings file.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_Import_PrepareDatabase, 3);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_PrepareDatabase.ImportFileId, importFileId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_PrepareDatabase.TypeOfImport, typeOfImport);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_Import_PrepareDatabase.DatabaseName, databaseName);
                // Two response slots are expected: the table list and the database name.
                if (Request(request, 2, out response))
                {
                    tableList = response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Set_Import_PrepareDatabase.TableList) as ImportTables;
                    // ParseString turns the server's object into a string, and that value
                    // overwrites the ref argument.
                    databaseName = MesaUtilsBase.ParseString(response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Set_Import_PrepareDatabase.DatabaseName));
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Gets the csv data file from the server and gets a list of FieldExpressions, 1 per column
        /// </summary>
        public List<FieldExpression> Import_GetCsvFileSchema(Guid importFileId, out int rowCount)
        {
            if (!HasSecurityRights(UserPermissions.Import))
            {
                // This method throws SecurityException, while the other methods in this file throw
                // a plain Exception for the same missing right.
                throw new SecurityException("You do not have rights to import data.");
            }

            // There is no try block, so transport and cast errors reach the caller directly.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_SchemaFromCsvServerFile, 1);
            request.SetRequestParam(0, importFileId);
            CBResponse response = null;
            Request(request, out response);
            // Slot 1 carries the row count, and 0 is used when it cannot be read as an int. For
            // example, a 500-row file gives rowCount = 500, and a missing value gives 0.
            rowCount = response.GetRequestParamInt(1, 0);
            return response.GetRequestParam(0) as List<FieldExpression>;
        }

        /// <summary>
        /// Gets the dbf data file from the server and gets a list of FieldExpressions, 1 per column
        /// </summary>
        public void Import_GetDbfFileSchema(Guid importFileId, out List<FieldExpression> columnList, out int rowCount)
        {
            // Both outputs get defaults first, so a failed or failing request yields columnList
            // null and rowCount 0.
            columnList = null;
            rowCount = 0;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_SchemaFromDbfServerFile, 1);
                request.SetRequestParam(0, importFileId);
                if (Request(request, 2, out response))
                {
                    columnList = response.GetRequestParam(0) as List<FieldExpression>;
                    // ParseInteger falls back to 0 when the row-count slot cannot be parsed.
                    rowCount = MesaUtilsBase.ParseInteger(response.GetRequestParam(1), 0);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Return the column list for a table within the given database
        /// </summary>
        public void Import_GetDataTableSchema(string database, ImportTables tableList, string tableName, out List<FieldExpression> columnList, out int rowCount)
        {
            // Works like the DBF schema call but targets a table inside a prepared database, and
            // sends the ImportTables produced by Import_PrepareDatabase along with the table name.
            columnList = null;
            rowCount = 0;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_Import_GetDataTableSchema, 3);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_Import_GetDataTableSchema.DatabaseName, database);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_Import_GetDataTableSchema.TableList, tableList);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_Import_GetDataTableSchema.ImportDataTable, tableName);
                if (Request(request, 2, out response))
                {
                    columnList = response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_Import_GetDataTableSchema.ColumnList) as List<FieldExpression>;
                    rowCount = MesaUtilsBase.ParseInteger(response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_Import_GetDataTableSchema.RowCount), 0);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Get a list of values for a group by field
        /// </summary>
        public List<string> ImportGetGroupByFieldValues(string database, ImportLink link)
        {
            // Sends the database name and an ImportLink, and returns the server's value list or
            // null on failure.
            List<string> returnValue = null;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ImportGetGroupByFieldValues, 2);
                request.SetRequestParam(0, database);
                request.SetRequestParam(1, link);
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam(0) as List<string>;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Parameterless overload: both credentials are empty strings, so the request carries empty
        /// values with no encryption applied.
        /// </summary>
        public bool ImportServerCanRestoreActData()
        {
            return ImportServerCanRestoreActData(string.Empty, string.Empty);
        }

        /// <summary>
        /// Asks the server whether it can restore this data with the given credentials, and returns
        /// false on any failure.
        /// </summary>
        public bool ImportServerCanRestoreActData(string userName, string password)
        {
            bool returnValue = false;

            if (!HasSecurityRights(UserPermissions.Import))
            {
                throw new Exception("You do not have rights to import data.");
            }

            CBRequest request = null;
            CBResponse response = null;

            try
            {
                // The request is built before the credentials are encrypted, so an encryption
                // error is also caught below.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ImportServerCanRestoreActData, 2);

                string encUserName = string.Empty;
                if ((userName != null) && (userName.Length > 0))
                {
                    encUserName = MesaSecurity.EncryptionHelper.GetEncryptedDPAPIString(userName, "ADMIN_DB_KEY_PLACEHOLDER");
                }

                string encPassword = string.Empty;
                if ((password != null) && (password.Length > 0))
                {
                    encPassword = MesaSecurity.EncryptionHelper.GetEncryptedDPAPIString(password, "ADMIN_DB_KEY_PLACEHOLDER");
                }

                request.SetRequestParam(0, encUserName);
                request.SetRequestParam(1, encPassword);
                if (Request(request, 1, out response))
                {
                    // ParseBoolean falls back to false if the slot is missing or not a boolean.
                    returnValue = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Sends a Set request with no parameters and no permission check.
        /// </summary>
        public void FixDuplicateLinkedFields()
        {
            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_FixDuplicateLinkedFields, 0);
                // This overload of Request is called without reading a response.
                Request(request);
            }
            catch (NotSupportedException)
            {
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }
        }

        /// <summary>
        /// Runs server-side validation of a mapping and returns the list of data errors. The
        /// progress id is placed in its own request slot, and there is no try block, so failures
        /// reach the caller.
        /// </summary>
        public List<ImportDataError> ValidateImportData(MappingObject map, Guid progressId)
        {
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_ValidateImport, 2);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Run_ValidateImport.MappingObject, map);
            request.SetRequestParam(RequestResponseParameters.RequestParams_Run_ValidateImport.ProgressReportingId, progressId);

            CBResponse response;
            Request(request, out response);
            // The generic GetRequestParam reads the error list from the named response slot.
            return response.GetRequestParam<List<ImportDataError>>(RequestResponseParameters.ResponseParms_Run_ValidateImport.mpUnknownId);
        }
    }
}
