/*
 * Draws a 16x16 up or down scroll arrow for the tab strip, with normal and hot-track images chosen
 * from resources by direction. Its rectangle is recomputed from the parent's size on every draw
 * and mouse move: centred horizontally, the up arrow just above the top margin and the down arrow
 * on the bottom edge. Entering or leaving the arrow repaints it at once with the matching image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolvoTro.Properties;

namespace SolvoTro
{
	public class TabStripScrollButton 
	{
		private bool _visible;
		private ScrollButton _direction;
		private CBTabStripControl _tabStripControl;
		private Rectangle _rectBounds;
		private Image _imageNormal;
		private Image _imageHotTrack;
		private bool _hoverOver;

		public TabStripScrollButton(CBTabStripControl tabStripControl, 
								    ScrollButton direction)
		{
			_direction = direction;
			_tabStripControl = tabStripControl;
			if (direction == ScrollButton.Up)
			{		
				_imageNormal = Resources.ScrollUpN;
				_imageHotTrack = Resources.ScrollUPA;
			}
			else
			{
				_imageNormal = Resources.ScrollDownN;
				_imageHotTrack = Resources.ScrollDownA;
			}
		}
	
		public bool Visible
		{
			get{return _visible;}
			set{_visible = value;}
		}

		public void Draw(Graphics g)
		{
			CalcLayout();
			g.FillRectangle(SystemBrushes.Control, _rectBounds);
			g.DrawImage(_hoverOver?_imageHotTrack:_imageNormal, _rectBounds);
		}
		
		/// <summary>
		/// Uses the rectangle from the last CalcLayout without recomputing it.
		/// </summary>
		public bool TestPoint( Point point)
		{
			bool found = false;
			if (_rectBounds.Contains(point))
				found = true;
			return found;
		}

		public bool MouseDidMove(Point point)
		{
			// While hidden, it returns false without changing the hover state.
			if (this._visible == false)
				return false;
			CalcLayout();
			bool found = TestPoint(point);
			if (found)
			{
				if (!_hoverOver)
					OnMouseEnter();				
				return true;
			}						
			else
			{
				if (_hoverOver)
					OnMouseLeave();				
				return false;
			}
		}

		/// <summary>
		/// Example: width 100, TopMargin 20 and height 300 give an up arrow at (42,4) and a down
		/// arrow at (42,284), each 16x16.
		/// </summary>
		private void CalcLayout()
		{
			if (_direction == ScrollButton.Up)
				_rectBounds = new Rectangle( (_tabStripControl.Width -16)/2 ,  
					_tabStripControl.TopMargin-16, 16, 16);
			else
				_rectBounds = new Rectangle( (_tabStripControl.Width -16)/2 ,  
					_tabStripControl.Height-16, 16, 16);
		}

		protected void OnMouseEnter()
		{
			_hoverOver = true;
			Graphics g = _tabStripControl.CreateGraphics();
			try
			{
				Draw(g);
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
				Draw(g);
			}
			finally
			{
				g.Dispose();
			}
		}
	}
}
