/*
 * Presents a forecast together with a grid of its linked opportunities. Opening the item, or
 * changing its close date or exclude-closed field, starts a BackgroundWorker that searches the
 * linked opportunities and loads them into a DataTable. When the worker completes, the presenter
 * fills a per-row subtotal column and the forecast's SubTotal field, then hands the table to the
 * IForecastFormView. Saving writes the forecast through the base and then each edited grid row
 * through a separate ItemsModel created in Initialize, so Initialize must run before a save with
 * grid edits. Rollup forecasts allow no grid editing and no opportunity removal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using PrivaNo;
using Domain;
using Mesa;
using MesaApi;
using MesaUtilities;

namespace ElneVik
{
    public class ForecastPresenter : PresenterBase
    {
        private IForecastFormView _forecastView;
        private ForecastModel _forecastModel;
        /// <summary>
        /// Model for the opportunities edited in the grid. Each row's item is loaded into it with
        /// GetDataWait before its values are saved, so the forecast's own model stays on the
        /// forecast.
        /// </summary>
        private ItemsModel _opportunityModel;
        private BackgroundWorker _worker;
        /// <summary>
        /// Result of the last worker run. It is set to null at the start of each run and replaced
        /// only when the search returns a table with rows, so it stays null for an empty result.
        /// </summary>
        private DataTable _linkedOpportunities;
        /// <summary>
        /// Set when a load is requested while the worker is busy; the completion handler then
        /// discards that run's table and starts a new load.
        /// </summary>
        private bool _reloadGrid;
        /// <summary>
        /// Together with _maxDate, this is a snapshot of the view's filter taken on the calling
        /// thread before each run and read by DoWork, so the worker never reads the view.
        /// </summary>
        private bool _showInactive;

        /// <summary>
        /// Gets whether this is a rollup forecast (like team or area) or not
        /// </summary>
        public bool IsRollupForecast
        {
            get
            {
                return ObjectType == (int)Mesa.ObjectType.RollUpForecast;
            }
        }
        /// <summary>
        /// Child Type for this Forecast
        /// </summary>
        public int ChildType
        {
            get
            {
                // Example: a RollUpForecast item yields the Forecast object type, and any other
                // forecast yields Opportunity.
                if (IsRollupForecast)
                {
                    return (int)Mesa.ObjectType.Forecast;
                }
                else
                {
                    return (int)Mesa.ObjectType.Opportunity;
                }
            }
        }
        /// <summary>
        /// Array with the default columns
        /// </summary>
        private readonly int[] DEFAULTCOLUMNS = new int[]{
                                                                  (int)Mesa.OpportunityField.Name,
                                                                  (int)Mesa.OpportunityField.ForecastSubTotal,
                                                                  (int)Mesa.MesaField.ObjectId,
                                                                  (int)Mesa.OpportunityField.Company,
                                                                  (int)Mesa.OpportunityField.Probability,
                                                                  (int)Mesa.OpportunityField.Amount,
                                                                  (int)Mesa.OpportunityField.Status,
                                                                  (int)Mesa.OpportunityField.DatetTime4,
                                                            };
        /// <summary>
        /// Column expected for the subtotal
        /// </summary>
        public readonly string SUBTOTALCOLUMN = "SubTTL";

        /// <summary>
        /// Shared request manager used here to split grid column names into object type, field type
        /// and search id, and to look up object type names for the delete prompt.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
        /// <summary>
        /// Id of the last linked-opportunity search, set in DoWork and used right away to fetch the
        /// result data; Guid.Empty ends the run without a table.
        /// </summary>
        private Guid _opportunitySearchId = Guid.Empty;
        private DateTime _maxDate = DateTime.MinValue;

        /// <summary>
        /// The view arrives as object and is cast twice: the base receives it as IFormView, and the
        /// forecast-specific calls use the IForecastFormView cast.
        /// </summary>
        public ForecastPresenter(object view)
            : base(view as IFormView)
        {
            this._forecastView = view as IForecastFormView;
            // _forecastView and _forecastModel are null if the view or model is not a forecast
            // type (an opportunity's view): Save then saves the item's own fields only.
            this._forecastModel = this._model as ForecastModel;
        }

        public override void Initialize(object mesaApi)
        {
            base.Initialize(mesaApi);
            _opportunityModel = new ItemsModel();
            // The opportunity model is initialized with the same API object as the base.
            _opportunityModel.Initialize(mesaApi);
        }

        #region PresenterBase
        public override void ValueDidChange(ICBControl control)
        {
            // Only controls of this forecast's own object type are intercepted; changes from
            // controls of other object types go straight to the base.
            if (control != null && control.ObjectType == this.ObjectType)
            {
                switch (control.ItemType)
                {
                    // A new close date or exclude-closed value changes which opportunities match,
                    // so the grid is reloaded; these two changes are not passed to the base.
                    case (int)Mesa.ForecastField.ExcludeClosed:
                    case (int)Mesa.ForecastField.CloseDate:
                        GetLinkedOpportunities();
                        break;
                    default:
                        base.ValueDidChange(control);
                        break;
                }
            }
            else
            {
                base.ValueDidChange(control);
            }
        }

        public override bool Save()
        {
            // Save the Forecast information
            bool success = base.Save();
            // Look for opportunity changes in the forecast's grid and save them
            DataTable opportunityChanges = _forecastView != null ? _forecastView.GetOpportunityChanges() : null;
            // The forecast's own save result seeds success, and grid rows are still saved even
            // when that save failed.
            if (opportunityChanges != null && opportunityChanges.Rows.Count > 0)
            {
                DataRow curRow = null;
                Guid opportunityId = Guid.Empty;
                Dictionary<string, object> oppValues = null;
                for (int i = 0; i < opportunityChanges.Rows.Count; i++)
                {
                    curRow = opportunityChanges.Rows[i];
                    // A row with no object id, or with no editable column, is skipped without
                    // affecting success.
                    oppValues = GetOppValues(curRow, out opportunityId);
                    if (opportunityId != Guid.Empty && oppValues != null && oppValues.Count > 0)
                    {
                        // The opportunity is loaded into the opportunity model before its values
                        // are saved. One failed row sets success to false, but the loop goes on
                        // with the remaining rows.
                        _opportunityModel.GetDataWait(opportunityId);
                        if (!_opportunityModel.Save(oppValues))
                        {
                            success = false;
                        }
                    }
                }
            }
            // Grid changes are accepted only when every save succeeded, so failed edits stay
            // pending and are saved again on the next save.
            if (_forecastView != null && success)
                _forecastView.AcceptOpportunityChanges();
            return success;
        }

        /// <summary>
        /// Turns one grid row into a map from field id to value for the opportunity named in its
        /// objectid column. Each column whose name parses as a reporting field and passes
        /// AllowFieldEditing is re-keyed with BuildFieldId. If two columns map to the same field
        /// id, the first in column order is kept. Returns null when the row is null or its id is
        /// empty, and an empty map when no column is editable, as on a rollup forecast.
        /// </summary>
        private Dictionary<string, object> GetOppValues(DataRow curRow, out Guid opportunityId)
        {
            Dictionary<string, object> oppValues = null;
            opportunityId = Guid.Empty;
            string reportingId = string.Empty;
            string columnName = string.Empty;
            int opportunityType = 0;
            int fieldType = 0;
            if (curRow != null)
            {
                opportunityId = MesaUtilities.MesaUtilsBase.ParseGuid(curRow["objectid"]);
                if (opportunityId != Guid.Empty)
                {
                    oppValues = new Dictionary<string, object>();
                    for (int i = 0; i < curRow.Table.Columns.Count; i++)
                    {
                        columnName = curRow.Table.Columns[i].ColumnName;
                        if (_requestManager.ParseReportingField(columnName, out opportunityType, out fieldType, out reportingId)
                            && AllowFieldEditing(opportunityType, fieldType))
                        {
                            reportingId = Mesa.MesaSchema.Instance.BuildFieldId(opportunityType, fieldType);
                            if (!oppValues.ContainsKey(reportingId))
                            {
                                oppValues.Add(reportingId, curRow[columnName]);
                            }
                        }
                    }
                }
            }
            return oppValues;
        }
        #endregion

        public override void AfterOpenItem()
        {
            // Open the Forecast
            base.AfterOpenItem();

            // The grid load follows the base open, so it reads the forecast's ObjectId and filter
            // fields as they stand after the open.
            GetLinkedOpportunities();
        }

        /// <summary>
        /// Starts a background load of the linked opportunities, or queues one if a load is already
        /// running. The worker and its two handlers are created on first use and then reused. The
        /// filters are read from the view rather than the model, so unsaved edits to the close date
        /// or exclude-closed field take effect at once.
        /// </summary>
        public void GetLinkedOpportunities()
        {
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
                _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            }
            // Only one run happens at a time. A call during a run just sets _reloadGrid, and
            // however many such calls arrive, the completion handler starts a single new load.
            if (_worker.IsBusy)
            {
                _reloadGrid = true;
                return;
            }
            else
            {
                _reloadGrid = false;
            }
            // The grid is cleared and marked as loading before the worker starts, so stale rows
            // are not shown while the search runs.
            _forecastView.SetLoading(true);
            _forecastView.SetOpportunityData(null);
            // Get the close date
            object closeDateVal = View.GetValue((int)Mesa.ForecastField.CloseDate);
            // The close date is copied into a field here, on the calling thread, because DoWork
            // reads the field and not the view.
            _maxDate = MesaUtilities.MesaUtilsBase.ParseDate(closeDateVal);
            // Get the Include inactive
            object includeInactiveVal = View.GetValue((int)Mesa.ForecastField.ExcludeClosed);
            // Do we show active only or all
            _showInactive = MesaUtilities.MesaUtilsBase.ParseBoolean(includeInactiveVal, false);
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. It searches the opportunities linked to this forecast with
        /// _maxDate and _showInactive, then loads the default columns into _linkedOpportunities.
        /// Any exception thrown here reaches the completion handler as e.Error.
        /// </summary>
        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _linkedOpportunities = null;
            _opportunitySearchId = _forecastModel.FindLinkedOpportunities(ObjectId, _maxDate, _showInactive);
            if (_opportunitySearchId != Guid.Empty)
            {
                string fieldList = GetFieldList();
                DataSet ds = _forecastModel.GetOpportunityData(_opportunitySearchId, fieldList);
                if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(ds, 0, 0))
                {
                    _linkedOpportunities = ds.Tables[0];
                    string columnName = string.Empty;
                    DataColumn newColumn = null;
                    List<string> updatedColumns = new List<string>();
                    // Each column for which the forecast model supplies a replacement DataColumn
                    // is swapped in place. Example: column X is renamed X_old, a new column is
                    // appended, each row's X_old value is copied into X, and X_old is removed. The
                    // copy addresses the new column by the original name, so the replacement
                    // carries that name. The loop runs backwards, so columns appended during it
                    // are not visited.
                    for (int i = _linkedOpportunities.Columns.Count - 1; i >= 0; i--)
                    {
                        columnName = _linkedOpportunities.Columns[i].ColumnName;
                        newColumn = _forecastModel.GetDataColumn(columnName);
                        if (newColumn != null)
                        {
                            updatedColumns.Add(columnName);
                            columnName = columnName + "_old";
                            _linkedOpportunities.Columns[i].ColumnName = columnName;
                            _linkedOpportunities.Columns.Add(newColumn);
                        }
                    }
                    if (updatedColumns.Count > 0)
                    {
                        string curColumnName = string.Empty;
                        DataRow curRow = null;
                        for (int i = 0; i < updatedColumns.Count; i++)
                        {
                            curColumnName = updatedColumns[i];
                            columnName = curColumnName + "_old";
                            for (int j = 0; j < _linkedOpportunities.Rows.Count; j++)
                            {
                                curRow = _linkedOpportunities.Rows[j];
                                // The value is stored under the new column's definition; a value
                                // that column cannot take throws, and the exception reaches
                                // e.Error.
                                curRow[curColumnName] = curRow[columnName];
                            }
                            _linkedOpportunities.Columns.Remove(columnName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RunWorkerCompleted is raised through the synchronization context captured when
        /// RunWorkerAsync was called, so in a UI app the view calls here run on that thread.
        /// </summary>
        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The loading indicator is cleared whatever the outcome, including an error.
            _forecastView.SetLoading(false);
            if (e.Error != null)
            {
                View.ShowError(e.Error, "Error retrieving linked opportunities");
            }
            else
            {
                // A reload queued during the run discards this result and starts a fresh load with
                // the view's current filters; GetLinkedOpportunities also clears the flag.
                if (_reloadGrid)
                {
                    GetLinkedOpportunities();
                    _reloadGrid = false;
                }
                else
                {
                    // Subtotals are written before AcceptChanges, so the SubTTL values and the
                    // copied columns count as the unchanged state. Every row reaches the view
                    // unmodified, and only later edits show up as row changes.
                    CalculateSubTotals();
                    if (_linkedOpportunities != null)
                    {
                        _linkedOpportunities.AcceptChanges();
                    }
                    _forecastView.SetOpportunityData(_linkedOpportunities);
                }
            }
        }

        /// <summary>
        /// Get's the list of fields in the format for the API
        /// </summary>
        /// <returns>field list</returns>
        private string GetFieldList()
        {
            // Builds one entry of the form type,-1,field; per default column, all using the
            // Opportunity object type. Example: fields a and b give t,-1,a;t,-1,b; where t is the
            // Opportunity type number.
            StringBuilder fields = new StringBuilder();
            foreach (int column in DEFAULTCOLUMNS)
            {
                fields.AppendFormat("{0},-1,{1};", (int)Mesa.ObjectType.Opportunity, column);
            }
            return fields.ToString();
        }

        #region private methods
        /// <summary>
        /// Fills the SubTTL column with probability times amount for each grid row and stores the
        /// rounded sum in the forecast's SubTotal field. The two source columns are found by
        /// parsing column names as reporting fields; if several parse to the same field, the last
        /// one wins.
        /// </summary>
        public void CalculateSubTotals()
        {
            double total = 0;
            int objectType = 0;
            int fieldType = 0;
            if (_linkedOpportunities != null)
            {
                string searchtype = string.Empty;
                string columnName = string.Empty;
                string amountField = string.Empty;
                string probField = string.Empty;

                for (int i = 0; i < _linkedOpportunities.Columns.Count; i++)
                {
                    columnName = _linkedOpportunities.Columns[i].ColumnName;
                    if (_requestManager.ParseReportingField(columnName, out objectType, out fieldType, out searchtype))
                    {
                        if (fieldType == (int)Mesa.OpportunityField.Probability)
                            probField = columnName;
                        else if (fieldType == (int)Mesa.OpportunityField.Amount)
                            amountField = columnName;
                    }
                }

                // Without both columns no SubTotal is written, and the field keeps its previous
                // value. With no table at all, SubTotal is set to 0.
                if (string.IsNullOrEmpty(amountField) || string.IsNullOrEmpty(probField))
                {
                    // Cannot calculate expected amounts
                    return;
                }

                // The column is added once and reused by later recalculations.
                if (!_linkedOpportunities.Columns.Contains(SUBTOTALCOLUMN))
                {
                    _linkedOpportunities.Columns.Add(SUBTOTALCOLUMN, typeof(double));
                }

                double holder = 0;
                double amount = 0;

                double expRevenue = 0;
                DataRow row = null;
                for (int i = 0; i < _linkedOpportunities.Rows.Count; i++)
                {
                    row = _linkedOpportunities.Rows[i];
                    holder = MesaUtilities.MesaUtilsBase.ParseDouble(row[probField], 0);
                    amount = MesaUtilities.MesaUtilsBase.ParseDouble(row[amountField], 0);
                    // A zero, negative or unparseable probability counts as 1, so the row
                    // contributes its full amount. Example: probability 0.25 and amount 1000 give
                    // 250, while probability 0 and amount 1000 give 1000.
                    if (holder <= 0)
                        holder = 1;
                    expRevenue = holder * amount;
                    // A new column holds DBNull, which never equals the double, so the first pass
                    // always writes. Later passes skip equal values, which leaves those rows in
                    // their current state.
                    if (!expRevenue.Equals(row[SUBTOTALCOLUMN]))
                    {
                        row[SUBTOTALCOLUMN] = expRevenue;
                    }
                    total += expRevenue;
                }
            }
            // Only the total is rounded, to two places; row subtotals keep full precision.
            // Example: 250 plus 1000.456 is stored as 1250.46.
            total = Math.Round(total, 2);
            SetValue((int)Mesa.ForecastField.SubTotal, total, true);
        }

        /// <summary>
        /// Decides which grid cells may be saved back: on a plain forecast, only the Opportunity
        /// probability and amount fields; on a rollup forecast, none. GetOppValues uses it to
        /// filter what Save sends.
        /// </summary>
        public bool AllowFieldEditing(int objectType, int fieldType)
        {
            if (IsRollupForecast)
                return false;
            if (objectType == (int)Mesa.ObjectType.Opportunity)
            {
                if (fieldType == (int)Mesa.OpportunityField.Probability ||
                    fieldType == (int)Mesa.OpportunityField.Amount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the user, then acts on the selected opportunities and reloads the grid. Returns
        /// false when no item is loaded, the forecast is a rollup, the list is null or empty, or
        /// the user answers no. Returns true once the user confirms, whatever the model calls do.
        /// </summary>
        public bool DeleteOpportunities(List<Guid> selectedOpportunities, bool shiftKeyPressed)
        {
            if (!ObjectLoaded)
            {
                return false;
            }
            if (IsRollupForecast)
            {
                return false;
            }
            if (selectedOpportunities != null && selectedOpportunities.Count > 0)
            {
                string objectCount = string.Empty;
                string objectDescription = string.Empty;
                // One item uses the singular type name; more use the plural with a grouped count.
                // Example: 1250 items give 1,250 selected followed by the lowercased plural name,
                // in an en-US culture.
                if (selectedOpportunities.Count == 1)
                {
                    objectDescription = _requestManager.GetObjectTypeList(true, (int)Mesa.ObjectType.Opportunity)[0].SingularName;
                    objectCount = string.Format("selected {0}", objectDescription.ToLower());
                }
                else
                {
                    objectDescription = _requestManager.GetObjectTypeList(true, (int)Mesa.ObjectType.Opportunity)[0].Name;
                    objectCount = string.Format("{0:N0} selected {1}", selectedOpportunities.Count, objectDescription.ToLower());
                }
                objectDescription = _requestManager.GetObjectTypeList(true, ObjectType)[0].SingularName;
                string message = string.Empty;
                if (shiftKeyPressed)
                {
                    message = string.Format("Delete the {0} from Torlaro?", objectCount);
                }
                else
                {
                    message = string.Format("Remove the {0} from this {1}?", objectCount, objectDescription.ToLower());
                }
                if (View.PromptYesNo(message))
                {
                    // Holding shift calls DeleteItems, matching the delete prompt. Otherwise
                    // LinkItems is called with false for this forecast, matching the remove-from
                    // prompt.
                    if (shiftKeyPressed)
                    {
                        this._forecastModel.DeleteItems(selectedOpportunities);
                    }
                    else
                    {
                        this._forecastModel.LinkItems(this.ObjectId, selectedOpportunities, false);
                    }
                    // The grid is reloaded so its rows reflect the change.
                    this.GetLinkedOpportunities();
                    return true;
                }
            }
            return false;
        }

        public bool AuthorizedToEdit(Guid objectId, int objectType)
        {
            // Checks the Edit right on the given item through the forecast model; AuthorizedToLink
            // does the same for the Relate right.
            return _forecastModel.IsAuthorized(objectId, objectType, SecurityRights.Edit);
        }
        public bool AuthorizedToLink (Guid objectId, int objectType)
        {
            return _forecastModel.IsAuthorized(objectId, objectType, SecurityRights.Relate);
        }

        public int GetColumnIndex(int itemType)
        {
            // Position of a field in DEFAULTCOLUMNS, or -1 when it is absent. Example: Name gives
            // 0 and DatetTime4 gives 7.
            return Array.IndexOf<int>(DEFAULTCOLUMNS, itemType);
        }

        /// <summary>
        /// Takes the reporting field id of an edited grid cell. Only probability and amount edits
        /// rerun CalculateSubTotals, which refreshes the row subtotals and SubTotal. Ids that do
        /// not parse are ignored.
        /// </summary>
        public void CellUpdated(string fieldId)
        {
            // Get the object type, field type and search type from the fieldId
            int objectType = 0;
            int fieldType = 0;
            string searchtype = string.Empty;
            if (_requestManager.ParseReportingField(fieldId, out objectType, out fieldType, out searchtype))
            {
                switch (fieldType)
                {
                    // If the amount or the probability changed, then recalculate the subtotal value
                    case (int)Mesa.OpportunityField.Probability:
                    case (int)Mesa.OpportunityField.Amount:
                        CalculateSubTotals();
                        break;
                }
            }
        }
        #endregion
    }
}
