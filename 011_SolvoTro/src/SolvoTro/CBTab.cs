/*
 * Represents one tab of a tab strip control, measuring, drawing and hit-testing itself against its
 * parent. The parent supplies the font, image list, orientation, margins and current selection.
 * Each Draw call lays the tab out again and stores the rectangle actually painted in
 * _curRectBounds, so TestPoint and MouseDidMove answer for the last drawn position. Hover changes
 * repaint vertical tabs in place and show the tab text as a tooltip when the text is hidden. The
 * tab owns a bold font and a hot-track brush, which Dispose releases.
 */
using ElneVik;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
	public class CBTab : IDisposable
	{
		/// <summary>
		/// Base width reserved in every tab for the image and margins; it is static, so a change
		/// affects the next layout of all tabs.
		/// </summary>
		public static int MinimumWidth = 35;
		private Color _backColor = SystemColors.ButtonFace;
		private Color _foreColor = SystemColors.ControlText;

		private string _text;
		private string _key;
		private Rectangle _rectBounds;
		private int _imageIndex; 
		private bool _visible = true;
		private bool _showText = true;
		/// <summary>
		/// Width the tab would need to show its text in bold; it is computed even when ShowText is
		/// off.
		/// </summary>
		private int _fullWidth;

		// used for layout
		public Rectangle _curRectBounds;
		/// <summary>
		/// Last position given to Draw, reused to repaint the tab in place when the hover state
		/// changes.
		/// </summary>
		private int _pos;
		/// <summary>
		/// Tooltip the parent control had before this tab replaced it; HideToolTip puts it back.
		/// </summary>
		private string _savedToolTip;
		private ToolTip _toolTipComponent;
		private bool _hoverOver;
		private Font _fontBold;
		private Brush _brushHotTrack;
		private CBTabStripControl _tabStripControl;
		private bool _disposed;

		/// <summary>
		/// The bold font is built once from the parent's font here, and the layout is computed at
		/// once so Width and FullWidth hold values before the first draw.
		/// </summary>
		public CBTab(CBTabStripControl parent, string key, string text, Color backgndColor, int imageIndex)
		{ 
			_tabStripControl = parent;
			Key = key;
			Text = text;
			BackColor = backgndColor;
			ImageIndex = imageIndex;
			_fontBold = new Font(_tabStripControl.Font, FontStyle.Bold);
			_brushHotTrack = new SolidBrush(Color.FromArgb(219, 225, 231));			
			CalcLayoutHorizontal();
		}

		~CBTab()
		{
			Dispose(false);
		}

		public void Dispose() 
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The _disposed flag makes repeated calls do nothing; the font and brush are released on
		/// both the Dispose and finalizer paths.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if (!_disposed) 
			{            
				if (_fontBold != null) 
					_fontBold.Dispose();

				_fontBold = null;

				if (_brushHotTrack != null) 
					_brushHotTrack.Dispose();

				_brushHotTrack = null;

				_disposed = true;
			}
		}

		public Color BackColor
		{
			get{return _backColor;}
			set{_backColor = value;}
		}

		public Color ForeColor
		{
			get{return _foreColor;}
			set{_foreColor = value;}
		}
		public string Text
		{
			get{ return _text;}
			set{ _text = value;}
		}
		
		public string Key
		{
			get{ return _key; }
			set{ _key = value; }
		}
		
		public bool Visible
		{
			get { return _visible; }
			set 
			{
				// Acts only on a real change: hiding the selected tab moves the selection to index
				// 0, then the parent recomputes its layout, places the tabs and repaints.
				if (_visible != value)
				{
					_visible = value;

					if (!_visible && _tabStripControl.SelectedTab == this)
						_tabStripControl.SelectedIndex = 0;				

					_tabStripControl.CalcLayout();
					_tabStripControl.LayoutTabs();
					_tabStripControl.Refresh();
				}
			}
		}

		public Rectangle RectBounds
		{
			get{return _rectBounds;}
			set{_rectBounds = value;}
		}

		public int ImageIndex
		{
			get{return _imageIndex;}
			set{_imageIndex = value;}
		}

		public bool ShowText
		{
			get{ return _showText;}
			set{ _showText = value;}
		}

		/// <summary>
		/// Follows the last layout, so it is the short width while ShowText is off and FullWidth
		/// otherwise.
		/// </summary>
		public int Width
		{
			get{ return _rectBounds.Width;}
		}

		public int FullWidth
		{
			get{ return _fullWidth;}
		}

		/// <summary>
		/// Text is measured in bold so the selected tab's bold text fits. Example: MinimumWidth 35
		/// and text measuring 60.4 px give _fullWidth 35 + 60 + 5 = 100; with ShowText off the
		/// width stays 40.
		/// </summary>
		public void CalcLayoutHorizontal()
		{
			_rectBounds.Width = MinimumWidth + 5; // offset a bit

			// calculate the full size of the text
			using (Graphics g = _tabStripControl.CreateGraphics())
			{
				SizeF sizeStringF = g.MeasureString(this.Text, _fontBold);
				_fullWidth  = MinimumWidth + (int)Math.Round(sizeStringF.Width)+5; 
				// offset some for the image and 
				// some margins
				if (this.ShowText)
					_rectBounds.Width = _fullWidth;
			}

			_rectBounds.Height = _tabStripControl.TabHeaderHeight;
		}

		/// <summary>
		/// A vertical tab spans the whole control width and is 5 px taller than the header height.
		/// </summary>
		public void CalcLayoutVertical()
		{
			_rectBounds.Width = _tabStripControl.Width;
			_rectBounds.Height = _tabStripControl.TabHeaderHeight + 5;
		}

		/// <summary>
		/// Example: bounds (0,0,100,30), yPos 0 and TopMargin 20 give _curRectBounds (0,24,100,30).
		/// Unselected tabs fill the inset rectangle (1,25,98,29); the selected tab fills the full
		/// box.
		/// </summary>
		private void VerticalDraw(int yPos, Graphics g)
		{
			int selected = (_tabStripControl.SelectedTab == this)?1:0;
			bool isSelected = selected == 1;
			CalcLayoutVertical();
			ImageList imageList = _tabStripControl.ImageList;
			_curRectBounds = RectBounds;
			_curRectBounds.Offset(0, yPos + _tabStripControl.TopMargin + 4);
			// slightly different - a bit smaller for interior box
			Rectangle rectFilled = new Rectangle(_curRectBounds.X + 1,
				_curRectBounds.Y + 1,
				_curRectBounds.Width - 2,
				_curRectBounds.Height - 1);

			if (_hoverOver)
			{
				if(isSelected)
					g.FillRectangle(_brushHotTrack, _curRectBounds);
				else
					g.FillRectangle(_brushHotTrack, rectFilled);
			}
			else
			{
				if(isSelected)
					g.FillRectangle(Brushes.White, _curRectBounds);
				else
					g.FillRectangle(SystemBrushes.Control, rectFilled);				
			}
			if (isSelected)
			{
				Point[]selPoints = new Point[4];
				selPoints[0] = new Point(_curRectBounds.Right, _curRectBounds.Top);
				selPoints[1] = new Point(_curRectBounds.Left, _curRectBounds.Top);
				selPoints[2] = new Point(_curRectBounds.Left, _curRectBounds.Bottom);
				selPoints[3] = new Point(_curRectBounds.Right, _curRectBounds.Bottom);
				g.DrawPolygon(SystemPens.ControlDark, selPoints);
			}
			// Checks the index range and a null entry before indexing. The image is centred in the
			// box, so a 16x16 image in a 100x30 box gets margins 42 and 7.
			if (ImageIndex >= 0 && imageList != null &&
				ImageIndex < imageList.Images.Count &&
				imageList.Images[ImageIndex] != null)
			{
				Image image = imageList.Images[ImageIndex];
				int xMargin = (_curRectBounds.Width - image.Width)/2;
				int yMargin = (_curRectBounds.Height - image.Height)/2;
				
				Rectangle drawRect = new Rectangle(_curRectBounds.X + xMargin, 
					_curRectBounds.Y + yMargin,
					image.Width, image.Height);
				if (_tabStripControl.Enabled)
					g.DrawImage(image, drawRect);
				else
					ControlPaint.DrawImageDisabled(g, image, drawRect.X, drawRect.Y, SystemColors.Control);					
			}
		}

		/// <summary>
		/// Paints a tab with a slanted left edge and bevelled top corners. The hit rectangle is the
		/// whole bounding box, including the area left of the slant.
		/// </summary>
		private void HorizontalDraw(int xPos, Graphics g)
		{
			CalcLayoutHorizontal();
			ImageList imageList = _tabStripControl.ImageList;
			Rectangle tabRect = RectBounds;
			tabRect.Offset(xPos, 0);
			RectangleF textRect = tabRect;
			Point[] polyPoints = new Point[7];
			polyPoints[0] = new Point(tabRect.Left, tabRect.Bottom);
			polyPoints[1] = new Point(tabRect.Left + 10, tabRect.Top + 3);
			polyPoints[2] = new Point(tabRect.Left + 13, tabRect.Top);
			polyPoints[3] = new Point(tabRect.Right - 3, tabRect.Top);
			polyPoints[4] = new Point(tabRect.Right, tabRect.Top + 3);
			polyPoints[5] = new Point(tabRect.Right, tabRect.Bottom);
			polyPoints[6] = new Point(tabRect.Left, tabRect.Bottom);
			_curRectBounds = tabRect;							
			using (Brush backgndBrush = new SolidBrush(this.BackColor))
				g.FillPolygon(backgndBrush, polyPoints);
			g.DrawPolygon(SystemPens.ControlDark, polyPoints);
			// Two lines in the back colour, on the bottom edge and 1 px below, cover the outline
			// there so the selected tab joins the area beneath it.
			if (_tabStripControl.SelectedTab == this)
			{								
				using (Pen currTabPen = new Pen(this.BackColor))
				{
					// draw again to make pleasing
					g.DrawLine(currTabPen, 
						tabRect.Left+ 1, tabRect.Bottom, 
						tabRect.Right - 1, tabRect.Bottom); 
					// the second one slightly lower
					g.DrawLine(currTabPen, 
						tabRect.Left+ 1, tabRect.Bottom + 1, 
						tabRect.Right - 1, tabRect.Bottom + 1); 
				}
			}			
			if (ImageIndex >= 0 && imageList != null &&
				ImageIndex < imageList.Images.Count &&
				imageList.Images[ImageIndex] != null)
			{
				// The image sits 18 px from the left edge, centred vertically. Text then starts
				// after the image plus 2 px: a 16 px image gives xAdj 36, so a 100 px tab keeps 64
				// px for text.
				const int xOffset = 18; //16x16 image with 2 pixel offset.
				const int xMargin = 2;
				Image image = imageList.Images[ImageIndex];
				Rectangle drawRect = new Rectangle(tabRect.X + xOffset, 
					tabRect.Y + 1,
					image.Width, image.Height);
				float xAdj = xOffset + image.Width + xMargin;
				drawRect.Y += (tabRect.Height - image.Height)/2; 
				textRect.X += xAdj;
				textRect.Width -= xAdj;
				g.DrawImage(image, drawRect);
			}
			if (this.ShowText)
			{
				StringFormat stringFormat = new StringFormat(); 
				stringFormat.LineAlignment = StringAlignment.Center; 
				using (Brush foreBrush = new SolidBrush(this.ForeColor))
				{
					Font fontToUse;
					// The selected tab's text is bold, the others use the parent's font; the width
					// was measured in bold, so both fit.
					if (_tabStripControl.SelectedTab != this)
						fontToUse = _tabStripControl.Font;
					else
						fontToUse = _fontBold;
					g.DrawString(this.Text, fontToUse, foreBrush, textRect, 
						stringFormat);
				}
			}
		}

		/// <summary>
		/// pos is an x offset for horizontal tabs and a y offset for vertical ones.
		/// </summary>
		public void Draw(int pos, Graphics g)
		{
			_pos = pos;
			if (_tabStripControl.Orientation == Orientation.Vertical)
				VerticalDraw(pos, g);
			else
				HorizontalDraw(pos, g);
		}

		/// <summary>
		/// Uses the rectangle from the last draw; before any draw it is empty, so the result is
		/// false.
		/// </summary>
		public bool TestPoint( Point point)
		{
			bool found = false;
			if (_curRectBounds.Contains(point))
				found = true;
			return found;
		}

		/// <summary>
		/// Raises enter or leave only when the hover state actually changes, and returns whether
		/// the point is over the tab.
		/// </summary>
		public bool MouseDidMove(Point point)
		{
			bool found = TestPoint(point);
			if (found)
			{
				if (!_hoverOver)
					OnMouseEnter();				
			}						
			else
			{
				if (_hoverOver)
					OnMouseLeave();				
			}
			return found;
		}

		/// <summary>
		/// Only vertical tabs have a hover look, so only they are repainted here; the tooltip
		/// carries the text only while the text itself is hidden.
		/// </summary>
		protected void OnMouseEnter()
		{
			_hoverOver = true;
			Graphics g = _tabStripControl.CreateGraphics();
			try
			{
				if (_tabStripControl.Orientation == Orientation.Vertical)
				{
					Draw(_pos, g);					
				}
				if (!this.ShowText)
				{
					ShowToolTip(this.Text);
				}
			}
			finally
			{
				g.Dispose();
			}
		}
		protected void OnMouseLeave()
		{
			_hoverOver = false;
			Graphics g = _tabStripControl.CreateGraphics();
			try
			{
				if (_tabStripControl.Orientation == Orientation.Vertical)
				{
					Draw(_pos, g);					
				}
				HideToolTip();
			}
			finally
			{
				g.Dispose();
			}
		}

		/// <summary>
		/// Creates the ToolTip on first use and keeps it, saving the parent's current tooltip
		/// before replacing it.
		/// </summary>
		public void ShowToolTip( string text)
		{
			if (_toolTipComponent == null)
				_toolTipComponent = new ToolTip();
			_savedToolTip = _toolTipComponent.GetToolTip(_tabStripControl);
			_toolTipComponent.SetToolTip(_tabStripControl, text);
			_toolTipComponent.Active = true;
		}

		/// <summary>
		/// Restores the saved tooltip; it does nothing if no tooltip was ever shown.
		/// </summary>
		public void HideToolTip()
		{
			if (_toolTipComponent != null)
				_toolTipComponent.SetToolTip(_tabStripControl, _savedToolTip);
		}
	}
}
