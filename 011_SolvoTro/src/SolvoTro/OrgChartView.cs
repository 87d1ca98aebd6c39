/*
 * A form that hosts an OrgChartCtrl and connects it to a HierarchyPresenter. The control's
 * child-policy and children events are answered by the presenter, and a click on a node box opens
 * a QuickView window below that node. Initialize must run after construction to give the presenter
 * its data and set the image, highlight colour and highlighted object. WndProc turns the bottom
 * strip and the bottom-right corner into resize handles, and can close the form when it loses
 * activation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace SolvoTro
{
    public class OrgChartView : Form, IHierarchyView
    {             
        public OrgChartView()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The presenter is created here but gets its data only in Initialize.
            _presenter = new HierarchyPresenter(this);
        }

        public void Initialize(LookupCtrl lookupControl,  Mesa.MesaApiUi mesaApiUi, int objectType, Guid lookupValue, Guid objectID, int itemType)
        {
            _mesaApiUi = mesaApiUi;
            _lookupControl = lookupControl;
            _objectType = objectType;
            _lookupValue = lookupValue;
            _objectID = objectID;
            _itemType = itemType;

            // The plugin for the object type supplies the highlight colour; _requestManager is a
            // field initializer, so it is ready before the constructor body runs.
            MesaUtilities.PluginInfo plugin = _requestManager.GetPluginInfoById(_objectType);
            _objectColor = plugin.Color1;

            _presenter.Initialize(mesaApiUi, objectID, itemType);
            // One image for the object type, drawn in every node box.
            orgChartCtrl.Image = _mesaApiUi.ImageManager.GetImage(_objectType,MesaUtilities.ImageSize.ThirtyTwo);
            orgChartCtrl.ObjectColor = _objectColor;
            orgChartCtrl.CurObjectID = _objectID;

            // The key combines object type and item type: type 3 with item type 1 gives
            // "OrgChartView_3_1", so each combination gets a separate key.
            _mruSize = new Mesa.MRUFormPosition(this, "OrgChartView" + "_" + objectType.ToString() + "_" + itemType.ToString());
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
                return cp;
            }
        }

        // This function is made to resize the form without its control
        //
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WindowsHeader.WM_NCHITTEST:
                {
                    // Convert to forms coordinate system
                    //
                    int x = WindowsHeader.LOWORD(m.LParam);
                    // WM_NCHITTEST packs screen coordinates into lParam, x in the low word and y
                    // in the high word.
                    int y = WindowsHeader.HIWORD(m.LParam);

                    // The corner test must come before the bottom-strip test because the corner
                    // rectangle lies inside the bottom strip.
                    Point p = this.PointToClient(new Point(x, y));

                    // Does the point lie in the grip area?
                    //
                    if (this.BottomRightGripBounds.Contains(p))
                    {
                        // Yes, fake window drag
                        m.Result = (IntPtr)WindowsHeader.HTBOTTOMRIGHT;
                        // Returning skips base.WndProc, so the sizing hit code is not overwritten.
                        return;
                    }

                    // Does the point lie in the grip area?
                    //
                    if( this.BottomGripBounds.Contains(p) )
                    {
                        // Yes, fake window drag
                        m.Result = (IntPtr)WindowsHeader.HTBOTTOM;
                        return;
                    }
                        // Any other point falls through to the default hit test.
                        break;
                }
                // A wParam of 0 means the window is being deactivated; the form closes then only
                // when _bAutoClose is set.
                case WindowsHeader.WM_NCACTIVATE:
                {
                    if( m.WParam == (IntPtr)0)
                    {
                        if( _bAutoClose )
                            this.Close();
                    }
                    break;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// The bottom 16 px of the client area: with a height of 211, it covers Y 195 to 211.
        /// </summary>
        private Rectangle BottomGripBounds
        {
            get
            {
                Rectangle gripBounds = this.ClientRectangle;
                gripBounds.Y = gripBounds.Bottom - 16;
                gripBounds.Height = 16;
                return gripBounds;
            }

        }

        private Rectangle BottomRightGripBounds
        {

            get
            {
                Rectangle gripBounds = this.BottomGripBounds;
                // The last 8 px of the bottom strip: with a width of 290, X runs from 282 to 290.
                gripBounds.X = gripBounds.Width - (16/2);
                gripBounds.Width = (16/2);
                return gripBounds;
            }
        }
        
        /// <summary>
        /// Each call appends to _data, but the control draws only item 0, so only the first root
        /// added is shown.
        /// </summary>
        public void LoadRootElement(HierarchyNode root)
        {            
            _data.Add(root);
            orgChartCtrl.DataSource = _data;
        }

        // Event Handlers 
        private void OnGetChildPolicy( Object sender, OrgChartGetChildPolicyEventArgs e )
        {
            // A null node is given AutoExpand without asking the presenter.
            HierarchyNode node = e.Node as HierarchyNode;

            if (node == null)
            {
                e.ChildPolicy = OrgChartChildPolicy.AutoExpand;
                return;
            }

            // Maps the presenter's policy onto the control's; any value outside the three cases
            // keeps the Normal default.
            ChildPolicy policy = _presenter.GetChildPolicy(node);

            switch (policy)
            {
                case ChildPolicy.Normal:
                    e.ChildPolicy = OrgChartChildPolicy.Normal;
                    break;
                case ChildPolicy.AlwaysOn:
                    e.ChildPolicy = OrgChartChildPolicy.AutoExpand;
                    break;
                case ChildPolicy.LoadOnExpand:
                    e.ChildPolicy = OrgChartChildPolicy.LoadOnExpand;
                    break;
            }
        }

        private void OnGetChildren( Object sender, OrgChartGetChildrenEventArgs e )
        {
            HierarchyNode node = e.Node as HierarchyNode;

            if (node != null)
            {
                // The node's Level is passed with it; if the node is null, Children stays null.
                e.Children = _presenter.GetChildren(node.Level, node);
            }
        }

        // Event Handlers
        private void OnQuickView( Object sender, OrgChartQuickViewEventArgs e)
        {           
            // The QuickView gets an empty parent ID and the clicked node's ObjectID.
            Guid curParentObjectID = Guid.Empty;
            // A new QuickView is made for every click, and the field keeps only the latest one.
            _quickView = new QuickView(_lookupControl, _objectType, _itemType);
            _quickView.OpenObject += new OpenObjectHandler(_quickView_OpenObject);
            _quickView.Initialize(_mesaApiUi, curParentObjectID, e.Sender.ObjectID);
            _quickView.ShowClearTool(false);

            _quickView.StartPosition = FormStartPosition.Manual;
            // Places the window 6 px below the bottom-left corner of the clicked box, in screen
            // coordinates.
            _quickView.Location = this.PointToScreen(new Point(e.Sender.ClientRect.X, e.Sender.ClientRect.Bottom + 6));

            _quickView.ShowGotoOption = true;

            // Shown modeless, owned by this form.
            _quickView.Show(this);
        }

        private void _quickView_OpenObject(Guid objectID)
        {        
            // Moves the highlight to the opened object; Refresh is needed because setting
            // CurObjectID does not repaint.
            orgChartCtrl.CurObjectID = objectID;
            orgChartCtrl.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The chart is anchored on all four sides, so resizing the form through the grips resizes
        /// it and triggers its OnResize. The three event hooks here are what connect the control to
        /// the presenter.
        /// </summary>
        private void InitializeComponent()
        {
            this.orgChartCtrl = new OrgChartCtrl();
            this.SuspendLayout();
            // 
            // orgChartCtrl
            // 
            this.orgChartCtrl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.orgChartCtrl.BackColor = Color.FloralWhite;
            this.orgChartCtrl.DataSource = null;
            this.orgChartCtrl.Location = new Point(1, 3);
            this.orgChartCtrl.Name = "orgChartCtrl";
            this.orgChartCtrl.Size = new Size(289, 207);
            this.orgChartCtrl.TabIndex = 0;
            this.orgChartCtrl.Text = "orgChartCtrl1";
            this.orgChartCtrl.GetChildPolicy += new OrgChartCtrl.OrgChartGetChildPolicyHandler(OnGetChildPolicy);
            this.orgChartCtrl.GetChildren += new OrgChartCtrl.OrgChartGetChildrenHandler(OnGetChildren);
            this.orgChartCtrl.QuickView += new OrgChartCtrl.OrgChartQuickViewHandler(OnQuickView);
            // 
            // OrgChartView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(290, 211);
            this.Controls.Add(this.orgChartCtrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrgChartView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Hierarchy View";
            this.ResumeLayout(false);

        }

        // Private Fields
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        private Mesa.MRUFormPosition _mruSize = null;
        private Mesa.MesaApiUi _mesaApiUi = null;
        /// <summary>
        /// This list is the control's DataSource; LoadRootElement fills it.
        /// </summary>
        private List<HierarchyNode> _data = new List<HierarchyNode>();
        private Guid _objectID;
        private int _itemType;
        private Guid _lookupValue;
        private int _objectType;
        private Color _objectColor;
        private System.ComponentModel.IContainer components = null;        
        private HierarchyPresenter _presenter;
        private QuickView _quickView;
        private LookupCtrl _lookupControl;
        /// <summary>
        /// Read by the WM_NCACTIVATE branch in WndProc.
        /// </summary>
        private bool _bAutoClose = false;
        #region UI Controls...
        private OrgChartCtrl orgChartCtrl;
        #endregion
    }
}
