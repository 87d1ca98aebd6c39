/*
 * Hosts a query-builder value editor inside a DataGridView cell. The grid's Tag must hold the
 * MesaApiUi object, and the current row must have a Field in its Field column and a
 * QueryBuilderValue in its Value column. PrepareEditingControlForEdit shapes the editor for the
 * row's field and LoadFromValue restores a stored value. Both set _bLoadingValue so that
 * OnValueChanged does not mark the cell dirty for changes they make themselves. Once the user
 * edits, OnValueChanged flags the cell dirty, and the grid reads the result back through
 * EditingControlFormattedValue as a new QueryBuilderValue.
 */
namespace SolvoTro
{
    using FindObject;
    using Infragistics.Win.UltraWinDataSource;
    using Mesa;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    

    internal class ValueEditingControl : QueryBuilderValueCtrl, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private int rowIndex;
        private bool valueChanged = false;
        /// <summary>
        /// True while values are set in code; OnValueChanged uses it to hold back change
        /// notifications.
        /// </summary>
        private bool _bLoadingValue = false;
        
        public ValueEditingControl()
        {
            
        }

        public void LoadFromValue(QueryBuilderValue qbv)
        {
            _bLoadingValue = true;

            if (qbv == null)
                return;

            // Clears the date parts left from a previous edit before any branch sets its own.
            DateSelector = qbv.IsDateValue;
            Month = 0;
            Day = 0;
            Year = 0;
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MinValue;
            
            Text = qbv.Text;
            IsDateWildcard = qbv.IsDateWildcard;

            try
            {

                // A date value is restored in exactly one form: wildcard month, day and year, a
                // custom relative range, or explicit start and end dates with their range kind. In
                // each case the non-date branches below are skipped by the return.
                if (DateSelector)
                {                                    
                    if (IsDateWildcard)
                    {
                        Month = qbv.Month;
                        Day = qbv.Day;
                        Year = qbv.Year;
                        CurrentDateRange = MesaUtilities.DateRange.Wildcard;
                        UpdateDate (MesaUtilities.DateRange.Wildcard);
                    }
                    else if (qbv.IsCustomDate) 
                    {
                        CustomDateDirection = qbv.CustomDateDirection;
                        CustomDateAmount = qbv.CustomDateAmount;
                        CustomDateUnit = qbv.CustomDateUnit;
                        CurrentDateRange = MesaUtilities.DateRange.Custom;
                        UpdateDate (MesaUtilities.DateRange.Custom);
                    }
                    else
                    {
                        StartDate = qbv.StartDate;
                        EndDate = qbv.EndDate;                   
                        CurrentDateRange = qbv.DateRange;
                        UpdateDate(qbv.DateRange);
                    }
                    return;
                }
                    

                // An owner value fills the users drop-down before selecting, since the id can only
                // be selected once the list holds it.
                if (qbv.OwnerID != Guid.Empty)
                {
                    MesaApiUi mesaApiUi = (MesaApiUi)dataGridView.Tag;
                    LoadDropDownUsers(mesaApiUi);
                    SelectOwnerID(qbv.OwnerID);
                    return ;
                }

                // There is no return here, so a value with a lookup id still goes on to the status
                // and class checks.
                if (qbv.LookupID != Guid.Empty)
                {
                    MesaApiUi mesaApiUi = (MesaApiUi)dataGridView.Tag;
                    SetLookupID(mesaApiUi.GetNameGuidType(qbv.LookupID));
                }

                // Any ActiveStatus other than -1 loads the status drop-down and selects that
                // entry.
                if (qbv.ActiveStatus != -1)
                {
                    LoadDropDownStatus();
                    SelectActiveStatus(qbv.ActiveStatus);
                    return ;
                }

                // Class choices depend on the object type of the field in the current row, so the
                // class control is loaded for that type before the classes are selected.
                if (qbv.Classes != String.Empty)
                {
                    Field thisField = (Field)dataGridView.CurrentRow.Cells[(int)Columns.Field].Value;
                    MesaApiUi mesaApiUI = (MesaApiUi)dataGridView.Tag;
                    LoadClassControl(mesaApiUI, thisField.ObjectType);
                    SelectClasses(qbv.Classes);
                }
            }
            catch (Exception ex)
            {
                // Errors go to the shared handler instead of the grid, and the finally block
                // clears _bLoadingValue on every path inside the try.
                CustomExceptionHandler.HandleException(ex);
            }
            finally
            {
                _bLoadingValue = false;
            }
        }

        public MesaApiUi MesaApiUi 
        {
            get
            {
                // Valid only after the grid has been set through EditingControlDataGridView.
                return (MesaApiUi)dataGridView.Tag;
            }
        }
         
