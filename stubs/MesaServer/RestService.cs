// Stand-in for the product's server (stubs/MesaServer): the JSON API the client's
// CBRestRequestManager posts to ".../crm/api/json/request" (one CBAPIRequest in, one CBAPIResponse
// out, serialized with DataContractJsonSerializer and the client's own known types), answering the
// request methods the client sends from the shared in-memory ServerData.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using Domain;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public static partial class Program
    {
        static partial void CreateJsonHandler(ServerData data, ref Func<byte[], byte[]> handler)
        {
            handler = new RestService(data).Handle;
        }
    }

    public class RestService
    {
        private readonly ServerData _data;
        private readonly DataContractJsonSerializer _requestSerializer;
        private readonly DataContractJsonSerializer _responseSerializer;

        public RestService(ServerData data)
        {
            _data = data;
            var knownTypes = CBAPIKnownTypes.GetKnownTypes(null).ToList();
            _requestSerializer = new DataContractJsonSerializer(typeof(CBAPIRequest), knownTypes);
            _responseSerializer = new DataContractJsonSerializer(typeof(CBAPIResponse), knownTypes);
        }

        public byte[] Handle(byte[] body)
        {
            CBAPIResponse response;
            string method = "(unreadable)";
            try
            {
                CBAPIRequest request = (CBAPIRequest)_requestSerializer.ReadObject(new MemoryStream(body));
                method = request.RequestMethod;
                response = Process(request);
            }
            catch (Exception ex)
            {
                response = Error(ErrorCodes.GENERIC_CONTROL_ERROR, ex.Message);
            }

            Console.WriteLine("json {0}: {1}", method, string.IsNullOrEmpty(response.ErrorText) ? "ok" : response.ErrorText);
            MemoryStream reply = new MemoryStream();
            _responseSerializer.WriteObject(reply, response);
            return reply.ToArray();
        }

        private static CBAPIResponse Error(ErrorCodes code, string text)
        {
            return Error((int)code, text);
        }

        private static CBAPIResponse Error(int code, string text)
        {
            return new CBAPIResponse { ErrorCode = code, ErrorText = text };
        }

        /// <summary>An array answered in one slot is passed cast to object.</summary>
        private static CBAPIResponse Reply(params object[] values)
        {
            CBAPIResponse response = new CBAPIResponse { ErrorText = string.Empty };
            foreach (object value in values)
                response.Add(value);
            return response;
        }

        private CBAPIResponse Process(CBAPIRequest request)
        {
            if (request.RequestMethod == "Crm_Login")
                return Login(request);

            ServerSession session = _data.GetSession(request.SessionId);
            if (session == null)
                return Error(ErrorCodes.SessionLost, "Your session has ended. Please log in again.");

            switch (request.RequestMethod)
            {
                case "Logout_Logout":
                    _data.Logout(request.SessionId);
                    return Reply();

                case "Crm_GetRegistryKeyValue":
                    // key alone: every subkey/value pair; key, subkey, user id: one value.
                    if (request.Count == 1)
                        return Reply((object)_data.GetRegistryValues(request[0].ParseString()).ToArray());
                    if (request.Count == 3)
                        return Reply(_data.GetRegistryValue(request[2].ParseString(), request[0].ParseString(), request[1].ParseString()));
                    break;

                case "Get_GetAppRegistry":
                    return Reply(MesaUtilsBase.DataSetToXmlWithSchema(_data.GetAppRegistry()));

                case "Set_UsersCreateContacts":
                    _data.CreateUserContacts();
                    return Reply();

                case "Get_UsersGetRoles":
                    // type, name search, find inactive, full details (every role here is active).
                    return Reply(MesaUtilsBase.DataSetToXmlWithSchema(
                        _data.GetRoles(session.User, request[0].ParseInteger(0), request[1].ParseString())));

                case "Get_GetObjectTypeList":
                    // visibility, sort by plural, and optionally the types wanted.
                    object[] specific = request[2] as object[];
                    return Reply((object)_data.GetObjectTypes(request[0].ParseInteger(-1), request[1].ParseBoolean(false),
                        specific == null ? null : specific.Select(t => t.ParseInteger(-1)).ToArray()).ToArray());

                case "Crm_GetNavigationBar":
                    // One tab a shown object type, marked when it is billable.
                    return Reply(new CBNavBar { ObjectTypes = _data.GetObjectTypes((int)ObjectVisibility.Search, true, null)
                        .Select(t => new CBTabBarOption { ObjectType = t.Id, IsBillable = _data.BillableTypes.Contains(t.Id) }).ToList() });

                case "Get_GetEmailSizeLimit":
                    return Reply(_data.EmailSizeLimit);

                case "Get_GetServerSetting":
                    // Server settings are the global registry values under "ServerSettings".
                    return Reply(_data.GetRegistryValue(string.Empty, "ServerSettings", request[0].ParseString()));

                case "Get_GetUserSettings":
                    // settings type: the user's saved text (kept in the user's own registry) and its date.
                    return Reply(_data.GetRegistryValue(session.User.Id.ToString(), "UserSettings", request[0].ParseString()), DateTime.MinValue);

                case "Get_MesaObjectGetObjectByItemValue":
                    // object type, item type, value: only filed e-mails are kept, found by their CRC id.
                    ServerEmail byCrc = request[0].ParseInteger(-1) == EmailObjectType && request[1].ParseInteger(-1) == EmailCrcItemType
                        ? _data.FindEmail(e => e.CrcId == request[2].ParseInteger(0)) : null;
                    return Reply(byCrc == null ? Guid.Empty : byCrc.Id);

                case "Set_MesaImportUpload":
                    // MesaFile (one chunk), file type: appended to the e-mail's file, the import file or an attachment's upload.
                    MesaFile chunk = (MesaFile)request[0];
                    if (!_data.AppendFile(chunk.MesaObjId, (UploadFileType)request[1].ParseInteger(0), chunk.FileContents_Bytes ?? new byte[0], chunk.numberofUncompressedBytes)
                        && !ImportService.For(_data).AppendUpload(session, chunk.MesaObjId, (UploadFileType)request[1].ParseInteger(0), chunk.FileContents_Bytes ?? new byte[0], chunk.numberofUncompressedBytes)
                        && !AttachmentService.For(_data).AppendUpload(chunk.MesaObjId, (UploadFileType)request[1].ParseInteger(0), chunk.FileContents_Bytes ?? new byte[0], chunk.numberofUncompressedBytes, chunk.FilePathAndName))
                        return Error(ErrorCodes.GENERIC_CONTROL_ERROR, "The item to upload the file to does not exist.");
                    return Reply();

                case "Set_ReportUploadResults":
                    // result set, ids separated by ';': answered as the remoting request is.
                    CBRequest upload = new CBRequest(Torlaro.RequestResponseParameters.RequestType.Set, RequestMethodId.Set_ReportUploadResults, 2);
                    upload.SetRequestParam(0, request[0]);
                    upload.SetRequestParam(1, request[1]);
                    CBResponse uploaded;
                    RecordService.For(_data).TryHandle(session, upload, out uploaded);
                    return Reply(uploaded.GetRequestParam(0));

                case "Get_GetFieldInformation":
                    // object type, filter out formulas (the stand-in's schema holds no formulas).
                    return Reply(MesaUtilsBase.DataSetToXmlWithSchema(_data.GetFieldInformation(request[0].ParseInteger(-1))));
            }
            CBAPIResponse recordReply;
            // Before RecordService: an activity is read as the client's MesaObject.
            if (ActivityService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (RecordService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (ViewService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (WorkbenchService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (WebAppService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (InvoiceService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (PaymentService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (AddinService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (MailService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (FormulaService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (AttachmentService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (AccountService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;
            if (IntegrationService.For(_data).TryHandle(session, request, out recordReply))
                return recordReply;

            return Error(CBResponse.ErrorCodeNotSupported,
                string.Format("The server does not support the request method {0} with {1} parameter(s).", request.RequestMethod, request.Count));
        }

        /// <summary>The e-mail object type and its CRC id field, as the add-in names them.</summary>
        private const int EmailObjectType = 16;
        private const int EmailCrcItemType = 1391;

        /// <summary>
        /// Parameters: user name, SHA1 of the password, app key, app label, version, device id.
        /// Answers session id, user id, display name and e-mail address.
        /// </summary>
        private CBAPIResponse Login(CBAPIRequest request)
        {
            string passwordHash = request[1].ParseString();
            ServerSession session = _data.Login(request[0].ParseString(),
                string.IsNullOrEmpty(passwordHash) ? string.Empty : MesaUtilsBase.EncryptSHA1(passwordHash),
                request[3].ParseString());
            if (session == null)
                return Error(ErrorCodes.InvalidLogin, Program.InvalidLoginMessage);

            return Reply(session.SessionId, session.User.Id, session.User.DisplayName, session.User.Email);
        }
    }
}
