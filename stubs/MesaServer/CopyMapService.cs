// Stand-in for the product's server (stubs/MesaServer): the copy maps (which field of a source
// object type fills which field of a target object type when an item is copied to another type),
// kept in memory and read, created and updated through the remoting CopyMapOperation request.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Mesa;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class CopyMapService
    {
        private static readonly ConditionalWeakTable<ServerData, CopyMapService> _services = new ConditionalWeakTable<ServerData, CopyMapService>();

        private readonly object _sync = new object();
        /// <summary>Each map's (target field id, source field id) pairs, by (target type, source type).</summary>
        private readonly Dictionary<Tuple<int, int>, List<Tuple<string, string>>> _maps = new Dictionary<Tuple<int, int>, List<Tuple<string, string>>>();

        /// <summary>The one copy map store of a ServerData.</summary>
        public static CopyMapService For(ServerData data)
        {
            return _services.GetValue(data, d => new CopyMapService());
        }

        /// <summary>
        /// Every pair of the maps to the target type, of one source type or (-1) of all, as the
        /// table "copymap" (targetobjecttype, sourceobjecttype, targetfieldid, sourcefieldid).
        /// </summary>
        public DataSet Read(int targetObjectType, int sourceObjectType)
        {
            DataSet ds = new DataSet("CopyMaps");
            DataTable table = ds.Tables.Add("copymap");
            table.Columns.Add("targetobjecttype", typeof(int));
            table.Columns.Add("sourceobjecttype", typeof(int));
            table.Columns.Add("targetfieldid", typeof(string));
            table.Columns.Add("sourcefieldid", typeof(string));
            lock (_sync)
            {
                foreach (KeyValuePair<Tuple<int, int>, List<Tuple<string, string>>> map in _maps)
                {
                    if (map.Key.Item1 != targetObjectType || (sourceObjectType != -1 && map.Key.Item2 != sourceObjectType))
                        continue;
                    foreach (Tuple<string, string> pair in map.Value)
                        table.Rows.Add(map.Key.Item1, map.Key.Item2, pair.Item1, pair.Item2);
                }
            }
            return ds;
        }

        /// <summary>
        /// Sets the map of the two types from the semicolon-separated target and source field ids,
        /// which pair up by position.
        /// </summary>
        public void Write(int targetObjectType, int sourceObjectType, string target, string source)
        {
            string[] targets = (target ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[] sources = (source ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (targets.Length != sources.Length)
                throw new InvalidOperationException("The copy map names a different number of target and source fields.");
            lock (_sync)
                _maps[Tuple.Create(targetObjectType, sourceObjectType)] = targets.Zip(sources, Tuple.Create).ToList();
        }

        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = null;
            if (request.RequestMethodId != RequestMethodId.Get_CopyMapOperation)
                return false;
            CBRequestBase.ValidateRequest(request, (int)RequestParms_CopyMapOperation.Count);
            int target = request.GetRequestParamInt(RequestParms_CopyMapOperation.TargetObjectType, -1);
            int source = request.GetRequestParamInt(RequestParms_CopyMapOperation.SourceObjectType, -1);
            response = new CBResponse();
            response.InitRequestParams(1);
            switch ((CopyMapOp)request.GetRequestParamInt(RequestParms_CopyMapOperation.Operation, -1))
            {
                case CopyMapOp.Read:
                    response.SetRequestParam(0, Read(target, source));
                    break;
                case CopyMapOp.Create:
                case CopyMapOp.Update:
                    Write(target, source, request.GetRequestParamString(RequestParms_CopyMapOperation.Target),
                        request.GetRequestParamString(RequestParms_CopyMapOperation.Source));
                    break;
                default:
                    response = new CBResponse(CBResponse.ErrorCodeNotSupported, "The server does not support this copy map operation.");
                    break;
            }
            return true;
        }
    }
}
