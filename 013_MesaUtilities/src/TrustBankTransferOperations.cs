/*
 * Two trust bank transfer operations, PTO and POT, each labelled with its own name.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace MesaUtilities
{
    #region Enum: TrustBankTransferType
    public enum TrustBankTransferOperations
    {
        [Description("PTO")]
        PTO = 0,
        [Description("POT")]
        POT = 1
    }
    #endregion
}
