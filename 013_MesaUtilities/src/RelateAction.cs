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
        RelateRecipients = 2,
        /// <summary>
        /// A sent e-mail is logged as a task (the default of a new message)
        /// </summary>
        Task = 4,
        /// <summary>
        /// A sent e-mail is attached to, or related with, the objects to relate, with a notification
        /// </summary>
        AttachOrRelateWithNotification = 8
    };
}
