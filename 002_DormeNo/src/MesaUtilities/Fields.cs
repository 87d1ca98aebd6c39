namespace MesaUtilities
{
    /// <summary>
    /// Field numbers of the time and expense entry (object type 32) that the add-in writes, the
    /// same numbers the web app's billing helper uses, and the billable record's rate field.
    /// </summary>
    public enum Fields
    {
        TimeExpenseType = 2,
        TimeExpenseDescription = 1211,
        TimeExpenseQuantity = 3201,
        TimeExpenseRate = 3202,
        TimeExpenseTaxable = 3203,
        TimeExpenseProductName = 3204,
        TimeExpenseProductId = 3231,
        TimeExpenseEntryDate = 3252,
        TimeExpenseUser = 3253,
        TimeExpenseNonBillable = 3255,
        TimeExpenseHideFromInvoice = 3256,
        TimeExpenseFlatRate = 3257,
        TimeExpenseComments = 3258,
        TimeExpenseActualQuantity = 3267,
        TimeExpenseSecondaryProductId = 3268,
        TimeExpenseActualQuantityString = 3269,
        TimeExpenseActualRate = 3270,
        TimeExpenseVendorBill = 3275,
        TimeExpenseVendor = 3276,
        TimeExpenseAccountId = 3281,
        TimeExpensePayee = 3282,
        CreditQuantity = 3295,
        /// <summary>
        /// On the billable record: the id of its rate object. No other file names this number.
        /// </summary>
        BillingRate = 3301
    }
}
