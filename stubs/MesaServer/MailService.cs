// Stand-in for the product's server (stubs/MesaServer): mail merge and e-mail, kept in memory:
// merge templates (details and HTML body), the stored queries the merge wizard runs (seeded from the
// data file, or saved by its query builder), merge runs over a result set that merge each template
// field <<fieldid>> with the items' values (e-mail to the outbox, or one HTML document to download)
// and their status, and messages sent from the client (with their attachments' files, read back in
// chunks), each kept in the outbox and as an e-mail item.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Domain;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class MailService
    {
        private const int EmailObjectType = 16;
        private static readonly ConditionalWeakTable<ServerData, MailService> _services = new ConditionalWeakTable<ServerData, MailService>();

        private class Template { public MergeTemplateInfo Info; public byte[] Body = new byte[0]; }
        private class Merge { public int Total; public DataTable Results; public string Error = string.Empty; public byte[] File; }

        private readonly ServerData _data;
        private readonly RecordService _records;
        private readonly object _sync = new object();
        private readonly Dictionary<int, Template> _templates = new Dictionary<int, Template>();
        private readonly Dictionary<int, Merge> _merges = new Dictionary<int, Merge>();
        /// <summary>Stored queries: id, object type, name and find arguments (RecordService.Find).</summary>
        private readonly List<Tuple<int, int, string, string>> _queries = new List<Tuple<int, int, string, string>>();
        /// <summary>The conditions of the queries saved by the query builder, by query id.</summary>
        private readonly Dictionary<int, string[]> _queryConditions = new Dictionary<int, string[]>();

        /// <summary>The files attached to the messages sent, by "e-mail id.index.file name" (EmailAttachmentInfo.GetCbFileName).</summary>
        private readonly Dictionary<string, byte[]> _attachmentFiles = new Dictionary<string, byte[]>();

        /// <summary>Every message sent: the merged e-mails and those the client sent.</summary>
        public readonly List<Email> Outbox = new List<Email>();

        public static MailService For(ServerData data)
        {
            return _services.GetValue(data, d => new MailService(d, Program.DataFile));
        }

        private MailService(ServerData data, string fileName)
        {
            _data = data;
            _records = RecordService.For(data);
            if (!System.IO.File.Exists(fileName))
                return;
            foreach (XElement q in XDocument.Load(fileName).Root.Elements("StoredQueries").Elements("StoredQuery"))
                _queries.Add(Tuple.Create(MesaUtilsBase.ParseInteger((string)q.Attribute("id"), -1), MesaUtilsBase.ParseInteger((string)q.Attribute("type"), -1),
                    (string)q.Attribute("name") ?? string.Empty, (string)q.Attribute("args") ?? string.Empty));
        }

        #region Templates

        /// <summary>Saves the template (a new one when its id is not kept here; an update keeps its creator) and gives its id.</summary>
        public int SaveTemplate(ServerSession session, MergeTemplateInfo info)
        {
            if (info == null || string.IsNullOrWhiteSpace(info.Name))
                throw new InvalidOperationException("The template needs a name.");
            lock (_sync)
            {
                Template template;
                if (!_templates.TryGetValue(info.TemplateID, out template))
                {
                    info.TemplateID = _templates.Keys.DefaultIfEmpty(0).Max() + 1;
                    info.Creator = session.User.Id;
                    _templates[info.TemplateID] = template = new Template();
                }
                else
                    info.Creator = template.Info.Creator;
                info.ModifiedDate = DateTime.UtcNow;
                template.Info = info;
                return info.TemplateID;
            }
        }

        private Template Get(int templateId)
        {
            return ServerData.Existing(_sync, _templates, templateId, "The template does not exist.");
        }

        /// <summary>The templates of the type (all types for 0), public ones of others unless hidden, of one section when given.</summary>
        public MergeTemplateInfo[] Templates(ServerSession session, int objectType, bool hidePublic, string section)
        {
            lock (_sync)
                return _templates.Values.Select(t => t.Info)
                    .Where(i => (objectType == 0 || i.ObjectType == objectType) && (i.Creator == session.User.Id || (i.Public && !hidePublic))
                        && (string.IsNullOrEmpty(section) || i.Section == section))
                    .OrderBy(i => i.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }

        public MesaFile TemplateData(int templateId, long offset, long size)
        {
            byte[] body = Get(templateId).Body;
            long start = Math.Min(Math.Max(offset, 0), body.Length);
            byte[] chunk = body.Skip((int)start).Take((int)Math.Min(size <= 0 ? body.Length : size, body.Length - start)).ToArray();
            return new MesaFile { FileContents_Bytes = chunk, BytesRead = chunk.Length, FileSize = body.Length, NextByte = start + chunk.Length };
        }

        public void SetTemplateData(int templateId, byte[] bytes, bool append)
        {
            Template template = Get(templateId);
            lock (_sync)
                template.Body = (append ? template.Body : new byte[0]).Concat(bytes ?? new byte[0]).ToArray();
        }

        #endregion

        #region Stored queries and merge runs

        public DataSet StoredQueries(int objectType)
        {
            DataSet ds = new DataSet("Queries");
            DataTable table = ds.Tables.Add("queries");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            foreach (Tuple<int, int, string, string> q in _queries.Where(q => q.Item2 == objectType))
                table.Rows.Add(q.Item1, q.Item3);
            return ds;
        }

        /// <summary>
        /// Saves a query builder's query (a new one under a new id; object type -1 deletes it): its
        /// conditions, "treechain,objecttype,parentitem,itemtype,operator,value,value2,value3,and,(,)"
        /// joined by ';', are kept for Read and turned into Find's arguments, each condition after the
        /// first joined by its AND or OR (groups are not kept). Gives the query's id.
        /// </summary>
        public int SaveQuery(int queryId, int objectType, string name, string conditions)
        {
            lock (_sync)
            {
                _queries.RemoveAll(q => q.Item1 == queryId);
                if (objectType == -1)
                    return queryId;
                if (queryId < 0)
                    queryId = _queries.Select(q => q.Item1).DefaultIfEmpty(0).Max() + 1;
                StringBuilder args = new StringBuilder(objectType.ToString());
                string[] rows = (conditions ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < rows.Length; i++)
                {
                    string[] p = rows[i].Split(',');
                    args.AppendFormat(";{0},{1}:{2},{3},{4},{5},{6}", p[0], p[1], p[3], p[4], p[5], p[6], p[7]);
                    if (i > 0)
                        args.Append(p[8] == "1" ? ";AND" : ";OR");
                }
                _queries.Add(Tuple.Create(queryId, objectType, name ?? string.Empty, args.ToString()));
                _queryConditions[queryId] = rows;
                return queryId;
            }
        }

        /// <summary>
        /// The saved query's conditions as the query builder reads them (none for a query of the data file),
        /// each with its field's name as the query type's data view shows it (displayas).
        /// </summary>
        public DataSet ReadQuery(ServerSession session, int queryId)
        {
            DataSet ds = new DataSet("Query");
            DataTable table = ds.Tables.Add("conditions");
            string[] columns = { "treechain", "fieldobjecttype", "fieldparentitem", "fielditemtype", "operator", "value", "value2", "value3", "logop", "openedgroups", "closedgroups", "displayas" };
            foreach (string column in columns)
                table.Columns.Add(column, column == "operator" ? typeof(int) : typeof(string));
            string[] rows;
            Tuple<int, int, string, string> query;
            lock (_sync)
            {
                _queryConditions.TryGetValue(queryId, out rows);
                query = _queries.FirstOrDefault(q => q.Item1 == queryId);
            }
            DataTable view = query == null ? null : DataView(session, query.Item2);
            foreach (string row in view == null ? new string[0] : rows ?? new string[0])
            {
                string[] p = row.Split(',');
                p[0] = FindObject.Condition.DecodeSpecialChars(p[0]);
                DataRow shown = view.Select().FirstOrDefault(r => MesaUtilsBase.ParseString(r["fieldobjecttype"]) == p[1] && MesaUtilsBase.ParseString(r["fieldparentitem"]) == p[2]
                    && MesaUtilsBase.ParseString(r["fielditemtype"]) == p[3] && MesaUtilsBase.ParseString(r["treechain"]) == p[0]);
                ServerField field = _data.Fields.FirstOrDefault(f => f.ObjectType.ToString() == p[1] && f.ItemType.ToString() == p[3]);
                table.Rows.Add(p.Select((v, i) => i == 4 ? (object)MesaUtilsBase.ParseInteger(v, 0) : v)
                    .Concat(new object[] { shown != null ? shown["displayas"] : field != null ? field.Name : string.Empty }).ToArray());
            }
            return ds;
        }

        /// <summary>The type's data view (its saved one, else every field of the type), as the client reads it.</summary>
        private DataTable DataView(ServerSession session, int objectType)
        {
            CBAPIRequest request = new CBAPIRequest(session.SessionId, new RequestMethod { MethodName = "Get_DataView", RequestType = Domain.RequestType.Get });
            request.Add(objectType);
            CBAPIResponse response;
            ViewService.For(_data).TryHandle(session, request, out response);
            return ((string)response[0]).XmlToDataSet().Tables[0];
        }

        public Guid RunStoredQuery(int queryId, out int count)
        {
            Tuple<int, int, string, string> query = _queries.FirstOrDefault(q => q.Item1 == queryId);
            if (query == null)
                throw new InvalidOperationException("The stored query does not exist.");
            return _records.Find(query.Item4, out count);
        }

        /// <summary>
        /// Merges the template with each item of the result set, its fields "objecttype,parentitem,itemtype"
        /// written &lt;&lt;fieldid&gt;&gt; in the body and subject: to the outbox (e-mail, addressed by the
        /// address field) or into one HTML document. Gives the merge id.
        /// </summary>
        public int RunMerge(Guid resultsId, MergeTemplateInfo info, MergeDestination destination, string subject,
            string senderName, string senderAddress, string nameField, string addressField)
        {
            if (resultsId == Guid.Empty)
                throw new InvalidOperationException("There are no items to merge.");
            Template template = Get(info.TemplateID);
            string body = Encoding.UTF8.GetString(template.Body);
            subject = string.IsNullOrEmpty(subject) ? template.Info.Subject : subject;
            List<string> fields = Regex.Matches(body + subject, "(?:<<|&lt;&lt;)(.*?)(?:>>|&gt;&gt;)").Cast<Match>().Select(m => m.Groups[1].Value)
                .Concat(new[] { nameField, addressField }).Where(f => (f ?? string.Empty).Split(',').Length == 3).Distinct().ToList();
            int count;
            DataTable items = _records.GetRecordset(ref resultsId, Guid.Empty, template.Info.ObjectType, string.Join(";", fields), 0, 0,
                Guid.Empty, ActiveObjects.Both, out count).Tables[0];

            Merge merge = new Merge { Total = items.Rows.Count, Results = new DataTable("results") };
            foreach (string column in new[] { "rownbr", "objectid", "successful", "name", "address", "statusmessage", "senttime" })
                merge.Results.Columns.Add(column, column == "rownbr" ? typeof(int) : typeof(string));
            StringBuilder document = new StringBuilder("<html><head></head><body>");
            foreach (DataRow item in items.Rows)
            {
                CBMail mail = new CBMail();
                foreach (string field in fields)
                    mail.SetMergeValue(field, MesaUtilsBase.ParseString(item[Column(field)]));
                string name = nameField != null && fields.Contains(nameField) ? MesaUtilsBase.ParseString(item[Column(nameField)]) : string.Empty;
                name = name.Length > 0 ? name : MesaUtilsBase.ParseString(item["name"]);
                string merged = Regex.Replace(mail.GetMailMergeResults(body), @"^.*?<body[^>]*>|</body>.*$", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                string address = string.Empty, status = "Merged";
                bool sent = true;
                if (destination == MergeDestination.Email)
                {
                    address = addressField != null && fields.Contains(addressField) ? MesaUtilsBase.ParseString(item[Column(addressField)]) : string.Empty;
                    sent = address.Length > 0;
                    status = sent ? "Sent" : "The item has no e-mail address.";
                    if (sent)
                        Send(new Email { Subject = mail.GetMailMergeResults(subject), BodyHtml = "<html><body>" + merged + "</body></html>",
                            Sender = new EmailRecipient(senderAddress, senderName) }, new[] { new EmailRecipient(address, name, RecipientType.To) });
                }
                else
                    document.AppendFormat("<div style=\"page-break-after:always\">{0}</div>", merged);
                merge.Results.Rows.Add(merge.Results.Rows.Count + 1, item["objectid"], sent, name, address, status, DateTime.UtcNow.ToString("s"));
            }
            merge.File = Encoding.UTF8.GetBytes(document.Append("</body></html>").ToString());
            lock (_sync)
            {
                int id = _merges.Keys.DefaultIfEmpty(0).Max() + 1;
                _merges[id] = merge;
                return id;
            }
        }

        /// <summary>"objecttype,-1,itemtype" is the recordset column f_objecttype_itemtype; with a parent item f_type_parent_item.</summary>
        private static string Column(string field)
        {
            string[] p = field.Split(',');
            return p[1] == "-1" ? string.Format("f_{0}_{1}", p[0], p[2]) : string.Format("f_{0}_{1}_{2}", p[0], p[1], p[2]);
        }

        private Merge GetMerge(int mergeId)
        {
            return ServerData.Existing(_sync, _merges, mergeId, "The mail merge does not exist.");
        }

        /// <summary>One row of totalrecords, processedrecords and errortext, then the result rows after lastRow.</summary>
        public DataSet MergeStatus(int mergeId, int lastRow)
        {
            Merge merge = GetMerge(mergeId);
            DataSet ds = new DataSet("MergeStatus");
            DataTable status = ds.Tables.Add("status");
            status.Columns.Add("totalrecords", typeof(int));
            status.Columns.Add("processedrecords", typeof(int));
            status.Columns.Add("errortext", typeof(string));
            status.Rows.Add(merge.Total, merge.Results.Rows.Count, merge.Error);
            DataTable results = merge.Results.Clone();
            foreach (DataRow row in merge.Results.Rows.Cast<DataRow>().Where(r => (int)r["rownbr"] > lastRow))
                results.ImportRow(row);
            ds.Tables.Add(results);
            return ds;
        }

        public MesaFile MergeFile(int mergeId, long offset)
        {
            return Chunk(GetMerge(mergeId).File, offset);
        }

        /// <summary>Up to 64 KB of the file from the offset on, with the file's size and the next byte to read.</summary>
        private static MesaFile Chunk(byte[] file, long offset)
        {
            byte[] chunk = file.Skip((int)Math.Min(offset, file.Length)).Take(64 * 1024).ToArray();
            return new MesaFile { FileContents_Bytes = chunk, BytesRead = chunk.Length, FileSize = file.Length, NextByte = offset + chunk.Length };
        }

        #endregion

        #region Sent messages

        /// <summary>Keeps the message in the outbox and as an e-mail item related to the given items; gives the item's id.</summary>
        public Guid Send(Email message, IEnumerable<EmailRecipient> recipients, Guid ownerId = default(Guid), IEnumerable<Guid> relateTo = null)
        {
            message.Recipients.AddRange(recipients);
            if (string.IsNullOrEmpty(message.BodyPlainText))
                message.BodyPlainText = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(message.BodyHtml ?? string.Empty,
                    @"<br\s*/?>|</p>", Environment.NewLine, RegexOptions.IgnoreCase), "<[^>]*>", string.Empty)).Trim();
            if (message.Recipients.Count == 0)
                throw new InvalidOperationException("The message has no recipients.");
            message.SentOn = message.ReceivedTime = message.CreationTime = DateTime.UtcNow;
            message.EMailDirection = EMailDirection.Outgoing;
            ServerEmail email = _data.AddEmail(message, 0, message.SentOn);
            message.ObjectId = email.Id.ToString();
            lock (_sync)
                Outbox.Add(message);
            _records.InsertUpdate(EmailObjectType, message.Subject, ownerId, email.Id, 0);
            foreach (Guid id in relateTo ?? new Guid[0])
                _records.Relate(email.Id, id, true);
            return email.Id;
        }

        /// <summary>
        /// The content of a file attached to a message sent: its bytes, the file at the path the client
        /// gives (the stand-in runs on the client's machine), or a kept attachment of an e-mail (a forward).
        /// </summary>
        private byte[] AttachmentFile(EmailAttachment attachment)
        {
            byte[] file;
            EmailAttachmentInfo kept = attachment.FileData as EmailAttachmentInfo;
            if (kept != null)
                lock (_sync)
                    return _attachmentFiles.TryGetValue(kept.GetCbFileName(), out file) ? file : new byte[0];
            return attachment.FileData as byte[] ?? System.IO.File.ReadAllBytes(MesaUtilsBase.ParseString(attachment.FileData));
        }

        /// <summary>A chunk of the kept file of a sent e-mail's attachment (by its e-mail id, index and file name) from the offset on.</summary>
        public MesaFile AttachmentDownload(EmailAttachmentInfo attachment, long offset)
        {
            return Chunk(ServerData.Existing(_sync, _attachmentFiles, attachment.GetCbFileName(), "The attachment has no file."), offset);
        }

        #endregion

        #region Requests

        /// <summary>The JSON requests of mail merge and e-mail; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_MailMergeTemplateListBySection":
                    // object type, hide public templates, section
                    response.Add(Templates(session, request[0].ParseInteger(0), request[1].ParseBoolean(false), request[2].ParseString()));
                    return true;
                case "Get_MailMergeGetTemplate":
                    response.Add(Get(request[0].ParseInteger(-1)).Info);
                    return true;
                case "Get_MergeTemplateData":
                    // template id, offset, size
                    response.Add(TemplateData(request[0].ParseInteger(-1), Convert.ToInt64(request[1]), Convert.ToInt64(request[2])));
                    return true;
                case "Set_MergeTemplateData":
                    // template id, MesaFile, append
                    SetTemplateData(request[0].ParseInteger(-1), ((MesaFile)request[1]).FileContents_Bytes, request[2].ParseBoolean(false));
                    return true;
                case "Get_EmailAttachmentDownload":
                    // the attachment (its e-mail id, index and file name), the next byte to read
                    response.Add(AttachmentDownload((EmailAttachmentInfo)request[0], Convert.ToInt64(request[1])));
                    return true;
                case "Get_RunStoredQueryById":
                    int count;
                    response.Add(RunStoredQuery(request[0].ParseInteger(-1), out count).ToString());
                    response.Add(count);
                    return true;
                default:
                    response = null;
                    return false;
            }
        }

        /// <summary>The remoting requests of mail merge and e-mail; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            switch (request.RequestMethodId)
            {
                case RequestMethodId.Get_MailMergeGetObjectTypes:
                    // the types shown in the find menu
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, _data.GetObjectTypes((int)ObjectVisibility.Search, true, null).Select(t => t.Id).ToList());
                    return true;
                case RequestMethodId.Get_MailMergeGetTemplateSections:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, Templates(session, request.GetRequestParamInt(0, 0), false, null).Select(t => t.Section)
                        .Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList());
                    return true;
                case RequestMethodId.Set_MailMergeSaveTemplate:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, SaveTemplate(session, request.GetRequestParam(0) as MergeTemplateInfo));
                    return true;
                case RequestMethodId.Set_MailMergeDeleteTemplate:
                    lock (_sync)
                        _templates.Remove(request.GetRequestParamInt(0, -1));
                    return true;
                case RequestMethodId.Get_DataViewQueryList:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, StoredQueries(request.GetRequestParamInt(0, -1)));
                    return true;
                case RequestMethodId.Set_DataViewQuerySave:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, SaveQuery(request.GetRequestParamInt(RequestParms_DataViewQuerySave.QueryID, -1),
                        request.GetRequestParamInt(RequestParms_DataViewQuerySave.ObjectType, -1), request.GetRequestParamString(RequestParms_DataViewQuerySave.Description),
                        request.GetRequestParamString(RequestParms_DataViewQuerySave.Arguments)));
                    return true;
                case RequestMethodId.Get_DataViewQueryRead:
                    // the conditions, the status and classes the query builder keeps as they are
                    response.InitRequestParams(3);
                    response.SetRequestParam(0, ReadQuery(session, request.GetRequestParamInt(0, -1)));
                    response.SetRequestParam(1, ActiveObjects.Active);
                    response.SetRequestParam(2, string.Empty);
                    return true;
                case RequestMethodId.Run_BatchStart:
                    if ((BatchJobType)request.GetRequestParam(0) != BatchJobType.MailMerge)
                        break;
                    MergeDestination destination = (MergeDestination)request.GetRequestParam(2);
                    MergeTemplateInfo info = destination == MergeDestination.Email
                        ? new MergeTemplateInfo { TemplateID = request.GetRequestParamInt(3, -1) } : (MergeTemplateInfo)request.GetRequestParam(3);
                    int mergeId = RunMerge(request.GetRequestParamGuid(4), info, destination, request.GetRequestParamString(5), request.GetRequestParamString(7),
                        request.GetRequestParamString(6), request.GetRequestParamString(8), request.GetRequestParamString(9));
                    response.InitRequestParams((int)ResponseParms_Run_RunBatchMailMerge.Count);
                    response.SetRequestParam(0, mergeId);
                    response.SetRequestParam(1, Guid.NewGuid());
                    return true;
                case RequestMethodId.Get_GetMailMergeStatus:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, MergeStatus(request.GetRequestParamInt(0, -1), request.GetRequestParamInt(1, -1)));
                    return true;
                case RequestMethodId.Get_MailMergeDownloadFile:
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, MergeFile(request.GetRequestParamInt(0, -1), Convert.ToInt64(request.GetRequestParam(1))));
                    return true;
                case RequestMethodId.Run_SendEmailMessage:
                    // subject, body, sender name and address, recipients, attachments, relate action, items to relate
                    string body = request.GetRequestParamString(1);
                    string address = request.GetRequestParamString(3);
                    Email message = new Email
                    {
                        Subject = request.GetRequestParamString(0),
                        BodyHtml = Regex.IsMatch(body, "<[a-z!/][^>]*>", RegexOptions.IgnoreCase) ? body : string.Empty,
                        BodyPlainText = Regex.IsMatch(body, "<[a-z!/][^>]*>", RegexOptions.IgnoreCase) ? string.Empty : body,
                        Sender = new EmailRecipient(string.IsNullOrEmpty(address) ? session.User.Email : address,
                            string.IsNullOrEmpty(address) ? session.User.DisplayName : request.GetRequestParamString(2))
                    };
                    AttachmentCollection attachments = (request.GetRequestParam(5) as AttachmentCollection) ?? new AttachmentCollection();
                    List<byte[]> files = attachments.Select(AttachmentFile).ToList();
                    Guid sentId = Send(message, (request.GetRequestParam(4) as RecipientCollection) ?? new RecipientCollection(), session.User.Id, request.GetRequestParam(7) as List<Guid>);
                    for (int i = 0; i < attachments.Count; i++)
                    {
                        EmailAttachmentInfo attached = new EmailAttachmentInfo { FileName = attachments[i].FileName, FileSize = files[i].Length, Index = i + 1, EmailId = sentId, CID = attachments[i].CID };
                        message.Attachments.Add(attached);
                        lock (_sync)
                            _attachmentFiles[attached.GetCbFileName()] = files[i];
                    }
                    return true;
                case RequestMethodId.Get_EmailDownload:
                    Guid emailId = request.GetRequestParamGuid(0);
                    ServerEmail email = _data.FindEmail(e => e.Id == emailId);
                    if (email == null)
                        throw new InvalidOperationException("The e-mail does not exist.");
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, email.Message);
                    return true;
            }
            response = null;
            return false;
        }

        #endregion
    }
}
