using System;

namespace MesaUtilities
{
    /// <summary>
    /// Describes the settings allowed for when Relate All is triggered in the actions hub
    /// </summary>
    [Flags]
    public enum RelateAction
    {
        /// <summary>
        /// Neither the contacts or sender will be related
        /// </summary>
        RelateNone = 0,
        /// <summary>
        /// The sender will be related
        /// </summary>
        RelateSender = 1,
        /// <summary>
        /// All contacts will be related if found
        /// </summary>
        RelateRecipients = 2
    };
}
