using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Mesa.Config;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;
using RequestType = Torlaro.RequestResponseParameters.RequestType;

namespace Mesa
{
    /// <summary>
    /// The client API as the desktop client and the Outlook add-in use it: MesaApi plus the calls
    /// that fill controls, show messages or move files for a window.
    /// </summary>
    public class MesaApiUi : MesaApi
    {
        private CBImageManager _imageManager;

        private static Domain.CBRestRequestManager RequestManager
        {
            get { return global::MesaApi.OutlookRequestManager.Instance; }
        }

        public CBImageManager ImageManager
        {
            get
            {
                if (_imageManager == null)
                {
                    _imageManager = new CBImageManager();
                }
                return _imageManager;
            }
        }

        /// <summary>
        /// The machine (and port, when one is set) of the named server from the client settings,
        /// after "https://" for a secure server; a name that is not in the settings is taken as the
        /// machine itself.
        /// </summary>
        public string GetMachineName(string serverName)
        {
            CbServerInfo server = ClientConfig.Instance.GetServerByName(serverName);
            if (server == null || string.IsNullOrEmpty(server.MachineName))
            {
                return serverName;
            }

            string machine = server.MachineName.Trim();
            bool secure = ClientConfig.UsesSsl(server);
            if (server.Port != (secure ? 443 : 80))
            {
                machine = string.Format("{0}:{1}", machine, server.Port);
            }
            return secure ? "https://" + machine : machine;
        }

        /// <summary>
        /// Finds the objects of the request's initial type whose name matches findText (or the
        /// request's FindText) and puts them in the request's LookupDataRet.
        /// </summary>
        public string FindObjects(ref LookupRequest lookupRequest, bool clearFirst, string findText)
        {
            string search = string.IsNullOrEmpty(findText) ? lookupRequest.FindText : findText;
            int pageSize = lookupRequest.MaxCount > 0 ? lookupRequest.MaxCount : GetPagingSize();

            Guid lookupId = Guid.Empty;
            System.Data.DataSet dsObjects = null;
            int rowCount = 0;
            string err = LookupGetObjects(ref lookupId, lookupRequest.InitialObjectType, 0, pageSize, search ?? string.Empty, true, false, ref dsObjects, ref rowCount);
            if (lookupId != Guid.Empty)
            {
                LookupClear(lookupId);
            }

            if (clearFirst)
            {
                lookupRequest.LookupDataRet.Clear();
            }
            if (string.IsNullOrEmpty(err) && dsObjects != null && dsObjects.Tables.Count > 0)
            {
                // A copy: the lookup data adopts the table, which may belong to no other DataSet.
                lookupRequest.LookupDataRet.CopyFrom(dsObjects.Tables[0].Copy());
            }
            return err;
        }

        public CBKeyValuePair[] GetBillableObject()
        {
            return GetBillableObject(false);
        }

        /// <summary>
        /// Fills the combo with the object types, by plural or singular name, leaving out the
        /// types hidden in hideModes and, when showModes is set, those not shown in it.
        /// </summary>
        public void FillObjectTypeList(ref UltraComboEditor combo, bool plural, HideModes hideModes, ShowModes showModes)
        {
            combo.Items.Clear();
            foreach (SchemaObject type in RequestManager.GetObjectTypeList(plural))
            {
                if ((type.HideMode & (int)hideModes) != 0)
                {
                    continue;
                }
                if (showModes != 0 && (type.ShowMode & (int)showModes) == 0)
                {
                    continue;
                }
                combo.Items.Add(new ValueListItem(type.Id, plural ? type.Name : type.SingularName));
            }
        }

        public void FillOwnerList(ComboBoxTool combo)
        {
            FillOwnerList(combo.ValueList.ValueListItems);
        }

        public void FillOwnerList(UltraComboEditor combo)
        {
            FillOwnerList(combo.Items);
        }

        /// <summary>
        /// Lists the active users by contact name, each with its user id as the value.
        /// </summary>
        private void FillOwnerList(ValueListItemsCollection items)
        {
            items.Clear();
            LookupData users = UserObjects.GetUserListWithContactNames(false);
            for (int i = 0; i < users.Count; i++)
            {
                NameGuidType user = users.Get(i);
                items.Add(new ValueListItem(user.GuidId, user.Name));
            }
        }

