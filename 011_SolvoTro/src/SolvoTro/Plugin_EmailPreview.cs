/*
 * Shows one stored email inside a plugin view: the header fields, the body, and a list of
 * attachments that can be opened or saved. Each time DataLoaded runs, GetEMailValues downloads the
 * email for Controller.ObjectId into _emailInformation. It then shows the body either as sanitized
 * HTML in the web browser or as plain text in the rich text box, and fills the recipient fields
 * and the attachment list. Attachment actions come from a double-click or from a context menu on
 * the list, and all of them stream the file from the server through DownloadAttachment. The Reply,
 * Reply to All and Forward buttons build an EMailMessage from _emailInformation and the displayed
 * body, then open a mail form with it.
 */
#region Using Directives

using System;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using MesaUtilities;
using Mesa;

#endregion
namespace SolvoTro
{
    /// <summary>
    /// Overrides Initialize and DataLoaded from WinViewBase; every call to DataLoaded reloads and
    /// redraws the whole email.
    /// </summary>
    public class Plugin_EmailPreview : WinViewBase
    {
        //Defines the member variables of the class.
        #region Member Variables

        private System.Windows.Forms.ImageList imglstAttachmentIcons;
        /// <summary>
        /// The list's only column; its header is hidden, so it serves as a wide row for each
        /// attachment's text.
        /// </summary>
        private System.Windows.Forms.ColumnHeader Attachments;
        /// <summary>
        /// Shares the lower split panel with browser, and both are docked to Fill;
        /// ShowMessageControl keeps exactly one of the two visible.
        /// </summary>
        internal System.Windows.Forms.RichTextBox rtbEMailBody;
        /// <summary>
        /// Each item's Tag holds its EmailAttachmentInfo, which GetSelectedAttachment reads back
        /// for Open, Save As and double-click.
        /// </summary>
        private System.Windows.Forms.ListView lvAttachmentList;
        private System.Windows.Forms.Label lblAttachmentCount;
        private System.Windows.Forms.WebBrowser browser;
        /// <summary>
        /// Holds the popup with the Open and Save As tools and is attached to lvAttachmentList as
        /// its context menu; its BeforeToolDropdown and ToolClick handlers drive the attachment
        /// actions.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaPlugInBase_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaPlugInBase_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaPlugInBase_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaPlugInBase_Toolbars_Dock_Area_Bottom;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel2;
        private Infragistics.Win.Misc.UltraButton ultraBtnReply;
        private Infragistics.Win.Misc.UltraButton ultraBtnReplyAll;
        private Mesa.CBLabel ultraLabel7;
        private Infragistics.Win.Misc.UltraButton ultraBtnForward;
        internal Mesa.CBFieldControl txtEMailSubject;
        internal Mesa.CBFieldControl txtEMailCc;
        internal Mesa.CBFieldControl txtEMailTo;
        private Mesa.CBFieldControl txtEMailDate;
        internal Mesa.CBFieldControl txtEMailFrom;
        private Mesa.CBLabel ultraLabel5;
        private Mesa.CBLabel ultraLabel4;
        private Mesa.CBLabel ultraLabel3;
        private Mesa.CBLabel ultraLabel1;
        private Mesa.CBLabel ultraLabel2;
        internal Mesa.CBFieldControl txtEMailBcc;
        private System.Windows.Forms.SplitContainer splitContainer1;

        /// <summary>
        /// Set by GetEMailValues and read by the attachment lookups, LoadRecipients,
        /// LoadAttachments and SendNotification; it is null before the first load and after a load
        /// that stops on an invalid id.
        /// </summary>
        private MesaUtilities.Email _emailInformation = null;
        #endregion

        #region Constructor

        public Plugin_EmailPreview()
        {
            InitializeComponent();

        }

        #endregion

