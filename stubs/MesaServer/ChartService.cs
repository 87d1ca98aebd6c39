// Stand-in for the product's server (stubs/MesaServer): the charts on the chart pages, defined in
// the data file (<Chart> elements of a <ChartPage>), each counting the records of an object type
// by the value of one field; their data is computed from the records RecordService keeps (and
// shared with WebAppService, which answers the same request over JSON).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class ChartService
    {
        private static readonly ConditionalWeakTable<ServerData, ChartService> _services = new ConditionalWeakTable<ServerData, ChartService>();
        private readonly ServerData _data;
        private readonly Dictionary<Guid, XElement> _charts = new Dictionary<Guid, XElement>();

        public static ChartService For(ServerData data)
        {
            return _services.GetValue(data, d => new ChartService(d, Program.DataFile));
        }

        private ChartService(ServerData data, string fileName)
        {
            _data = data;
            if (System.IO.File.Exists(fileName))
                foreach (XElement chart in XDocument.Load(fileName).Root.Elements("ChartPages").Elements("ChartPage").Elements("Chart"))
                    _charts[MesaUtilsBase.ParseGuid((string)chart.Attribute("id"))] = chart;
        }

        /// <summary>A chart's definition; an error when the data file holds no such chart.</summary>
        internal XElement Chart(Guid chartId)
        {
            return ServerData.Existing(_charts, _charts, chartId, "The chart does not exist.");
        }

        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = null;
            if (request.RequestMethodId != RequestMethodId.Get_GetChartDataById)
                return false;
            // chart id: its data table, name, definition and whether the user may edit it.
            XElement chart;
            if (!_charts.TryGetValue(request.GetRequestParamGuid(0), out chart))
            {
                response = new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "The chart does not exist.");
                return true;
            }
            response = new CBResponse();
            response.InitRequestParams((int)ResponseParms_Get_GetChartDataById.Count);
            response.SetRequestParam(ResponseParms_Get_GetChartDataById.ChartDataTable, ChartData(chart));
            response.SetRequestParam(ResponseParms_Get_GetChartDataById.ChartName, (string)chart.Attribute("name") ?? string.Empty);
            response.SetRequestParam(ResponseParms_Get_GetChartDataById.ChartXml, chart.ToString());
            response.SetRequestParam(ResponseParms_Get_GetChartDataById.CanEdit, session.User.IsAdmin);
            return true;
        }

        /// <summary>
        /// One row a value of the chart's field (a looked-up item by its name) with the number of
        /// records of the chart's object type holding it, in the order of the values.
        /// </summary>
        internal DataTable ChartData(XElement chart)
        {
            int objectType = MesaUtilsBase.ParseInteger((string)chart.Attribute("type"), -1);
            int field = MesaUtilsBase.ParseInteger((string)chart.Attribute("groupby"), -1);
            RecordService records = RecordService.For(_data);
            DataTable table = new DataTable("ChartData");
            table.Columns.Add("Group", typeof(string));
            table.Columns.Add("Count", typeof(int));
            foreach (var group in records.Records(objectType).GroupBy(r => GroupName(records, r, field)).OrderBy(g => g.Key))
                table.Rows.Add(group.Key, group.Count());
            return table;
        }

        private static string GroupName(RecordService records, ServerRecord record, int field)
        {
            string value;
            if (!record.Values.TryGetValue(field, out value) || value.Length == 0)
                return "(none)";
            Guid id = MesaUtilsBase.ParseGuid(value);
            return id == Guid.Empty ? value : NameOf(records, id, value);
        }

        private static string NameOf(RecordService records, Guid id, string value)
        {
            try
            {
                return records.Record(id).Name;
            }
            catch (InvalidOperationException)
            {
                return value;
            }
        }
    }
}
