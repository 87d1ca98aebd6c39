/*
 * Plain property bag with no logic. Every count starts at 0, InBackground at false, and
 * ErrorMessage and StatusId at null until a caller sets them.
 */
using System;

namespace MesaUtilities
{
    public class DeletionInfoModel
    {
        
        public Int32 DeletedRecords { get; set; }
        public Int32 TotalRecords { get; set; }
        public Boolean InBackground { get; set; }
        public String ErrorMessage { get; set; }

        public Int32 ParentRecords { get; set; }
        public Int32 AllRecords { get; set; }
        public Int32 RelatedRecords { get; set; }
        public Int32 DeletedSuccessful { get; set; }

        public Int32 DeletedFailed { get; set; }

        public Guid? StatusId { get; set; }
        
    }
}
