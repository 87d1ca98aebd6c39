/*
 * Holds plain data for workflow results, history rows and grid settings. GridSettings and
 * WF_TasksGridSettings have the same shape, each pairing an object type, a sort field and
 * direction, group names and a timer count.
 */
using System.ComponentModel.DataAnnotations;
using MesaUtilities;

namespace  Models
{
    /// <summary>
    /// Has the same two properties as WF_SubissionResult but is a separate type, so one cannot be
    /// assigned to the other.
    /// </summary>
    public class SubissionResult
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }
    public class WF_History
    {
        /// <summary>
        /// Start and end dates are strings, so no date parsing or ordering happens here.
        /// </summary>
        public string StartDate { get; set; }

        public string EndDate { get; set; }
        public string TaskName { get; set; }
       
        public string ActionTaken { get; set; }
      
        public string UserName { get; set; }
      
        public string WorkflowName { get; set; }
       
        public string AssignedToName { get; set; }
      
        public string Errors { get; set; }

    }
    public class WF_TasksGridSettings
    {
        public int ObjectType { get; set; }

        public WF_TasksGridSortSettings SortBy { get; set; }

        public string[] Groups { get; set; }

        public int Timer { get; set; }
    }

    public class WF_TasksGridSortSettings
    {
        public string DataField { get; set; }
        public string Direction { get; set; }
    }
    public class GridSettings
    {
        public int ObjectType { get; set; }

        public GridSortSettings SortBy { get; set; }

        public string[] Groups { get; set; }

        public int Timer { get; set; }
    }

    public class GridSortSettings
    {
        public string DataField { get; set; }
        public string Direction { get; set; }
    }
}
