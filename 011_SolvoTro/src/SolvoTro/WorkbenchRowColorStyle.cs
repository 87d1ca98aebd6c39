/*
 * Picks a background colour for each workbench row from its data. Rows with no subgroup get the
 * not-a-duplicate colour. Otherwise rows in odd-numbered groups get light blue, and every other
 * row keeps its current styles. Both Apply overloads, one for cells and one for rows, share
 * GetRowStyle and replace the odd and even styles only when it returns true.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace SolvoTro
{
    internal class WorkbenchRowColorStyle : ITabularViewRowColorStyle
    {
        public WorkbenchRowColorStyle()
        {
        }

        /// <summary>
        /// Returns true only when it has built new styles. On false both outputs stay null and the
        /// caller leaves its styles unchanged.
        /// </summary>
        private bool GetRowStyle(DataRow dataRow, Infralution.Controls.Style oddStyle, Infralution.Controls.Style evenStyle,
            out Infralution.Controls.Style newOddStyle, out Infralution.Controls.Style newEvenStyle)
        {
            newOddStyle = null;
            newEvenStyle = null;

            if (dataRow == null)
                return false;

            // The subgroup check runs first and wins. A row without a subgroup that sits in group
            // 3 gets the not-a-duplicate colour, not light blue.
            if (dataRow.Table.Columns.Contains("subgroupid"))
            {
                // If this row doesn't have a subgroup, set it to a color indicating this.
                int subGroupId = MesaUtilities.MesaUtilsBase.ParseInteger(dataRow["subgroupid"], 9999);
                if (subGroupId == 9999)
                {
                    // New Style objects are built from the current ones and only they are
                    // recoloured, so the styles passed in are left alone. Odd and even rows get
                    // the same colour, which removes the alternating shading.
                    newOddStyle = new Infralution.Controls.Style(oddStyle);
                    newEvenStyle = new Infralution.Controls.Style(evenStyle);
                    newOddStyle.BackColor = DuplicatesWorkbench.ColorNotADuplicate;
                    newEvenStyle.BackColor = newOddStyle.BackColor;
                    return true;
                }
            }

            if (dataRow.Table.Columns.Contains("groupid"))
            {
                // This alternates colors between two shades based on the group ID assigned to the row.
                int groupID = MesaUtilities.MesaUtilsBase.ParseInteger(dataRow["groupid"], 0);
                // Group 3 gives 1 and turns light blue, while group 4 gives 0 and is left
                // unchanged. In C# a negative odd ID gives -1, so such rows are also left
                // unchanged.
                if (groupID % 2 == 1)
                {
                    newOddStyle = new Infralution.Controls.Style(oddStyle);
                    newEvenStyle = new Infralution.Controls.Style(evenStyle);
                    newOddStyle.BackColor = DuplicatesWorkbench.ColorLightBlue;
                    newEvenStyle.BackColor = newOddStyle.BackColor;
                    return true;
                }
            }

            return false;
        }

        public void Apply(Infralution.Controls.VirtualTree.CellData cellData, DataRow dataRow)
        {
            Infralution.Controls.Style newOddStyle;
            Infralution.Controls.Style newEvenStyle;

            if (GetRowStyle(dataRow, cellData.OddStyle, cellData.EvenStyle, out newOddStyle, out newEvenStyle))
            {
                cellData.OddStyle = newOddStyle;
                cellData.EvenStyle = newEvenStyle;
            }
        }

        public void Apply(Infralution.Controls.VirtualTree.RowData rowData, DataRow dataRow)
        {
            Infralution.Controls.Style newOddStyle;
            Infralution.Controls.Style newEvenStyle;

            if (GetRowStyle(dataRow, rowData.OddStyle, rowData.EvenStyle, out newOddStyle, out newEvenStyle))
            {
                rowData.OddStyle = newOddStyle;
                rowData.EvenStyle = newEvenStyle;
            }
        }
    }
}
