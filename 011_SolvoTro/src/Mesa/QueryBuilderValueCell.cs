using System;
using System.Windows.Forms;
using Mesa;
using SolvoTro;

namespace Mesa
{
    public class QueryBuilderValueCell : DataGridViewTextBoxCell
    {
        public QueryBuilderValueCell()
            : base()
        {
            // Short date format, used when the displayed value is a date.
            this.Style.Format = "d";
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's DataGridViewTextBoxCell puts its own text box in place of the grid's editing
            // control, so there the control the grid made from EditType is kept as it is.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The grid creates this control from EditType, so it is a ValueEditingControl here.
            ValueEditingControl ctl = this.DataGridView.EditingControl as ValueEditingControl;
            // Mono hands the control its grid only after this call, and loading the value reads it.
            ctl.EditingControlDataGridView = this.DataGridView;
            DataGridViewColumn col = this.OwningColumn;

            // Loading is skipped when the cell sits in any other column type.
            if (col is QueryBuilderValueColumn)
            {
                QueryBuilderValueColumn dcol = col as QueryBuilderValueColumn;

                // Add Value to control
                QueryBuilderValue val = (QueryBuilderValue)this.Value;
                // The control is refilled from the cell on each edit, so a reused control never
                // shows another row's value.
                ctl.LoadFromValue(val);
            }
        }

        /// <summary>The editing control hands over the value itself, not its text.</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            if (formattedValue is QueryBuilderValue)
                return formattedValue;
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        public override Type EditType
        {
            get
            {
                return typeof(ValueEditingControl);
            }
        }
        public override Type ValueType
        {
            get
            {
                return typeof(QueryBuilderValue);
            }
        }


        public override object DefaultNewRowValue
        {
            get
            {
                // A fresh instance per new row, so rows never share one value object.
                return new QueryBuilderValue();
            }
        }
    } // class
} // namespace
