using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FindObject;
using Infragistics.Win.UltraWinListView;
using SolvoTro;

namespace Mesa
{
    public partial class FormulaEditorFieldsView : Form, IFormulaEditorFieldsView
    {
        #region Data Members

        private FormulaEditorPresenter _presenter;
        private Field _selectedField;

        #endregion

        public event FormulaEditorFieldSelected Selected;

        #region Constructors

        /// <summary>
        /// The border is cleared after InitializeComponent so the designer settings cannot bring
        /// back a frame. The popup then has no caption and no sizing border. It is disposed
        /// rather than closed: Mono refuses Close() while another modal form (the formula editor)
        /// is the active one.
        /// </summary>
        public FormulaEditorFieldsView(FormulaEditorPresenter presenter)
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.None;
            this._presenter = presenter;
        }

        #endregion


        #region Methods

        #region From HTMLEditorFields designer

        /// <summary>
        /// Only false has an effect. Setting true leaves the form borderless.
        /// </summary>
        public bool Border
        {
            set {

                if( !value )
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                }
            }
        }


        /// <summary>
        /// Stays null until SelectField accepts an item, so a caller must expect null after Escape
        /// or deactivation.
        /// </summary>
        public Field Field 
        {
            get { 
                return this._selectedField; 
            }
        }


        /// <summary>
        /// Windows Forms reads these styles when the window handle is created, so a change here
        /// only takes effect for new handles.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
                cp.ClassStyle &= ~0x00C00000;
                return cp;
            }
        }


        /// <summary>
        /// Gets the bounds of the resize grip at the bottom of the form.
        /// </summary>
        private Rectangle BottomGripBounds
        {
            get
            {
                // A 16-pixel strip along the bottom edge. For the 296x146 client area this is Y
                // 130, height 16.
                Rectangle r = this.ClientRectangle;
                r.Y = r.Bottom - 16;
                r.Height = 16;
                return r;
            }
        }

        /// <summary>
        /// Gets the bounds of the resize grip at the bottom right of the form.
        /// </summary>
        private Rectangle BottomRightGripBounds
        {
            get
            {
                // For a 296-wide client this gives X 288 and width 8. The right end of the bottom
                // strip becomes the corner grip.
                Rectangle r = this.BottomGripBounds;
                //	r.X is calculated with respect to the bottom grip bounds since we need it to be relative
                //	to the client window of the dialog
                r.X = r.Width - 8;
                r.Width = 8;
                return r;
            }
        }


        /// <summary>
        /// Override the forms WndProc to check for messages that indicate the form is being resized.
        /// </summary>
        /// <param name="m">Base class Message object</param>
        protected override void WndProc(ref Message m)
        {
            int point; //	Used for storing the mouse position the WM_NCHITTEST was called at
            Point clientpoint; //	Used for converting a screen point to a client point
            int x, y; //	Used for storing the x and y values of an HT
            // A borderless form has no sizing frame, so the hit test is answered by hand to let
            // the bottom edge and corner resize it.
            switch (m.Msg)
            {
                //	Check for WM_NCHITTEST message
                case WindowsHeader.WM_NCHITTEST:
                    //	Grab the screen point from the message
                    point = unchecked((int)m.LParam.ToInt64());
                    //	Extract the low-order word from the point
                    x = WindowsHeader.LOWORD(point);
                    // Extract the high-order word from the point
                    y = WindowsHeader.HIWORD(point);
                    //	Using the x and y values, get the client point
                    clientpoint = this.PointToClient(new Point(x, y));
                    // Check to see if the point exists in the bottom right grip area
                    if (this.BottomRightGripBounds.Contains(clientpoint))
                    {
                        //	Return the index of the bottom right region and exit
                        m.Result = (IntPtr)WindowsHeader.HTBOTTOMRIGHT;
                        // Returning here skips base.WndProc, which would otherwise overwrite
                        // m.Result. The corner is tested first because it lies inside the bottom
                        // strip.
                        return;
                    }
                    else if (this.BottomGripBounds.Contains(clientpoint))
                    {
                        //	Return the index of the bottom region and exit
                        m.Result = (IntPtr)WindowsHeader.HTBOTTOM;
                        return;
                    }
                    break;
                case WindowsHeader.WM_ACTIVATE:
                    // A WParam of zero is the inactive state, so the popup closes as soon as the
                    // user clicks anywhere else.
                    if( m.WParam == (IntPtr)0 )
                    {
                        this.Dispose();
                    }
                    break;
            }

            base.WndProc(ref m);
        }

        #endregion

        #region IFormulaEditorFieldsView Members

        public void LoadFields(List<Field> fields)
        {
            // Batching the clear and the adds keeps the list from repainting once per item.
            this.cbFields.BeginUpdate();

            this.cbFields.Items.Clear();

            foreach(Field field in fields)
            {
                UltraListViewItem item = new UltraListViewItem();
                item.Value = field;
                this.cbFields.Items.Add(item);
            }

            this.cbFields.EndUpdate();
            // Focus goes to the list so Enter and Escape key-ups reach OnKeyUp. The first item is
            // preselected so Enter works at once. An empty list selects nothing, and Enter then
            // does nothing.
            this.cbFields.Select();
            if (cbFields.Items.Count > 0)
            {
                cbFields.SelectedItems.Add(cbFields.Items[0]);
            }
        }


        private void OnLoad( object sender, EventArgs e )
        {
            this._presenter.LoadFields(this);
        }


        private void SelectField()
        {
            // Acts only on exactly one selected item whose value is a Field. Anything else leaves
            // the popup open.
            if (cbFields.SelectedItems.Count == 1)
            {
                UltraListViewItem item = cbFields.SelectedItems[0];


                Field field = item.Value as Field;
                if (field != null)
                {
                    // Stored before the event is raised so a handler can already read Field.
                    this._selectedField = field;

                    if (this.Selected != null)
                    {
                        this.Invoke(Selected, field);
                    }

                    // Closing comes after the handler has run, so the handler still sees an open
                    // form.
                    this.Dispose();
                }
            }
        }

        private void OnItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            SelectField();
        }

        private void OnKeyUp( object sender, KeyEventArgs e )
        {
            // Both checks run on every key-up, but only one key can match.
            if (e.KeyCode == Keys.Enter)
            {
                SelectField();
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.Dispose();
            }
        }

        #endregion

        #endregion

    }
}
