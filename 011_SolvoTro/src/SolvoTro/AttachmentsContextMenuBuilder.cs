/*
 * Builds the full attachments context menu in three groups split by separators: Add, Open and Save
 * As; then Replace and Delete; then Details and Properties. Each entry's tag is one of the
 * constants below, which AttachmentsContextMenuHandler switches on, and every click goes to the
 * inherited OnOptionSelected. The menu's Opening event is wired to the inherited OnOpening, where
 * the handler picks which of these entries to show for the current selection.
 */
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;

namespace SolvoTro
{
    internal class AttachmentsContextMenuBuilder : ContextMenuCreatorBase, IContextMenuBuilder
    {
        /// <summary>
        /// Tag strings shared with AttachmentsContextMenuHandler; several values, such as mnuOpen
        /// and mnuDelete, are the same strings the other builders use.
        /// </summary>
        public const string MNU_ADD = "mnuAdd";
        public const string MNU_OPEN = "mnuOpen";
        public const string MNU_SAVEAS = "mnuSaveAs";
        public const string MNU_REPLACE = "mnuReplace";
        public const string MNU_DELETE = "mnuDelete";
        public const string MNU_DETAILS = "mnuDetails";
        public const string MNU_PROPERTIES = "mnuProperties";

        #region Constructors
        public AttachmentsContextMenuBuilder()
        {
            return;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the object type and handler in inherited fields before building; relatedToType
        /// and mesaApi are not read.
        /// </summary>
        public ContextMenuStrip CreateContextMenu(MesaApiUi mesaApi, int relatedToType, int objectType, IContextMenuHandler handler)
        {
            this._objectType = objectType;
            this._handler = handler;
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem tsmi = new ToolStripMenuItem();

            // New Menu
            tsmi.Text = "Add Attachment...";
            tsmi.Tag = MNU_ADD;
            tsmi.Image = SolvoTro.Properties.Resources.Attachment16;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Open
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Open";
            tsmi.Tag = MNU_OPEN;
            tsmi.Image = SolvoTro.Properties.Resources.Open;
            // Fuchsia pixels in the Open and Save As images are drawn as transparent.
            tsmi.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Save As...
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Save As...";
            tsmi.Tag = MNU_SAVEAS;
            tsmi.Image = SolvoTro.Properties.Resources.Save;
            tsmi.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            ToolStripSeparator separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

            // Replace...
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Replace...";
            tsmi.Tag = MNU_REPLACE;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Delete
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Delete";
            tsmi.Tag = MNU_DELETE;
            tsmi.Image = SolvoTro.Properties.Resources.Delete;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

            // Details
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Details";
            tsmi.Tag = MNU_DETAILS;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Properties
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Properties";
            tsmi.Tag = MNU_PROPERTIES;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Wired after all entries are added, so OnOpening works on the complete set.
            contextMenu.Opening += OnOpening;
            return contextMenu;
        }
        #endregion
    }
}
