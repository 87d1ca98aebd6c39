/*
 * Commands a workflow can run; CustomCode sits at 50, apart from the built-in commands numbered 1
 * to 5.
 */
using System;
using System.Resources;

namespace MesaUtilities
{
    #region Enum: WorkflowCommandType
    public enum WorkflowCommandType
    {
        Invalid = -1,
        Create = 1,
        Update = 2,
        Delete = 3,
        Email = 4,
        MailMerge = 5,
        CustomCode = 50
    }
    #endregion
}
