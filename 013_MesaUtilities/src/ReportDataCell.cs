/*
 * Serializable report cell that pairs a column id with a display string and a raw value. The
 * three-argument constructor fills those three and clears IsAllDayEvent.
 */
using System;


namespace MesaUtilities
{
    [Serializable]
    public class ReportDataCell
    {

        public ReportDataCell()
        {

        }

        /// <summary>
        /// Sets only ColumnId. DisplayValue, DataValue and DateTimeFormat stay null.
        /// </summary>
        public ReportDataCell(Int32 columnid)
        {
            ColumnId = columnid;
        }

        public Int32 ColumnId { get; set; }
        public String DisplayValue { get; set; }
        public Object DataValue { get; set; }

        public String DateTimeFormat { get; set; }

        public Boolean IsAllDayEvent { get; set; }

        public ReportDataCell(Int32 columnid, string displayvalue, Object datavalue)
        {
            this.ColumnId = columnid;
            this.DisplayValue = displayvalue;
            this.DataValue = datavalue;
            this.IsAllDayEvent = false;
        }
    }
}
