using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Mesa;
using MesaUtilities;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using GartaTec;
using FindObject;
using Microsoft.Win32;

namespace SolvoTro
{
    public partial class ItemListForm
    {
        #region Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Variable declarations

		private System.Windows.Forms.Panel panelUpper;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton tsbWinPosition;
		private System.Windows.Forms.ToolStripMenuItem floatingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tabbedToolStripMenuItem;
		private System.Windows.Forms.ToolStripLabel toolStripLabelRowCount;
		private System.Windows.Forms.ToolStripButton tsbRefresh;
		private System.Windows.Forms.ToolStripButton tsbCustomizeCols;
		private System.Windows.Forms.ToolStripButton tsbClose;
		private System.Windows.Forms.ToolStripButton tsbSave;
		private System.Windows.Forms.ToolStripButton tsbStoredQuery;
		private System.Windows.Forms.ToolStripButton tsbProperties;
		private System.Windows.Forms.ToolStripButton tsbDelete;
		private System.Windows.Forms.ToolStripButton tsbSaveAs;
		private System.Windows.Forms.ToolStripButton tsbExport;
		private System.Windows.Forms.ToolStripMenuItem dockedToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton tsbSearch;
		private System.Windows.Forms.ToolStripSplitButton tsbSearchOptions;
		private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refineSearchToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton tsbActivityFilter;
		private System.Windows.Forms.ToolStripButton tbsFontIncrease;
		private System.Windows.Forms.ToolStripButton tbsFontDecrease;
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemListForm));
			this.panelUpper = new System.Windows.Forms.Panel();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbSearch = new System.Windows.Forms.ToolStripButton();
			this.tsbSearchOptions = new System.Windows.Forms.ToolStripSplitButton();
			this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refineSearchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbSave = new System.Windows.Forms.ToolStripButton();
			this.tsbSaveAs = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.tsbWinPosition = new System.Windows.Forms.ToolStripDropDownButton();
			this.floatingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tabbedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dockedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbClose = new System.Windows.Forms.ToolStripButton();
			this.tsbCustomizeCols = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabelRowCount = new System.Windows.Forms.ToolStripLabel();
			this.tsbStoredQuery = new System.Windows.Forms.ToolStripButton();
			this.tsbActivityFilter = new System.Windows.Forms.ToolStripButton();
			this.tsbProperties = new System.Windows.Forms.ToolStripButton();
			this.tsbExport = new System.Windows.Forms.ToolStripButton();
			this.tbsFontIncrease = new System.Windows.Forms.ToolStripButton();
			this.tbsFontDecrease = new System.Windows.Forms.ToolStripButton();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelUpper.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelUpper
			// 
			this.panelUpper.Controls.Add(this.toolStrip);
			this.panelUpper.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelUpper.Location = new System.Drawing.Point(0, 0);
			this.panelUpper.Name = "panelUpper";
			this.panelUpper.Size = new System.Drawing.Size(592, 25);
			this.panelUpper.TabIndex = 0;
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSearch,
            this.tsbSearchOptions,
            this.tsbSave,
            this.tsbSaveAs,
            this.tsbDelete,
            this.tsbRefresh,
            this.tsbWinPosition,
            this.tsbClose,
            this.tsbCustomizeCols,
            this.toolStripLabelRowCount,
            this.tsbStoredQuery,
            this.tsbActivityFilter,
            this.tsbProperties,
            this.tsbExport,
            this.tbsFontIncrease,
            this.tbsFontDecrease});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(592, 25);
			this.toolStrip.TabIndex = 10;
			this.toolStrip.TabStop = true;
			this.toolStrip.Text = "toolStrip";
			// 
			// tsbSearch
			// 
			this.tsbSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSearch.Image = ((System.Drawing.Image)(resources.GetObject("tsbSearch.Image")));
			this.tsbSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSearch.Name = "tsbSearch";
			this.tsbSearch.Size = new System.Drawing.Size(23, 22);
			this.tsbSearch.Text = "Search";
			this.tsbSearch.Click += new System.EventHandler(this.OnToolSearch);
			// 
			// tsbSearchOptions
			// 
			this.tsbSearchOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSearchOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchToolStripMenuItem,
            this.refineSearchToolStripMenuItem});
			this.tsbSearchOptions.Image = ((System.Drawing.Image)(resources.GetObject("tsbSearchOptions.Image")));
			this.tsbSearchOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSearchOptions.Name = "tsbSearchOptions";
			this.tsbSearchOptions.Size = new System.Drawing.Size(32, 22);
			this.tsbSearchOptions.Text = "Search";
			this.tsbSearchOptions.ButtonClick += new System.EventHandler(this.OnSearchSplitButton);
			// 
			// searchToolStripMenuItem
			// 
			this.searchToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
			this.searchToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.searchToolStripMenuItem.Text = "New Search";
			this.searchToolStripMenuItem.Click += new System.EventHandler(this.OnNewSearch);
			// 
			// refineSearchToolStripMenuItem
			// 
			this.refineSearchToolStripMenuItem.Name = "refineSearchToolStripMenuItem";
			this.refineSearchToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.refineSearchToolStripMenuItem.Text = "Refine Current Search";
			this.refineSearchToolStripMenuItem.Click += new System.EventHandler(this.OnRefineSearch);
			// 
			// tsbSave
			// 
			this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSave.Enabled = false;
			this.tsbSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbSave.Image")));
			this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSave.Name = "tsbSave";
			this.tsbSave.Size = new System.Drawing.Size(23, 22);
			this.tsbSave.Text = "Save";
			this.tsbSave.Click += new System.EventHandler(this.OnToolSave);
			this.tsbSave.Visible = false;
			// 
			// tsbSaveAs
			// 
			this.tsbSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("tsbSaveAs.Image")));
			this.tsbSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSaveAs.Name = "tsbSaveAs";
			this.tsbSaveAs.Size = new System.Drawing.Size(23, 22);
			this.tsbSaveAs.Text = "Save As";
			this.tsbSaveAs.Click += new System.EventHandler(this.OnToolSaveAs);
			// 
			// tsbDelete
			// 
			this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
			this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbDelete.Name = "tsbDelete";
			this.tsbDelete.Size = new System.Drawing.Size(23, 22);
			this.tsbDelete.Text = "Delete";
			this.tsbDelete.Click += new System.EventHandler(this.OnToolDelete);
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
			this.tsbRefresh.Text = "toolStripButton1";
			this.tsbRefresh.ToolTipText = "Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.OnOptionRefresh);
			// 
			// tsbWinPosition
			// 
			this.tsbWinPosition.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbWinPosition.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.floatingToolStripMenuItem,
            this.tabbedToolStripMenuItem,
            this.dockedToolStripMenuItem});
			this.tsbWinPosition.Image = ((System.Drawing.Image)(resources.GetObject("tsbWinPosition.Image")));
			this.tsbWinPosition.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbWinPosition.Name = "tsbWinPosition";
			this.tsbWinPosition.Size = new System.Drawing.Size(29, 22);
			this.tsbWinPosition.Text = "Window Position";
			// 
			// floatingToolStripMenuItem
			// 
			this.floatingToolStripMenuItem.Name = "floatingToolStripMenuItem";
			this.floatingToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			this.floatingToolStripMenuItem.Text = "Floating";
			this.floatingToolStripMenuItem.Click += new System.EventHandler(this.OnListFloating);
			// 
			// tabbedToolStripMenuItem
			// 
			this.tabbedToolStripMenuItem.Name = "tabbedToolStripMenuItem";
			this.tabbedToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			this.tabbedToolStripMenuItem.Text = "Tabbed";
			this.tabbedToolStripMenuItem.Click += new System.EventHandler(this.OnListTabbed);
			// 
			// dockedToolStripMenuItem
			// 
			this.dockedToolStripMenuItem.Name = "dockedToolStripMenuItem";
			this.dockedToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			this.dockedToolStripMenuItem.Text = "Docked";
			this.dockedToolStripMenuItem.Visible = false;
			this.dockedToolStripMenuItem.Click += new System.EventHandler(this.OnDocked);
			// 
			// tsbClose
			// 
			this.tsbClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
			this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbClose.Name = "tsbClose";
			this.tsbClose.Size = new System.Drawing.Size(23, 22);
			this.tsbClose.Text = "Close";
			this.tsbClose.Click += new System.EventHandler(this.OnToolClose);
			// 
			// tsbCustomizeCols
			// 
			this.tsbCustomizeCols.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCustomizeCols.Image = ((System.Drawing.Image)(resources.GetObject("tsbCustomizeCols.Image")));
			this.tsbCustomizeCols.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbCustomizeCols.Name = "tsbCustomizeCols";
			this.tsbCustomizeCols.Size = new System.Drawing.Size(23, 22);
			this.tsbCustomizeCols.Text = "Choose Columns";
			this.tsbCustomizeCols.Click += new System.EventHandler(this.OnChooseColumns);
			// 
			// toolStripLabelRowCount
			// 
			this.toolStripLabelRowCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabelRowCount.Name = "toolStripLabelRowCount";
			this.toolStripLabelRowCount.Size = new System.Drawing.Size(0, 22);
			// 
			// tsbStoredQuery
			// 
			this.tsbStoredQuery.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbStoredQuery.Image = ((System.Drawing.Image)(resources.GetObject("tsbStoredQuery.Image")));
			this.tsbStoredQuery.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbStoredQuery.Name = "tsbStoredQuery";
			this.tsbStoredQuery.Size = new System.Drawing.Size(23, 22);
			this.tsbStoredQuery.Text = "Stored Query";
			this.tsbStoredQuery.Click += new System.EventHandler(this.OnToolStoredQuery);
			// 
			// tsbActivityFilter
			// 
			this.tsbActivityFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbActivityFilter.Image = global::SolvoTro.Properties.Resources.ActivityFilter;
			this.tsbActivityFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbActivityFilter.Name = "tsbActivityFilter";
			this.tsbActivityFilter.Size = new System.Drawing.Size(23, 22);
			this.tsbActivityFilter.Text = "Activity Filter";
			this.tsbActivityFilter.Click += new System.EventHandler(this.OnActivityFilter);
			// 
			// tsbProperties
			// 
			this.tsbProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbProperties.Image = ((System.Drawing.Image)(resources.GetObject("tsbProperties.Image")));
			this.tsbProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbProperties.Name = "tsbProperties";
			this.tsbProperties.Size = new System.Drawing.Size(23, 22);
			this.tsbProperties.Text = "Properties";
			this.tsbProperties.Click += new System.EventHandler(this.OnToolProperties);
			// 
			// tsbExport
			// 
			this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbExport.Image")));
			this.tsbExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbExport.Name = "tsbExport";
			this.tsbExport.Size = new System.Drawing.Size(23, 22);
			this.tsbExport.Text = "Export";
			// 
			// tbsFontIncrease
			// 
			this.tbsFontIncrease.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbsFontIncrease.Image = global::SolvoTro.Properties.Resources.IncreaseFont;
			this.tbsFontIncrease.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbsFontIncrease.Name = "tbsFontIncrease";
			this.tbsFontIncrease.Size = new System.Drawing.Size(23, 22);
			this.tbsFontIncrease.Text = "Increase Font Size (Ctrl + Plus)";
			this.tbsFontIncrease.Click += new System.EventHandler(this.OnFontIncreaseSize);
			// 
			// tbsFontDecrease
			// 
			this.tbsFontDecrease.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbsFontDecrease.Image = global::SolvoTro.Properties.Resources.DecreaseFont;
			this.tbsFontDecrease.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbsFontDecrease.Name = "tbsFontDecrease";
			this.tbsFontDecrease.Size = new System.Drawing.Size(23, 22);
			this.tbsFontDecrease.Text = "Descrease Font Size (Ctrl + Minus)";
			this.tbsFontDecrease.Click += new System.EventHandler(this.OnFontDescreaseSize);
			// 
			// panelMain
			// 
			this.panelMain.BackColor = System.Drawing.Color.White;
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 25);
			this.panelMain.Name = "panelMain";
			this.panelMain.Click += new System.EventHandler(this.OnPanelClick);
			this.panelMain.Size = new System.Drawing.Size(592, 254);
			this.panelMain.TabIndex = 1;
			// 
			// ItemListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(592, 279);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelUpper);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemListForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "List";
			this.Load += new System.EventHandler(this.OnLoad);
			this.panelUpper.ResumeLayout(false);
			this.panelUpper.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
   }
}
