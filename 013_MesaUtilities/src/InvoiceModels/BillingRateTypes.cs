/*
 * Names the sources a billing rate can come from, from manual entry to system, matter, client and
 * billing code tables, each with a display label in its Description attribute.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    #region Enum: DefaultRate
    public enum BillingRateTypes
    {
        /// <summary>
        /// Invalid is -1, so it stays apart from None, which is 0 and so the value of any field of
        /// this type left unset.
        /// </summary>
        [Description("Invalid")]
        Invalid = -1,

        [Description("None")]
        None = 0,

        [Description("Manual")]
        Manual = 1,

        [Description("Timekeeper Default Rate")]
        DefaultTimekeeperRate = 2,

        [Description("Group Default Rate")]
        DefaultGroupRate = 3,

        [Description("Group on System Table")]
        SystemGroup = 4,

        [Description("Timekeeper on System Table")]
        SystemTimekeeper = 5,

        [Description("Group on Matter Table")]
        MatterGroup = 6,

        [Description("Timekeeper on Matter Table")]
        MatterTimekeeper = 7,

        [Description("Group on Client Table")]
        ClientGroup = 8,

        [Description("Timekeeper on Client Table")]
        ClientTimekeeper = 9,

        /// <summary>
        /// The exception sources 10 to 13 repeat the group and timekeeper pairs for the matter and
        /// client tables, after the plain matter and client pairs 6 to 9.
        /// </summary>
        [Description("Exception Group on Matter Table")]
        MatterExceptionGroup = 10,

        [Description("Exception Timekeeper on Matter Table")]
        MatterExceptionTimekeeper = 11,

        [Description("Exception Group on Client Table")]
        ClientExceptionGroup = 12,

        [Description("Exception Timekeeper on Client Table")]
        ClientExceptionTimekeeper = 13,

        [Description("Billing Code")]
        BillingCode = 14
    }
    #endregion
}
