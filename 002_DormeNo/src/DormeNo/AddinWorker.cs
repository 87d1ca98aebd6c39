using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Outlook = Microsoft.Office.Interop.Outlook;

using MesaUtilities;
using SolvoTro;
using Mesa;
using Mesa.Config;
using PrivaNo;

using MesaApi;

namespace DormeNo
{
	/// <summary>
	/// Does the work of the Outlook add-in and calls the 
	/// appropriate Mesa API calls to perform the work.
	/// </summary>
	public partial class AddinWorker
	{
		private const int OBJECT_TYPE_EMAIL = 16;
		private const int OBJECT_TYPE_CONTACT = 4;
		private const int FIELD_COMMSG_CRC_ID = 1391;
		private const int FIELD_DISPLAY_NAME = 1026;
		private const int FIELD_CONTACT_NAME = 1500;

		private MesaUtilities.CRC32 _crc32 = null;
		/// <summary>
		/// The Configuration File
		/// </summary>
		private MesaConfiguration _configuration;

		int _maxFileSize = 0;

		/// <summary>
		/// The API that we use to call the Server
		/// </summary>
		private Mesa.MesaApiUi _mesaApiUi = null;
		public Mesa.MesaApiUi MesaApiUi { get { return _mesaApiUi; } }

		/// <summary>
		/// The login name of the user that is logging in
		/// </summary>
		private string _loginName;
		public string LoginName { get { return _loginName; } set { _loginName = value; } }

		/// <summary>
		/// The login password of the user that is logging in
		/// </summary>
		private string _loginPwd;
		public string LoginPwd { get { return _loginPwd; } set { _loginPwd = value; } }

		/// <summary>
		/// The server th euser is login on to.
		/// </summary>
		private string _server;
		public string Server { get { return _server; } set { _server = value; } }

		public bool LoggedIn
		{
			get
			{
				bool retVal = false;

				retVal = Mesa.MesaApi.ValidAPI(_mesaApiUi);

				return retVal;
			}
		}

		/// <summary>
		/// Construtor to create an instance of an AddInWorker and 
		/// set the Config file information.
		/// </summary>
		/// <param name="outlookApp"></param>
		/// <param name="configuration"></param>
		public AddinWorker(ThisAddIn outlookApp, MesaConfiguration configuration)
		{
			_crc32 = new MesaUtilities.CRC32();

			_mesaApiUi = new Mesa.MesaApiUi();

			_loginName = string.Empty;
			_loginPwd = string.Empty;
			_server = string.Empty;

			_outlookApp = outlookApp;
			_configuration = configuration;
		}

		public void Login()
		{
			// Any earlier session is ended first, so a failed login never leaves the old session
			// active. With no server set, the method only logs out.
			Logout();

			if (!string.IsNullOrEmpty(_server))
			{
				bool isReady = false;
				Guid vietualWorkspaceId = Guid.Empty;
				string bindingAddress = _mesaApiUi.GetMachineName(_server);

				// The endpoint of the request manager must be set before its Login call, and both
				// sessions are opened against the same machine name.
				OutlookRequestManager.Instance.ServerAddress = OutlookRequestManager.GetEndpointAddress(bindingAddress);

				OutlookRequestManager.Instance.Login(_loginName, _loginPwd, "WinOutlook", "Microsoft Outlook Add-in", out vietualWorkspaceId); 

				// _loginName and _server are passed by ref, so the API login may overwrite the
				// values entered by the user.
				string error = _mesaApiUi.Login(ref _loginName, _loginPwd, ref _server, "All", true, ref isReady);
				if (!string.IsNullOrEmpty(error))
				{
					throw new System.Exception(error);
				}

				// The limit is read only after a successful login. Until then it stays 0, which
				// disables the attachment size check in AddAttachment.
				_maxFileSize = _mesaApiUi.GetEmailSizeLimit();
			}
		}

		public void Logout()
		{
			if (_mesaApiUi != null)
				_mesaApiUi.Logout();
		}

