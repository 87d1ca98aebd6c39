/*
 * Contract for charts that are addressed by Guid: loading a chart's data, adding and saving
 * charts, getting find results for a chart value, and resolving a role name.
 */
using System;
using System.Data;

namespace Mesa
{
    public interface IChartModel
    {
        /// <summary>
        /// The data comes back as the return value, and the chart's name, its XML and the caller's
        /// edit right come back through the out parameters.
        /// </summary>
        DataTable GetChartDataById(Guid chartId, out string chartName, out string chartXml, out bool canEdit);
        DataTable GetChartData(MesaChartSettings chartSettings);
        Guid AddChart(string chartName);
        void SaveChart(Guid chartId, string chartName, string chartXml);
        Guid GetChartFindResults(MesaChartSettings settings, object categoryValue, object seriesValue);
        string GetRoleName(Guid roleId);
    }
}
