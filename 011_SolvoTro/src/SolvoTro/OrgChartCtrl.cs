/*
 * Draws a tree of HierarchyNode objects into an off-screen buffer and lets the host supply child
 * nodes and react to clicks. Each paint starts from the first item of DataSource. DrawElement lays
 * out and draws each node, then raises GetChildPolicy and, when the node is to be expanded and has
 * no children yet, GetChildren, and recurses into the children. Every node drawn is recorded in
 * m_nodesList, and the click and mouse-move handlers hit-test that list, so they only see nodes
 * from the most recent paint. Resize replaces the back buffer with one that matches the new client
 * size, then repaints.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace SolvoTro
{    
    /// <summary>
    /// At design time, OrgChartDesigner does the painting in the forms designer for this control.
    /// </summary>
    [Designer(typeof(OrgChartDesigner), typeof(IDesigner))]
    public class OrgChartCtrl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Handlers get the event-args object and write their answer back into it; DrawElement
        /// reads ChildPolicy or Children from the args after the call returns.
        /// </summary>
        public delegate void OrgChartGetChildPolicyHandler( object sender, OrgChartGetChildPolicyEventArgs e );
        public delegate void OrgChartGetChildrenHandler( object sender, OrgChartGetChildrenEventArgs e );
        public delegate void OrgChartQuickViewHandler( object sender, OrgChartQuickViewEventArgs e );

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // Setup OrgChartCtrl
            //
            this.MouseMove += new MouseEventHandler( this.OnMouseMove );
            this.Click += new EventHandler( this.OnClick );
            this.Resize += new EventHandler(this.OnResize);

            this.ResumeLayout( false );
        }

        public OrgChartCtrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Each icon is loaded from an embedded resource found relative to the OrgChartCtrl
            // type's namespace.
            m_collapseIcon = new Icon( typeof(OrgChartCtrl), "Resources.Collapse.ico" );
            m_expandIcon = new Icon( typeof(OrgChartCtrl), "Resources.Expand.ico" );
            m_informationIcon = new Icon( typeof(OrgChartCtrl), "Resources.Information.ico" );
            m_circularRefIcon = new Icon( typeof( OrgChartCtrl ), "Resources.CircularReference.ico" );

            // The application's shared buffer context is used, and its maximum is set one pixel
            // larger than the control so a buffer for the whole client area fits within it.
            m_graphicManager = BufferedGraphicsManager.Current;            
            m_graphicManager.MaximumBuffer = new Size( Width + 1, Height + 1 );
            // The first back buffer matches the client size at construction; OnResize replaces it
            // whenever the size changes.
            m_managedBackBuffer = m_graphicManager.Allocate( this.CreateGraphics(), this.ClientRectangle );
        }

        // Add data binding property
        //
        private System.Collections.IList m_DataSource;
        /// <summary>
        /// Only item 0 is drawn, and only if it is a HierarchyNode. Setting this does not repaint
        /// by itself.
        /// </summary>
        public System.Collections.IList DataSource
        {
            get 
            { 
                return m_DataSource;
            }
            set
            {
                m_DataSource = value;
            }
        }


        private System.Drawing.Image m_image;
        /// <summary>
        /// Drawn at the left of every node box, centred vertically, unless the node has a nonzero
        /// Error.
        /// </summary>
        public System.Drawing.Image Image
        {
            get 
            { 
                return m_image;
            }
            set
            {
                m_image = value;
            }
        }

        private System.Drawing.Color m_objectColor;
        /// <summary>
        /// Fill colour for the node whose ObjectID equals CurObjectID; every other node is filled
        /// PowderBlue.
        /// </summary>
        public System.Drawing.Color ObjectColor
        {
            get 
            { 
                return m_objectColor;
            }
            set
            {
                m_objectColor = value;
            }
        }

        private Guid m_curObjectID;
        /// <summary>
        /// Setting this does not repaint; the caller must call Refresh, as OrgChartView does after
        /// opening an object.
        /// </summary>
        public Guid CurObjectID
        {
            get 
            { 
                return m_curObjectID;
            }
            set
            {
                m_curObjectID = value;
            }
        }

     

        // Events and delegates to trigger events
        //
        [Category("Data")]
        [Description("Fired when the organization chart needs to determine how to display children of a node")]
        public event OrgChartGetChildPolicyHandler GetChildPolicy;

        /// <summary>
        /// Raised only from inside the GetChildPolicy branch of DrawElement, so it never fires
        /// unless GetChildPolicy also has a handler.
        /// </summary>
        [Category("Data")]
        [Description("Fired when the organization chart needs to find the child nodes for a node")]
        public event OrgChartGetChildrenHandler GetChildren;

        /// <summary>
        /// Raised when a click lands on a node's Box area.
        /// </summary>
        [Description("Fired when the organization chart needs to display the Quick View dialog box")]
        public event OrgChartQuickViewHandler QuickView;

        /// <summary>
        /// Base is not called, so only the back buffer is cleared; the screen is updated in one
        /// step when OnPaint renders the buffer.
        /// </summary>
        protected override void OnPaintBackground( PaintEventArgs p )
        {
            using( Brush b = new SolidBrush( this.BackColor ) )
            {
                m_managedBackBuffer.Graphics.FillRectangle( b, this.ClientRectangle );
            }
        }

        protected override void OnPaint( PaintEventArgs pe )
        {
            // Clearing the list here means a node hidden by a collapse stops being hit-tested
            // after the next paint.
            base.OnPaint( pe );
            
            // Empty the node list before re-drawing chart
            //
            m_nodesList.Clear();

            // Redraw the org chart
            //
            
            if (m_DataSource != null && m_DataSource.Count > 0 && m_DataSource[0] is HierarchyNode)
            {
                // The root gets the whole control width as its horizontal domain, starting at
                // offset 0; these values are set before DrawElement calls CalcLayout on it.
                HierarchyNode root = m_DataSource[0] as HierarchyNode;
                root.DomainOffset = 0;                
                root.DomainWidth = this.Width;                  
                DrawElement( m_managedBackBuffer.Graphics, root, 0 );
            }

            // Copies the finished buffer to the screen surface.
            m_managedBackBuffer.Render( pe.Graphics );
        }

        //
        // DrawElement
        // Draws a node to the specified graphics surface and, when the node is expanded,
        // draws its child nodes beneath it
        //
        private void DrawElement( Graphics graphics, HierarchyNode node, int pos )
        {
            if( node == null )
                return;

            // Add this node to the list for handling events
            if( !m_nodesList.Contains(node) )
                m_nodesList.Add( node );

            // pos is the node's index among its siblings (0 for the root). Layout must run before
            // ClientRect is read below.
            node.CalcLayout( pos );

            // Draw a shadow
            //
            Rectangle rect = node.ClientRect;
            // The shadow is drawn 4 px right and down before the box, so the box covers all but
            // its lower-right edges.
            rect.Offset( 4, 4 );
            graphics.FillRectangle( Brushes.Gainsboro, rect );

            // Draw a rectangle for the node, with the background        
            //
            if (node.ObjectID == m_curObjectID)
            {
                using (SolidBrush br = new SolidBrush(m_objectColor))
                {
                    graphics.FillRectangle(br, node.ClientRect);
                }
            }
            else
            {
                graphics.FillRectangle(Brushes.PowderBlue, node.ClientRect);
            }

            graphics.DrawRectangle( Pens.Black, node.ClientRect );
            // Shrink the node rectangle horizontally for the text
            //
            Rectangle fullNameRect = node.ClientRect;
            // Leaves a 16 px margin on each side: a box at X=100, width 120 gives text at X=116,
            // width 88, ending at 204 instead of 220.
            fullNameRect.Offset( 16, 0 );
            fullNameRect.Width -= (16*2);

            // Draw the full name
            //
            TextRenderer.DrawText( graphics,
                                   node.ToString(),
                                   this.Font,
                                   fullNameRect,                                   
                                   Color.Black,
                                   TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis | TextFormatFlags.NoPrefix );

            // Draw an icon for the node
            // 
            if( node.Error > 0 )
                graphics.DrawIcon( m_circularRefIcon, node.ClientRect.Left + 4, node.ClientRect.Y + (node.ClientRect.Height-m_circularRefIcon.Height) / 2 );
            else if( m_image != null )
                graphics.DrawImage( m_image, node.ClientRect.Left + 4, node.ClientRect.Y + (node.ClientRect.Height-m_image.Height) / 2 );                
        
            // Determine if we need to expand this node
            //
            if( GetChildPolicy != null )
            {
                // The args start with OrgChartChildPolicy.Normal, so if a handler leaves the
                // policy alone, only nodes already marked Expanded show their children.
                OrgChartGetChildPolicyEventArgs childPolicyEvent = new OrgChartGetChildPolicyEventArgs( node );
                GetChildPolicy( this, childPolicyEvent );

                // Load any child nodes as required and draw them
                //
                if( childPolicyEvent.ChildPolicy == OrgChartChildPolicy.AutoExpand || node.Expanded )
                {
                    // Ask for the children of an expanded node that has none loaded yet
                    //
                    if( (node.ChildCount == 0) && GetChildren != null )
                    {
                        // Children are requested only while ChildCount is 0, so a loaded list is
                        // kept across repaints. If the handler returns no children, the request is
                        // repeated on the next paint.
                        OrgChartGetChildrenEventArgs childrenEvent = new OrgChartGetChildrenEventArgs(node);
                        GetChildren( this, childrenEvent );
                        node.Children = childrenEvent.Children;
                    }

                    // Remember that the node is expanded, so we can recognize it
                    // the next time we come around
                    //
                    node.Expanded = true;

                    // Draw all the children of our node with their position values
                    //
                    for( int i = 0; i < node.ChildCount; i++ )
                    {
                        // Items that are not HierarchyNode are skipped, but i still counts them,
                        // so the following siblings keep their original positions.
                        HierarchyNode child = node.Children[i] as HierarchyNode;
                        
                        if( child != null )
                        {
                            // Parent is set on every draw so the connector line below can reach
                            // the parent box.
                            child.Parent = node;
                            this.DrawElement( graphics, child, i );
                        }
                    }
                }
            }

            // Complete drawing of the node
            //
            if( node.Expanded )
            {
                // Draw a "collapse" icon beneath this node
                //
                graphics.DrawIcon( m_collapseIcon, node.ExpandRect.X, node.ExpandRect.Y );

                // Draw an "expand" line from the bottom of this node
                //
                Rectangle clientRect = node.ClientRect;
                // Centre of the box's bottom edge; the stub drawn from here is 9 px long.
                int x = clientRect.Left + clientRect.Width/2;
                int y = clientRect.Bottom + 1;

                graphics.DrawLine( Pens.Black, new Point( x, y ), new Point( x, y + 9 ) );
            }
            else
            {
                // Draw the expand icon for this node if it has children
                //
                if( node.HasChildren )
                    graphics.DrawIcon( m_expandIcon, node.ExpandRect.X, node.ExpandRect.Y );
            }

            // Draw a "connect" line for this node other than the root
            //
            if( node.Parent != null )
            {
                Rectangle clientRect = node.ClientRect;
                int x = clientRect.Left + clientRect.Width/2;
                int y = clientRect.Top - 1;

                graphics.DrawLine( Pens.Black, new Point( x, y ), new Point( x, y-8 ) );

                clientRect = node.ClientRect;
                x = clientRect.Left + clientRect.Width/2;
                y = y-8;
                graphics.DrawLine( Pens.Black, new Point( x, y), new Point( node.Parent.ClientRect.X + node.Parent.ClientRect.Width/2, y ) );
            }
        }

        /// <summary>
        /// A zero-height client area is skipped, which leaves the previous buffer in place.
        /// </summary>
        private void OnResize( Object sender, EventArgs e )
        {
            if (this.ClientRectangle.Height == 0)
                return;

            // The old buffer is disposed before the new one is allocated, so only one is held.
            if( m_managedBackBuffer != null )
                m_managedBackBuffer.Dispose();

            // The maximum grows with the control so the new buffer fits in the shared context.
            m_graphicManager.MaximumBuffer = new Size(Width+1,Height+1);
            using( Graphics g = this.CreateGraphics() )
                m_managedBackBuffer = m_graphicManager.Allocate( g, this.ClientRectangle );

            // Repaints at once so the new buffer is filled and shown.
            this.Refresh();
        }

        /// <summary>
        /// Click carries no coordinates, so the current cursor position is converted to client
        /// coordinates. Nodes are tested in drawing order (parent before its children), and the
        /// first node whose DidClick returns true handles the click.
        /// </summary>
        private void OnClick( Object sender, EventArgs e )
        {
            Point cursorLocation = this.PointToClient( Cursor.Position );

            for( int i = 0; i < m_nodesList.Count; i++ )
            {
                HierarchyClickEventArgs clickEvent = new HierarchyClickEventArgs( cursorLocation );

                if( m_nodesList[i].DidClick( clickEvent ) )
                {
                    switch( clickEvent.HitResult )
                    {
                        // Repaints so the chart reflects the node's state after DidClick.
                        case HierarchyHitResult.ExpandCollapse:
                            // Expand or collapse the node if required
                            this.Refresh();
                            break;
                        case HierarchyHitResult.Box:
                            if (this.QuickView != null) 
                            {
                                OrgChartQuickViewEventArgs qvEvent = new OrgChartQuickViewEventArgs(m_nodesList[i]);
                                QuickView(this, qvEvent);
                            }
                            break;
                    }
                    // Stops at the first hit so that only one node responds.
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same first-hit test as OnClick, showing a hand cursor over a node's Box area.
        /// </summary>
        private void OnMouseMove( Object sender, MouseEventArgs e )
        {
            Point cursorLocation = this.PointToClient( Cursor.Position );

            for( int i = 0; i < m_nodesList.Count; i++ )
            {
                HierarchyMouseMovedEventArgs movedEvent = new HierarchyMouseMovedEventArgs( cursorLocation );

                if( m_nodesList[i].DidMove( movedEvent ) )
                {
                    switch( movedEvent.HitResult )
                    {
                        case HierarchyHitResult.Box:
                            this.Cursor = Cursors.Hand;
                            break;
                    }
                    break;
                }

                this.Cursor = Cursors.Arrow;
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        // Data fields 
        //
        private System.Collections.Generic.List<HierarchyNode> m_nodesList = new System.Collections.Generic.List<HierarchyNode>();
        private System.ComponentModel.IContainer components = null;
        private System.Drawing.Icon m_collapseIcon;
        private System.Drawing.Icon m_expandIcon;
        private System.Drawing.Icon m_informationIcon;
        private System.Drawing.Icon m_circularRefIcon;
        /// <summary>
        /// Shared application buffer context; it is not disposed here.
        /// </summary>
        private System.Drawing.BufferedGraphicsContext m_graphicManager;
        /// <summary>
        /// All drawing goes here; OnResize replaces it.
        /// </summary>
        private System.Drawing.BufferedGraphics m_managedBackBuffer;
    }
}
