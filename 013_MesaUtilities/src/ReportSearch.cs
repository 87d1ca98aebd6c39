/*
 * Pairs an item type number with a search text.
 */
using System;

namespace MesaUtilities
{
    public class ReportSearch
    {
        public ReportSearch()
        {
        }

       public Int32 ItemType { get; set; }
       public String SearchValue { get; set; }
    }
}
