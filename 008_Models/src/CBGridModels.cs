/*
 * Defines the request and response shapes for a paged grid. A request carries the object type,
 * field ids, paging values, the grid state (grouping, sorting, filters) and any edited rows. The
 * response echoes the request's paging values and adds the rows, column settings and lookup lists.
 * Settings pair each column with its field information beside the current state. Constructors
 * create most nested collections, but the request's Fields and Changes and each row's RowItems
 * start null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using MesaUtilities;

namespace Models
{
    public class CBGridDataRequest
    {
        public CBGridDataRequest()
        {
            GridState = new CBGridState();
            PageSize = 30;
            // Defaults are 30 rows per page and a start index of -1. PageIndex and Total stay at
            // zero until a caller sets them.
            StartIndex = -1;
        }
        public Guid ResultsId { get; set; }
        public Guid ParentId { get; set; }
        public int ObjectType { get; set; }
        public List<int> Fields { get; set; }
        public CBGridState GridState { get; set; }
        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }

        public bool BasicData { get; set; }
        public bool SaveGridState { get; set; }

        public List<CBGridRow> Changes { get; set; }
    }

    public class CBGridDataResponse
    {
        /// <summary>
        /// The collections and settings are always created, so a response built with no request can
        /// still be filled. For example, a default request gives a response with PageSize 30 and
        /// StartIndex -1. Fields, GridState and Changes are not copied, so GridSettings.GridState
        /// is a fresh default rather than the request's state.
        /// </summary>
        public CBGridDataResponse(CBGridDataRequest dataRequest = null)
        {
            this.BasicData = new List<BasicObject>();
            this.Data = new List<CBGridRow>();
            this.GridSettings = new CBGridSettings();
            this.FilterObjects = new List<BasicObject>();
            // With no request, ResultsId stays Guid.Empty and every paging value stays zero.
            if (dataRequest == null) return;
            this.ResultsId = dataRequest.ResultsId;
            this.PageIndex = dataRequest.PageIndex;
            this.StartIndex = dataRequest.StartIndex;
            this.PageSize = dataRequest.PageSize;
            this.Total = dataRequest.Total;
        }
        public Guid ResultsId { get; set; }
        public List<BasicObject> BasicData { get; set; }
        public List<CBGridRow> Data { get; set; }
        public CBGridSettings GridSettings { get; set; }
        public List<BasicObject> FilterObjects { get; set; }

        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }
    }

    public class CBGridRow
    {
        public Guid ObjectId { get; set; }
        public List<CBGridRowItem> RowItems { get; set; }
        public int ChangeStatus { get; set; }
    }

    /// <summary>
    /// Adds the column's field name to the members inherited from BasicField.
    /// </summary>
    public class CBGridRowItem : BasicField
    {
        public string FieldName { get; set; }
    }

    public class CBGridSettings
    {
        public CBGridSettings()
        {
            GridFieldInfo = new List<CBGridFieldInformation>();
            GridState = new CBGridState();
        }
        public bool WebPhoneEnabled { get; set; }
        public List<CBGridFieldInformation> GridFieldInfo { get; set; }
        public CBGridState GridState { get; set; }
    }

    public class CBGridState
    {
        public CBGridState()
        {
            GroupByColumns = new List<string>();
            Filters = new List<CBGridFilter>();
        }
        /// <summary>
        /// Sets the same empty lists as the default constructor plus the registry key; sort column
        /// and direction stay null.
        /// </summary>
        public CBGridState(string registryKey)
        {
            GroupByColumns = new List<string>();
            Filters = new List<CBGridFilter>();
            RegistryKey = registryKey;
        }

        public string RegistryKey { get; set; }
        public List<string> GroupByColumns { get; set; }
        public string SortByColumn { get; set; }
        public string SortByDirection { get; set; }
        public List<CBGridFilter> Filters { get; set; }
    }

    public class CBGridFieldInformation
    {
        public GridColumn GridColumn { get; set; }
        public FieldInformation FieldInformation { get; set; }
    }
}
