/*
 * A label-like control that paints itself: OnPaint fills the client area with its own back colour,
 * draws an optional one-pixel border and then the text, vertically centred. The colour and Border
 * properties only store values in private fields that OnPaint reads, and only the Text setter
 * calls Invalidate, so other property changes show at the next repaint. BackColor here hides the
 * inherited property, so the base BackColor takes no part in the fill.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro {
    /// <summary>
    /// Used to indicate that the display is able to "scroll right" to 
    /// show more information.
    /// </summary>
    public class ScrollHint : Control {
        #region Private Fields
        /// <summary>
        /// Starts false, but the constructor turns the border on.
        /// </summary>
        private bool _border;
        /// <summary>
        /// An Empty value is replaced by DarkGray on the first paint.
        /// </summary>
        private Color _borderColor = Color.Black;
        /// <summary>
        /// Transparent skips the fill in OnPaint.
        /// </summary>
        private Color _backColor = Color.FloralWhite;
        private Color _foreColor = Color.Black;
        #endregion Private Fields

        #region Interface
        #region BackColor
        [Description("The back ground color of the label")]
        [DefaultValue(typeof(Color), "Transparent")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Background Color")]
        public Color BackColor {
            get { return _backColor; }
            set { _backColor = value; }
        }
        #endregion BackColor

        #region Border
        [Description("Specifies whether the border will show")]
        [DefaultValue(false)]
        [Browsable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Border {
            get { return _border; }
            set { _border = value; }
        }
        #endregion Border

        #region ForeColor
        [Description("The color of the text in the label")]
        [DefaultValue(typeof(Color), "Black")]
        [Browsable(true)]
        [DisplayName("Foreground Color")]
        public override Color ForeColor {
            get { return _foreColor; }
            set { _foreColor = value; }
        }
        #endregion ForeColor

        #region BorderColor
        [Description("The border color of the label")]
        [DefaultValue(typeof(Color), "Black")]
        [DisplayName("Border Color")]
        [Category("Appearance")]
        public Color BorderColor {
            get { return _borderColor; }
            set { _borderColor = value; }
        }
        #endregion BorderColor

        #region Text
        /// <summary>
        /// Hides the base Text only to add Invalidate, so a new string is repainted at once.
        /// </summary>
        public new string Text {
            get { return base.Text; }
            set {
                base.Text = value;
                Invalidate();
            }
        }
        #endregion Text



        #endregion Interface

        #region Override
        #region Constructor
        /// <summary>
        /// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer route all drawing through
        /// OnPaint into an off-screen buffer, which avoids flicker on each text change; TabStop off
        /// keeps the control out of the keyboard focus order.
        /// </summary>
        public ScrollHint() {
            Border = true;
            ForeColor = Color.Black;
            TabStop = false;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            Size = new Size(150, 20);
        }
        #endregion Constructor

        #region CreateParams
        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                // CreateParams is read when the window handle is created, so the class style takes
                // effect from creation.
                cp.ClassStyle = cp.ClassStyle | 0x00020000;  // drop shadow style
                return cp;
            }
        }
        #endregion  CreateParams

        #region OnPaint
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            if (e.Graphics == null) { return; }

            if (_backColor != Color.Transparent) {
                using (Brush brush = new SolidBrush(_backColor)) {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }

            int borderWidth = 1;

            // if the border color is empty, set the default
            if (_borderColor == Color.Empty) {
                // The replacement is written into the field, so BorderColor returns DarkGray
                // afterwards.
                _borderColor = Color.DarkGray;
            }

            if (_border == true) {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, borderWidth, ButtonBorderStyle.Solid,
                                                                     _borderColor, borderWidth, ButtonBorderStyle.Solid,
                                                                     _borderColor, borderWidth, ButtonBorderStyle.Solid,
                                                                     _borderColor, borderWidth, ButtonBorderStyle.Solid);
            }

            // Text is left-aligned and centred vertically; a string wider than the control is cut
            // at a word boundary with an ellipsis.
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, flags);
        }
        #endregion OnPaint

        #endregion Override
    }
}
