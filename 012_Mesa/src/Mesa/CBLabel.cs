/*
 * A label control that paints its own background, optional one-pixel border and text with
 * TextRenderer. Appearance properties keep their values in private fields, and OnPaint reads those
 * fields on every paint. Of the setters shown, only Text forces an immediate repaint, so changes
 * to the others appear on the next paint. The control reports that it is not a tab stop. When
 * ShowTooltip is set, it shows a tooltip as the mouse enters it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mesa
{
	public class CBLabel : System.Windows.Forms.Control
	{
		public CBLabel()
		{
			InitializeComponent();
			// Painting happens in WM_PAINT, under user painting and double buffering, so OnPaint
			// alone draws the control; together with transparent back color support this lets the
			// parent show through where nothing is filled.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);		
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);		
			SetStyle(ControlStyles.UserPaint, true);			
            // The base control's tab stop is cleared here, while the TabStop property declared
            // below hides the base one and always reads false.
            base.TabStop = false;
		}

		#region appearance
        
        /// <summary>
        /// OnPaint turns this value into TextFormatFlags; the default MiddleLeft gives vertically
        /// centred, left-aligned text.
        /// </summary>
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DisplayName("Text Alignment")]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		public ContentAlignment TextAlign
		{
			get { return _textAlign; }

			set
			{
				_textAlign = value;
			}
		}

		/// <summary>
		/// When true, OnPaint draws a one-pixel solid border in BorderColor on all four sides of
		/// the client area.
		/// </summary>
		private bool _border = false;
		[Description("Specifies whether the border will show")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual bool Border
		{
			get { return _border; }
			set
			{

				_border = value;
			}
		}

		private Color _borderColor = Color.Black;			
		[Description("The border color of the label")]
		[DefaultValue(typeof(Color), "Black")]
		[DisplayName("Border Color")]
		[Category("Appearance")]
		public Color BorderColor
		{
			get { return _borderColor; }
			set 
			{ 
				_borderColor = value;
			}
		}

        /// <summary>
        /// Stores the text in _text, which OnPaint draws. It also writes base.Text, then calls
        /// Refresh so the new text is painted at once rather than waiting for the next
        /// invalidation.
        /// </summary>
        private string _text = string.Empty;
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				base.Text = value;
				this.Refresh();
			}
		}

        /// <summary>
        /// The Transparent default makes OnPaint skip the background fill. The value is kept only
        /// in this field and is not passed to the base control.
        /// </summary>
        private Color _backColor = Color.Transparent;
		[Description("The back ground color of the label")]
		[DefaultValue(typeof(Color), "Transparent")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DisplayName("Background Color")]
		public override Color BackColor
		{
			get { return _backColor; }
			set	{ _backColor = value; }
			}

		/// <summary>
		/// This is the color TextRenderer uses for the text in OnPaint.
		/// </summary>
		private Color _foreColor = Color.Black;
		[Description("The color of the text in the label")]					
		[DefaultValue(typeof(Color), "Black")]
		[Browsable(true)]
		[DisplayName("Foreground Color")]
		public override Color ForeColor
		{
			get { return _foreColor; }
			set 
			{
				_foreColor = value;
			}
		}
		#endregion
        
        #region behavior
        /// <summary>
        /// This property hides Control.TabStop rather than overriding it, and its setter does
        /// nothing. Through a CBLabel reference it always reads false and assignments are ignored.
        /// Code holding a plain Control reference still reaches the base property.
        /// </summary>
        [DispId(-516), DefaultValue(false)]
        public bool TabStop 
        {
            get {return false; }
            set {;}
        }
		
		/// <summary>
		/// When true, OnPaint adds WordBreak so the text wraps inside the client area; when false
		/// it adds WordEllipsis, so text that does not fit is cut at a word boundary and ends in an
		/// ellipsis.
		/// </summary>
		private bool _wordWrap = false;
		[Description("Determines if the text is wrapped when there is not enough room to display the text.")]
		[DefaultValue(false)]
		[Category("Appearance")]
		[DisplayName("Word Wrap")]
		public bool WordWrap
		{
			get { return _wordWrap; }
			set 
			{
				_wordWrap = value;
			}
		}
        #endregion

        /// <summary>
        /// Created on the first mouse entry while ShowTooltip is true, and reused after that.
        /// </summary>
        private System.Windows.Forms.ToolTip _toolTipComponent;

        public bool ShowTooltip { get; set; }

        public string ToolTipText { get; set; }
	
		#region Painting Code
		
		/// <summary>
		/// Painting order is background, then border, then text, so text that reaches the edges is
		/// drawn over the border.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
		
			if(e.Graphics == null)
				return;
			if (_backColor != Color.Transparent)
			{
				using (Brush backBrush = new SolidBrush(_backColor))
				{
					e.Graphics.FillRectangle(backBrush, ClientRectangle);
				}
			}
			
			int nBorderSize = 1;

			// An Empty border color is replaced by DarkGray and written back to the field, so from
			// then on BorderColor returns DarkGray.
			if(_borderColor == System.Drawing.Color.Empty)
				_borderColor = System.Drawing.Color.DarkGray;

			if(_border)
			{
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
					_borderColor, nBorderSize, ButtonBorderStyle.Solid,
					_borderColor, nBorderSize, ButtonBorderStyle.Solid,
					_borderColor, nBorderSize, ButtonBorderStyle.Solid,
					_borderColor, nBorderSize, ButtonBorderStyle.Solid);
			}

			using (Brush textBrush = new SolidBrush(_foreColor))
			{
				// Each of the nine ContentAlignment values picks its vertical and horizontal
				// flags; for example, BottomRight becomes Bottom | Right, and TopLeft becomes
				// Default, which is top and left.
				TextFormatFlags textFlags = TextFormatFlags.VerticalCenter;
				switch (_textAlign)
				{
					case ContentAlignment.BottomCenter :
						textFlags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
						break;
					case ContentAlignment.BottomLeft :
						textFlags = TextFormatFlags.Bottom;
						break;
					case ContentAlignment.BottomRight :
						textFlags = TextFormatFlags.Bottom | TextFormatFlags.Right;
						break;
					case ContentAlignment.MiddleCenter :
						textFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
						break;
					case ContentAlignment.MiddleLeft :
						textFlags = TextFormatFlags.VerticalCenter;
						break;
					case ContentAlignment.MiddleRight :
						textFlags = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
						break;
					case ContentAlignment.TopCenter :
						textFlags = TextFormatFlags.HorizontalCenter;
						break;
					case ContentAlignment.TopLeft :
						textFlags = TextFormatFlags.Default;
						break;
					case ContentAlignment.TopRight :
						textFlags = TextFormatFlags.Right;
						break;
				}
				if (this.WordWrap)
				{
					textFlags |= TextFormatFlags.WordBreak;
				}
				else
				{
					textFlags |= TextFormatFlags.WordEllipsis;
				}
				// NoPrefix makes an ampersand draw as itself instead of underlining the next
				// character as a mnemonic.
				textFlags |= TextFormatFlags.NoPrefix;

				// Draws within the full client rectangle with the control's Font, so the one-pixel
				// border gets no padding.
				TextRenderer.DrawText(e.Graphics, _text, this.Font, this.ClientRectangle, this.ForeColor, textFlags);
			}
		}


		#endregion

		#region Component Designer generated code
		
		/// <summary>
		/// Required by Windows.Forms Component Designer.
		/// It can be modified using the Windows.Forms Component Designer.  
		/// Do not modify it using the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
		    // 
            // CBLabel
            this.MouseEnter+=new EventHandler(OnMouseEnter);
            this.ResumeLayout(false);

		}
        /// <summary>
        /// Wired to MouseEnter in InitializeComponent.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            if (this.ShowTooltip)
            {
                ShowToolTip(this.Text);
            }
        }

        /// <summary>
        /// Sets ToolTipText as the tooltip for this control, then sets Active to true each time the
        /// mouse enters.
        /// </summary>
        private void ShowToolTip(string text)
        {
            if (_toolTipComponent == null)
            {
                _toolTipComponent = new System.Windows.Forms.ToolTip();
            }
            _toolTipComponent.SetToolTip(this, ToolTipText);
            _toolTipComponent.Active = true;
        }

        #endregion
	}
}
