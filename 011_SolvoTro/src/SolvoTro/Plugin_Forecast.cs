/*
 * A WinForms view that shows forecast-linked opportunities in an Infragistics grid above a
 * resizable area, with a bottom-docked splitter whose position is stored through MesaApiUi per
 * designed object type. InitializeController obtains the ForecastPresenter, then Initialize
 * assigns tab indexes, restores the splitter and adds the deal-count label. The presenter drives
 * loading and data through SetLoading and SetOpportunityData, while the grid's handlers send
 * edits, removals and authorization checks back to it. Changes are read back with
 * GetOpportunityChanges and cleared with AcceptOpportunityChanges. A small invoker at the end
 * shows a modal query builder and disposes it afterwards.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using MesaUtilities;
using Infragistics.Win;

namespace SolvoTro
{
	public class Plugin_Forecast : Mesa.WinViewBase, ElneVik.IFormView, ElneVik.IForecastFormView
	{
		private System.Windows.Forms.Splitter splitter;
		private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridForecast;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set only in InitializeController through an "as" cast, so it stays null if the
		/// controller is another type; every handler that calls the presenter needs that step to
		/// have run first.
		/// </summary>
		private ElneVik.ForecastPresenter _forecastPresenter = null;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
		/// <summary>
		/// Position read from storage in PositionSplitter; SetSplitterLocation compares against it
		/// to skip writing an unchanged value.
		/// </summary>
		private int _splitterPostion = 0;
		private System.Windows.Forms.Label lblLoading;
		private System.Windows.Forms.PictureBox picLoading;
		private object iconIndex = 0;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelToolbar;
		/// <summary>
		/// Element under the mouse at the last MouseDown, read by FirstColumnClicked when a double
		/// click follows.
		/// </summary>
		private Infragistics.Win.UIElement clickedElement = null;
		/// <summary>
		/// Created in Initialize rather than the designer, so ShowDealCount and SetOpportunityData
		/// need Initialize to have run.
		/// </summary>
		private System.Windows.Forms.Label _lblDealCount;
		#region Tab/Splitter variables

		/// <summary>
		/// Both values are filled by FindControlInformation; -1 means no counted control was found.
		/// </summary>
		private int _lowestControl = -1;
		private int _highestTabIndex = -1;

		#endregion
		#region Contructor

		public Plugin_Forecast()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			this.splitter = new System.Windows.Forms.Splitter();
			this.lblLoading = new System.Windows.Forms.Label();
			this.picLoading = new System.Windows.Forms.PictureBox();
			this.ultraGridForecast = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelToolbar = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGridForecast)).BeginInit();
			this.contextMenuStrip.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitter
			// 
			this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter.Location = new System.Drawing.Point(0, 101);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(680, 6);
			this.splitter.TabIndex = 0;
			this.splitter.TabStop = false;
			this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// lblLoading
			// 
			this.lblLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblLoading.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblLoading.Location = new System.Drawing.Point(309, 230);
			this.lblLoading.Name = "lblLoading";
			this.lblLoading.Size = new System.Drawing.Size(62, 16);
			this.lblLoading.TabIndex = 2;
			this.lblLoading.Text = "Loading";
			this.lblLoading.Visible = false;
			// 
			// picLoading
			// 
			this.picLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.picLoading.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.picLoading.Image = global::SolvoTro.Properties.Resources.flower;
			this.picLoading.Location = new System.Drawing.Point(96, 252);
			this.picLoading.Name = "picLoading";
			this.picLoading.Size = new System.Drawing.Size(16, 16);
			this.picLoading.TabIndex = 1;
			this.picLoading.TabStop = false;
			this.picLoading.Visible = false;
			// 
			// ultraGridForecast
			// 
			this.ultraGridForecast.ContextMenuStrip = this.contextMenuStrip;
			this.ultraGridForecast.Cursor = System.Windows.Forms.Cursors.Default;
			this.ultraGridForecast.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ultraGridForecast.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.ultraGridForecast.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ultraGridForecast.DisplayLayout.GroupByBox.Hidden = true;
			this.ultraGridForecast.DisplayLayout.MaxColScrollRegions = 1;
			this.ultraGridForecast.DisplayLayout.MaxRowScrollRegions = 1;
			appearance7.BackColor = System.Drawing.SystemColors.Highlight;
			appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ultraGridForecast.DisplayLayout.Override.ActiveRowAppearance = appearance7;
			this.ultraGridForecast.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
			this.ultraGridForecast.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ultraGridForecast.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance8.BackColor = System.Drawing.SystemColors.Window;
			this.ultraGridForecast.DisplayLayout.Override.CardAreaAppearance = appearance8;
			appearance9.BorderColor = System.Drawing.Color.Silver;
			appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ultraGridForecast.DisplayLayout.Override.CellAppearance = appearance9;
			this.ultraGridForecast.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.ultraGridForecast.DisplayLayout.Override.CellPadding = 0;
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance1.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance1.BorderColor = System.Drawing.SystemColors.Window;
			this.ultraGridForecast.DisplayLayout.Override.GroupByRowAppearance = appearance1;
			appearance2.TextHAlignAsString = "Left";
			this.ultraGridForecast.DisplayLayout.Override.HeaderAppearance = appearance2;
			this.ultraGridForecast.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.ultraGridForecast.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
			appearance3.BackColor = System.Drawing.SystemColors.Window;
			appearance3.BorderColor = System.Drawing.Color.Silver;
			this.ultraGridForecast.DisplayLayout.Override.RowAppearance = appearance3;
			appearance4.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ultraGridForecast.DisplayLayout.Override.TemplateAddRowAppearance = appearance4;
			this.ultraGridForecast.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.ultraGridForecast.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ultraGridForecast.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.ultraGridForecast.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraGridForecast.Location = new System.Drawing.Point(0, 16);
			this.ultraGridForecast.Name = "ultraGridForecast";
			this.ultraGridForecast.Size = new System.Drawing.Size(680, 461);
			this.ultraGridForecast.TabIndex = 1;
			this.ultraGridForecast.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Grid_MouseDown);
			this.ultraGridForecast.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGridForecast_AfterCellUpdate);
			this.ultraGridForecast.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ultraGridForecast_InitializeRow);
			this.ultraGridForecast.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.ultraGridForecast_BeforeCellActivate);
			this.ultraGridForecast.DoubleClick += new System.EventHandler(this.Grid_DoubleClick);
			this.ultraGridForecast.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Grid_KeyUp);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip1";
			this.contextMenuStrip.Size = new System.Drawing.Size(118, 26);
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// removeToolStripMenuItem
			// 
			this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
			this.removeToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			this.removeToolStripMenuItem.Text = "Remove";
			this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.Color.Transparent;
			this.panelBottom.Controls.Add(this.ultraGridForecast);
			this.panelBottom.Controls.Add(this.panelToolbar);
			this.panelBottom.Controls.Add(this.lblLoading);
			this.panelBottom.Controls.Add(this.picLoading);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 107);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(680, 477);
			this.panelBottom.TabIndex = 1;
			// 
			// panelToolbar
			// 
			this.panelToolbar.BackColor = System.Drawing.SystemColors.Control;
			this.panelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelToolbar.Location = new System.Drawing.Point(0, 0);
			this.panelToolbar.Name = "panelToolbar";
			this.panelToolbar.Size = new System.Drawing.Size(680, 16);
			this.panelToolbar.TabIndex = 0;
			// 
			// Plugin_Forecast
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.panelBottom);
			this.Name = "Plugin_Forecast";
			this.Size = new System.Drawing.Size(680, 584);
			this.WatchingObjectType = 6;
			((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGridForecast)).EndInit();
			this.contextMenuStrip.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Initialize

		protected override void InitializeController(Mesa.MesaApiUi mesaApi)
		{
			base.InitializeController(mesaApi);

			// Must follow base.InitializeController, which supplies Controller.
			_forecastPresenter = Controller as ElneVik.ForecastPresenter;
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Must run first: the tab indexes below and the fallback splitter position both depend
			// on its results.
			FindControlInformation();

			//Splitter
			_highestTabIndex = _highestTabIndex + 1;
			// Splitter and bottom panel take the next indexes after the highest found, e.g.
			// highest 4 gives splitter 5 and panel 6; with none found, -1 gives 0 and 1.
			splitter.TabIndex = _highestTabIndex;

			//Bottom Panel
			_highestTabIndex = _highestTabIndex + 1;
			panelBottom.TabIndex = _highestTabIndex;

			PositionSplitter();

			iconIndex = this.MesaApiUi.ImageManager.GetImage(6, ImageSize.Sixteen);

			ultraGridForecast.ImageList = this.MesaApiUi.ImageManager.GetImageList(ImageSize.Sixteen);
			
			_lblDealCount = new Label();
			_lblDealCount.Location = new Point(5,0);
			this.panelToolbar.Controls.Add(_lblDealCount);
			
		}

		/// <summary>
		/// Scans only the view's direct children and skips any Splitter or Panel; with just the
		/// designer-added splitter and bottom panel present, both results stay -1.
		/// </summary>
		private void FindControlInformation()
		{
			_highestTabIndex = -1;
			_lowestControl = -1;

			//Find the highest tab index and the lowest control on the form
			Control cntrlCurrent = null;
			for (int i = 0; i < Controls.Count; i++)
			{
				cntrlCurrent = Controls[i];

				//don't count the navigation splitter or panelBottom 
				if (cntrlCurrent is Splitter || cntrlCurrent is Panel)
					continue;

				//find lowest control
				if (_lowestControl < cntrlCurrent.Bottom)
					_lowestControl = cntrlCurrent.Bottom;

				//find highest tabindex
				if (_highestTabIndex < cntrlCurrent.TabIndex)
					_highestTabIndex = cntrlCurrent.TabIndex;
			}
		}

		/// <summary>
		/// SplitPosition of a bottom-docked splitter sizes the adjacent bottom panel; it is
		/// assigned only when it differs.
		/// </summary>
		private void PositionSplitter()
		{
			//get stored location
			_splitterPostion = GetStoredSplitterLocation();

			//Check if position needs to be changed
			if (splitter.SplitPosition != _splitterPostion)
				splitter.SplitPosition = _splitterPostion;
		}

		/// <summary>
		/// A stored text such as "250" yields 250; a missing key, unparsable text (-1) or any value
		/// of zero or less falls back to Height minus (_lowestControl + 25), e.g. 584 - (-1 + 25) =
		/// 560.
		/// </summary>
		private int GetStoredSplitterLocation()
		{
			int iSplitterPosition = -1;

			//Check for a stored location
			if (this.MesaApiUi != null)
			{
				string sLocation = string.Empty;
				if (this.MesaApiUi.RegistryGetKeyValue("Plugin_Forecast_SplitterLocation", this.DesignedForObjectType.ToString(), ref sLocation))
					iSplitterPosition = MesaUtilsBase.ParseInteger(sLocation, -1);
			}

			//If we don't have a stored location use the default that was designed
			if (iSplitterPosition <= 0)
			{
				//Find the lowest control on the view
				int iLowestCtrl = this._lowestControl + 25;

				//Set position
				iSplitterPosition = this.Height - iLowestCtrl;
			}

			return iSplitterPosition;
		}

		public System.Windows.Forms.Splitter Splitter
		{
			get { return splitter; }
		}



		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			//Store Splitter location
			SetSplitterLocation();
		}

		/// <summary>
		/// Called on every SplitterMoved; writes only when the position differs from the one read
		/// at startup.
		/// </summary>
		private void SetSplitterLocation()
		{
			//Check for a change in location
			if (_splitterPostion != splitter.SplitPosition)
				this.MesaApiUi.RegistrySetKeyValue("Plugin_Forecast_SplitterLocation", this.DesignedForObjectType.ToString(), splitter.SplitPosition.ToString());
		}
		#endregion


		#region Public Methods, for SolvoTro

        public void SetLoading(bool loading)
        {
            picLoading.Visible = loading;
            lblLoading.Visible = loading;
        }

        /// <summary>
        /// Binding replaces the grid's rows, then the label is recomputed from the new row count.
        /// </summary>
        public void SetOpportunityData(DataTable linkedOpportunities)
        {
            ultraGridForecast.DataSource = linkedOpportunities;
            ShowDealCount();
        }

        /// <summary>
        /// Examples: 0 rows gives "No Deals", 1 gives "1 Deal", 7 gives "7 Deals".
        /// </summary>
        private void ShowDealCount()
        {
            //  get the deal counts
            int options = ultraGridForecast.Rows.Count;

            string description = string.Empty;
            if (options < 1)
                description = "No Deals";
            else if (options == 1)
                description = "1 Deal";
            else
                description = string.Format("{0} Deals", options);

            _lblDealCount.Text = description;
        }

        private void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    // Unlike the context menu, this path has no selection check, so the presenter
                    // can receive an empty list.
                    RemoveSelectedOpportunities();
                    break;
            }
        }

        /// <summary>
        /// With Alt held the row's object is sent as a Report request; otherwise its name and type
        /// are looked up and an OpenObjectType request is sent. An empty Guid sends nothing.
        /// </summary>
        private void Grid_DoubleClick(object sender, EventArgs e)
        {
            //Verify that we need to process the double click
            if (NeedToActOnDoubleClick())
            {
                //Make sure we have an active row
                if (ultraGridForecast.ActiveRow != null)
                {
                    //Make sure we have an active row
                    if (ultraGridForecast.ActiveRow != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // The direct cast needs the objectid cell to hold a boxed Guid.
                        Guid g = (Guid)ultraGridForecast.ActiveRow.Cells["objectid"].Value;
                        if (Guid.Empty != g)
                        {
                            if ((Control.ModifierKeys & Keys.Alt) != 0)
                            {
                                MesaWorkEventArgs me = new MesaWorkEventArgs(MesaWorkType.Report, g);
                                PluginToMesa(ref me);
                            }
                            else
                            {
                                NameGuidType ngt = this.MesaApiUi.MesaObjectGetNameType(g);
                                if (null != ngt)
                                {
                                    MesaWorkEventArgs me = new MesaWorkEventArgs(MesaWorkType.OpenObjectType, ngt);
                                    PluginToMesa(ref me);
                                }
                            }

                        }

                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Acts when the row selector was clicked or the active cell is not editable, so
        /// double-clicking inside an editable cell stays an edit rather than opening the object.
        /// </summary>
        private bool NeedToActOnDoubleClick()
        {
            bool bDoubleClick = false;

            //Verify the Column clicked
            bDoubleClick = FirstColumnClicked();

            //if fisrt column not clicked in then check if cell activated
            if (!bDoubleClick)
            {
                UltraGridCell activeCell = this.ultraGridForecast.ActiveCell;
                if (null != activeCell)
                {
                    if (Activation.AllowEdit != activeCell.Activation)
                        bDoubleClick = true;
                }
            }

            return bDoubleClick;
        }

        private bool FirstColumnClicked()
        {
            bool bResult = false;

            //First verify we have a stored value
            if (clickedElement != null)
            {
                //Check if the clicked element is the first column
                bResult = clickedElement is RowSelectorUIElement;
            }
            return bResult;
        }

        private void Grid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Coordinates are grid-relative, matching the MouseEventArgs raised by the grid.
            clickedElement = ultraGridForecast.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
        }

        private void ultraGridForecast_AfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            string key = e.Cell.Column.Key;
            // Only the column key is passed; the presenter is not told which row changed.
            _forecastPresenter.CellUpdated(key);
        }

        #endregion

        #region IFormView Members

        public void RefreshList()
        {
            _forecastPresenter.GetLinkedOpportunities();
        }

        /// <summary>
        /// Returns null both when the data source is not a DataTable and when DataTable.GetChanges
        /// finds no added, modified or deleted rows.
        /// </summary>
        public DataTable GetOpportunityChanges()
        {
            DataTable table = ultraGridForecast.DataSource as DataTable;
            if (table == null)
                return null;

            return table.GetChanges();
        }
        /// <summary>
        /// Marks all rows unchanged, so the next GetOpportunityChanges returns only later edits;
        /// call it after the changes have been saved.
        /// </summary>
        public void AcceptOpportunityChanges()
        {
            DataTable table = ultraGridForecast.DataSource as DataTable;
            if (table != null)
                table.AcceptChanges();
        }

        #endregion

        private void removeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedOpportunities();
        }

        /// <summary>
        /// The presenter asks, then unlinks the selected opportunities from the forecast (with
        /// Shift held it deletes them) and reloads the grid.
        /// </summary>
        private void RemoveSelectedOpportunities()
        {
            System.Collections.Generic.List<Guid> selected = new System.Collections.Generic.List<Guid>();
            foreach (UltraGridRow row in ultraGridForecast.Selected.Rows)
                selected.Add(MesaUtilsBase.ParseGuid(row.Cells["objectid"].Value));
            _forecastPresenter.DeleteOpportunities(selected, (Control.ModifierKeys & Keys.Shift) != 0);
        }

        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disables Remove when no rows are selected.
            removeToolStripMenuItem.Enabled = ultraGridForecast.Selected.Rows.Count > 0;
        }

        private void ultraGridForecast_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            //No processing right now
        }

        /// <summary>
        /// Runs only for editable columns on rows not yet disabled. The first such activation in a
        /// row asks the presenter and caches the answer as a bool in Row.Tag; later activations
        /// parse the Tag instead. An unauthorized row is disabled, which also keeps it from being
        /// checked again.
        /// </summary>
        private void ultraGridForecast_BeforeCellActivate(object sender, Infragistics.Win.UltraWinGrid.CancelableCellEventArgs e)
        {
            if (e.Cell.Column.CellActivation == Activation.AllowEdit && e.Cell.Row.Activation != Activation.Disabled)
            {
                bool bParsed = false;
                bool bAuthorized = MesaUtilsBase.ParseBoolean(e.Cell.Row.Tag, ref bParsed);
                if (!bParsed)
                {
                    Guid g = MesaUtilsBase.ParseGuid(e.Cell.Row.Cells["objectid"].Value);
                    bAuthorized = _forecastPresenter.AuthorizedToEdit(g, 6);
                    e.Cell.Row.Tag = bAuthorized;
                }

                if (!bAuthorized)
                    e.Cell.Row.Activation = Activation.Disabled;
            }
        }
	}

    /// <summary>
    /// Opens the query builder modally for the given object type and disposes it once the dialog
    /// closes.
    /// </summary>
    public class QueryBuilderInvoker : Mesa.IQueryBuilderInvoker
    {
        public void ShowDialog(Mesa.MesaApiUi mesaApiUI, int objectType)
        {
            using (Mesa.QueryBuilder queryBuilder = new Mesa.QueryBuilder(mesaApiUI, objectType))
            {
                queryBuilder.ShowDialog();
            }
        }
    }
}
