// Stand-in for the product's server (stubs/MesaServer): the .NET Remoting endpoint the client's
// CBTransport calls (ICBRequestResponseSvc at /{instance}/remote.rem), answering the request
// methods the client sends from the shared in-memory ServerData.
using System;
using Torlaro;
using Torlaro.RequestResponseParameters;
using MesaUtilities;

namespace MesaServer
{
    public class TorlaroService : MarshalByRefObject, ICBRequestResponseSvc
    {
        private readonly ServerData _data;

        public TorlaroService(ServerData data)
        {
            _data = data;
        }

        /// <summary>The published object lives as long as the server.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The stand-in serves every client from one process, so one client's Stop does not stop it.
        /// </summary>
        public string SetServerState(ServiceState serviceState)
        {
            return string.Format("{0} acknowledged; the server keeps running.", serviceState);
        }

        public bool Request(CBRequest torlaroRequest, ref CBResponse torlaroResponse)
        {
            try
            {
                torlaroResponse = Process(torlaroRequest);
            }
            catch (Exception ex)
            {
                torlaroResponse = new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, ex.Message);
            }

            Console.WriteLine("remoting {0}: {1}", torlaroRequest == null ? "(null)" : torlaroRequest.ToString(),
                string.IsNullOrEmpty(torlaroResponse.ErrorText) ? "ok" : torlaroResponse.ErrorText);
            return string.IsNullOrEmpty(torlaroResponse.ErrorText);
        }

        private CBResponse Process(CBRequest request)
        {
            if (request == null)
                return new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "Invalid request received.");

            switch (request.RequestMethodId)
            {
                case RequestMethodId.Login_Login:
                    return Login(request);
                case RequestMethodId.Login_GetServerVersion:
                    return Reply((int)ResponseParms_Login_GetServerVersion.Count, _data.Version);
            }

            ServerSession session = _data.GetSession(request.SessionId);
            if (session == null)
                return new CBResponse(CBResponse.ErrorCodeDisconnected, CBResponse.Disconnected.ErrorText);
            CBResponse recordResponse;
            if (RecordService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (ViewService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (WorkbenchService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (CopyMapService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (ImportService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (MailService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (FormulaService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (ActivityService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (ChartService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (MobileService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;
            if (AddinService.For(_data).TryHandle(session, request, out recordResponse))
                return recordResponse;

            switch (request.RequestMethodId)
            {
                case RequestMethodId.Logout_Logout:
                    _data.Logout(request.SessionId);
                    return new CBResponse();
                case RequestMethodId.Set_ChangePassword:
                    return ChangePassword(session, request);
                default:
                    return new CBResponse(CBResponse.ErrorCodeNotSupported,
                        string.Format("The server does not support the request {0} ({1}).", request.RequestMethodId, (int)request.RequestMethodId));
            }
        }

        private static CBResponse Reply(int count, params object[] values)
        {
            CBResponse response = new CBResponse();
            response.InitRequestParams(count);
            for (int i = 0; i < values.Length; i++)
                response.SetRequestParam(i, values[i]);
            return response;
        }

        /// <summary>
        /// Slots: LoginName, EncryptedPassword (SHA1 of SHA1), HostApplicationName, LastRetrievalDate,
        /// UserTimeZone. Answers the eleven ResponseParms_Login_Login slots.
        /// </summary>
        private CBResponse Login(CBRequest request)
        {
            CBRequestBase.ValidateRequest(request, (int)RequestParms_Login_Login.Count);
            ServerSession session = _data.Login(
                request.GetRequestParamString(RequestParms_Login_Login.LoginName),
                request.GetRequestParamString(RequestParms_Login_Login.EncryptedPassword),
                request.GetRequestParamString(RequestParms_Login_Login.HostApplicationName));
            if (session == null)
                return new CBResponse((int)ErrorCodes.InvalidLogin, Program.InvalidLoginMessage);

            CBResponse response = new CBResponse();
            response.InitRequestParams((int)ResponseParms_Login_Login.Count);
            response.SetRequestParam(ResponseParms_Login_Login.SessionId, session.SessionId);
            response.SetRequestParam(ResponseParms_Login_Login.MesaUserId, session.User.Id);
            response.SetRequestParam(ResponseParms_Login_Login.UserConfiguration, _data.GetUserConfiguration(session.User));
            response.SetRequestParam(ResponseParms_Login_Login.UserIsAdmin, session.User.IsAdmin);
            response.SetRequestParam(ResponseParms_Login_Login.UserObjectDataSet, _data.GetUserObject(session.User));
            response.SetRequestParam(ResponseParms_Login_Login.MailConfigured, _data.MailConfigured);
            response.SetRequestParam(ResponseParms_Login_Login.ServerExpirationDate, _data.ExpirationDate);
            response.SetRequestParam(ResponseParms_Login_Login.ServerEdition, _data.Edition);
            response.SetRequestParam(ResponseParms_Login_Login.SecuritySettings, string.Empty);
            response.SetRequestParam(ResponseParms_Login_Login.NotificationServiceInitialized, false);
            return response;
        }

        /// <summary>
        /// Slots: user id, old and new password (SHA1 of SHA1), whether the old one must match.
        /// Another user's password may be set by an administrator only.
        /// </summary>
        private CBResponse ChangePassword(ServerSession session, CBRequest request)
        {
            CBRequestBase.ValidateRequest(request, 4);
            Guid userId = request.GetRequestParamGuid(0);
            ServerUser user = _data.Users.Find(u => u.Id == userId);
            if (user == null)
                return new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "The user does not exist.");
            if (user != session.User && !session.User.IsAdmin)
                return new CBResponse(CBResponse.ErrorCodeSecurityWarning, "You do not have sufficient security rights to change other user's passwords");
            if (request.GetRequestParamBool(3, true) && user.PasswordHash != request.GetRequestParamString(1))
                return new CBResponse((int)ErrorCodes.InvalidLogin, "The old password is incorrect.");

            user.PasswordHash = request.GetRequestParamString(2);
            return new CBResponse();
        }
    }
}
