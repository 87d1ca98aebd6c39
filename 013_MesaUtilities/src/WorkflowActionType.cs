/*
 * Workflow action kinds, from automatic and user actions to beginning and ending a workflow.
 */
using System.Resources;

namespace MesaUtilities
{
    public enum WorkflowActionType
    {
        Invalid = -1,
        AutomaticAction = 0,
        UserAction = 1,
        BeginWorkflow = 2,
        EndWorkflow = 3,
    }
}
