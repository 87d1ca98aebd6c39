/*
 * Window that shows the change log of one object in a ChangeTrackingGrid docked in panelMain. Its
 * toolbar buttons forward to the grid's refresh, filter and column-chooser methods. Initialize
 * must run before any handler, because the grid is only created there.
 */
using System;
using System.Windows.Forms;

namespace SolvoTro
{
    public partial class ChangeTrackingForm : Form
    {
        ChangeTrackingGrid _auditLogGrid;
        private Mesa.MRUFormPosition _mruFormPosition;

        public ChangeTrackingForm()
        {
            InitializeComponent();
            _mruFormPosition = new Mesa.MRUFormPosition(this, "ChangeTrackingForm");
        }


        public void Initialize(object mesaApi, Guid objectID)
        {
            // The grid is built for this object ID and initialized with the API object before it
            // is added to the panel.
            _auditLogGrid = new ChangeTrackingGrid(this, objectID);
            _auditLogGrid.Initialize(mesaApi);
            panelMain.Controls.Add(_auditLogGrid);
            _auditLogGrid.Dock = DockStyle.Fill;
        }

        private void OnClose(object sender, EventArgs e)
        {
            // The window is hidden first, so it disappears before the grid's results are closed,
            // and only then is the form closed.
            this.Hide();
            _auditLogGrid.CloseResults();
            this.Close();
        }

        private void OnFilter(object sender, EventArgs e)
        {
            _auditLogGrid.DisplayFilter();
        }

        private void OnRefresh(object sender, EventArgs e)
        {
            _auditLogGrid.Reload();
        }


        private void OnCustomizeColumns(object sender, EventArgs e)
        {
            _auditLogGrid.ChooseColumns();
        }


        #region Dispose Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