		#region Email Processing

		/// <summary>
		/// crcRet keeps its incoming value when both inputs are null or empty, or when no hasher
		/// exists.
		/// </summary>
		public bool GetCRC32(string emailAddress, string emailTime, ref int crcRet)
		{
			bool retVal = false;
			// The checksum covers the address followed by the time string, so the same sender and
			// time always give the same id. If hashing throws, crcRet is set to 0 and false is
			// returned; any other failure leaves crcRet untouched.
			string toBeHashed = emailAddress + emailTime;

			if (_crc32 != null && !string.IsNullOrEmpty(toBeHashed))
			{
				try
				{
					retVal = _crc32.ComputeHash(System.Text.Encoding.UTF8.GetBytes(toBeHashed), ref crcRet);
				}
				catch (System.Exception ex)
				{
					CustomExceptionHandler.HandleException(ex);
					crcRet = 0;
				}
			}

			return retVal;
		}

		#endregion

		#region Configuration

		public string GetServerSetting(string settingKey)
		{
			return OutlookRequestManager.Instance.GetServerSetting(settingKey);
		}

		public string GetExcludeList()
		{
			Mesa.MesaApi.ValidAPI(_mesaApiUi, false, true);

			string excludeList = string.Empty;
			DateTime modifiedDate = DateTime.MinValue;

			string error = OutlookRequestManager.Instance.GetUserSettings((int)SettingsType.EmailExcludeList, ref excludeList, ref modifiedDate);
			if (!string.IsNullOrEmpty(error))
			{
				throw new System.Exception(error);
			}

			return excludeList;
		}

		public void SaveExcludeList(string settings)
		{
			Mesa.MesaApi.ValidAPI(_mesaApiUi, false, true);

			string error = _mesaApiUi.SaveUserSettings(SettingsType.EmailExcludeList, settings);
			if (!string.IsNullOrEmpty(error))
			{
				throw new System.Exception(error);
			}
		}

		#endregion

		#region Email Object Manipulation

