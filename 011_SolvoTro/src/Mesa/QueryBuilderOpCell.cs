using System;
using System.Data;
using System.Windows.Forms;
using Mesa;

namespace Mesa
{
    public class QueryBuilderOpCell : DataGridViewTextBoxCell
    {
        public QueryBuilderOpCell()
            : base()
        {
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's DataGridViewTextBoxCell puts its own text box in place of the grid's editing
            // control, so there the control the grid made from EditType is kept as it is.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // Operator type is reset to String on every edit, so a control reused from a previous
            // row never keeps the old type.
            OpEditingControl ctl = this.DataGridView.EditingControl as OpEditingControl;

            // set data type of editing control for correct sub controls appearance
            FindObject.Field f = (FindObject.Field)this.DataGridView.Rows[rowIndex].Cells[2].Value;
            ctl.OperatorType = Mesa.QueryBuilderOpCtrl.OperatorTypeEnum.String; // Default is String
            // With no field chosen yet the control stays on String operators.
            if (f != null)
            {
                if (f.DataType is FindObject.DataTypeDate)
                {
                    ctl.OperatorType = Mesa.QueryBuilderOpCtrl.OperatorTypeEnum.Date;
                }

                // The type checks run in order and the last match wins.
                if (f.DataType is FindObject.DataTypeLookup)
                {
                    ctl.OperatorType = Mesa.QueryBuilderOpCtrl.OperatorTypeEnum.Lookup;
                }

                if (f.DataType is FindObject.DataTypeBoolean)
                {
                    ctl.OperatorType = Mesa.QueryBuilderOpCtrl.OperatorTypeEnum.Boolean;
                }
            }
            // Cast fails if the cell holds a non-Operator value; new rows start with
            // Operator.Empty.
            ctl.SelectOperator((FindObject.Operator)this.Value);
        }

        /// <summary>The editing control hands over the operator itself, not its text.</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            if (formattedValue is FindObject.Operator)
                return formattedValue;
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        public override Type EditType
        {
            get
            {
                return typeof(OpEditingControl);
            }
        }
        public override Type ValueType
        {
            get
            {
                return typeof(FindObject.Operator);
            }
        }


        public override object DefaultNewRowValue
        {
            get
            {
                // Rows added by the user start with no operator chosen.
                return FindObject.Operator.Empty;
            }
        }
    } // class
} // namespace
