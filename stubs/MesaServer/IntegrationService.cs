// Stand-in for the product's server (stubs/MesaServer): the requests of the web app's integration
// capture and job list (006 Domain's IntegrationHelper and JobListHelper) on RecordService's records:
// an item made as a placeholder under the item it belongs to (a captured person's extra phones and
// e-mail addresses, whose fields Set_UpdateEntity then fills), and a result set narrowed to the items
// of one database partition. An item's partition comes from the `partition` attribute of its
// <Record> in the data file; items without one are in no partition.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Domain;
using MesaUtilities;

namespace MesaServer
{
    public class IntegrationService
    {
        private static readonly ConditionalWeakTable<ServerData, IntegrationService> _services = new ConditionalWeakTable<ServerData, IntegrationService>();

        private readonly ServerData _data;
        /// <summary>The database partition of each item that has one.</summary>
        private readonly Dictionary<Guid, int> _partitions = new Dictionary<Guid, int>();

        /// <summary>The one integration service of a ServerData.</summary>
        public static IntegrationService For(ServerData data)
        {
            return _services.GetValue(data, d => new IntegrationService(d, Program.DataFile));
        }

        private IntegrationService(ServerData data, string fileName)
        {
            _data = data;
            if (!System.IO.File.Exists(fileName))
                return;
            foreach (XElement r in XDocument.Load(fileName).Root.Elements("Records").Elements("Record").Where(r => r.Attribute("partition") != null))
                _partitions[MesaUtilsBase.ParseGuid((string)r.Attribute("id"))] = MesaUtilsBase.ParseInteger((string)r.Attribute("partition"), 0);
        }

        private RecordService Records { get { return RecordService.For(_data); } }

        /// <summary>A new, empty item of the type with the id given, named after and related to the item it belongs to.</summary>
        public void CreatePlaceholder(ServerSession session, int objectType, Guid id, Guid relatedToId)
        {
            ServerRecord owner = WebAppService.For(_data).Find(relatedToId);
            Records.InsertUpdate(objectType, owner == null ? string.Empty : owner.Name, session.User.Id, id, 0);
            if (owner != null)
                Records.Relate(id, owner.Id, true);
        }

        /// <summary>A new result set of the items of a result set that are in the partition, in their order.</summary>
        public Guid FilterByPartition(Guid resultsId, int partition, out int count)
        {
            List<Guid> ids = Records.ResultSet(resultsId).Where(id => { int p; return _partitions.TryGetValue(id, out p) && p == partition; }).ToList();
            count = ids.Count;
            Guid filtered = Guid.NewGuid();
            Records.SetResultSet(filtered, ids);
            return filtered;
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Set_EntityCreatePlaceholder":
                    // object type, new item's id, the item it belongs to.
                    CreatePlaceholder(session, request[0].ParseInteger(-1), request[1].ParseGuid(), request[2].ParseGuid());
                    return true;
                case "Crm_FilterResultsByPartition":
                    // result set, partition: the new result set and its row count.
                    int count;
                    response.Add(FilterByPartition(request[0].ParseGuid(), request[1].ParseInteger(0), out count));
                    response.Add(count);
                    return true;
            }
            response = null;
            return false;
        }
    }
}
