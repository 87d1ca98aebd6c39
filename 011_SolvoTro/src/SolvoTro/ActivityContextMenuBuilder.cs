/*
 * Builds the full activity context menu once. Each entry carries a string tag from the constants
 * below, its click goes to the inherited OnOptionSelected, and the menu's Opening event goes to
 * the inherited OnOpening. ActivityContextMenuHandler switches on the same tag constants, both to
 * act on a click and to choose which of these entries to show each time the menu opens. The
 * builder therefore fixes the full set of entries and their look, while the handler decides what
 * is visible. Which delete entries exist is decided here from the handler's view type, so the
 * handler passed in must not be null.
 */
using System.Windows.Forms;
using ElneVik;
using MesaUtilities;
using Mesa;
using Domain;

namespace SolvoTro
{
    internal class ActivityContextMenuBuilder : ContextMenuCreatorBase, IContextMenuBuilder
    {
        /// <summary>
        /// Tag values shared with ActivityContextMenuHandler, which switches on them. MNU_OPEN,
        /// MNU_DELETE and MNU_PROPERTIES hold the same strings as the matching constants of the
        /// other builders, so a tag string alone does not tell which builder made an entry.
        /// </summary>
        public const string MNU_ADDAPPOINTMENT = "mnuAddAppointment";
        public const string MNU_ADDTASK = "mnuAddTask";
        public const string MNU_OPEN = "mnuOpen";
        public const string MNU_COMPLETE = "mnuComplete";
        public const string MNU_REOPEN = "mnuReOpen";
        public const string MNU_REMOVE = "mnuRemove";
        public const string MNU_DELETE = "mnuDelete";
        public const string MNU_BATCHDELETE = "mnuBatchDelete";
        public const string MNU_SENDTO = "mnuSendTo";
        public const string MNU_ACTIVE = "mnuActive";
        public const string MNU_INACTIVE = "mnuInactive";
        public const string MNU_SECURITY = "mnuSecurity";
        public const string MNU_PROPERTIES = "mnuProperties";

        #region Member Variables
        /// <summary>
        /// References to the Complete and Reopen entries, held alongside their place in the menu's
        /// items; each call to CreateContextMenu replaces them with the entries of the newest menu.
        /// </summary>
        private ToolStripMenuItem _tsmiComplete;
        private ToolStripMenuItem _tsmiReopen;
        #endregion

        #region Constructors
        public ActivityContextMenuBuilder()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// relatedToType and objectType are not read here. mesaApi may be null, which only leaves
        /// Send To disabled, but handler must not be null because its ViewType is read below.
        /// </summary>
        public ContextMenuStrip CreateContextMenu(MesaApiUi mesaApi, int relatedToType, int objectType, IContextMenuHandler handler)
        {
            // Stored in the inherited field before any entry is built, because the view-type check
            // below reads it through this field.
            _handler = handler;
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem tsmi = new ToolStripMenuItem();

            ToolStripSeparator separator;

            // New Appointment Menu
            tsmi.Text = "Add Appointment...";
            tsmi.Tag = MNU_ADDAPPOINTMENT;
            tsmi.Image = SolvoTro.Properties.Resources.Appointment_Small;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // New Task Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Add Task...";
            tsmi.Tag = MNU_ADDTASK;
            tsmi.Image = SolvoTro.Properties.Resources.Task_Small;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

            // Open Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Open Activity";
            tsmi.Tag = MNU_OPEN;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Complete Menu
            _tsmiComplete = new ToolStripMenuItem();
            _tsmiComplete.Text = "Complete Activity...";
            _tsmiComplete.Tag = MNU_COMPLETE;
            _tsmiComplete.Image = SolvoTro.Properties.Resources.Complete16;
            _tsmiComplete.Click += OnOptionSelected;
            contextMenu.Items.Add(_tsmiComplete);

            // ReOpen Menu
            _tsmiReopen = new ToolStripMenuItem();
            _tsmiReopen.Text = "Reopen Activity...";
            _tsmiReopen.Tag = MNU_REOPEN;
            _tsmiReopen.Image = SolvoTro.Properties.Resources.Complete16;
            _tsmiReopen.Click += OnOptionSelected;
            contextMenu.Items.Add(_tsmiReopen);

            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Send To...";
            tsmi.Tag = MNU_SENDTO;
            tsmi.Click += OnOptionSelected;
            // Send To is enabled only when there is an API object and mail is configured; for
            // example, a null mesaApi short-circuits to false without reading MailConfigured.
            tsmi.Enabled = (mesaApi != null && mesaApi.MailConfigured);
            contextMenu.Items.Add(tsmi);

            // A related-tab view gets Remove only. Every other view gets both Delete and Batch
            // Delete, and the handler's OnOpening later keeps just one of the pair according to
            // the selection size.
            bool tabularViewTypeIsRelationship = (_handler.ViewType == MesaUtilities.TabularViewType.RelatedTab);
            if (tabularViewTypeIsRelationship)
            {
                // Remove Menu
                tsmi = new ToolStripMenuItem();
                tsmi.Text = "Remove";
                tsmi.Tag = MNU_REMOVE;
                tsmi.Click += OnOptionSelected;
                contextMenu.Items.Add(tsmi);
            }
            else
            {
                // Delete Menu
                tsmi = new ToolStripMenuItem();
                tsmi.Text = "Delete";
                tsmi.Tag = MNU_DELETE;
                tsmi.Image = SolvoTro.Properties.Resources.Delete;
                tsmi.Click += OnOptionSelected;
                contextMenu.Items.Add(tsmi);

                // Batch Delete Menu
                tsmi = new ToolStripMenuItem();
                tsmi.Text = "Batch Delete";
                tsmi.Tag = MNU_BATCHDELETE;
                tsmi.Image = SolvoTro.Properties.Resources.Delete;
                tsmi.Click += OnOptionSelected;
                contextMenu.Items.Add(tsmi);
            }

            // Active Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Set Active";
            tsmi.Tag = MNU_ACTIVE;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Inactive Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Set Inactive";
            tsmi.Tag = MNU_INACTIVE;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

            // Security Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Item Security";
            tsmi.Tag = MNU_SECURITY;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Properties Menu
            tsmi = new ToolStripMenuItem();
            tsmi.Text = "Properties";
            tsmi.Tag = MNU_PROPERTIES;
            tsmi.Click += OnOptionSelected;
            contextMenu.Items.Add(tsmi);

            // Hooked last, so the menu already holds every entry by the time OnOpening first runs
            // on it.
            contextMenu.Opening += OnOpening;
            return contextMenu;
        }

        #endregion
    }
}