		/// <summary>
		/// Uploads an email and its associated attachments to the 
		/// CRM database
		/// </summary>
		/// <param name="emailInformation"></param>
		/// <param name="msgFilePath"></param>
		/// <param name="crcId"></param>
		/// <param name="createDate"></param>
		public Guid UploadEmail(MesaUtilities.Email emailInformation, string msgFilePath, int crcId, DateTime createDate)
		{
			if (ClientConfig.Instance.Logging)
			{
				CustomExceptionHandler.HandleException("Upload Email");
			}
			if (emailInformation == null)
			{
				throw new ArgumentNullException("emailInformation", "No email information was provided to upload");
			}
			Guid emailId = Guid.Empty;

			try
			{
				// See if this email has already been uploaded
				emailId = GetEmailId(crcId);

				// If not, then upload it
				if (emailId == Guid.Empty)
				{
					// Specify that the CRM that these are not HTML emails
					emailInformation.IsMSG = true;

					if (ClientConfig.Instance.Logging)
					{
						CustomExceptionHandler.HandleException("Uploading Email to DB");
					}
					// The email record is created first because the MSG file is attached to the
					// returned emailId. If the MSG upload fails afterwards, the email record stays
					// on the server without its MSG file.
					emailId = OutlookRequestManager.Instance.AddEmailMessage(emailInformation, crcId, createDate);
					if (ClientConfig.Instance.Logging)
					{
						CustomExceptionHandler.HandleException("Uploaded Email Guid: " + emailId);
					}
					if (ClientConfig.Instance.Logging)
					{
						CustomExceptionHandler.HandleException("Uploading MSG to DB");
					}
					// upload the MSG files
					Guid msgId = UploadMSG(emailId, msgFilePath);
					if ((msgId == Guid.Empty) && (ClientConfig.Instance.Logging))
					{
						CustomExceptionHandler.HandleException("Unable to create MSG file");
					}
					if (ClientConfig.Instance.Logging)
					{
						CustomExceptionHandler.HandleException("Finished uploading MSG to DB. Quid: " + msgId);
					}
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException("Unable to create MSG file", ex, true);
			}
			finally
			{
				// clear attachments
				ClearAttachments(emailInformation);
			}
			return emailId;
		}

		/// <summary>
		/// Uploads the MSG file that belongs to the email to the server.
		/// </summary>
		/// <param name="emailId"></param>
		/// <param name="xmlFilePath"></param>
		private Guid UploadMSG(Guid emailId, string xmlFilePath)
		{
			if (xmlFilePath != null)
			{
				if (ClientConfig.Instance.Logging)
				{
					CustomExceptionHandler.HandleException("_____________ msg change extension: " + Path.ChangeExtension(xmlFilePath, ".msg") + "_____________");
				}

				// The path passed in is not used directly. The MSG file is expected next to it,
				// with the same name and a .msg extension, for example mail.xml becomes mail.msg.
				string filePath = Path.ChangeExtension(xmlFilePath, ".msg");

				if (ClientConfig.Instance.Logging)
				{
					CustomExceptionHandler.HandleException("*****UploadMSG filePath: " + filePath + " ******** ");
				}

				if (File.Exists(filePath))
				{
					FileInfo fileInfo = new FileInfo(filePath);

					MesaFile theFile = new MesaFile();
					theFile.MesaObjId = emailId;
					theFile.FilePathAndName = fileInfo.FullName;
					theFile.FileName = fileInfo.Name;
					theFile.FileSize = fileInfo.Length;
					theFile.Modified = DateTime.Now;
					theFile.OwnerId = OutlookRequestManager.Instance.UserData.UserId;

					Guid msgId = _mesaApiUi.UploadFile(theFile, MesaUtilities.UploadFileType.MSG);
					if (msgId == Guid.Empty)
					{
						if (ClientConfig.Instance.Logging)
						{
							CustomExceptionHandler.HandleException("*****MSG FAILED UPLOAD******** ");
						}
					}

					return msgId;
				}
				else
				{
					CustomExceptionHandler.HandleException("Failed to find the MSG file at path: " + filePath);
				}
			}
			else
			{
				CustomExceptionHandler.HandleException("Failed to find the MSG file at path: " + xmlFilePath);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Upload the actual attachment file to the email
		/// </summary>
		/// <param name="emailId"></param>
		/// <param name="curAttach"></param>
		private void UploadAttachment(Guid emailId, EmailAttachmentInfo curAttach)
		{
			if ((curAttach != null) && (curAttach.Excluded == false))
			{
				// When the temp file is missing, the attachment is marked as excluded instead of
				// failing the upload.
				if (File.Exists(curAttach.TempFilePath) == true)
				{
					curAttach.EmailId = emailId;

					MesaFile theFile = new MesaFile();
					theFile.MesaObjId = emailId;
					theFile.FilePathAndName = curAttach.TempFilePath;
					theFile.FileName = curAttach.GetCbFileName();
					theFile.FileSize = curAttach.FileSize;
					theFile.Modified = DateTime.Now;
					theFile.OwnerId = OutlookRequestManager.Instance.UserData.UserId;

					_mesaApiUi.UploadFile(theFile, UploadFileType.MailAttachment);
				}
				else
				{
					curAttach.Excluded = true;
					curAttach.TempFilePath = string.Empty;
				}
			}
		}

		/// <summary>
		/// Deletes all of the temporary file paths in the email to wipe
		/// the slate clean.
		/// </summary>
		/// <param name="emailInformation"></param>
		private void ClearAttachments(MesaUtilities.Email emailInformation)
		{
			if (ClientConfig.Instance.Logging)
			{
				CustomExceptionHandler.HandleException("deleting attachments ");
			}
			EmailAttachmentInfo info = null;
			for (int counter = 0; counter < emailInformation.Attachments.Count; counter++)
			{
				try
				{
					info = emailInformation.Attachments[counter];
					// Each attachment is deleted separately, so one failure does not stop the rest
					// from being cleaned up.
					if (info != null && !string.IsNullOrEmpty(info.TempFilePath) && File.Exists(info.TempFilePath))
					{
						if (ClientConfig.Instance.Logging)
						{
							CustomExceptionHandler.HandleException("Deleting file: " + info.TempFilePath);
						}

						File.Delete(info.TempFilePath);
					}
				}
				catch (Exception ex)
				{
					CustomExceptionHandler.HandleException(ex);
				}
			}
		}

		#endregion

		public Guid GetEmailId(int crcId)
		{
			Mesa.MesaApi.ValidAPI(_mesaApiUi, false, true);

			Guid retVal = Guid.Empty;

			string error = _mesaApiUi.MesaObjectGetObjectByItemValue(OBJECT_TYPE_EMAIL, FIELD_COMMSG_CRC_ID, crcId, ref retVal);
			if (!string.IsNullOrEmpty(error))
			{
				throw new System.Exception(error);
			}

			return retVal;
		}

		public string LinkToEmail(Guid emailId, List<string> emailList)
		{
			return OutlookRequestManager.Instance.LinkToEmail(emailId.ToString(), emailList);
		}

		public void LinkToEmail(Guid emailId, Guid itemToLink)
		{
			_mesaApiUi.MesaObjectRelate(emailId, itemToLink, true);
		}

		public void LinkFieldsToEmail(Guid emailId, Dictionary<string, object> values)
		{
			ItemsModel objectItem = new ItemsModel();

			objectItem.Initialize(_mesaApiUi);
			objectItem.ObjectId = emailId;
			objectItem.ObjectType = OBJECT_TYPE_EMAIL;

			// The existing record is loaded before Save, so the values given are saved onto the
			// current data of the email.
			objectItem.GetDataWait(emailId);

			objectItem.Save(values);
		}

		public string GetLinkedItems(string emailAddress)
		{
			// Returns null for a null or empty address, without calling the server.
			if (string.IsNullOrEmpty(emailAddress))
				return null;

			List<string> emailList = new List<string>(1);
			emailList.Add(emailAddress);

			List<EmailAddress> emailDataSet = null;
			return GetLinkedItems(Guid.Empty, emailList, out emailDataSet);
		}

		public string GetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation)
		{
			bool hasDuplicateResults = false;
			return GetLinkedItems(emailId, emailList, out linkInformation, out hasDuplicateResults);
		}

		public string GetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation, out bool hasDuplicateResults)
		{
			Mesa.MesaApi.ValidAPI(_mesaApiUi, false, true);

			return OutlookRequestManager.Instance.EmailAddressGetLinkedItems(emailId, emailList, out linkInformation, out hasDuplicateResults);
		}

		public List<EmailAddress> GetUserEmailAddresses()
		{
			Mesa.MesaApi.ValidAPI(_mesaApiUi, false, true);

			List<Guid> ids = _mesaApiUi.GetUserEmailAddresses(false);
			List<EmailAddress> emailCollection = OutlookRequestManager.Instance.GetEmailAddresses(ids, false);

			// The Outlook profile's own address is appended when it is missing from the server
			// list. Duplicates are detected with EmailAddress.Contains, so equality as defined by
			// EmailAddress decides.
			EmailAddress user = new EmailAddress(_outlookApp.Application.Session.CurrentUser.Address);
			if (!string.IsNullOrEmpty(user.Address))
			{
				if (emailCollection == null)
					emailCollection = new List<EmailAddress>(1);

				if (!emailCollection.Contains(user))
					emailCollection.Add(user);
			}

			return emailCollection;
		}

		/// <summary>
		/// This function gets all of the information from the email 
		/// message the user is getting ready to send and wraps it 
		/// up in a flat class that is exported as XML later.
		/// </summary>
		/// <param name="email"></param>
		/// <param name="emailDirection"></param>
		/// <param name="emailProcessing"></param>
		/// <param name="senderEmailAddress"></param>
		public MesaUtilities.Email GetEmailInformation(Outlook.MailItem email, EMailDirection emailDirection, BulkItemProcessing emailProcessing, string senderEmailAddress)
		{
			MesaUtilities.Email retVal = null;

			if (email != null)
			{
				retVal = new MesaUtilities.Email();

				retVal.EmailProcessing = emailProcessing;
				retVal.EMailDirection = emailDirection;

				retVal.AutoForwarded = email.AutoForwarded;
				retVal.ConversationTopic = email.ConversationTopic;
				retVal.CreationTime = email.CreationTime;
				retVal.HasCoversheet = email.HasCoverSheet;
				retVal.InternetCodePage = email.InternetCodepage;
				retVal.IsIPFax = email.IsIPFax;
				retVal.LastModificationTime = email.LastModificationTime;
				retVal.ReceivedTime = email.ReceivedTime;
				retVal.SentOn = email.SentOn;
				// Size is read before the attachment loop, as the existing comment requires; the
				// loop saves every attachment to a temp file.
				retVal.Size = email.Size;  // Has to be done before processing attachments
				retVal.Subject = email.Subject;


				// this is required in case the user starts to drag an email,
				// but does not save. The Entry ID is set when the email is saved.
				if (email.EntryID == null)
				{
					email.Save();
				}
				retVal.OutlookEntryID = email.EntryID;

				retVal.Sender = new EmailRecipient(senderEmailAddress, email.SenderName);
				retVal.SenderEMailType = email.SenderEmailType;

				retVal.BodyFormat = MesaUtilsBase.ParseEnumerator<MailBodyFormat>((int)email.BodyFormat, MailBodyFormat.Unspecified);
				retVal.Importance = MesaUtilsBase.ParseEnumerator<MailImportance>((int)email.Importance, MailImportance.Normal);
				retVal.Sensitivity = MesaUtilsBase.ParseEnumerator<MailSensitivity>((int)email.Sensitivity, MailSensitivity.Normal);

				RecipientType recipientType = RecipientType.From;
				foreach (Outlook.Recipient recipient in email.Recipients)
				{
					recipientType = MesaUtilsBase.ParseEnumerator<RecipientType>(recipient.Type, RecipientType.From);
					retVal.Recipients.Add(recipient.Address, recipient.Name, recipientType);
				}

				retVal.BodyPlainText = email.Body;
				retVal.BodyHtml = email.HTMLBody;

				// Each attachment is copied to a temp file here, and UploadEmail's finally block
				// later deletes them. Every Email built by this method should therefore pass
				// through UploadEmail, or ClearAttachments, so the files do not build up.
				if (email.Attachments.Count > 0)
				{
					long totalLength = 0;

					EmailAttachmentInfo emailAttachment = null;
					foreach (Outlook.Attachment attach in email.Attachments)
					{
						emailAttachment = AddAttachment(attach, ref totalLength);
						if (emailAttachment != null)
							retVal.Attachments.Add(emailAttachment);
					}
				}
			}

			return retVal;
		}

		private EmailAttachmentInfo AddAttachment(Outlook.Attachment attach, ref long totalFileSize)
		{
			EmailAttachmentInfo retVal = null;

			if (attach != null)
			{
				string path = string.Empty;
				bool saveAttchSuccess = true;

				StringBuilder sb = new StringBuilder();

				try
				{
					// GetTempFileName creates an empty file on disk before SaveAsFile writes to
					// it. If both saves fail, that file is left behind and no EmailAttachmentInfo
					// refers to it.
					path = Path.GetTempFileName();
					attach.SaveAsFile(path);
				}
				catch (System.Exception ex)
				{
					sb.AppendFormat("{0}Error Adding Attachment{0}", Environment.NewLine);
					sb.AppendFormat("File Name: {1}{0}", Environment.NewLine, attach.FileName);
					sb.AppendFormat("Display Name: {1}{0}", Environment.NewLine, attach.DisplayName);
					sb.AppendFormat("Attachment Type: {1}{0}", Environment.NewLine, attach.Type);
					sb.AppendFormat("Path Name: {1}{0}", Environment.NewLine, attach.PathName);
					sb.AppendFormat("Position: {1}{0}", Environment.NewLine, attach.Position);
					sb.AppendFormat("Path: {1}{0}", Environment.NewLine, path);

					CustomExceptionHandler.HandleException(ex);

					try
					{
						// The fallback keeps only the temp file's name and retries the save under
						// the roaming ApplicationData folder. If the first call threw before path
						// was set, path is empty and this retry fails as well.
						string filename = System.IO.Path.GetFileName(path);
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), filename);
						attach.SaveAsFile(path);
					}
					catch (System.Exception ex2)
					{
						saveAttchSuccess = false;

						sb.AppendFormat("Path2: {1}{0}", Environment.NewLine, path);

						CustomExceptionHandler.HandleException(ex2);
					}
				}

				if (sb.Length > 0 && ClientConfig.Instance.Logging)
				{
					CustomExceptionHandler.HandleException(sb.ToString());
				}

				// An attachment is left out of the email only when both save attempts fail. If the
				// fallback succeeds, TempFilePath points into ApplicationData and is still deleted
				// later by ClearAttachments.
				if (saveAttchSuccess)
				{
					retVal = new EmailAttachmentInfo();

					// removed the index.ToString since that is the only accessor without a 
					// get for some reason. Thus tracking the whole path is needed for
					// removing the temp file later. Besides attach.DisplayName works out to be
					// the same anyway.
					retVal.DisplayName = attach.DisplayName;
					retVal.FileName = attach.FileName;
					retVal.Index = attach.Index;
					retVal.TempFilePath = path;

					FileInfo fileInfo = new FileInfo(path);
					retVal.FileSize = fileInfo.Length;

					// determine if we will really send the full size attachment or will exclude it
					if (_maxFileSize > 0)
					{
						// _maxFileSize is multiplied by 1000, so a limit of 500 gives 500000
						// bytes. The budget is shared by all attachments of one email through
						// totalFileSize. An attachment is excluded when the running total plus its
						// size reaches or passes the limit. Excluded files never add to the total,
						// so a later, smaller attachment can still fit.
						long maxFileLength = _maxFileSize * 1000; // convert to KB
						if ((totalFileSize + retVal.FileSize) >= maxFileLength)
						{
							retVal.Excluded = true;
						}
						else
						{
							totalFileSize += retVal.FileSize;
						}

						// delete the temp file from the user harddrive if this attachment will be excluded
						if (retVal.Excluded)
						{
							try
							{
								File.Delete(retVal.TempFilePath);
							}
							catch (Exception deleteEx)
							{
								CustomExceptionHandler.HandleException("Unable to delete temporary attachment file", deleteEx);
							}
							retVal.TempFilePath = string.Empty;
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// This function removes all email associated copies from the CRM server 
		/// if a copy already exists on the server with the same uniqueId. Calling
		/// this function before uploading an email guarantees that old versions
		/// of emails are cleaned up from the CRM server. 
		/// </summary>
		/// <param name="crcId"></param>
		public void RemoveEmailWithUniqueId(int crcId)
		{
			// A lookup that returns no error leads to a delete request for objectId, even when no
			// email matched and objectId is still Guid.Empty.
			if (Mesa.MesaApi.ValidAPI(_mesaApiUi, true) == true)
			{
				Guid objectId = Guid.Empty;
				string error = _mesaApiUi.MesaObjectGetObjectByItemValue(OBJECT_TYPE_EMAIL, FIELD_COMMSG_CRC_ID, crcId, ref objectId);
				if (string.IsNullOrEmpty(error))
				{
					OutlookRequestManager.Instance.DeleteObject(objectId);
				}

				if (!string.IsNullOrEmpty(error))
				{
					CustomExceptionHandler.HandleException(error);
					MesaUtils.ShowFormatedErrMsg(error);
				}
			}
		}

		/// <summary>
		/// Looks up the items on the server and returns the email 
		/// addresses found for them.
		/// </summary>
		public List<EmailAddress> FindItems()
		{
			LookupRequest lookupRequest = new LookupRequest();

			lookupRequest.InitialObjectType = 4;

			_mesaApiUi.FindObjects(ref lookupRequest, true, "");

			List<Guid> idList = lookupRequest.LookupDataRet.ToGuidList();
			return OutlookRequestManager.Instance.GetEmailAddresses(idList, false);
		}

		public bool EmailAddressExists(List<string> emailList)
		{
			return OutlookRequestManager.Instance.EmailAddressExists(emailList);
		}

		/// <summary>
		/// Create a delete request for flagging on the server as deleted
		/// </summary>
		/// <param name="uniqueId"></param>
		/// <param name="serverId"></param>
		/// <param name="fileName"></param>
		public static void CreateMarkForDeletionFile(int uniqueId, int serverId, string fileName)
		{
			// set a UTF8 text encoder
			UTF8Encoding utf8 = new UTF8Encoding(false);

			using (XmlTextWriter xtw = new XmlTextWriter(fileName, utf8))
			{
				xtw.Formatting = Formatting.Indented;

				// The file holds one hdr element. Its requested_time is written with
				// DateTime.Now.ToString(), which follows the current culture.
				xtw.WriteStartDocument(true);
				xtw.WriteStartElement("crmemail");

				// write the hdr section
				xtw.WriteStartElement("hdr");
				xtw.WriteElementString("enterprise_server_id", serverId.ToString());
				xtw.WriteElementString("delete_email_id", uniqueId.ToString());
				xtw.WriteElementString("requested_time", DateTime.Now.ToString());
				xtw.WriteEndElement();

				xtw.WriteEndElement();
				xtw.Flush();

				xtw.Close();
			}
		}

		/// <summary>
		/// Adds new items and returns the GUID of the newly added
		/// item.
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="displayName"></param>
		/// <param name="emailAddress"></param>
		/// <param name="fieldsToSave"></param>
		/// <param name="profileDoc"></param>
		public NameGuidType AddNew(int objectType, string displayName, string emailAddress, ref Dictionary<string, object> fieldsToSave, bool profileDoc = false)
		{
			try
			{
				// Get the schema object definition
				SchemaObject schemaObj = OutlookRequestManager.Instance.GetSchemaObject(objectType);
				if (schemaObj == null)
				{
					throw new ArgumentException("Invalid type specified", "objectType");
				}

				// Get the email address field from the schema object definition
				int emailField = schemaObj.DefaultEmailField;

				// Retrieve the name field.
				int nameField = FIELD_DISPLAY_NAME;
				// Contacts store their name in a different field from the other object types.
				if (objectType == OBJECT_TYPE_CONTACT)
				{
					nameField = FIELD_CONTACT_NAME;
				}

				using (QuickNew quickNew = new QuickNew(objectType, profileDoc))
				{
					OutlookRequestManager.Instance.ClearResultSet(new Guid("99999999-9999-9999-9999-999999999999"));

					quickNew.Initialize(_mesaApiUi);
					quickNew.SetValue(nameField, displayName);
					// The email field is filled only when the schema defines a default email
					// field, that is, when its value is above 0.
					if (emailField > 0)
						quickNew.SetValue(emailField, emailAddress);

					// If the dialog is cancelled, the method returns null and fieldsToSave keeps
					// its incoming value.
					if (quickNew.ShowDialog() == DialogResult.OK)
					{
						fieldsToSave = (Dictionary<string, object>)quickNew.FieldsToSave;
						return quickNew.CreatedItem;
					}
				}
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex, true);
			}

			return null;
		}
	}
}
