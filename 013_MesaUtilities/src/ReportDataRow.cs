/*
 * Serializable report row that either carries cells or, as a group, nests child rows, along with
 * group header and footer text and footer cells. The constructor creates all three lists, so they
 * start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    [Serializable]
    public class ReportDataRow
    {
        public int RowId { get; set; }
        public int SortOrder { get; set; }

        public Guid ObjectId { get; set; }

        public List<ReportDataCell> DataCells { get; set; }

        public List<ReportDataRow> DataRows { get; set; }

        /// <summary>
        /// True only when the row has no cells and at least one child row, so a row holding both
        /// counts as a data row. It throws a NullReferenceException if either list has been set to
        /// null.
        /// </summary>
        public Boolean IsGroup { get { return this.DataCells.Count == 0 && this.DataRows.Count > 0; } }

        public Int32 GroupLevelId { get; set; }

        public string GroupHeaderContent { get; set; }

        public string GroupContentFormat { get; set; }

        public string GroupDataType { get; set; }

        public Boolean GroupIsAllDayEvent { get; set; }


        //footer stuff
        public string GroupFooterContent { get; set; }
        public string GroupFooterContentFormat{ get; set; }
        public List<ReportDataCell> GroupFooterCells { get; set; }


        public ReportDataRow()
        {
            this.DataCells = new List<ReportDataCell>();
            this.DataRows = new List<ReportDataRow>();
            this.GroupFooterCells = new List<ReportDataCell>();
            GroupIsAllDayEvent = false;
        }
    }
}
