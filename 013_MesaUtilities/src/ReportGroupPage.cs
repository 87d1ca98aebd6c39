/*
 * Tree node that counts records and holds nested groups. A new node starts with zero records and
 * an empty, non-null group list.
 */
using System;

namespace MesaUtilities
{
    public class ReportGroupPage
    {
       public Int32 RecordsCount { get; set; }
        public System.Collections.Generic.List<ReportGroupPage> Groups { get; set; }

        public ReportGroupPage()
        {
            this.RecordsCount = 0;
            this.Groups = new System.Collections.Generic.List<ReportGroupPage>();
        }
    }
}
