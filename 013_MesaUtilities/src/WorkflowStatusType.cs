/*
 * Workflow status; Invalid is -1, and Inactive is 0 and so the default.
 */
using System.Resources;

namespace MesaUtilities
{
    public enum WorkflowStatusType
    {
        Invalid = -1,
        Inactive = 0,
        Active = 1,
        StandAlone = 2
    }
}
