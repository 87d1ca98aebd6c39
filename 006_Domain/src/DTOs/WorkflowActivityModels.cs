using System;
using System.Collections.Generic;
using MesaUtilities;

// Workflow, activity, task and process-status DTOs of the request manager.
namespace Domain
{
    public class WorkflowStatusLogItem
    {
    }

    public class WorkflowMyTask
    {
    }

    public class WorkflowActionViewModel
    {
    }

    public class ActivityTask
    {
    }

    public class ActivityTaskPage
    {
    }

    public class ActivityFilterResult
    {
    }

    /// <summary>
    /// The activity search that FilterTaskList sends to the server (the desktop client's
    /// SolvoTro.ActivityFilter is its UI-side counterpart).
    /// </summary>
    public class ActivityFilter
    {
    }

    public class ActivityAssignment
    {
    }

    public class CBActivity
    {
    }

    public class CBActivityGroup
    {
    }

    public class ProcessStatus
    {
    }

    public class TriggerInfoForMatter
    {
    }
}
