/*
 * Builds the generic context menu for object lists, with Open, New, Delete and, for standard
 * objects, Properties. For object types 7, 53 and 58 it also builds a Set As drop-down. Its
 * entries come from the related type's fields of the matching kind (email address, address or
 * phone number), each tagged SetAs followed by the field's item type. A standard object is
 * recognised by an empty table name from the shared request manager, the same test
 * DefaultContextMenuHandler makes when choosing entries. Clickable entries go to the inherited
 * OnOptionSelected, and the Opening event goes to the inherited OnOpening.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ElneVik;
using MesaUtilities;
using Mesa;
using Domain;

namespace SolvoTro
{
    class DefaultContextMenuBuilder : ContextMenuCreatorBase, IContextMenuBuilder
    {
        public const string MNU_OPEN = "mnuOpen";
        public const string MNU_NEW = "mnuNew";
        public const string MNU_DELETE = "mnuDelete";
        public const string MNU_PROPERTIES = "mnuProperties";
        public const string MNU_SETAS = "mnuSetAs";

        /// <summary>
        /// Shared request-manager instance, used here only to look up an object type's table name.
        /// </summary>
        CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        #region Constructors
        public DefaultContextMenuBuilder()
        {
            return;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the field information table for objectType and keeps the rows whose field type
        /// matches. A null or empty table gives an empty list, never null. For example, a table of
        /// five fields with two phone numbers gives a two-entry list in table order.
        /// </summary>
        public List<CBFieldInfo> GetFieldsByFieldType(Mesa.MesaApi mesaApi, int objectType, FieldType fieldType)
        {
            List<CBFieldInfo> fields = new List<CBFieldInfo>();
            DataTable table = mesaApi.GetFieldInformation(objectType);
            if (table != null && table.Rows.Count > 0)
            {
                CBFieldInfo field = CBFieldInfo.Empty;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    field = new CBFieldInfo(table.Rows[i]);
                    if (field.FieldType == fieldType)
                    {
                        fields.Add(field);
                    }
                }
            }

            return (fields);
        }

        public ContextMenuStrip CreateContextMenu(MesaApiUi mesaApi, int relatedToType, int objectType, IContextMenuHandler handler)
        {
            this._objectType = objectType;
            this._handler = handler;

            // A null or empty table name marks a standard object, which is the only case that gets
            // Properties below.
            String tableName = _requestManager.ObjectGetTableName(this._objectType);

            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem tsmi = new ToolStripMenuItem();

            // Open Menu
            tsmi.Text = "Open";
            tsmi.Tag = MNU_OPEN;
            tsmi.Image = SolvoTro.Properties.Resources.Open;
            tsmi.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // New Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "New...";
            tsmi.Tag = MNU_NEW;
            tsmi.Click += OnOptionSelected;
            // The New entry shows the image registered for the listed object type, at
            // ImageSize.Sixteen.
            tsmi.Image = mesaApi.ImageManager.GetImage(objectType, ImageSize.Sixteen);
            contextMenu.Items.Add(tsmi);

            // Set As
            FieldType fieldType = FieldType.Invalid;
            // Only these three object types map to a field kind. Any other type leaves
            // FieldType.Invalid, and no Set As entry is built.
            switch (_objectType)
            {
                case 7:
                    fieldType = FieldType.EmailAddress;
                    break;
                case 53:
                    fieldType = FieldType.Address;
                    break;
                case 58:
                    fieldType = FieldType.PhoneNumber;
                    break;
            }
            bool mayChange = (fieldType != FieldType.Invalid);
            if (mayChange)
            {
                // Fields are looked up for relatedToType, not for objectType. If none match, no
                // Set As entry is added at all.
                List<CBFieldInfo> fields = GetFieldsByFieldType(mesaApi, relatedToType, fieldType);
                bool hasFields = fields.Count > 0;
                if (hasFields)
                {
                    ToolStripDropDown dd = new ToolStripDropDown();
                    tsmi = new ToolStripMenuItem();
                    tsmi.Text = "<Other>";
                    // "<Other>" carries item type 0, which the handler parses from the tag just as
                    // it does for a field; for example, a field with item type 12 is tagged
                    // SetAs12.
                    tsmi.Tag = "SetAs0";
                    tsmi.Click += OnOptionSelected;
                    dd.Items.Add(tsmi);
                    foreach (CBFieldInfo field in fields)
                    {
                        tsmi = new ToolStripMenuItem();
                        tsmi.Text = field.ToString();
                        tsmi.Tag = String.Format("SetAs{0}", field.ItemType);
                        tsmi.Click += OnOptionSelected;
                        dd.Items.Add(tsmi);
                    }
                    // The Set As parent has no click handler; only its drop-down entries report a
                    // choice.
                    tsmi = new ToolStripMenuItem();
                    tsmi.DropDown = dd;
                    tsmi.Text = "Set As";
                    tsmi.Tag = MNU_SETAS;
                    contextMenu.Items.Add(tsmi);
                }
            }

            // Delete Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Delete";
            tsmi.Tag = MNU_DELETE;
            tsmi.Image = SolvoTro.Properties.Resources.Delete;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            bool isStandardObject = String.IsNullOrEmpty(tableName);
            if (isStandardObject == true)
            {
                // Spacer
                ToolStripSeparator separator = new ToolStripSeparator();
                contextMenu.Items.Add(separator);

                // Properties Menu
                tsmi = new ToolStripMenuItem();
                tsmi.Text = "Properties";
                tsmi.Tag = MNU_PROPERTIES;
                tsmi.Click += OnOptionSelected;
                contextMenu.Items.Add(tsmi);
            }

            contextMenu.Opening += OnOpening;
            return contextMenu;
        }
        #endregion
    }
}
