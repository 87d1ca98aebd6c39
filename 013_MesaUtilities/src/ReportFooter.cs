/*
 * Holds a report footer's cells. The constructor creates the list, so it starts empty.
 */
using System.Collections.Generic;

namespace MesaUtilities
{ 
    public class ReportFooter
    {
        public List<ReportDataCell> ReportFooterCells { get; set; }

        public ReportFooter()
        {
            this.ReportFooterCells = new List<ReportDataCell>();
        }
    }
}