        /// <summary>
        /// Merges the listed objects into one on the server and returns the object that remains.
        /// </summary>
        public NameGuidType MergeObjects(bool mergeBoolean, ref LookupData itemList)
        {
            CBRequest request = BuildRequest(RequestType.Set, RequestMethodId.Set_MergeObjects, (int)RequestParms_Set_MergeObjects.Count);
            request.SetRequestParam(RequestParms_Set_MergeObjects.ObjectList, string.Join(";", itemList.ToGuidList()));
            request.SetRequestParam(RequestParms_Set_MergeObjects.MergeTable, itemList.DSObjects);
            request.SetRequestParam(RequestParms_Set_MergeObjects.SecuritySettings, string.Empty);
            request.SetRequestParam(RequestParms_Set_MergeObjects.MergeBoolean, mergeBoolean);

            CBResponse response;
            if (Request(request, 1, out response))
            {
                return response.GetRequestParam(0) as NameGuidType;
            }
            return null;
        }

        public Color GetUsersPersonalColor()
        {
            return Color.FromArgb(RequestManager.GetUserPersonalColor(currentUserId));
        }

        /// <summary>
        /// Uploads the file in chunks as an attachment and links it to the object.
        /// </summary>
        public Guid UploadAttachmentWithProgress(Guid objectId, string filePath, Guid attachmentId)
        {
            PrepareForFileUpload(ref attachmentId);

            MesaFile uploadFile = new MesaFile();
            uploadFile.FilePathAndName = filePath;
            uploadFile.FileSize = new FileInfo(filePath).Length;
            uploadFile.MesaObjId = attachmentId;
            attachmentId = UploadFile(uploadFile, UploadFileType.Attachment);

            RequestManager.FinalizeAttachmentUpload(attachmentId, objectId);
            return attachmentId;
        }

        /// <summary>
        /// Downloads the attachment to the temp folder and opens it with its program.
        /// </summary>
        public void OpenAttachmentWithProgress(Guid attachmentId, out string error)
        {
            error = string.Empty;
            try
            {
                string path = DownloadAttachment(attachmentId, null);
                if (path == null)
                {
                    error = "The attachment could not be read.";
                    return;
                }
                MesaUtils.OpenExistingFile(path);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                CustomExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Writes the attachment's file, read in chunks, to filePath (null: the temp folder, under
        /// the file's own name); the path written, or null when the attachment could not be read.
        /// </summary>
        public string DownloadAttachment(Guid attachmentId, string filePath)
        {
            MesaFile downloadFile = new MesaFile();
            downloadFile.MesaObjId = attachmentId;
            byte[] buffer = null;
            string path = null;
            FileStream stream = null;
            try
            {
                int bytesRead;
                do
                {
                    bytesRead = FileRead(ref downloadFile, ref buffer, 100000);
                    if (downloadFile == null)
                    {
                        break;
                    }
                    if (stream == null)
                    {
                        path = filePath ?? Path.Combine(Path.GetTempPath(), Path.GetFileName(downloadFile.FilePathAndName));
                        stream = File.Create(path);
                    }
                    if (bytesRead > 0 && buffer != null)
                    {
                        stream.Write(buffer, 0, bytesRead);
                    }
                }
                while (bytesRead > 0);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return path;
        }

        /// <summary>
        /// Tells the user that mail is not set up; true when it is not (and the message was shown).
        /// </summary>
        public bool ShowMailNotConfiguredError()
        {
            if (MailConfigured)
            {
                return false;
            }

            MessageBox.Show("Mail is not configured on the server. Ask your administrator to set up the mail settings.",
                "Mail", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Adds a new object type to the schema and returns its type number.
        /// </summary>
        public int AddObject(string nameSingular, string namePlural, int showMode, int hideMode, string imageKey, bool trackDeletion)
        {
            return RequestManager.Set_AddObject(nameSingular, namePlural, showMode, hideMode, imageKey, trackDeletion);
        }
    }
}
