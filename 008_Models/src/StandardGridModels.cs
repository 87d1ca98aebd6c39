/*
 * Request and response shapes for a paged standard grid. A request names the object type, field
 * ids, paging values and grid state (grouping, sort, filters), and may carry edited rows. The
 * response echoes the request's paging values and adds rows, column settings and lookup lists.
 * Constructors create most nested collections, but the request's Fields and Changes and each row's
 * RowItems start null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using MesaUtilities;

namespace Models
{
    public class StandardGridDataRequest
    {
        public StandardGridDataRequest()
        {
            GridState = new StandardGridState();
            PageSize = 30;
            // Defaults are 30 rows per page and a start index of -1; PageIndex and Total stay
            // zero.
            StartIndex = -1;
        }
        public Guid ResultsId { get; set; }
        public Guid ParentId { get; set; }
        public int ObjectType { get; set; }
        public List<int> Fields { get; set; }
        public StandardGridState GridState { get; set; }
        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }

        public bool BasicData { get; set; }
        public bool SaveGridState { get; set; }

        public List<StandardGridRow> Changes { get; set; }
    }

    public class StandardGridDataResponse
    {
        /// <summary>
        /// Collections and settings are always created. When a request is given, only ResultsId and
        /// the four paging values are copied; for a default request that means PageSize 30 and
        /// StartIndex -1. GridSettings.GridState is a new default and is not taken from the
        /// request.
        /// </summary>
        public StandardGridDataResponse(StandardGridDataRequest dataRequest = null)
        {
            this.BasicData = new List<BasicObject>();
            this.Data = new List<StandardGridRow>();
            this.GridSettings = new StandardGridSettings();
            this.FilterObjects = new List<BasicObject>();
            // With no request, ResultsId stays Guid.Empty and the paging values stay zero.
            if (dataRequest == null) return;
            this.ResultsId = dataRequest.ResultsId;
            this.PageIndex = dataRequest.PageIndex;
            this.StartIndex = dataRequest.StartIndex;
            this.PageSize = dataRequest.PageSize;
            this.Total = dataRequest.Total;
        }
        public Guid ResultsId { get; set; }
        public List<BasicObject> BasicData { get; set; }
        public List<StandardGridRow> Data { get; set; }
        public StandardGridSettings GridSettings { get; set; }
        public List<BasicObject> FilterObjects { get; set; }

        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }
    }

    public class StandardGridRow
    {
        public Guid ObjectId { get; set; }
        public List<StandardGridRowItem> RowItems { get; set; }
        public int ChangeStatus { get; set; }
    }

    /// <summary>
    /// Adds the field name to the members inherited from BasicField.
    /// </summary>
    public class StandardGridRowItem : BasicField
    {
        public string FieldName { get; set; }
    }

    public class StandardGridSettings
    {
        public StandardGridSettings()
        {
            GridFieldInfo = new List<StandardGridFieldInformation>();
            GridState = new StandardGridState();
        }
        public bool WebPhoneEnabled { get; set; }
        public List<StandardGridFieldInformation> GridFieldInfo { get; set; }
        public StandardGridState GridState { get; set; }
    }

    public class StandardGridState
    {
        public StandardGridState()
        {
            GroupByColumns = new List<string>();
            Filters = new List<StandardGridFilter>();
        }
        /// <summary>
        /// Same empty lists as the default constructor plus the registry key; sort column and
        /// direction remain null.
        /// </summary>
        public StandardGridState(string registryKey)
        {
            GroupByColumns = new List<string>();
            Filters = new List<StandardGridFilter>();
            RegistryKey = registryKey;
        }

        public string RegistryKey { get; set; }
        public List<string> GroupByColumns { get; set; }
        public string SortByColumn { get; set; }
        public string SortByDirection { get; set; }
        public List<StandardGridFilter> Filters { get; set; }
    }

    public class StandardGridFieldInformation
    {
        public GridColumn GridColumn { get; set; }
        public FieldInformation FieldInformation { get; set; }
    }

    /// <summary>
    /// One filter condition: a field id, integer lookup type and operator, and an array of values
    /// that may hold several entries.
    /// </summary>
    public class StandardGridFilter
    {
        public string FieldId { get; set; }
        public int LookupType { get; set; }
        public int Operator { get; set; }
        public string[] Values { get; set; }
    }
}
