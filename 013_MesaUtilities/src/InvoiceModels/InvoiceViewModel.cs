/*
 * Carries invoice view options: parent and grandparent object ids with integer type codes, flags
 * for editing, tax, interest and printing the previous balance, and an optional line-item date
 * range.
 */
using System;

namespace MesaUtilities.InvoiceModels
{
    public class InvoiceViewModel
    {
        public System.Guid ParentId { get; set; }
        public int ParentType { get; set; }
        public int ChildType { get; set; }
        public int LineItemType { get; set; }

        public bool Editable { get; set; }
        public bool CollectTax { get; set; }
        public bool ChargeInterest { get; set; }
        public bool PrintPreviousBalance { get; set; }
        public System.Guid ParentParentId { get; set; }
        public int ParentParentType { get; set; }
        public DateTime? LineItemDateRange_Start { get; set; }
        public DateTime? LineItemDateRange_End { get; set; }
    }
}
