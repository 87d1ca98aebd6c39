/*
 * Delivery mode of a statement; Both is 3, equal to Download plus ViewOnline, though the enum
 * carries no Flags attribute.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum StatementView
    {
        [Description("Download")]
        Download = 1,

        [Description("View Online")]
        ViewOnline = 2,

        [Description("Both")]
        Both = 3
    }
}
