/*
 * Builds the notes context menu once: Add Note, then Delete, then Details and Properties, split by
 * separators. Each entry's tag is one of the constants below, which NotesContextMenuHandler
 * switches on and uses to choose the entries shown when the menu opens. Clicks go to the inherited
 * OnOptionSelected, and the Opening event goes to the inherited OnOpening.
 */
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;

namespace SolvoTro
{
    internal class NotesContextMenuBuilder : ContextMenuCreatorBase, IContextMenuBuilder
    {
        /// <summary>
        /// Shared with NotesContextMenuHandler, whose switch and OnOpening use these same
        /// constants.
        /// </summary>
        public const string MNU_ADD = "mnuAdd";
        public const string MNU_DELETE = "mnuDelete";
        public const string MNU_DETAILS = "mnuDetails";
        public const string MNU_PROPERTIES = "mnuProperties";

        #region Constructors
        public NotesContextMenuBuilder()
        {
            return;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Keeps the object type and handler in inherited fields; mesaApi and relatedToType are not
        /// read.
        /// </summary>
        public ContextMenuStrip CreateContextMenu(MesaApiUi mesaApi, int relatedToType, int objectType, IContextMenuHandler handler)
        {
            this._objectType = objectType;
            this._handler = handler;
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem tsmi = new ToolStripMenuItem();

            // New Menu
            tsmi.Text = "Add Note";
            tsmi.Tag = MNU_ADD;
            tsmi.Image = SolvoTro.Properties.Resources.Note16;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            ToolStripSeparator separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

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

            // Wired once every entry exists, so OnOpening works on the full set.
            contextMenu.Opening += OnOpening;
            return contextMenu;
        }
        #endregion
    }
}
