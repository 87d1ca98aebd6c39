// Stand-in for the product's server (stubs/MesaServer): the mobile layout options, kept in memory:
// each user's mobile settings by object type and key and the fields of each type's mobile form
// (the server settings, MobileTypes among them, are ViewService's).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mesa;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class MobileService
    {
        private static readonly ConditionalWeakTable<ServerData, MobileService> _services = new ConditionalWeakTable<ServerData, MobileService>();
        private readonly ServerData _data;
        private readonly object _sync = new object();
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        private readonly Dictionary<string, CBFieldCollection> _forms = new Dictionary<string, CBFieldCollection>();

        public static MobileService For(ServerData data)
        {
            return _services.GetValue(data, d => new MobileService(d));
        }

        private MobileService(ServerData data)
        {
            _data = data;
        }

        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            lock (_sync)
            {
                switch (request.RequestMethodId)
                {
                    case RequestMethodId.Crm_GetMobileSettings:
                        // object type, key: the user's value, null when none is saved.
                        string value;
                        _settings.TryGetValue(SettingKey(session, request), out value);
                        ViewService.SetReply(response, value);
                        return true;
                    case RequestMethodId.Crm_SetMobileSettings:
                        // object type, key, value.
                        _settings[SettingKey(session, request)] = request.GetRequestParamString(2);
                        return true;
                    case RequestMethodId.Crm_MobileForm:
                        // operation (read or update), user id, object type, fields: a read answers the saved fields.
                        string form = request.GetRequestParamGuid(RequestParams_Crm_MobileForm.UserID) + "|" + request.GetRequestParamInt(RequestParams_Crm_MobileForm.ObjectType, -1);
                        CBFieldCollection fields;
                        if (request.GetRequestParamInt(RequestParams_Crm_MobileForm.Operation, -1) == (int)CRUD_Operation.Update)
                            _forms[form] = request.GetRequestParam<CBFieldCollection>(RequestParams_Crm_MobileForm.FieldCollection) ?? new CBFieldCollection();
                        ViewService.SetReply(response, _forms.TryGetValue(form, out fields) ? fields : new CBFieldCollection());
                        return true;
                }
            }
            response = null;
            return false;
        }

        private static string SettingKey(ServerSession session, CBRequest request)
        {
            return session.User.Id + "|" + request.GetRequestParamInt(0, -1) + "|" + request.GetRequestParamString(1);
        }
    }
}
