/*
 * Pairs a report column id with a filter value string.
 */
using System;
namespace MesaUtilities
{
    public class ReportFilter
    {
        public ReportFilter()
        {
        }


        public Int32 ColumnId { get; set; }

        public String Value { get; set; }
    }
}