        #region IDataGridViewEditingControl Members


        public object EditingControlFormattedValue
        {
            get
            {
                // Each read builds a new QueryBuilderValue from the control's current state.
                return new QueryBuilderValue(this);                
            }
            set
            {
                if (value is QueryBuilderValue) 
                { 
                } 
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {              
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font of the cell style is applied.
            Font = dataGridViewCellStyle.Font;
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops modifier bits, so Shift+Left is treated as Left.
            // Navigation keys, the decimal and period keys and the quote key stay with the
            // control. Any other key goes to the control only when the grid does not want it; for
            // example, when the grid wants Tab, Tab moves between cells.
            switch (key & Keys.KeyCode)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.Home:
                case Keys.End:
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                case Keys.Decimal:
                case Keys.OemPeriod:
                case Keys.OemQuotes:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            _bLoadingValue = true;
            // The field comes from the current row, so the grid must already be on the row being
            // edited.
            Field field = (Field)dataGridView.CurrentRow.Cells[(int)Columns.Field].Value;

            if (field != null)
            {
                MesaApiUi mesaApiUi = (MesaApiUi)dataGridView.Tag;

                // Drop-down contents are reset and reloaded for this field, so choices from a
                // previously edited field do not carry over.
                ResetDropDown();

                ItemValues = mesaApiUi.GetDropDownValues(field.ObjectType, field.ItemType);

                DateSelector = field.DataType is DataTypeDate;
                // Class selection stays off unless the switch below turns it on for a Class item.
                ClassSelector = false;

                if (field.IsLookup())
                {
                    LookupField = true;
                    LoadLookupControl(mesaApiUi, field);
                }

                LoadItemValues();

                if (field.DataType is DataTypeBoolean)
                {
                    LoadBooleanValues();
                }

                // Status, user and owner items use drop-downs, and Class items use the class
                // control. File and any other item type keep the setup made above.
                switch (field.ItemType)
                {
                    case Item.Status:
                        this.DropDownSelector = true;
                        LoadDropDownStatus();
                        break;
                    case Item.Class:
                        ClassSelector = true;
                        LoadClassControl(mesaApiUi, field.ObjectType);
                        break;
                    case Item.File:
                        break;
                    case Item.User:
                    case Item.Owner:
                        DropDownSelector = true;
                        LoadDropDownUsers(mesaApiUi);
                        break;
                }
            }
            else
                this.DateSelector = false;

            _bLoadingValue = false;
        }

        public bool RepositionEditingControlOnValueChange
        {
            get 
            {
                // The editor keeps its position when the value changes.
                return false; 
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.dataGridView;
            }
            set
            {
                this.dataGridView = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return this.valueChanged;
            }
            set
            {
                this.valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return this.Cursor;
            }
        }

        #endregion
        
        /// <summary>
        /// True only for an owner field whose stored value is missing or has an empty owner id.
        /// </summary>
        protected bool IsOwnerEmpty()
        {
            DataGridViewCellCollection dgvCellsCol = EditingControlDataGridView.CurrentRow.Cells;
            QueryBuilderValue qbv = (QueryBuilderValue)dgvCellsCol[(int)Columns.Value].Value;
            Field field = (Field)dgvCellsCol[(int)Columns.Field].Value;

            bool bIsEmpty = (field.ItemType == Item.Owner &&
                (qbv == null || qbv.OwnerID == Guid.Empty));
            return bIsEmpty ? true : false;
        }
        /// <summary>
        /// True only for a lookup field whose stored value is missing or has an empty lookup id.
        /// </summary>
        protected bool IsLookupEmpty()
        {
            DataGridViewCellCollection dgvCellsCol = EditingControlDataGridView.CurrentRow.Cells;
            QueryBuilderValue qbv = (QueryBuilderValue)dgvCellsCol[(int)Columns.Value].Value;
            Field field = (Field)dgvCellsCol[(int)Columns.Field].Value;

            bool bIsEmpty = (field.IsLookup() &&
                (qbv == null || qbv.LookupID == Guid.Empty));
            return bIsEmpty ? true : false;
        }
        protected override void OnValueChanged(object sender, EventArgs eventargs)
        {
            // While loading, the change is passed on only when both checks report empty, which
            // means an owner item that is also a lookup with neither id stored. For example, a
            // loaded status value returns here because IsOwnerEmpty is false. Outside loading,
            // neither check runs.
            if (_bLoadingValue && !IsOwnerEmpty())
                return;       

            if (_bLoadingValue && !IsLookupEmpty())
                return;     

            valueChanged = true;
            // Marks the cell dirty so the grid commits the new value by reading
            // EditingControlFormattedValue.
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(sender, eventargs);
        }

    }
}
