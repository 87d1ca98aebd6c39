/*
 * Paints a cell whose value parses to a non-empty Guid as the name of the role with that id,
 * preceded by a 16-pixel user or group icon. The role and its icon both come from the owning
 * TabularVirtualTree's MesaApiUi, the icon through its ImageManager. When ParseGuid returns
 * Guid.Empty nothing is painted.
 */
using System.Drawing;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;

using MesaUtilities;

namespace SolvoTro
{
    class UserCellWidget : CellWidget
    {
        public UserCellWidget(RowWidget rowWidget, Column column)
            : base(rowWidget, column)
        {
        } // ctor

        /// <summary>
        /// Maps a role's type to its small icon; a null role or any RoleType other than User or
        /// Group yields null, which leaves the text unindented.
        /// </summary>
        private Icon GetIcon(Mesa.MesaApiUi mesaApiUi, Mesa.Role curRole)
        {
            if (curRole != null)
            {
                switch (curRole.RoleType)
                {
                    case RoleType.User:
                        return mesaApiUi.ImageManager.GetIcon(RoleType.User, ImageSize.Sixteen);

                    case RoleType.Group:
                        return mesaApiUi.ImageManager.GetIcon(RoleType.Group, ImageSize.Sixteen);
                }
            }

            return null;
        } // GetIcon

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            TabularVirtualTree ttree = Tree as TabularVirtualTree;
            Rectangle rect = Bounds;

            string curString = string.Empty;

            System.Guid? objId = null;

            System.Guid tmpGuid = MesaUtilsBase.ParseGuid(CellData.Value);
            
            // Guid.Empty counts as no id, so objId stays null and the whole paint step below is
            // skipped.
            if (tmpGuid != System.Guid.Empty)
            {
                objId = tmpGuid;
            }


            if (objId.HasValue)
            {
                Mesa.Role curRole = ttree.MesaApiUi.UserObjects.GetRoleInfoWithRoleId(objId.Value);
                // If no role matches the id, curString stays empty and PaintText is still called,
                // painting an empty string.
                if (curRole != null)
                {
                    curString = curRole.Name;

                    Icon icon = GetIcon(ttree.MesaApiUi, curRole);
                    if (icon != null)
                    {
                        DrawingUtilities.DrawIcon(graphics, icon, rect.X, rect.Y, printing);
                        // The text start moves right by the icon width and the width shrinks by
                        // the same amount, so the name still ends at the cell's right edge.
                        rect.X = rect.X + icon.Width;
                        rect.Width = rect.Width - icon.Width;
                    }
                }

                PaintText(graphics, rect, style, curString, printing);
            }
        } // PaintForeground
    } // UserCellWidget
} // SolvoTro
