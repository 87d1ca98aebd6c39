using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mesa;
using MesaUtilities;

namespace DormeNo
{
    /// <summary>
    /// Sends the queued mail files of one upload directory to the server, one batch at a time on a
    /// background thread: delete markers first, then each queued mail (its .m16_offline file and
    /// the .msg beside it). Afterwards the uploaded mail is linked to the billing entry, or handed
    /// to the find-and-link dialog when the user asked to relate it; a per-upload directory is
    /// removed when its batch is done.
    /// </summary>
    public class FileUploader
    {
        private readonly MesaHelper _helper;
        private readonly string _offlineMailPath;
        private readonly object _batchLock = new object();
        private volatile bool _stopped;

        public FileUploader(MesaHelper helper, string offlineMailPath)
        {
            _helper = helper;
            _offlineMailPath = offlineMailPath;
        }

        public void UploadAsync(Guid uploadId, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo, Guid billingEntryGuid,
            Dictionary<string, object> fieldsToSave, long? parentItemId)
        {
            if (_stopped)
                return;
            Thread thread = new Thread(() => Upload(uploadId, attachmentMethod, objectToLinkTo, billingEntryGuid, fieldsToSave, parentItemId));
            thread.IsBackground = true;
            // The find-and-link dialog may be shown from this thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// No further file is sent after this; a file being sent is finished.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
        }

        public void ClearTemporaryUploadDirectory(Guid uploadId)
        {
            string directory = _helper.GetUploadDirectory(uploadId, false);
            try
            {
                if (uploadId != Guid.Empty && Directory.Exists(directory))
                    Directory.Delete(directory, true);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        private void Upload(Guid uploadId, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo, Guid billingEntryGuid,
            Dictionary<string, object> fieldsToSave, long? parentItemId)
        {
            lock (_batchLock)
            {
                string directory = _helper.GetUploadDirectory(uploadId, false);
                if (!Directory.Exists(directory))
                    return;

                foreach (string deleteFile in Directory.GetFiles(directory, "*" + MesaHelper.EmailDeleteExtension))
                {
                    if (_stopped || !_helper.LoggedIn())
                        return;
                    _helper.ProcessDeleteFile(deleteFile);
                }

                // Manual uploads are sent even when no address is known on the server.
                bool forceUpload = attachmentMethod != AttachmentMethod.Automatic;
                List<Guid> uploaded = new List<Guid>();
                foreach (string mailFile in Directory.GetFiles(directory, "*" + MesaHelper.EmailOffLineExtension))
                {
                    // Left in place while offline, so the next login sends it.
                    if (_stopped || !_helper.LoggedIn())
                        return;
                    try
                    {
                        Guid emailId = _helper.UploadCrmMessage(mailFile, forceUpload, objectToLinkTo, fieldsToSave, parentItemId);
                        if (emailId != Guid.Empty)
                            uploaded.Add(emailId);
                        DeleteFile(mailFile);
                        DeleteFile(Path.ChangeExtension(mailFile, MesaHelper.EmailMSGExtension));
                    }
                    catch (Exception ex)
                    {
                        _helper.RenameFileAfterFailedUpload(mailFile, null, ex);
                    }
                }

                try
                {
                    if (billingEntryGuid != Guid.Empty)
                    {
                        foreach (Guid emailId in uploaded)
                            _helper.LinkBillingEntryAndEmail(billingEntryGuid, emailId);
                    }
                    if (attachmentMethod == AttachmentMethod.ManualForceRelationship)
                        _helper.RelateMessages(uploaded);
                }
                catch (Exception ex)
                {
                    CustomExceptionHandler.HandleException(ex, false, true);
                }

                if (uploadId != Guid.Empty)
                    ClearTemporaryUploadDirectory(uploadId);
            }
        }

        private static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
