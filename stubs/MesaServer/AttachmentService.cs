// Stand-in for the product's server (stubs/MesaServer): the files of attachments (object type 17).
// An upload is prepared (a new file id), sent in chunks (Set_MesaImportUpload, which name the file)
// and finalized onto its item under that file's name: the attachment itself (the attachment panel's
// Set/Replace) or a new attachment related to the item it is added to. Get_FileRead reads the file
// back in chunks. Seed attachments carry their file content in the data file (<Record type="17"><Content>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using Domain;
using MesaUtilities;
using Torlaro;

namespace MesaServer
{
    public class AttachmentService
    {
        private static readonly ConditionalWeakTable<ServerData, AttachmentService> _services = new ConditionalWeakTable<ServerData, AttachmentService>();

        private readonly RecordService _records;
        private readonly object _sync = new object();
        /// <summary>Uploads not yet finalized, by the id PrepareForAttachmentUpload gave out.</summary>
        private readonly Dictionary<Guid, MemoryStream> _uploads = new Dictionary<Guid, MemoryStream>();
        /// <summary>The name of the file each upload sends, by the same id.</summary>
        private readonly Dictionary<Guid, string> _uploadNames = new Dictionary<Guid, string>();
        /// <summary>Each attachment's file content, by the attachment's id.</summary>
        private readonly Dictionary<Guid, byte[]> _files = new Dictionary<Guid, byte[]>();

        public static AttachmentService For(ServerData data)
        {
            return _services.GetValue(data, d => new AttachmentService(d, Program.DataFile));
        }

        private AttachmentService(ServerData data, string fileName)
        {
            _records = RecordService.For(data);
            if (!File.Exists(fileName))
                return;
            foreach (XElement r in XDocument.Load(fileName).Root.Elements("Records").Elements("Record").Where(r => r.Element("Content") != null))
                _files[MesaUtilsBase.ParseGuid((string)r.Attribute("id"))] = Encoding.UTF8.GetBytes(r.Element("Content").Value);
        }

        /// <summary>Appends one uploaded chunk (of the file named) to a prepared upload; false when the chunk is not of one.</summary>
        public bool AppendUpload(Guid id, UploadFileType type, byte[] data, int count, string fileName)
        {
            MemoryStream upload;
            lock (_sync)
            {
                if (type != UploadFileType.Attachment || !_uploads.TryGetValue(id, out upload))
                    return false;
                _uploadNames[id] = fileName;
            }
            lock (upload)
                upload.Write(data, 0, Math.Min(count, data.Length));
            return true;
        }

        /// <summary>
        /// Keeps the uploaded file as the attachment's file, under the uploaded file's name: the
        /// parent's own when it is an attachment, otherwise a new attachment (named after the parent)
        /// related to the parent.
        /// </summary>
        private void Finalize(ServerSession session, Guid uploadId, Guid parentId)
        {
            MemoryStream upload = ServerData.Existing(_sync, _uploads, uploadId, "The attachment upload was not prepared.");
            ServerRecord parent = _records.Record(parentId);
            ServerRecord attachment = parent;
            if (parent.ObjectType != AttachmentFields.ObjectType)
            {
                attachment = _records.InsertUpdate(AttachmentFields.ObjectType, "Attachment to " + parent.Name, session.User.Id, uploadId, 0);
                _records.Relate(attachment.Id, parent.Id, true);
            }
            string name;
            lock (_sync)
            {
                _uploads.Remove(uploadId);
                _files[attachment.Id] = upload.ToArray();
                if (_uploadNames.TryGetValue(uploadId, out name) && !string.IsNullOrEmpty(name))
                    attachment.Values[AttachmentFields.FilePath] = name;
                _uploadNames.Remove(uploadId);
            }
            attachment.Values[AttachmentFields.FileSize] = upload.Length.ToString();
        }

        /// <summary>Up to count bytes of the attachment's file from the descriptor's NextByte, and the descriptor moved on.</summary>
        private CBAPIResponse Read(MesaFile file, int count)
        {
            ServerRecord attachment = _records.Record(file.MesaObjId);
            byte[] content = ServerData.Existing(_sync, _files, attachment.Id, "The attachment has no file.");
            int start = (int)Math.Min(file.NextByte, content.Length);
            byte[] chunk = content.Skip(start).Take(Math.Max(0, count)).ToArray();
            string path;
            file.FilePathAndName = attachment.Values.TryGetValue(AttachmentFields.FilePath, out path) && path.Length > 0 ? path : attachment.Name;
            file.FileSize = content.Length;
            file.NextByte = start + chunk.Length;
            CBAPIResponse response = new CBAPIResponse { ErrorText = string.Empty };
            response.Add(chunk);
            response.Add(chunk.Length);
            response.Add(file);
            return response;
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Set_PrepareForAttachmentUpload":
                    // attachment id (a new upload: answered with the id to upload to) or parent id (may it get one).
                    if (request[0] == null)
                    {
                        _records.Record(request[1].ParseGuid());
                        return true;
                    }
                    Guid id = request[0].ParseGuid() == Guid.Empty ? Guid.NewGuid() : request[0].ParseGuid();
                    lock (_sync)
                        _uploads[id] = new MemoryStream();
                    response.Add(id);
                    return true;
                case "Set_FinalizeAttachmentUpload":
                    // upload id, the item it is added to, its parent item id (unused here).
                    Finalize(session, request[0].ParseGuid(), request[1].ParseGuid());
                    return true;
                case "Get_FileRead":
                    response = Read((MesaFile)request[0], request[1].ParseInteger(0));
                    return true;
            }
            response = null;
            return false;
        }
    }
}
