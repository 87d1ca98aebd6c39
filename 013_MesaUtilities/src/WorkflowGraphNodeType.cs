/*
 * Node kinds in a workflow graph, numbered 1 to 11 after Unknown at 0; only End carries a
 * Description attribute.
 */
using System.ComponentModel;
using System.Resources;

namespace MesaUtilities
{
    public enum WorkflowGraphNodeType
    {
        Unknown = 0,
        Start = 1,
        Delay = 2,
        [Description("Jump To Workflow")]
        End = 3,
        Condition = 4,
        Split = 5,
        Jump = 6,
        User = 7,
        Create = 8,
        Update = 9,
        Email = 10,
        Task = 11
    }
}
