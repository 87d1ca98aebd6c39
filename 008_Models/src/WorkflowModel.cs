/*
 * Describes one workflow action a user can take: its type, label, status and action ids, whether
 * it has a form, and the task and main object it applies to.
 */
using System;

namespace Models
{
    public class WorkflowViewModel
    {
    }

    public class WF_Action
    {
        public MesaUtilities.WorkflowActionType UserActionType { get; set; }
        public int StatusId { get; set; }
        public int ActionId { get; set; }
        public string Label { get; set; }
        public bool HasForm { get; set; }
        public Guid TaskId { get; set; }
        public string TaskName { get; set; }
        public Guid MainObjectId { get; set; }
        public int WorkflowId { get; set; }
        public string ActionKey { get; set; }
    }
}
