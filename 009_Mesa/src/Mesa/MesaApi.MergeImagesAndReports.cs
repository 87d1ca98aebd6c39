/*
 * Client-side wrappers that pack arguments into a CBRequest, send it through Request, and read
 * values back from the CBResponse. They cover mail-merge template images, auto-naming text, mobile
 * forms and settings, quick views, related tabs, recordsets and reports. Image download and upload
 * move data in chunks of 32768 bytes: an info call first returns a byte[] handle, and each chunk
 * call then sends that handle together with a byte offset. Most methods catch exceptions and
 * either pass them to CustomExceptionHandler and return a default value, or return the message as
 * a string, where an empty string means success. QuickViewGetFields writes the shared _objectType
 * field, and VerifyRequiredFields reads it afterwards, so the two must run in that order.
 */
using Torlaro;
using Torlaro.RequestResponseParameters;
using RequestType = Torlaro.RequestResponseParameters.RequestType;
using Domain;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Mesa
{
	public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
	{
		#region Email Template
		/// <summary>
		/// Fetches one chunk of an image, named by the handle from the image info call, starting at
		/// nextByteToRead. It returns null when Request reports failure, or when an exception is
		/// handled and the handler returns.
		/// </summary>
		public MesaFile MailMergeDownloadImage(byte[] imagePtr, long nextByteToRead, int bytesToRead)
		{
			MesaFile file = null;

			try
			{
				CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_MailMergeDownloadImage, 3);
				request.SetRequestParam(RequestParams_Get_MailMergeDownloadImage.ImagePtr, imagePtr);
				request.SetRequestParam(RequestParams_Get_MailMergeDownloadImage.NextByteToRead, nextByteToRead);
				request.SetRequestParam(RequestParams_Get_MailMergeDownloadImage.BytesToRead, bytesToRead);

				CBResponse response = null;
				if (Request(request, 1, out response))
				{
					// The MesaFile holds the chunk bytes and BytesRead. The callers check
					// BytesRead themselves, because a non-null file can still hold no data.
					file = response.GetRequestParam<MesaFile>(ResponseParms_Get_MailMergeDownloadImage.MesaFile);
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return file;
		}

		/// <summary>
		/// Downloads a template image to a temp file and returns its path. MailMergeGetImageInfo
		/// supplies the handle, the file name and the total size. Chunks are then requested and
		/// written at their offsets until bytesLeft reaches zero.
		/// </summary>
		public string MailMergeDownloadImage(int templateId, int imageId)
		{
			long bytesLeft;
			string imageName;
			byte[] imagePtr = MailMergeGetImageInfo(templateId, imageId, out imageName, out bytesLeft);

			long nextByteToRead = 0;
			int chunkSize = 32768;
			// The cast cannot overflow because Math.Min caps the value at 32768. For example, a
			// 70000-byte image is requested as 32768, 32768 and 4464 bytes at offsets 0, 32768 and
			// 65536.
			int bytesToRead = (int)Math.Min(chunkSize, bytesLeft);

			MesaFile file = MailMergeDownloadImage(imagePtr, nextByteToRead, bytesToRead);
			// An image reported as zero bytes long asks for zero bytes, gets BytesRead of 0 and
			// throws here, so no file is created for it.
			if (file == null || file.BytesRead <= 0)
			{
				throw new Exception("Unable to find the template image on the server");
			}

			// Save the image out to disk as a temp file
			string extension = Path.GetExtension(imageName);
			// GetTempFileName creates an empty file. ChangeExtension only rewrites the path
			// string, so the image is written to a different path that ends in the extension taken
			// from imageName.
			string tempFilename = Path.GetTempFileName();
			tempFilename = Path.ChangeExtension(tempFilename, extension);

			// FileMode.Create truncates any file already at that path before the first chunk is
			// written.
			using (FileStream stream = File.Open(tempFilename, FileMode.Create))
			{
				if (stream == null) throw new Exception("Could not save template image to directory");

				// The position is set to the chunk's offset before each write, so every chunk
				// lands where the server says it belongs.
				stream.Position = nextByteToRead;

				stream.Write(file.FileContents_Bytes, 0, (int)file.BytesRead);

				// Both counters move by BytesRead rather than by bytesToRead. A chunk shorter than
				// requested is therefore followed by a request that resumes exactly where it
				// stopped.
				nextByteToRead += file.BytesRead;
				bytesLeft -= file.BytesRead;

				while (bytesLeft > 0)
				{
					bytesToRead = (int)Math.Min(chunkSize, bytesLeft);

					file = MailMergeDownloadImage(imagePtr, nextByteToRead, bytesToRead);
					// A failed later chunk throws, so the caller never gets a path to a file that
					// is shorter than the image on the server.
					if (file == null || file.BytesRead <= 0) throw new Exception("Unable to read the template image from the server");

					stream.Position = nextByteToRead;

					stream.Write(file.FileContents_Bytes, 0, (int)file.BytesRead);

					nextByteToRead += file.BytesRead;
					bytesLeft -= file.BytesRead;
				}
			}

			return tempFilename;
		}

		/// <summary>
		/// Returns the section names for an object type. When the request fails, or an exception is
		/// handled, it returns an empty list; a successful request returns whatever the response
		/// holds under SectionsList.
		/// </summary>
		public List<string> MailMergeGetTemplateSections(int objectType)
		{
			try
			{
				CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_MailMergeGetTemplateSections, 1);
				request.SetRequestParam(RequestParams_Get_MailMergeGetTemplateSections.ObjectType, objectType);

				CBResponse response = null;
				if (Request(request, 1, out response))
				{
					return response.GetRequestParam<List<string>>(ResponseParms_Get_MailMergeGetTemplateSections.SectionsList);
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return new List<string>();
		}

		/// <summary>
		/// The outcome of Request is ignored, so a failed delete reaches the caller only through
		/// whatever the exception handler does.
		/// </summary>
		public void MailMergeDeleteImage(int templateId, int imageId)
		{
			try
			{
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MailMergeDeleteImage, 2);
				request.SetRequestParam(RequestParams_Set_MailMergeDeleteImage.TemplateId, templateId);
				request.SetRequestParam(RequestParams_Set_MailMergeDeleteImage.ImageId, imageId);

				CBResponse response = null;
				Request(request, out response);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}
		}

		/// <summary>
		/// Asks the server to copy an image and returns the new image's id. It returns -1 when the
		/// request fails, the response has no usable id, or an exception is handled.
		/// </summary>
		public int MailMergeCopyImage(int templateId, int imageId)
		{
			try
			{
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MailMergeCopyImage, 2);
				request.SetRequestParam(RequestParams_Set_MailMergeCopyImage.TemplateId, templateId);
				request.SetRequestParam(RequestParams_Set_MailMergeCopyImage.ImageId, imageId);

				CBResponse response = null;
				if (Request(request, 1, out response))
					return response.GetRequestParamInt(ResponseParms_Set_MailMergeCopyImage.ImageId, -1);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return -1;
		}

		/// <summary>
		/// As with the image delete, the result of Request is ignored and nothing is returned to
		/// the caller.
		/// </summary>
		public void MailMergeDeleteTemplate(int templateId)
		{
			try
			{
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MailMergeDeleteTemplate, 1);
				request.SetRequestParam(RequestParams_Set_MailMergeDeleteTemplate.TemplateId, templateId);

				CBResponse response = null;
				Request(request, out response);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}
		}

		/// <summary>
		/// Uploads a local file as a new template image and returns the id the server assigns. A
		/// missing file throws FileNotFoundException before any server call. Otherwise the file
		/// name is registered to obtain a handle, and the bytes are then sent in chunks of 32768
		/// bytes.
		/// </summary>
		public int MailMergeUploadImage(int templateId, string filePath)
		{
			if (!File.Exists(filePath))
				throw new FileNotFoundException("Unable to find the image file to upload", filePath);


			string imageName = Path.GetFileName(filePath);
			int imageId = -1;
			// imageId stays -1 unless the info call succeeds and the response carries an id.
			byte[] imagePointer = MailMergeUploadImageInfo(templateId, imageName, out imageId);

			int bytesRead = 0;
			using (FileStream stream = File.OpenRead(filePath))
			{
				if (stream == null)
					throw new Exception(string.Format("Could not read file:{0}{1}", Environment.NewLine, filePath));

				long nextByteToRead = 0;
				// The loop is driven by the file length read at open time, not by reaching end of
				// stream.
				long bytesToUpload = stream.Length;
				byte[] buffer = new byte[32768];

				while (bytesToUpload > 0)
				{
					// The last partial chunk gets a buffer sized to the remaining bytes, so the
					// buffer sent holds file data only. For example, a 40000-byte file sends 32768
					// bytes at offset 0, then a new 7232-byte buffer at offset 32768.
					if (bytesToUpload < 32768) buffer = new byte[bytesToUpload];

					bytesRead = stream.Read(buffer, 0, buffer.Length);
					// The full buffer is sent together with the offset where it starts. A failed
					// chunk throws, which stops the loop.
					MailMergeUploadImage(imagePointer, buffer, nextByteToRead);

					// The offset advances by the bytes actually read, so the next chunk is sent to
					// the position right after the data already uploaded.
					nextByteToRead += bytesRead;
					bytesToUpload -= bytesRead;
				}
			}

			return imageId;
		}

		/// <summary>
		/// Registers the image name under the template. The new id comes from the named ImageId
		/// slot, while the upload handle is read from response slot 0 by index. On failure it
		/// returns null and imageId stays -1.
		/// </summary>
		private byte[] MailMergeUploadImageInfo(int templateId, string imageName, out int imageId)
		{
			imageId = -1;

			try
			{
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MailMergeSaveImageInfo, 2);
				request.SetRequestParam(RequestParams_Set_MailMergeSaveImageInfo.TemplateId, templateId);
				request.SetRequestParam(RequestParams_Set_MailMergeSaveImageInfo.ImageName, imageName);

				CBResponse response = null;
				if (Request(request, 2, out response))
				{
					imageId = response.GetRequestParamInt(ResponseParms_Set_MailMergeSaveImageInfo.ImageId, -1);

					return response.GetRequestParam(0) as byte[];
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return null;
		}

		/// <summary>
		/// Sends one chunk of bytes together with the image handle and the offset where the chunk
		/// starts.
		/// </summary>
		private void MailMergeUploadImage(byte[] imagePointer, byte[] imageBuffer, long nextByte)
		{
			try
			{
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MailMergeUploadImage, 3);
				request.SetRequestParam(RequestParams_Set_MailMergeUploadImage.ImagePointer, imagePointer);
				request.SetRequestParam(RequestParams_Set_MailMergeUploadImage.DataBuffer, imageBuffer);
				request.SetRequestParam(RequestParams_Set_MailMergeUploadImage.NextByte, nextByte);

				CBResponse response = null;
				Request(request, out response);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
				// Unlike the other wrappers, this one rethrows after handling the exception. That
				// is what stops the caller's upload loop on a failed chunk instead of moving on to
				// the next offset.
				throw;
			}
		}

		/// <summary>
		/// Get a list of the objects types that the system supports mail merging against
		/// </summary>
		public List<SchemaObject> MailMergeGetObjectTypes()
		{
			// The list is created before the try, so callers get an empty list rather than null on
			// any failure.
			List<SchemaObject> list = new List<SchemaObject>();

			try
			{
				CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_MailMergeGetObjectTypes, 0);

				CBResponse response = null;
				if (Request(request, 1, out response))
				{
					List<int> objList = response.GetRequestParam<List<int>>(ResponseParms_Get_MailMergeGetObjectTypes.ObjectTypeList);
					if (objList != null && objList.Count > 0)
					{
						SchemaObject schemaObj = null;
						for (int i = 0; i < objList.Count; i++)
						{
							// Each object-type id is resolved through _requestManager, and ids
							// with no schema object are dropped. The result can therefore be
							// shorter than the list the server returned.
							schemaObj = _requestManager.GetSchemaObject(objList[i]);
							if (schemaObj != null)
							{
								list.Add(schemaObj);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return list;
		}
		#endregion Email Template

		/// <summary>
		/// Get the autonaming text for the specified object
		/// </summary>
		public string AutoNamingGetText(int objectType, out bool enabled)
		{
			// enabled is false and the text is empty unless the request succeeds.
			enabled = false;

			try
			{
				CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_AutoNamingGetText, 1);
				request.SetRequestParam(RequestParams_Get_AutoNamingGetText.ObjectType, objectType);

				CBResponse response = null;
				if (Request(request, 2, out response))
				{
					enabled = response.GetRequestParamBool(ResponseParms_Get_AutoNamingGetText.Enabled, false);
					return response.GetRequestParamString(ResponseParms_Get_AutoNamingGetText.AutoNameText);
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return string.Empty;
		}


		/// <summary>
		/// Reads a mobile form; results may be replaced by the collection the server returns.
		/// </summary>
		public string MobileFormRead(Guid userID, int objecttype, ref CBFieldCollection results)
		{
			return MobileForm(CRUD_Operation.Read, userID, objecttype, ref results);
		}


		/// <summary>
		/// results is passed by value here, so the caller's variable is never reassigned. An update
		/// also never replaces fields inside MobileForm.
		/// </summary>
		public string MobileFormUpdate(Guid userID, int objecttype, CBFieldCollection results)
		{
			return MobileForm(CRUD_Operation.Update, userID, objecttype, ref results);
		}

		/// <summary>
		/// Reads or saves the fields of a type's mobile form; a read replaces fields with the
		/// server's list when it answers one.
		/// </summary>
		private string MobileForm(CRUD_Operation operation, Guid userID, int objecttype, ref CBFieldCollection fields)
		{
			try
			{
				// A Read is sent as a Get and every other operation as a Set. The operation is
				// also sent as an int parameter, so the server receives which CRUD step was meant.
				CBRequest request = BuildRequest(operation == CRUD_Operation.Read ? RequestType.Get : RequestType.Set, RequestMethodId.Crm_MobileForm, (int)RequestParams_Crm_MobileForm.Count);
				request.SetRequestParam(RequestParams_Crm_MobileForm.Operation, (int)operation);
				request.SetRequestParam(RequestParams_Crm_MobileForm.UserID, userID);
				request.SetRequestParam(RequestParams_Crm_MobileForm.ObjectType, objecttype);
				request.SetRequestParam(RequestParams_Crm_MobileForm.FieldCollection, fields);

				CBResponse response = null;
				// The fields are replaced only for a successful Read. The null-coalescing operator
				// keeps the caller's collection when the response carries none.
				if (Request(request, (int)ResponseParams_Crm_MobileForm.Count, out response) && operation == CRUD_Operation.Read)
					fields = response.GetRequestParam<CBFieldCollection>(ResponseParams_Crm_MobileForm.Results) ?? fields;
			}
			catch (Exception ex)
			{
				// The message is returned as the result; an empty string from this method means
				// the call succeeded.
				CustomExceptionHandler.HandleException(ex);
				return ex.Message;
			}
			return string.Empty;
		}


		/// <summary>
		/// Read a NotSync setting for the user and objecttype
		/// </summary>
		public string MobileSettingsRead(int objectType, string key, string defaultValue, ref string value)
		{
			// value is set to the default first, so it stays at the default when the request
			// fails, the response slot is null, or an exception is handled.
			value = defaultValue;
			string results = string.Empty;

			try
			{
				CBRequest request = null;
				CBResponse response = null;

				BuildRequest(ref request, RequestType.Get, RequestMethodId.Crm_GetMobileSettings, 2);
				request.SetRequestParam(0, objectType);
				request.SetRequestParam(1, key);

				if (Request(request, 1, out response))
				{
					object tempValue = response.GetRequestParam(0);
					if (tempValue != null)
					{
						value = tempValue.ParseString();
					}
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
				results = ex.Message;
			}

			return results;
		}

		/// <summary>
		/// Save a 'not synched' setting based on object type and key
		/// </summary>
		public void MobileSettingsSave(int objectType, string key, string value)
		{
			// There is no try/catch here, so exceptions from BuildRequest or Request reach the
			// caller, and the result of Request is ignored.
			CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Crm_SetMobileSettings, 3);
			request.SetRequestParam(0, objectType);
			request.SetRequestParam(1, key);
			request.SetRequestParam(2, value);

			Request(request);
		}



		/// <summary>
		/// Gets a recordset of Fields to show for an object, whether that be on a quickview or quickform.
		/// </summary>
		public DataSet QuickViewGetFields(int objectType, QuickFormType type)
		{
			// VerifyRequiredFields reads _objectType rather than taking a parameter, so the field
			// must be set before that call.
			_objectType = objectType;
			int newType = -1;
			Guid userId = Guid.Empty;
			DateTime value = DateTime.MinValue;
			string data = string.Empty;
			DataSet dSet = null;

			// Only dSet is used afterwards; the other ref results of the operation are discarded.
			QuickViewOperation((int)QuickViewSection.Read, objectType, (int)type, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, string.Empty, string.Empty, ref dSet, ref newType, ref userId, ref value, ref data);

			// Only the QuickNew form gets the missing required fields added to it.
			if (type == QuickFormType.QuickNew)
			{
				VerifyRequiredFields(ref dSet);
			}

			return dSet;
		}

		/// <summary>
		/// Appends a row for each required field of _objectType that is not yet in
		/// dsResults.Tables[0]. The table must exist and have rownbr, fieldid and align columns.
		/// For example, with three existing rows, objectType 4 and a required itemtype 12 that is
		/// not present, the method adds a row with fieldid "[4],12" and rownbr "4".
		/// </summary>
		void VerifyRequiredFields(ref DataSet dsResults)
		{
			int rownbr = dsResults.Tables[0].Rows.Count + 1;

			DataTable dtFields = GetFieldInformation(_objectType);
			for (int i = 0; i < dtFields.Rows.Count; i++)
			{
				DataRow fieldRow = dtFields.Rows[i];
				DataRow row = dsResults.Tables[0].NewRow();

				// A new row is built for every field, but it is only added for required fields,
				// and only when the Select below finds no matching fieldid.
				if (fieldRow["required"].ParseBoolean(false))
				{
					string code = string.Format("[{0}],{1}", _objectType, fieldRow["itemtype"]);
					string filter = string.Format("fieldid = '{0}'", code);
					if (dsResults.Tables[0].Select(filter).Length == 0)
					{
						row["rownbr"] = rownbr.ParseString();
						row["fieldid"] = code;
						row["align"] = 0;

						dsResults.Tables[0].Rows.Add(row);

						// rownbr moves up only when a row is actually added, so the added rows are
						// numbered one after another.
						rownbr++;
					}
				}
			}
		}

		/// <summary>
		/// Saves a list of fields off as a quickview or quickform as selected by the user
		/// </summary>
		public void QuickViewSaveFields(int objectType, QuickFormType type, List<string> fields)
		{
			// Every field is followed by a semicolon, the last one included, so ["a","b"] becomes
			// "a;b;" and an empty list becomes an empty string.
			StringBuilder sb = new StringBuilder();
			foreach (string field in fields)
			{
				sb.AppendFormat("{0};", field);
			}

			int newType = -1;
			Guid userId = Guid.Empty;
			DateTime value = DateTime.MinValue;
			string data = string.Empty;
			DataSet dSet = null;

			QuickViewOperation((int)QuickViewSection.Write, objectType, (int)type, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MinValue, sb.ToString(), string.Empty, ref dSet, ref newType, ref userId, ref value, ref data);
		}


		public void RelatedTabsRead(int formObjectType, List<ItemTypeOption> list)
		{
			// The list is cleared first, so after a failure the caller sees an empty list rather
			// than stale entries.
			list.Clear();

			try
			{
				CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_RelatedTabsRead, 1);
				request.SetRequestParam(0, formObjectType);

				CBResponse response = null;
				if (Request(request, 1, out response))
				{
					DataSet dSet = response.GetRequestParam<DataSet>(ResponseParms_Get_RelatedTabsRead.RelatedTabsDataSet);
					if (dSet != null)
					{
						// ItemTypeOptionAdapter.Fill copies the dataset rows into the caller's
						// list.
						ItemTypeOptionAdapter adapter = new ItemTypeOptionAdapter();
						adapter.Fill(list, dSet);
					}
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}
		}

		public void RelatedTabsSave(int formObjectType, List<ItemTypeOption> list)
		{
			try
			{
				// Each entry is written as its object type and its position in the list, so types
				// 5 and 9 in that order produce "5,0;9,1;". Reordering the list changes the saved
				// tab order.
				CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_RelatedTabsSave, 2);

				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < list.Count; i++)
				{
					ItemTypeOption item = list[i];
					sb.AppendFormat("{0},{1};", item.ObjectType, i);
				}

				request.SetRequestParam(0, formObjectType);
				request.SetRequestParam(1, sb.ToString());

				CBResponse response = null;
				// The outcome of this request is ignored, so the method gives the caller no sign
				// of whether the save worked.
				Request(request, 0, out response);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}
		}

		/// <summary>
		/// Retrieves a recordset ID that contains list of Item Ids for
		/// <paramref name="objectType"/>, regardless of required rights, within a specified 
		/// <paramref name="activeStatus"/>. This recordset is used in a profile selection control
		/// in the mobileBase
		/// </summary>
		public Guid FilterItemList(int objectType, ActiveObjects activeStatus, out int rowCount, int subType)
		{
			rowCount = 0;
			Guid recordsetID = Guid.Empty;
			// For objectType 4 this produces "4,-1,1026;4,-1,0;", two column entries for the same
			// type.
			string itemList = string.Format("{0},-1,1026;{0},-1,0;", objectType);

			DataSet dsObjects = null;
			string retVal = ReportingGetRecordset(ref recordsetID, Guid.Empty, objectType, itemList, 0, 0, ref dsObjects, ref rowCount, Guid.Empty, string.Empty, string.Empty, Guid.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue, activeStatus, string.Empty, "0;", subType);
			// The recordset call reports errors as a message string, which is turned into an
			// exception here.
			if (!string.IsNullOrEmpty(retVal))
			{
				throw new Exception(retVal);
			}

			// When there are no rows, Guid.Empty is returned even if the server assigned a
			// recordset id.
			if (rowCount > 0)
			{
				return recordsetID;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// There is no exception handling here, so errors reach the caller. The result is null when
		/// slot 0 does not hold an ObjectListResult.
		/// </summary>
		public ObjectListResult ObjectListRequest(ObjectListRequest listRequest)
		{
			CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_ObjectListRequest, 1);
			request.SetRequestParam(0, listRequest);

			CBResponse response;
			Request(request, 1, out response);

			return response.GetRequestParam(0) as ObjectListResult;
		}

		public CBKeyValuePair[] GetBillableObject(bool plural)
		{
			CBRequest request = BuildRequest(RequestType.Get, RequestMethodId.Get_GetBillableObject, 1);
			request.SetRequestParam(0, plural);

			CBResponse response;
			Request(request, 1, out response);

			// The as-cast gives null for any other type in slot 0, and the method then returns
			// null instead of an empty array.
			CBKeyValuePairCollection collection = response.GetRequestParam(0) as CBKeyValuePairCollection;
			if (collection != null)
				return collection.ToArray();

			return null;
		}

		/// <summary>
		/// Returns the raw object in response slot 0 without conversion, or null when the request
		/// fails. Exceptions are not caught here.
		/// </summary>
		public object GetFieldValue(Guid objectId, int objectType, int itemType)
		{
			CBRequest request = null;
			CBResponse response = null;

			BuildRequest(ref request, RequestType.Get, RequestMethodId.Get_FieldValue, 3);
			request.SetRequestParam(0, objectId);
			request.SetRequestParam(1, objectType);
			request.SetRequestParam(2, itemType);

			if (Request(request, 1, out response))
			{
				return response.GetRequestParam(0);
			}

			return null;
		}


		/// <summary>
		/// Get the recordset
		/// </summary>
		public DataSet ReportingGetRecordset(Guid recordsetID, int objectType, string itemList, int startRow, int pageSize, out int rowCount)
		{
			rowCount = 0;
			System.Data.DataSet data = null;
			DateTime? start;
			DateTime? end;
			// start.Value and end.Value below throw InvalidOperationException if GetDateRange
			// leaves either of them null.
			MesaUtilsBase.GetDateRange(DateRange.AllDates, DayOfWeek.Sunday, out start, out end);

			// recordsetID is passed by value to this overload, so an id the server assigns is not
			// returned to the caller. A non-empty message becomes an exception.
			string retVal = ReportingGetRecordset(ref recordsetID, Guid.Empty, objectType, itemList, startRow, pageSize, ref data, ref rowCount, Guid.Empty, string.Empty, string.Empty, Guid.Empty, Guid.Empty, start.Value, end.Value, ActiveObjects.Both, string.Empty, string.Empty, -1);
			if (!string.IsNullOrEmpty(retVal))
			{
				throw new Exception(retVal);
			}

			return data;
		}

		/// <summary>
		/// Fills dsObjects through _requestManager.Get_Recordset and returns an empty string on
		/// success, or the exception message on failure. recordsetID and rowCount are updated by
		/// reference.
		/// </summary>
		public string ReportingGetRecordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize, ref System.Data.DataSet dsObjects, ref int rowCount, Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2, DateTime startDate, DateTime endDate, ActiveObjects status, string sortByArgs, string sortOrderArgs, int subType)
		{
			string retVal = string.Empty;
			try
			{
				// Unset dates (MinValue) are replaced by fixed parsed bounds before the call. An
				// end of DateTime.MaxValue, as FilterItemList passes, is left unchanged.
				if (startDate == DateTime.MinValue)
				{
					startDate = "1/1/1753".ParseDate();
				}

				if (endDate == DateTime.MinValue)
				{
					endDate = "12/31/9999".ParseDate();
				}

				// Only this exact string is rewritten; any other sort argument, even one that
				// differs only slightly, is passed through unchanged.
				if (sortByArgs == "4,-1,1026,;")
				{
					sortByArgs = "4,-1,-1";
				}

				dsObjects = _requestManager.Get_Recordset(ref recordsetID, objectID, objectType, itemList, startRow, pageSize, ref rowCount, relatedTo, parentChain, fromLinked, filterID, filterID2, startDate, endDate, (int)status, sortByArgs, sortOrderArgs);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
				retVal = ex.Message;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the XML definition of the report, if the user has rights to see it.
		/// </summary>
		public string ReportingGetDefinition(int reportID, out string strXml)
		{
			strXml = string.Empty;

			// Without the ReportingPrinting right the method returns a message and makes no server
			// call, and strXml stays empty.
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;

				BuildRequest(ref request, RequestType.Get, RequestMethodId.Get_ReportDefinition, 1);
				request.SetRequestParam(0, reportID);

				if (Request(request, 1, out response))
				{
					// The as-cast leaves strXml null if slot 0 is not a string, even though the
					// request succeeded.
					strXml = response.GetRequestParam(0) as string;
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
		/// Get the reports that the user has access to see.
		/// </summary>
		public string ReportingGetReportList(ref DataSet dsReports)
		{
			// Passes -1 as the report id, so the list and the single-report info share one
			// request; dsReports is left unchanged if the rights check fails.
			return ReportingGetReportInfo(-1, ref dsReports);
		}

		/// <summary>
		/// Get all of the information about a report based upon the id.
		/// </summary>
		public string ReportingGetReportInfo(int reportID, ref DataSet dsReports)
		{
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;
				BuildRequest(ref request, RequestType.Get, RequestMethodId.Get_ReportInfo, 1);
				request.SetRequestParam(0, reportID);

				if (Request(request, 1, out response))
				{
					dsReports = response.GetRequestParam(0) as DataSet;
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
				retVal = ex.Message;
			}

			return retVal;
		}


		public string ReportingGetSubreportInfo(int reportID, ref DataSet dsReportInfo, bool bMaster)
		{
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;
				BuildRequest(ref request, RequestType.Get, RequestMethodId.Get_SubReportInfo, 2);
				request.SetRequestParam(0, reportID);
				// bMaster is sent as the second parameter alongside the report id.
				request.SetRequestParam(1, bMaster);

				if (Request(request, 1, out response))
				{
					dsReportInfo = response.GetRequestParam(0) as DataSet;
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
		/// Returns the criteria used in the report or subreport, the conditions are returned as the out parameter so they
		/// can be displayed by the control
		/// </summary>
		public string ReportingGetCriteria(int reportid, bool subreport, bool getDefault, FindObject.FindObject findobject, out List<FindObject.Condition> conditions)
		{
			// conditions is set before the rights check, so callers get an empty list rather than
			// null even when access is denied.
			conditions = new List<FindObject.Condition>();
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;
				BuildRequest(ref request, RequestType.Get, RequestMethodId.Get_ReportCriteria, 3);
				request.SetRequestParam(0, reportid);
				request.SetRequestParam(1, subreport);
				request.SetRequestParam(2, getDefault);

				if (Request(request, 1, out response))
				{
					DataSet conditionInfo = response.GetRequestParam(0) as DataSet;
					List<FindObject.Field> available = null;

					// findobject is optional; without it, GetConditionsList receives a null list
					// of available fields.
					if (findobject != null)
						available = findobject.Fields;

					conditions = FindObject.FindObjectWorker.GetConditionsList(Schema, available, conditionInfo);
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
		/// Save out the report's criteria
		/// </summary>
		public string ReportingSaveCriteria(int reportid, bool subreport, List<FindObject.Condition> conditions)
		{
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;

				// Conditions are joined with semicolons between them and no trailing one, so two
				// conditions give "a;b". This differs from the trailing-semicolon list in
				// QuickViewSaveFields.
				StringBuilder conditionData = new StringBuilder();
				foreach (FindObject.Condition condition in conditions)
				{
					if (conditionData.Length != 0)
					{
						conditionData.Append(";");
					}

					conditionData.Append(condition.ToStoredQueryArgs());
				}

				BuildRequest(ref request, RequestType.Set, RequestMethodId.Set_ReportSaveCriteria, 3);
				request.SetRequestParam(0, reportid);
				request.SetRequestParam(1, subreport);
				request.SetRequestParam(2, conditionData.ToString());

				Request(request, out response);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
				retVal = ex.Message;
			}

			return retVal;
		}

		/// <summary>
		/// Save the report based upon all of the attributes
		/// </summary>
		/// <param name="result">True, if the view changed enough to need a refresh, false otherwise</param>
		public string ReportingSave(ref int reportid, int objecttype, string name, string section, string description, int previewid, bool canned, bool ispublic, bool isprotected, string xml, out bool result)
		{
			// result is false unless the save succeeds. reportid is replaced from the response,
			// and becomes -1 when the returned value cannot be parsed as an integer.
			result = false;
			if (!HasSecurityRights(UserPermissions.ReportingPrinting))
				return "You do not have rights to run reports";

			string retVal = string.Empty;
			try
			{
				CBRequest request = null;
				CBResponse response = null;

				BuildRequest(ref request, RequestType.Set, RequestMethodId.Set_ReportSave, 10);
				request.SetRequestParam(0, reportid);
				request.SetRequestParam(1, objecttype);
				request.SetRequestParam(2, name);
				request.SetRequestParam(3, section);
				request.SetRequestParam(4, description);
				request.SetRequestParam(5, previewid);
				request.SetRequestParam(6, canned);
				request.SetRequestParam(7, ispublic);
				request.SetRequestParam(8, isprotected);
				request.SetRequestParam(9, xml);

				if (Request(request, 2, out response))
				{
					reportid = response.GetRequestParam(0).ParseInteger(-1);
					// The second response slot is parsed as a boolean that defaults to false, so a
					// missing or unparsable value means no refresh is needed.
					result = response.GetRequestParam(1).ParseBoolean(false);
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
				retVal = ex.Message;
			}

			return retVal;
		}

	}
}
