/*
 * Models the request and response of a paged, sortable, searchable grid. A request arrives either
 * as raw dictionaries (columns, order, search) or as typed arrays (dtColumns, dtOrder, dtSearch).
 * SetReadableProperties copies one of the two into the Readable* properties that callers read. The
 * raw path goes through each type's static GetFriendlyModel, which takes single values or the
 * first element of arrays. It also strips column names and search text down to letters, digits,
 * whitespace and hyphens. The response echoes the request's Draw alongside totals, error fields
 * and the data rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableRequestModel
    {
        /// <summary>
        /// resultsId has no DataMember attribute, so data-contract serialization leaves it out; the
        /// response carries its own ResultsId.
        /// </summary>
        public System.Guid resultsId { get; set; }
        [DataMember(Name = "draw")]
        public int Draw { get; set; }
        [DataMember(Name = "length")]
        public int Length { get; set; }
        [DataMember(Name = "start")]
        public int Start { get; set; }
        [DataMember(Name = "columns")]
        public List<Dictionary<string, object>> Columns { get; set; }
        [DataMember(Name = "order")]
        public List<Dictionary<string, object>> Order { get; set; }
        [DataMember(Name = "search")]
        public Dictionary<string, object> Search { get; set; }
        [DataMember(Name = "dtColumns")]
        public DataTableColumn[] DTColumns { get; set; }
        [DataMember(Name = "dtOrder")]
        public DataTableOrder[] DTOrder { get; set; }
        [DataMember(Name = "dtSearch")]
        public DataTableSearch DTSearch { get; set; }

        /// <summary>
        /// This backing value is filled only by SetReadableProperties. Until then, ReadableColumns
        /// returns a new empty array on every read rather than null.
        /// </summary>
        private DataTableColumn[] _ReadableColumns { get; set; }
        public DataTableColumn[] ReadableColumns
        {
            get
            {
                if (this._ReadableColumns != null)
                {
                    return this._ReadableColumns;
                }

                return new DataTableColumn[0];
            }
        }

        /// <summary>
        /// Same pattern as ReadableColumns: while this backing value is null, an empty array is
        /// returned.
        /// </summary>
        private DataTableOrder[] _ReadableOrder { get; set; }
        public DataTableOrder[] ReadableOrder
        {
            get
            {
                if (this._ReadableOrder != null)
                {
                    return this._ReadableOrder;
                }

                return new DataTableOrder[0];
            }
        }

        /// <summary>
        /// While this backing value is null, every read returns a new blank DataTableSearch with
        /// Value null and Regex false.
        /// </summary>
        private DataTableSearch _ReadableSearch { get; set; }
        public DataTableSearch ReadableSearch
        {
            get
            {
                if (this._ReadableSearch != null)
                {
                    return this._ReadableSearch;
                }

                return new DataTableSearch();
            }
        }

        public DataTableRequestModel()
        {
        }

        /// <summary>
        /// Call this after the request is bound and before reading the Readable* properties. With
        /// checkAngularFields true, the typed DT* values are taken as they are, with no character
        /// filtering. Otherwise the raw dictionaries are converted. A null or empty source leaves
        /// its backing value untouched, so a result from an earlier call stays in place.
        /// </summary>
        public void SetReadableProperties(bool checkAngularFields = false)
        {
            if (checkAngularFields)
            {
                if (this.DTColumns != null && this.DTColumns.Length > 0)
                {
                    this._ReadableColumns = this.DTColumns;
                }

                if (this.DTOrder != null && this.DTOrder.Length > 0)
                {
                    this._ReadableOrder = this.DTOrder;
                }

                if (this.DTSearch != null)
                {
                    this._ReadableSearch = this.DTSearch;
                }
            }
            else
            {
                //Filter column request
                if (this.Columns != null && this.Columns.Count > 0)
                {
                    this._ReadableColumns = DataTableColumn.GetFriendlyModel(this.Columns);
                }

                //Filter order request
                if (this.Order != null && this.Order.Count > 0)
                {
                    this._ReadableOrder = DataTableOrder.GetFriendlyModel(this.Order);
                }

                //Filter search request
                if (this.Search != null)
                {
                    this._ReadableSearch = DataTableSearch.GetFriendlyModel(this.Search);
                }
            }
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableColumn
    {
        [DataMember(Name = "search")]
        public DataTableSearch Search { get; set; }
        [DataMember(Name = "data")]
        public string Data { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "orderable")]
        public bool Orderable { get; set; }
        [DataMember(Name = "searchable")]
        public bool Searchable { get; set; }

        public DataTableColumn()
        {
        }

        /// <summary>
        /// Turns each raw column dictionary into one DataTableColumn, keeping input order. A
        /// missing key leaves that property at its default: null text or false flags. Any value
        /// that is an array contributes only its first element.
        /// </summary>
        public static DataTableColumn[] GetFriendlyModel(List<Dictionary<string, object>> input)
        {
            List<DataTableColumn> friendlyColumns = new List<DataTableColumn>();

            foreach (Dictionary<string, object> column in input)
            {
                DataTableColumn friendlyColumn = new DataTableColumn();

                if (column.ContainsKey("data"))
                {
                    if (column["data"].GetType().IsArray)
                    {
                        object[] dataArray = column["data"] as object[];
                        friendlyColumn.Data = MesaUtilsBase.ParseString(dataArray[0]);
                    }
                    else
                    {
                        friendlyColumn.Data = MesaUtilsBase.ParseString(column["data"]);
                    }
                }

                if (column.ContainsKey("searchable"))
                {
                    if (column["searchable"].GetType().IsArray)
                    {
                        object[] searchableArray = column["searchable"] as object[];
                        friendlyColumn.Searchable = MesaUtilsBase.ParseBoolean(searchableArray[0], false);
                    }
                    else
                    {
                        friendlyColumn.Searchable = MesaUtilsBase.ParseBoolean(column["searchable"], false);
                    }
                }

                if (column.ContainsKey("orderable"))
                {
                    if (column["orderable"].GetType().IsArray)
                    {
                        object[] orderableArray = column["orderable"] as object[];
                        friendlyColumn.Orderable = MesaUtilsBase.ParseBoolean(orderableArray[0], false);
                    }
                    else
                    {
                        friendlyColumn.Orderable = MesaUtilsBase.ParseBoolean(column["orderable"], false);
                    }
                }

                if (column.ContainsKey("name"))
                {
                    string columnName = "";

                    if (column["name"].GetType().IsArray)
                    {
                        columnName = MesaUtilsBase.ParseString(((object[])column["name"])[0]);
                    }
                    else
                    {
                        columnName = MesaUtilsBase.ParseString(column["name"]);
                    }

                    // Only letters, digits, whitespace and '-' survive in Name, so "first_name;"
                    // becomes "firstname". Data is not filtered this way.
                    friendlyColumn.Name = new string(columnName.Where(c => Char.IsLetterOrDigit(c) || Char.IsWhiteSpace(c) || c == '-').ToArray());
                }

                friendlyColumns.Add(friendlyColumn);
            }

            return friendlyColumns.ToArray();
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableOrder
    {
        [DataMember(Name = "column")]
        public int Column { get; set; }
        [DataMember(Name = "dir")]
        public string Direction { get; set; }

        public DataTableOrder()
        {
        }

        /// <summary>
        /// Each raw order dictionary becomes one DataTableOrder. Column is parsed with
        /// ParseInteger, and Direction stays null when "dir" is absent.
        /// </summary>
        public static DataTableOrder[] GetFriendlyModel(List<Dictionary<string, object>> input)
        {
            List<DataTableOrder> friendlyOrders = new List<DataTableOrder>();

            foreach (Dictionary<string, object> order in input)
            {
                DataTableOrder friendlyOrder = new DataTableOrder();

                if (order.ContainsKey("column"))
                {
                    if (order["column"].GetType().IsArray)
                    {
                        object[] colArray = order["column"] as object[];
                        friendlyOrder.Column = MesaUtilsBase.ParseInteger(colArray[0], 0);
                    }
                    else
                    {
                        friendlyOrder.Column = MesaUtilsBase.ParseInteger(order["column"], 0);
                    }
                }

                // Direction is normalized to exactly "DESC" or "ASC". Any text starting with
                // "desc" in any case, such as "Descending", gives DESC; everything else, including
                // "up", gives ASC.
                if (order.ContainsKey("dir"))
                {
                    if (order["dir"].GetType().IsArray)
                    {
                        object[] orderArray = order["dir"] as object[];
                        friendlyOrder.Direction = MesaUtilsBase.ParseString(orderArray[0]).StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
                    }
                    else
                    {
                        friendlyOrder.Direction = MesaUtilsBase.ParseString(order["dir"]).StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
                    }
                }

                friendlyOrders.Add(friendlyOrder);
            }

            return friendlyOrders.ToArray();
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableSearch
    {
        [DataMember(Name = "regex")]
        public bool Regex { get; set; }
        [DataMember(Name = "value")]
        public string Value { get; set; }

        public DataTableSearch()
        {
        }

        /// <summary>
        /// Builds the search from a raw dictionary. Absent keys leave Value null and Regex false.
        /// </summary>
        public static DataTableSearch GetFriendlyModel(Dictionary<string, object> input)
        {
            DataTableSearch search = new DataTableSearch();

            if (input.ContainsKey("value"))
            {
                string val = "";

                if (input["value"].GetType().IsArray)
                {
                    val = MesaUtilsBase.ParseString(((object[])input["value"])[0]);
                }
                else
                {
                    val = MesaUtilsBase.ParseString(input["value"]);
                }

                // Value is filtered the same way as column names, so "a.*b" becomes "ab". Regex
                // metacharacters never reach Value, whatever Regex says.
                search.Value = new string(val.Where(c => Char.IsLetterOrDigit(c) || Char.IsWhiteSpace(c) || c == '-').ToArray());
            }

            if (input.ContainsKey("regex"))
            {
                if (input["regex"].GetType().IsArray)
                {
                    object[] regexArray = input["regex"] as object[];
                    search.Regex = MesaUtilsBase.ParseBoolean(regexArray[0], false);
                }
                else
                {
                    search.Regex = MesaUtilsBase.ParseBoolean(input["regex"], false);
                }
            }

            return search;
        }
    }

    /// <summary>
    /// Response envelope for one grid draw: counts, a results id, error code and text, and the page
    /// of rows. Some wire names differ from the request's: Draw is written as "Draw" and ErrorText
    /// as "errorMessage".
    /// </summary>
    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableResponseModel<T>
    {

        [DataMember(Name = "Draw")]
        public int Draw { get; set; }
        [DataMember(Name = "recordsTotal")]
        public int RecordsTotal { get; set; }
        [DataMember(Name = "recordsFiltered")]
        public int RecordsFiltered { get; set; }
        [DataMember(Name = "resultsId")]
        public System.Guid ResultsId { get; set; }
        [DataMember(Name = "errorCode")]
        public int ErrorCode { get; set; }
        [DataMember(Name = "errorMessage")]
        public string ErrorText { get; set; }
        [DataMember(Name = "data")]
        public T[] Data { get; set; }

        public DataTableResponseModel()
        {
            this.ErrorCode = 0;
        }

        /// <summary>
        /// Copies Draw from the request and sets ErrorCode to 0, as the parameterless constructor
        /// also does. Counts, ResultsId and Data are left for the caller to fill.
        /// </summary>
        public DataTableResponseModel(DataTableRequestModel request)
        {
            this.Draw = request.Draw;
            this.ErrorCode = 0;
        }
    }
}
