/*
 * Workflow node kinds: Unknown at 0, then Start to End as 1 to 6.
 */
using System.Resources;

namespace MesaUtilities
{
    public enum WorkflowNodeType
    {
        Unknown = 0,
        Start = 1,
        Task = 2,
        Condition = 3,
        Wait = 4,
        Merge = 5,
        End = 6
    }
}