        //Dispose  - free the system resources.
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The image list and the toolbars manager were both created with this container, so
            // disposing it releases them too.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Plugin_EmailPreview));
            Infragistics.Win.UltraWinToolbars.PopupMenuTool emailPreviewContext = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("emailPreviewContext");
            Infragistics.Win.UltraWinToolbars.ButtonTool emailPreviewOpen = new Infragistics.Win.UltraWinToolbars.ButtonTool("emailPreviewOpen");
            Infragistics.Win.UltraWinToolbars.ButtonTool emailPreviewSaveAs = new Infragistics.Win.UltraWinToolbars.ButtonTool("emailPreviewSaveAs");
            Infragistics.Win.UltraWinToolbars.ButtonTool emailPreviewOpen1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("emailPreviewOpen");
            Infragistics.Win.UltraWinToolbars.ButtonTool emailPreviewSaveAs1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("emailPreviewSaveAs");
            this.rtbEMailBody = new System.Windows.Forms.RichTextBox();
            this.browser = new System.Windows.Forms.WebBrowser();
            this.imglstAttachmentIcons = new System.Windows.Forms.ImageList(this.components);
            this.Attachments = new System.Windows.Forms.ColumnHeader();
            this.lvAttachmentList = new System.Windows.Forms.ListView();
            this.lblAttachmentCount = new System.Windows.Forms.Label();
            this._MesaPlugInBase_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._MesaPlugInBase_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MesaPlugInBase_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ultraBtnReply = new Infragistics.Win.Misc.UltraButton();
            this.ultraBtnReplyAll = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabel7 = new Mesa.CBLabel();
            this.ultraBtnForward = new Infragistics.Win.Misc.UltraButton();
            this.txtEMailSubject = new Mesa.CBFieldControl();
            this.txtEMailCc = new Mesa.CBFieldControl();
            this.txtEMailTo = new Mesa.CBFieldControl();
            this.txtEMailDate = new Mesa.CBFieldControl();
            this.txtEMailFrom = new Mesa.CBFieldControl();
            this.ultraLabel5 = new Mesa.CBLabel();
            this.ultraLabel4 = new Mesa.CBLabel();
            this.ultraLabel3 = new Mesa.CBLabel();
            this.ultraLabel1 = new Mesa.CBLabel();
            this.ultraLabel2 = new Mesa.CBLabel();
            this.txtEMailBcc = new Mesa.CBFieldControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.panel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbEMailBody
            // 
            this.rtbEMailBody.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.rtbEMailBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbEMailBody.DetectUrls = false;
            this.rtbEMailBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbEMailBody.HideSelection = false;
            this.rtbEMailBody.Location = new System.Drawing.Point(0, 0);
            this.rtbEMailBody.Name = "rtbEMailBody";
            this.rtbEMailBody.ReadOnly = true;
            this.rtbEMailBody.ShowSelectionMargin = true;
            this.rtbEMailBody.Size = new System.Drawing.Size(680, 476);
            this.rtbEMailBody.TabIndex = 0;
            this.rtbEMailBody.Text = "";
            // 
            // browser
            // 
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(680, 476);
            this.browser.TabIndex = 0;
            this.browser.Visible = false;
            // 
            // imglstAttachmentIcons
            // 
            this.imglstAttachmentIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstAttachmentIcons.ImageStream")));
            this.imglstAttachmentIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstAttachmentIcons.Images.SetKeyName(0, "");
            this.imglstAttachmentIcons.Images.SetKeyName(1, "");
            // 
            // Attachments
            // 
            this.Attachments.Width = 600;
            // 
            // lvAttachmentList
            // 
            this.lvAttachmentList.BackColor = System.Drawing.SystemColors.Window;
            this.lvAttachmentList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvAttachmentList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Attachments});
            this.ultraToolbarsManager1.SetContextMenuUltra(this.lvAttachmentList, "emailPreviewContext");
            this.lvAttachmentList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvAttachmentList.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvAttachmentList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvAttachmentList.Location = new System.Drawing.Point(0, 0);
            this.lvAttachmentList.MultiSelect = false;
            this.lvAttachmentList.Name = "lvAttachmentList";
            this.lvAttachmentList.Size = new System.Drawing.Size(680, 53);
            this.lvAttachmentList.SmallImageList = this.imglstAttachmentIcons;
            this.lvAttachmentList.TabIndex = 0;
            this.lvAttachmentList.UseCompatibleStateImageBehavior = false;
            this.lvAttachmentList.View = System.Windows.Forms.View.Details;
            this.lvAttachmentList.DoubleClick += new System.EventHandler(this.lvAttachmentList_DoubleClick);
            // 
            // lblAttachmentCount
            // 
            this.lblAttachmentCount.Location = new System.Drawing.Point(8, 2);
            this.lblAttachmentCount.Name = "lblAttachmentCount";
            this.lblAttachmentCount.Size = new System.Drawing.Size(99, 17);
            this.lblAttachmentCount.TabIndex = 1;
            this.lblAttachmentCount.Text = "Attachments";
            // 
            // _MesaPlugInBase_Toolbars_Dock_Area_Left
            // 
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.Transparent;
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.Name = "_MesaPlugInBase_Toolbars_Dock_Area_Left";
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 697);
            this._MesaPlugInBase_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            emailPreviewContext.SharedProps.Caption = "context";
            emailPreviewContext.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            emailPreviewOpen,
            emailPreviewSaveAs});
            emailPreviewOpen1.SharedProps.Caption = "Open";
            emailPreviewSaveAs1.SharedProps.Caption = "Save As";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            emailPreviewContext,
            emailPreviewOpen1,
            emailPreviewSaveAs1});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            this.ultraToolbarsManager1.BeforeToolDropdown += new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler(this.ultraToolbarsManager1_BeforeToolDropdown);
            // 
            // _MesaPlugInBase_Toolbars_Dock_Area_Right
            // 
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.Transparent;
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(680, 0);
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.Name = "_MesaPlugInBase_Toolbars_Dock_Area_Right";
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 697);
            this._MesaPlugInBase_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _MesaPlugInBase_Toolbars_Dock_Area_Top
            // 
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.Transparent;
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.Name = "_MesaPlugInBase_Toolbars_Dock_Area_Top";
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(680, 0);
            this._MesaPlugInBase_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _MesaPlugInBase_Toolbars_Dock_Area_Bottom
            // 
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.Transparent;
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 697);
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.Name = "_MesaPlugInBase_Toolbars_Dock_Area_Bottom";
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(680, 0);
            this._MesaPlugInBase_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.ultraBtnReply);
            this.panel2.Controls.Add(this.ultraBtnReplyAll);
            this.panel2.Controls.Add(this.ultraLabel7);
            this.panel2.Controls.Add(this.ultraBtnForward);
            this.panel2.Controls.Add(this.txtEMailSubject);
            this.panel2.Controls.Add(this.txtEMailCc);
            this.panel2.Controls.Add(this.txtEMailTo);
            this.panel2.Controls.Add(this.txtEMailDate);
            this.panel2.Controls.Add(this.txtEMailFrom);
            this.panel2.Controls.Add(this.ultraLabel5);
            this.panel2.Controls.Add(this.ultraLabel4);
            this.panel2.Controls.Add(this.ultraLabel3);
            this.panel2.Controls.Add(this.ultraLabel1);
            this.panel2.Controls.Add(this.ultraLabel2);
            this.panel2.Controls.Add(this.txtEMailBcc);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(680, 164);
            this.panel2.TabIndex = 0;
            // 
            // ultraBtnReply
            // 
            this.ultraBtnReply.Location = new System.Drawing.Point(25, 10);
            this.ultraBtnReply.Name = "ultraBtnReply";
            this.ultraBtnReply.Size = new System.Drawing.Size(90, 24);
            this.ultraBtnReply.TabIndex = 0;
            this.ultraBtnReply.Text = "Reply";
            this.ultraBtnReply.Click += new System.EventHandler(this.ultraBtnReply_Click);
            // 
            // ultraBtnReplyAll
            // 
            this.ultraBtnReplyAll.Location = new System.Drawing.Point(121, 10);
            this.ultraBtnReplyAll.Name = "ultraBtnReplyAll";
            this.ultraBtnReplyAll.Size = new System.Drawing.Size(90, 24);
            this.ultraBtnReplyAll.TabIndex = 1;
            this.ultraBtnReplyAll.Text = "Reply to All";
            this.ultraBtnReplyAll.Click += new System.EventHandler(this.ultraBtnReplyAll_Click);
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.Location = new System.Drawing.Point(378, 100);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.ShowTooltip = false;
            this.ultraLabel7.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel7.TabIndex = 11;
            this.ultraLabel7.Text = "Bcc";
            this.ultraLabel7.ToolTipText = null;
            // 
            // ultraBtnForward
            // 
            this.ultraBtnForward.Location = new System.Drawing.Point(217, 10);
            this.ultraBtnForward.Name = "ultraBtnForward";
            this.ultraBtnForward.Size = new System.Drawing.Size(90, 24);
            this.ultraBtnForward.TabIndex = 2;
            this.ultraBtnForward.Text = "Forward";
            this.ultraBtnForward.Click += new System.EventHandler(this.ultraBtnForward_Click);
            // 
            // txtEMailSubject
            // 
            this.txtEMailSubject.Enabled = false;
            this.txtEMailSubject.Location = new System.Drawing.Point(121, 127);
            this.txtEMailSubject.Name = "txtEMailSubject";
            this.txtEMailSubject.ShowOptionsToolbar = false;
            this.txtEMailSubject.Size = new System.Drawing.Size(540, 21);
            this.txtEMailSubject.TabIndex = 14;
            // 
            // txtEMailCc
            // 
            this.txtEMailCc.Enabled = false;
            this.txtEMailCc.Location = new System.Drawing.Point(121, 100);
            this.txtEMailCc.Name = "txtEMailCc";
            this.txtEMailCc.ShowOptionsToolbar = false;
            this.txtEMailCc.Size = new System.Drawing.Size(252, 21);
            this.txtEMailCc.TabIndex = 10;
            // 
            // txtEMailTo
            // 
            this.txtEMailTo.Enabled = false;
            this.txtEMailTo.Location = new System.Drawing.Point(121, 73);
            this.txtEMailTo.Name = "txtEMailTo";
            this.txtEMailTo.ShowOptionsToolbar = false;
            this.txtEMailTo.Size = new System.Drawing.Size(540, 21);
            this.txtEMailTo.TabIndex = 8;
            // 
            // txtEMailDate
            // 
            this.txtEMailDate.ControlType = MesaUtilities.FieldType.Date;
            this.txtEMailDate.DateFormat = Mesa.CBDateFormatValue.FullDateTime;
            this.txtEMailDate.Enabled = false;
            this.txtEMailDate.Location = new System.Drawing.Point(474, 46);
            this.txtEMailDate.Name = "txtEMailDate";
            this.txtEMailDate.ShowOptionsToolbar = false;
            this.txtEMailDate.Size = new System.Drawing.Size(187, 21);
            this.txtEMailDate.TabIndex = 6;
            // 
            // txtEMailFrom
            // 
            this.txtEMailFrom.Enabled = false;
            this.txtEMailFrom.Location = new System.Drawing.Point(121, 46);
            this.txtEMailFrom.Name = "txtEMailFrom";
            this.txtEMailFrom.ShowOptionsToolbar = false;
            this.txtEMailFrom.Size = new System.Drawing.Size(251, 21);
            this.txtEMailFrom.TabIndex = 4;
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.Location = new System.Drawing.Point(378, 46);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.ShowTooltip = false;
            this.ultraLabel5.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel5.TabIndex = 5;
            this.ultraLabel5.Text = "Sent";
            this.ultraLabel5.ToolTipText = null;
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.Location = new System.Drawing.Point(25, 127);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.ShowTooltip = false;
            this.ultraLabel4.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel4.TabIndex = 13;
            this.ultraLabel4.Text = "Subject";
            this.ultraLabel4.ToolTipText = null;
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.Location = new System.Drawing.Point(25, 73);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.ShowTooltip = false;
            this.ultraLabel3.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel3.TabIndex = 7;
            this.ultraLabel3.Text = "To";
            this.ultraLabel3.ToolTipText = null;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Location = new System.Drawing.Point(25, 46);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.ShowTooltip = false;
            this.ultraLabel1.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel1.TabIndex = 3;
            this.ultraLabel1.Text = "From";
            this.ultraLabel1.ToolTipText = null;
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.Location = new System.Drawing.Point(25, 100);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.ShowTooltip = false;
            this.ultraLabel2.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel2.TabIndex = 9;
            this.ultraLabel2.Text = "Cc";
            this.ultraLabel2.ToolTipText = null;
            // 
            // txtEMailBcc
            // 
            this.txtEMailBcc.Enabled = false;
            this.txtEMailBcc.Location = new System.Drawing.Point(474, 100);
            this.txtEMailBcc.Name = "txtEMailBcc";
            this.txtEMailBcc.ShowOptionsToolbar = false;
            this.txtEMailBcc.Size = new System.Drawing.Size(187, 21);
            this.txtEMailBcc.TabIndex = 12;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 164);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lvAttachmentList);
            this.splitContainer1.Panel1.Controls.Add(this.lblAttachmentCount);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.browser);
            this.splitContainer1.Panel2.Controls.Add(this.rtbEMailBody);
            this.splitContainer1.Size = new System.Drawing.Size(680, 533);
            this.splitContainer1.SplitterDistance = 53;
            this.splitContainer1.TabIndex = 1;
            // 
            // Plugin_EmailPreview
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this._MesaPlugInBase_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._MesaPlugInBase_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._MesaPlugInBase_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._MesaPlugInBase_Toolbars_Dock_Area_Bottom);
            this.Name = "Plugin_EmailPreview";
            this.Size = new System.Drawing.Size(680, 697);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Initialize

        /// <summary>
        /// Runs the base setup first, then changes the header fields that the designer left
        /// disabled.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            //  This will make sure any locked fields are fully enabled
            //  for display/reading
            foreach (Control c in panel2.Controls)
            {
                // Labels and buttons in panel2 cast to null and are skipped, so only the field
                // controls are changed.
                CBFieldControl fc = c as CBFieldControl;
                if (fc != null)
                {
                    fc.Enabled = true;
                    // Enabled plus AlwaysReadOnly lets the fields be read and selected while their
                    // values can't be edited.
                    fc.AlwaysReadOnly = true;
                }
            }
        }

        #endregion 

        #region DataLoaded

        /// <summary>
        /// The base handling runs before the email is fetched, so Controller already reflects the
        /// newly loaded object when GetEMailValues checks it.
        /// </summary>
        public override void DataLoaded()
        {
            base.DataLoaded();

            GetEMailValues();
        }

        #endregion

        #region GetEMailValues
        
        /// <summary>
        /// Loads the email for the current object and fills the view. The header fields are cleared
        /// first, then the email is downloaded, the body control is chosen, and the body,
        /// recipients and attachments are filled in. Any failure after the download is reported in
        /// a single error message.
        /// </summary>
        private void GetEMailValues()
        {
            // Cleared first so that an early return leaves no email from the previous record for
            // the buttons or lookups to use.
            _emailInformation = null;

            //  Make sure we have the proper Id to work with
            if (!Controller.ObjectLoaded)
            {
                // This returns before the fields below are cleared, so the previous record's
                // values stay on screen.
                MesaUtils.ShowErrMsg("ERROR:  Invalid email Id.  Unable to retrieve email.");
                return;
            }

            // Cc and Bcc are not cleared here; LoadRecipients clears them later.
            txtEMailTo.Text = string.Empty;
            txtEMailFrom.Text = string.Empty;
            txtEMailSubject.Text = string.Empty;
            txtEMailDate.Text = string.Empty;
            rtbEMailBody.Text = string.Empty;

            lvAttachmentList.Items.Clear();

            // The download sits outside the try block, so an exception thrown here is not handled
            // by the catch below.
            _emailInformation = MesaApiUi.EmailDownload(Controller.ObjectId);

            //  If the html property isn't blank, we'll show it in an Html capable browser window
            try
            {
                string html = _emailInformation.BodyHtml;
                // With the null-conditional, a null body gives a null length and the comparison is
                // false, so both null and "" take the plain-text path; a body of "<p>Hi</p>" has
                // length 9 and takes the HTML path.
                bool useHtml = html?.Length > 0;

                //  Create the proper Html capable, or Rich text, control based on
                //  the above test of the html property
                ShowMessageControl(useHtml);

                // The sender's ToString form is shown; SendNotification later reads the sender's
                // Address and Name separately.
                txtEMailFrom.Text = _emailInformation.Sender.ToString();
                txtEMailSubject.Text = _emailInformation.Subject;
                // Value is set rather than Text because this field is a date control that formats
                // the value as a full date and time.
                txtEMailDate.Value = _emailInformation.ReceivedTime;

                if (useHtml)
                {
                    //  Navigate to the blank document page, this effectively clears the browser
                    //  of its previous contents, so we can safely navigate to our new content
                    //  without a web hiccup.
                    //  See the following question on stackoverflow.  I'm not quite sure why
                    //  there is a problem to begin with.
                    //  http://stackoverflow.com/questions/15315439/navigate-method-of-webbrowser-control-cannot-be-called-before-document-completed
                    browser.Navigate("about:blank");

                    //  Also need to write out a space to the document in order for the about:blank
                    //  navigation to work properly
                    HtmlDocument doc = browser.Document;
                    // Any html left unused in this branch is simply discarded.
                    if (doc == null)
                    {
                        //  Without an HTML engine (as under Mono) the browser holds no document:
                        //  the plain text alternative is shown instead.
                        ShowMessageControl(false);
                        rtbEMailBody.Text = _emailInformation.BodyPlainText;
                    }
                    else
                    {
                        // Only after this write does the code go on to rewrite the images and set
                        // DocumentText.
                        doc.Write(string.Empty);

                        // ************************************   Extract embedded images
                        AdjustHTMLImageInfo(ref html);

                        //  The sender wrote this HTML: what could run in the browser (scripts, event
                        //  attributes, script links, CSS expressions) is taken out before it is shown;
                        //  the mail's styles, classes, fonts and mail links stay.
                        Ganss.Xss.HtmlSanitizer sanitizer = new Ganss.Xss.HtmlSanitizer();
                        // This runs after AdjustHTMLImageInfo, so the sanitizer checks
                        // embedded-image sources that already point to server URLs rather than
                        // cid: references.
                        sanitizer.AllowedTags.Add("style");
                        sanitizer.AllowedAttributes.Add("class");
                        sanitizer.AllowedAttributes.Add("face");
                        sanitizer.AllowedSchemes.Add("mailto");
                        // SanitizeDocument returns a whole document rather than a fragment, so the
                        // mail's html, head and style blocks reach the browser; this is also the
                        // text SendNotification later reuses as the reply body.
                        browser.DocumentText = sanitizer.SanitizeDocument(html);
                    }
                }
                else
                {
                    //  Use the plain text alternative
                    rtbEMailBody.Text = _emailInformation.BodyPlainText;
                }

                //  Load in recipient info for the email.
                LoadRecipients();

                //  Load in the attachments into the list view, and set up their image indexes and
                //  colors accordingly.
                LoadAttachments();
            }
            catch (System.Exception ex)
            {
                //  Make sure we are using the proper Rich Text box for error message display
                ShowMessageControl(false);
                // The exception text is appended after a blank line so the user can pass it on.
                string msg = string.Format("ERROR:  Unable to properly interpret the opened email.  Please ensure that your application is \r\nthe latest version then report this to technical support.\r\n\r\nMore Information:  {0}", ex.Message);
                MesaUtils.ShowErrMsg(msg);
            }
        }

        #endregion

        #region ShowMessageControl

        /// <summary>
        /// Both controls are hidden first, so only the requested one ends up visible whatever the
        /// previous state was.
        /// </summary>
        private void ShowMessageControl(bool html)
        {
            rtbEMailBody.Visible = false;
            browser.Visible = false;

            if (html)
            {
                browser.Visible = true;
            }
            else
            {
                rtbEMailBody.Visible = true;
            }
        }

        #endregion

        #region AdjustHTMLImageInfo

        /// <summary>
        /// Rewrites each "cid:" image reference in the html to a URL on the connected server, and
        /// passes the result back through the ref parameter. It scans from the end of the text
        /// toward the start. A reference is read in one of two forms: "cid:_N_…", where N is an
        /// attachment index, or "cid:name@…", where name is an attachment's file name. If anything
        /// throws, replacements already made stay in Html and the user is told the images will be
        /// missing.
        /// </summary>
        private void AdjustHTMLImageInfo(ref string Html)
        {
            //  NOTE:  The webbrowser control can internally ignore these
            //    images, so we are going to pull them and update the paths so they
            //    show properly.
            try
            {
                string cidScheme = "cid:";
                int cidLength = cidScheme.Length;

                //  Work backwards through the html, one cid reference at a time
                int cidIndex = Html.LastIndexOf(cidScheme, Html.Length - 1);

                // If a "cid:" has no later '>', tagClose is -1 and the count passed to IndexOf
                // becomes negative; that exception ends up in the catch below.
                while (cidIndex >= 0)
                {
                    int tagClose = Html.IndexOf('>', cidIndex);
                    // This finds the first double quote between the reference and the end of its
                    // tag, which usually closes the src value.
                    int quoteIndex = Html.IndexOf('"', cidIndex, tagClose - cidIndex);

                    // For src="cid:_3_x.png", the character after "cid:" is '_', so the index form
                    // is used.
                    if (Html[cidIndex + cidLength] == '_')
                    {
                        //  The cid references an attachment by its index
                        int indexStart = cidIndex + cidLength + 1;
                        // For "cid:_3_x.png", indexStart points at '3' and indexEnd at the second
                        // '_', which gives the index text "3".
                        int indexEnd = Html.IndexOf('_', indexStart, tagClose - indexStart);
                        // The source ends at the first space before the tag closes, or at the '>'
                        // itself when there is no space.
                        int sourceEnd = Html.IndexOf(' ', indexStart, tagClose - indexStart);

                        if (sourceEnd < 0)
                        {
                            sourceEnd = tagClose;
                        }

                        // A closing quote that comes before that point ends the source sooner, so
                        // for src="cid:_3_x.png" the source stops just before the quote.
                        if (quoteIndex >= 0 && sourceEnd > quoteIndex)
                        {
                            sourceEnd = quoteIndex;
                        }

                        // IndexOf returns -1 when there is no closing '_', so such references are
                        // left unchanged.
                        if (indexEnd > 0 && sourceEnd > 0)
                        {
                            string indexText = Html.Substring(indexStart, indexEnd - indexStart);
                            // A non-numeric index text is handled by ParseInteger, and the lookup
                            // then simply fails to match.
                            int attachIndex = MesaUtilsBase.ParseInteger(indexText, -1);
                            EmailAttachmentInfo attachInfo = GetAttachmentByIndex(attachIndex);

                            if (attachInfo != null)
                            {
                                //  Replace the org. cid scheme img source with the server's temporary file
                                int sourceStart = indexStart - (cidLength + 1);
                                // sourceStart steps back over "cid:_" to the 'c', so the text
                                // replaced is the whole "cid:_3_x.png".
                                string oldImgSource = Html.Substring(sourceStart, sourceEnd - sourceStart);
                                string newImgSource = MesaApiUi.ConnectedServerURL + "Temporary/" + attachInfo.GetCbFileName();
                                // string.Replace changes every copy of this source in the html,
                                // not just the one at cidIndex.
                                Html = Html.Replace(oldImgSource, newImgSource);
                            }
                        }
                    }
                    else
                    {
                        //  The cid references an attachment by its name
                        int atIndex = Html.IndexOf('@', cidIndex, tagClose - cidIndex);

                        if (atIndex >= 0 && quoteIndex >= 0)
                        {
                            // For src="cid:image001.png@01AB", the file name is "image001.png",
                            // the text between "cid:" and '@'.
                            string fileName = Html.Substring(cidIndex + cidLength, atIndex - cidIndex - cidLength);
                            EmailAttachmentInfo attachInfo = GetAttachmentByName(fileName);

                            if (attachInfo != null)
                            {
                                //  Replace the org. cid scheme img source with the server's temporary file
                                string newImgSource = MesaApiUi.ConnectedServerURL + "Temporary/" + attachInfo.GetCbFileName();
                                // Here the replaced text runs from "cid:" up to the first quote,
                                // including the part after '@'.
                                string oldImgSource = Html.Substring(cidIndex, quoteIndex - cidIndex);
                                Html = Html.Replace(oldImgSource, newImgSource);
                            }
                        }
                    }

                    //  See if there are anymore images we need to bring in
                    cidIndex = Html.LastIndexOf(cidScheme, cidIndex);
                }
            }
            catch (System.Exception ex)
            {
                MesaUtils.ShowFormatedErrMsg("There was a problem extracting the embedded image in the email.  Press Ok to proceed, the email will be missing the embedded images.", ex.Message);
            }
        }

        #endregion

        #region GetAttachmentByIndex

        /// <summary>
        /// Matches on each attachment's Index property rather than its position in the list, and
        /// returns the first match or null.
        /// </summary>
        private EmailAttachmentInfo GetAttachmentByIndex(int index)
        {
            EmailAttachmentInfo Attachment = null;
            for (int i = 0; i < _emailInformation.Attachments.Count; i++)
            {
                Attachment = _emailInformation.Attachments[i];
                if (Attachment.Index == index)
                {
                    return Attachment;
                }
            }
            return null;
        }

        #endregion

        #region GetAttachmentByName

        /// <summary>
        /// Returns the first attachment whose FileName equals fileName under
        /// MesaUtilsBase.StringsAreEqual, or null when none does.
        /// </summary>
        private EmailAttachmentInfo GetAttachmentByName(string fileName)
        {
            EmailAttachmentInfo Attachment = null;
            for (int i = 0; i < _emailInformation.Attachments.Count; i++)
            {
                Attachment = _emailInformation.Attachments[i];
                if (MesaUtilsBase.StringsAreEqual(Attachment.FileName, fileName))
                {
                    return Attachment;
                }
            }
            return null;
        }

        #endregion

        #region LoadRecipients

        /// <summary>
        /// All three fields are cleared first, so with no email loaded they stay empty instead of
        /// showing old recipients.
        /// </summary>
        private void LoadRecipients()
        {
            txtEMailTo.Clear();
            txtEMailCc.Clear();
            txtEMailBcc.Clear();

            if (_emailInformation != null)
            {
                txtEMailTo.Text = _emailInformation.Recipients.GetRecipientString(RecipientType.To);
                txtEMailCc.Text = _emailInformation.Recipients.GetRecipientString(RecipientType.Cc);
                txtEMailBcc.Text = _emailInformation.Recipients.GetRecipientString(RecipientType.Bcc);
            }
        }
        #endregion 

        #region LoadAttachments

        /// <summary>
        /// Rebuilds the attachment list from _emailInformation and collapses the attachment pane
        /// when the list ends up empty.
        /// </summary>
        private void LoadAttachments()
        {
            try
            {
                // The matching EndUpdate is in finally, so the list view redraws again even if
                // filling it throws.
                lvAttachmentList.BeginUpdate();
                lvAttachmentList.Items.Clear();

                if (_emailInformation != null)
                {
                    // This sorts the email's own list in place, so SendNotification later sees the
                    // attachments in this sorted order.
                    _emailInformation.Attachments.Sort();

                    EmailAttachmentInfo attachInfo = null;
                    ListViewItem lvItem = null;

                    for (int i = 0; i < _emailInformation.Attachments.Count; i++)
                    {
                        attachInfo = _emailInformation.Attachments[i];
                        // Image 0 is the default icon; only attachments that failed to save are
                        // switched to image 1 below.
                        lvItem = lvAttachmentList.Items.Add(attachInfo.ToString(), 0);
                        lvItem.Tag = attachInfo;

                        // Excluded attachments are only greyed out, while attachments that failed
                        // to save are greyed and also get the second icon.
                        if (attachInfo.Excluded)
                        {
                            lvItem.ForeColor = System.Drawing.SystemColors.GrayText;
                        }
                        else if (attachInfo.ErrorSaving)
                        {
                            lvItem.ForeColor = System.Drawing.SystemColors.GrayText;
                            lvItem.ImageIndex = 1;
                        }
                    }
                }
            }
            finally
            {
                // After EndUpdate, the pane above the body is collapsed when zero items were
                // added, for example when the email has no attachments.
                lvAttachmentList.EndUpdate();
            }

            // toggle on/off based on the count of attachments
            splitContainer1.Panel1Collapsed = (lvAttachmentList.Items.Count <= 0);
        }

        #endregion 

        #region lvAttachmentList_DoubleClick

        private void lvAttachmentList_DoubleClick(object sender, System.EventArgs e)
        {
            ShowSelectedAttachment();
        }

        #endregion

        #region ShowSelectedAttachment

        /// <summary>
        /// With nothing selected this passes null, and ShowAttachment does nothing.
        /// </summary>
        private void ShowSelectedAttachment()
        {
            EmailAttachmentInfo attachInfo = GetSelectedAttachment();
            ShowAttachment(attachInfo);
        }

        #endregion 

        #region ShowAttachment

        /// <summary>
        /// Downloads the attachment to its temporary path and then opens that file. The File.Exists
        /// check skips opening when DownloadAttachment returned early or got no first chunk, since
        /// then it created no file.
        /// </summary>
        private void ShowAttachment(EmailAttachmentInfo attachInfo)
        {
            if (attachInfo != null)
            {
                string filePath = attachInfo.GetTempFilePath();

                DownloadAttachment(attachInfo, filePath);

                if (File.Exists(filePath))
                {
                    MesaUtils.OpenExistingFile(filePath);
                }
            }
        }

        #endregion 

        #region GetSelectedAttachment

        /// <summary>
        /// MultiSelect is off, so at most one item is selected. The result is null when nothing is
        /// selected or the Tag isn't an EmailAttachmentInfo.
        /// </summary>
        private EmailAttachmentInfo GetSelectedAttachment()
        {
            EmailAttachmentInfo attachInfo = null;

            if (lvAttachmentList.SelectedItems.Count > 0)
            {
                ListViewItem lvItem = lvAttachmentList.SelectedItems[0];
                if (lvItem != null)
                {
                    attachInfo = lvItem.Tag as EmailAttachmentInfo;
                }
            }
            return attachInfo;
        }

        #endregion 

        #region SaveSelectedAttachment

        /// <summary>
        /// The dialog starts with the attachment's own file name, and the download runs only after
        /// OK.
        /// </summary>
        private void SaveSelectedAttachment()
        {
            EmailAttachmentInfo attachInfo = GetSelectedAttachment();
            if (attachInfo != null)
            {
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.FileName = attachInfo.FileName;
                fileDialog.Filter = "All files (*.*)|*.*";

                if ((fileDialog.ShowDialog(this) == DialogResult.OK) && (fileDialog.CheckPathExists))
                {
                    DownloadAttachment(attachInfo, fileDialog.FileName);
                }
            }
        }

        #endregion 

        #region DownloadAttachment

        /// <summary>
        /// Writes the attachment to filePath by asking the server for successive chunks. Excluded
        /// attachments and attachments that failed to save are refused with a message and nothing
        /// is written.
        /// </summary>
        private void DownloadAttachment(EmailAttachmentInfo attachInfo, string filePath)
        {
            //  Make sure there were no problems saving attachments on the server side
            if (attachInfo.Excluded)
            {
                string msg = "This attachment was not uploaded to the server because it would have exceeded the maximum file size.";
                MesaUtils.ShowErrMsg(msg);

                return;
            }

            if (attachInfo.ErrorSaving)
            {
                string msg = "This attachment had an error when uploading to the server.";
                MesaUtils.ShowErrMsg(msg);

                return;
            }

            // The target path and email id are set on a new EmailAttachmentInfo built from the
            // selected one, so the assignments below leave the list item's Tag unchanged.
            EmailAttachmentInfo attachCopy = new EmailAttachmentInfo(attachInfo);
            attachCopy.TempFilePath = filePath;
            attachCopy.EmailId = Controller.ObjectId;

            //  Read the attachment from the server in chunks into the file
            FileStream stream = null;
            try
            {
                MesaFile chunk;
                long nextByte = 0;
                // Each request passes the offset to resume from. For a 10-byte file sent in chunks
                // of 4, 4 and 2, nextByte goes 4, 8, 10, and the loop stops once it reaches
                // FileSize.
                do
                {
                    chunk = MesaApiUi.EmailAttachmentDownload(attachCopy, nextByte);
                    if (chunk == null)
                    {
                        // A null reply ends the download; when it is the first reply, no file is
                        // created at all.
                        break;
                    }
                    if (stream == null)
                    {
                        // The file is created only when the first chunk arrives, so an existing
                        // file at this path is overwritten only by a download that actually
                        // returns data.
                        stream = File.Create(filePath);
                    }
                    stream.Write(chunk.FileContents_Bytes, 0, chunk.FileContents_Bytes.Length);
                    nextByte = chunk.NextByte;
                }
                while (chunk.FileContents_Bytes.Length > 0 && nextByte < chunk.FileSize);
            }
            finally
            {
                // The stream is closed even when a request throws, and any bytes already written
                // stay in the file.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        #endregion 

        #region ultraBtnReply_Click

        private void ultraBtnReply_Click(object sender, System.EventArgs e)
        {
            SendNotification(MessageTypes.Reply);
        }

        #endregion 

        #region ultraBtnReplyAll_Click

        private void ultraBtnReplyAll_Click(object sender, System.EventArgs e)
        {
            SendNotification(MessageTypes.ReplyAll);
        }

        #endregion 

        #region ultraBtnForward_Click

        private void ultraBtnForward_Click(object sender, System.EventArgs e)
        {
            SendNotification(MessageTypes.Forward);
        }

        #endregion 

        #region SendNotification

        /// <summary>
        /// Opens a mail form for a reply, reply-all or forward of the shown email, built from
        /// _emailInformation and the displayed body. Nothing happens when
        /// MesaApiUi.ShowMailNotConfiguredError returns true.
        /// </summary>
        private void SendNotification(Mesa.MessageTypes replyType)
        {
            if (!MesaApiUi.ShowMailNotConfiguredError())
            {
                //  Show a notification form for the desired reply type, so we can
                //  relate an email to the original email that was sent.
                EMailForm2 frmEmailNote = new EMailForm2(MesaApiUi);
                EMailMessage message = new EMailMessage(MesaApiUi);

                // The HTML case uses the browser's sanitized text, with images rewritten; when the
                // email has no HTML body, or the browser is empty because no document was
                // available, the rich text box's text is used.
                message.Body = (_emailInformation.BodyHtml?.Length > 0 && !string.IsNullOrEmpty(browser.DocumentText)) ? browser.DocumentText : rtbEMailBody.Text;
                // The date is read back from the displayed field text, not from ReceivedTime.
                message.Date = MesaUtils.ParseDate(txtEMailDate.Text);
                message.OriginalEmailId = Controller.ObjectId;

                //  Add the recipients from the validated email
                message.Recipients.AddRange(_emailInformation.Recipients);

                //  The e-mail's attachments, each sent on as the server keeps it (a forward carries them)
                foreach (EmailAttachmentInfo attachInfo in _emailInformation.Attachments)
                    message.Attachments.Add(attachInfo.FileName, attachInfo);

                //  Input the sender info of the email relating to this email
                message.SenderAddress = _emailInformation.Sender.Address;
                // All of the email's recipients are copied above whatever the reply type;
                // replyType is handed to the form separately.
                message.SenderName = _emailInformation.Sender.Name;
                message.Subject = _emailInformation.Subject;

                //  Must input the message type and original message object for the form to work
                //  properly
                frmEmailNote.MessageType = replyType;
                // The form gets the reply type and the prepared message before it is shown.
                frmEmailNote.OriginalMessage = message;

                //  Explicitly set the relate action, so we always know where this
                //  email is going.
                frmEmailNote.RelateAction = MesaUtilities.RelateAction.AttachOrRelateWithNotification;

                //  Set the object to relate with the email immediately after its send action
                frmEmailNote.ObjectsToRelate.Add(Controller.ObjectId);

                //  This is a unique property setting for setting the original email to be related
                //  with the editor of the email
                frmEmailNote.OriginalEmailId = Controller.ObjectId;

                //  Show the UI now
                frmEmailNote.Show();
            }
        }

        #endregion

        #region ultraToolbarsManager1_BeforeToolDropdown

        /// <summary>
        /// Runs before a popup opens and acts only on the attachment context menu, enabling or
        /// disabling its tools as a group.
        /// </summary>
        private void ultraToolbarsManager1_BeforeToolDropdown(object sender, Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventArgs e)
        {
            //For the event args we will receive the following key 
            if (e.Tool.Key == "emailPreviewContext")
            {
                PopupMenuTool contextMenu = e.Tool as PopupMenuTool;
                if (contextMenu != null)
                {
                    //We should be guaranteed to have the proper EmailAttachmentInfo object
                    //based on the conditions we've specified for the toolstrip users
                    EmailAttachmentInfo attachInfo = GetSelectedAttachment();

                    //False if we have an invalid attachment, or the attachment
                    //has some problems.
                    bool enabled = attachInfo != null && !attachInfo.Excluded && !attachInfo.ErrorSaving;

                    //Just enable/disable all the tools explicitly here
                    //since we only have the Open and Save As tools 
                    foreach (ToolBase t in contextMenu.Tools)
                    {
                        // For example, with an excluded attachment selected, enabled is false and
                        // both Open and Save As are greyed out.
                        t.SharedProps.Enabled = enabled;
                    }
                }
            }
        }

        #endregion 

        #region ultraToolbarsManager1_ToolClick

        /// <summary>
        /// The popup's Open and Save As instances share their keys with the root tools, so these
        /// two cases handle clicks from the context menu; any other key is ignored.
        /// </summary>
        private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "emailPreviewOpen":
                    ShowSelectedAttachment();
                    break;

                case "emailPreviewSaveAs":
                    SaveSelectedAttachment();
                    break;
            }
        }
        #endregion
    }
}
