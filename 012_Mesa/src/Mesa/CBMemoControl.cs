/*
 * Wraps an Infragistics text editor as a multiline memo box with a side toolbar that is hidden by
 * default. The toolbar has two buttons. One puts the current time at the top of the text, and the
 * other opens the text in a modal EditTextForm dialog. When ShowOptionsToolbar is set, focus
 * entering the editor shows the toolbar and leaving it hides it again. The editor's value changes
 * are raised again as this control's ValueChanged event, marshalled to the UI thread when needed.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    [DefaultEvent("ValueChanged")]
    public class CBMemoControl : UserControl
    {
        /// <summary>
        /// Created in code by InitializeToolStrip rather than by the designer, so these stay null
        /// until the constructor's last step runs.
        /// </summary>
        private ToolStrip _toolStrip;
        private ToolStripButton _tsbPopOut;
        private ToolStripButton _tsbDateStamp;

        #region Initializers
        public CBMemoControl()
        {
            // Must run first, because it creates txtEditor, which every following line uses.
            InitializeComponent();

            // Overrides the designer's settings for the editor, which leave it hidden at a fixed
            // size, so the editor shows and fills whatever space the toolbar does not take.
            txtEditor.Multiline = true;
            txtEditor.Visible = true;
            txtEditor.Dock = DockStyle.Fill;

            InitializeToolStrip();
        }

        private void InitializeToolStrip()
        {
            _toolStrip = new ToolStrip();
            _toolStrip.Dock = DockStyle.Left;
            // Starts hidden; OnEnter shows it only when ShowOptionsToolbar is true.
            _toolStrip.Visible = false;
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            // Uses the renderer below, which draws square corners and no border.
            _toolStrip.Renderer = new CBToolStripRenderer();

            _tsbDateStamp = new ToolStripButton();
            _tsbDateStamp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbDateStamp.Image = Mesa.Properties.Resources.Timestamp16x16;
            _tsbDateStamp.ImageTransparentColor = Color.Magenta;
            _tsbDateStamp.Name = "tsbDateStamp";
            _tsbDateStamp.Size = new System.Drawing.Size(23, 22);
            _tsbDateStamp.Text = "Time Stamp";
            _tsbDateStamp.Click += new System.EventHandler(OnDateStampClick);

            _tsbPopOut = new ToolStripButton();
            _tsbPopOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbPopOut.Image = Mesa.Properties.Resources.Popup16x16;
            _tsbPopOut.ImageTransparentColor = Color.Magenta;
            _tsbPopOut.Name = "tsbPopOut";
            _tsbPopOut.Size = new System.Drawing.Size(23, 22);
            _tsbPopOut.Text = "Pop Out";
            _tsbPopOut.Click += new System.EventHandler(OnPopOutClick);

            // The timestamp button is added first, so it sits above the pop-out button in the
            // vertical strip.
            _toolStrip.Items.AddRange(new ToolStripItem[] { _tsbDateStamp, _tsbPopOut });
            this.Controls.Add(_toolStrip);
        }

        private void OnDateStampClick(object sender, EventArgs e)
        {
            string dateString = DateTime.Now.ToString();
            // Builds the new text as the date, a blank line, then the old text. For example, "X"
            // becomes the date followed by "\r\n\r\nX".
            txtEditor.Text = string.Format("{0}\r\n\r\n{1}", dateString, txtEditor.Text);
            // Offset Length + 2 skips the date and the first "\r\n", so the caret lands at the
            // start of the empty line between the date and the old text.
            txtEditor.Select(dateString.Length + 2, 0);
        }
        #endregion

        #region Externals
        [Description("Specifies whether the control is editable."), DefaultValue(false)]
        public Boolean ReadOnly
        {
            get { return txtEditor.ReadOnly; }
            set { txtEditor.ReadOnly = value; }
        }

        /// <summary>
        /// Used only as the title of the pop-out dialog.
        /// </summary>
        public string FieldLabel
        {
            get;
            set;
        }

        /// <summary>
        /// A value of true indicates the memo options toolbar is available
        /// </summary>
        [Browsable(true)]
        [Category("Information")]
        [DisplayName("Show Options Toolbar")]
        [Description("Specifies whether the options toolbar is visible or not.")]
        public bool ShowOptionsToolbar
        {
            // A plain flag that is read only on Enter and Leave, so changing it while the editor
            // has focus takes effect at the next focus change.
            get;
            set;
        }

        private void OnPopOutClick(object sender, EventArgs e)
        {
            ShowPopupEditor();
        }

        [Description("Raised when the control's value has changed.")]
        public event EventHandler ValueChanged;

        [Description("The current text in the editor."), DefaultValue("")]
        public string Value
        {
            get { return txtEditor.Text; }
            set
            {
                txtEditor.Text = value;
                // Puts the caret at the start so newly loaded text shows from its top.
                txtEditor.Select(0, 0);
            }
        }

        #endregion

        #region Methods
        public void ShowPopupEditor()
        {
            using (EditTextForm form = new EditTextForm())
            {
                form.InputText = txtEditor.Text;
                form.Title = this.FieldLabel;
                // Cancelling the dialog, or pressing OK without changes, leaves the text and the
                // Modified flag untouched.
                if (DialogResult.OK == form.ShowDialog(this))
                {
                    if (txtEditor.Text != form.InputText)
                    {
                        txtEditor.Text = form.InputText;
                        // Set after the text is copied back, so the change made through the dialog
                        // is flagged as a user edit.
                        txtEditor.Modified = true;
                    }
                }
            }
        }

        public void Clear()
        {
            txtEditor.Text = string.Empty;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Subscribed to both the editor's and this control's Leave events, so it may run twice for
        /// one focus change. Both steps give the same result when repeated.
        /// </summary>
        private void OnLeave(object sender, EventArgs e)
        {
            txtEditor.Select(0, 0);

            if ((ShowOptionsToolbar) && (_toolStrip != null))
                _toolStrip.Visible = false;
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            Control sourceControl = sender as Control;
            // Control.Visible is false while the editor or any parent is hidden, so changes made
            // before the control is shown are not forwarded. Nothing is raised when no handler is
            // attached.
            if ((sourceControl != null) && (sourceControl.Visible) && (ValueChanged != null))
            {
                // BeginInvoke queues the event on the thread that owns the control, so handlers
                // always run on the UI thread, later when called from another thread.
                if (this.InvokeRequired)
                    this.BeginInvoke(ValueChanged, this, e);
                else
                    ValueChanged(this, e);
            }
        }

        private void OnEnter(object sender, EventArgs e)
        {
            if ((ShowOptionsToolbar) && (_toolStrip != null))
                _toolStrip.Visible = true;
        }
        #endregion

        #region Component Designer generated code
        private UltraTextEditor txtEditor;
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.txtEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // txtEditor
            // 
            this.txtEditor.AlwaysInEditMode = true;
            appearance1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtEditor.Appearance = appearance1;
            this.txtEditor.Location = new System.Drawing.Point(0, 0);
            this.txtEditor.Multiline = true;
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtEditor.Size = new System.Drawing.Size(212, 39);
            this.txtEditor.TabIndex = 0;
            this.toolTip.SetToolTip(this.txtEditor, "Test");
            this.txtEditor.Visible = false;
            this.txtEditor.ValueChanged += new System.EventHandler(this.OnValueChanged);
            this.txtEditor.Leave += new System.EventHandler(this.OnLeave);
            this.txtEditor.Enter += new System.EventHandler(this.OnEnter);
            // 
            // CBMemoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtEditor);
            this.Name = "CBMemoControl";
            this.Size = new System.Drawing.Size(144, 21);
            this.Leave += new System.EventHandler(this.OnLeave);
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

    /// <summary>
    /// Professional toolbar renderer with square corners that never draws the strip's outer border.
    /// </summary>
    public class CBToolStripRenderer : ToolStripProfessionalRenderer
    {
        public CBToolStripRenderer()
        {
            RoundedEdges = false;
        }

        /// <summary>
        /// Left empty so that no border is drawn.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            //do nothing
        }
    }
}
