/*
 * Builds the default column layout for the billing home grid. The constructor only creates an
 * empty CbGridSettings. SetDefaultSettings is internal and fills Columns only when the list is
 * empty, leaving a loaded layout as it is. Each default column is made from one template
 * GridColumn by CopyWithAdditions, with its own label, width and sort order.
 */
using MesaUtilities;

namespace Models
{
	public class BillingSettings
	{
        public CbGridSettings BillingHomeGridSettings { get; set; }

        public BillingSettings()
        {
            BillingHomeGridSettings = new CbGridSettings();
        }

        internal void SetDefaultSettings()
        {
            // Only an empty column list is replaced, so columns that are already present are kept.
            // Because the check reads Columns.Count, Columns must be non-null by the time this
            // runs.
            if (BillingHomeGridSettings.Columns.Count == 0)
            {
                // This is the shared template. Every column below starts from these flags and
                // alignments unless CopyWithAdditions is given an override, as the Select column
                // is with hide: "true".
                var columnDef = new GridColumn
                {
                    Linkable = false,
                    Filterable = false,
                    Hide = "false",
                    Printable = "true",
                    LabelAlign = "left",
                    ValueAlign = "left",
                    Required = false,
                    Clickable = false,
                    IsDetail = null,
                    HideFromGroupRow = false
                };
                BillingHomeGridSettings.Columns = new System.Collections.Generic.List<GridColumn>
                {
                    columnDef.CopyWithAdditions(fieldId: "Name", labelText: "Matter", width: "20%", recipeSortOrder: 0),
                    columnDef.CopyWithAdditions(labelText: "Matter #", width: "8%", recipeSortOrder: 1083),
                    columnDef.CopyWithAdditions(labelText: "Type", width: "7%", recipeSortOrder: 1084),
                    columnDef.CopyWithAdditions(labelText: "Split", width: "4%", recipeSortOrder: 1073),
                    columnDef.CopyWithAdditions(labelText: "Attorney",  width: "9%", recipeSortOrder: 1055),
                    columnDef.CopyWithAdditions(fieldId: "LastBillDate", labelText: "Last Bill", width: "8%", recipeSortOrder: 0),
                    columnDef.CopyWithAdditions(fieldId: "UnbilledFees", labelText: "Unbilled Fees", width: "11%", recipeSortOrder: 0),
                    columnDef.CopyWithAdditions(fieldId: "UnbilledExpenses", labelText: "Expenses", width: "11%", recipeSortOrder: 0),
                    columnDef.CopyWithAdditions(fieldId: "ARbalance", labelText: "Open A/R", width: "7%", recipeSortOrder: 0),
                    columnDef.CopyWithAdditions(fieldId: "ActionName", labelText: "Select", width: "10%", horizontalAlignment: "center", recipeSortOrder: 0, hide: "true"),
                    columnDef.CopyWithAdditions(fieldId: "ObjectId", labelText: "ObjectId", width: "8%", horizontalAlignment: "center", valueAlignment: "right", recipeSortOrder: 0)
                };
            }
        }
	}
}
