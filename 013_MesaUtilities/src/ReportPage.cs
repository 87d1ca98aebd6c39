/*
 * Page number with its row range, all starting at 0. SubPages has no access modifier, so it is
 * private and reachable only inside this class.
 */
using System;

namespace MesaUtilities 
{
    public class ReportPage
    {
        public Int32 Page { get; set; }
        public Int32 MinRow { get; set; }
        public Int32 MaxRow { get; set; }

        System.Collections.Generic.List<ReportPage> SubPages { get; set; }

        public ReportPage()
        {
            this.MaxRow = 0;
            this.MinRow = 0;
            this.Page = 0;
            this.SubPages = new System.Collections.Generic.List<ReportPage>();
        }
    }

}
