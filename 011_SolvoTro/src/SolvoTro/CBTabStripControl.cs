using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace SolvoTro
{
	/// <summary>
	/// Summary description for TabStripCtrl.
	/// This control implements the custom style tabs
	/// </summary>
	public class CBTabStripControl : System.Windows.Forms.Control
	{
		private BufferedGraphicsContext  _graphicManager;		//The graphics Provider
		private BufferedGraphics         _managedBackBuffer;	//The graphics buffer

		private ContextMenu _quickMenu = null;
		private TabStripScrollButton _scrollButtonUp;
		private TabStripScrollButton _scrollButtonDown;
		private UltraPictureBox _picMenuButton;
		private Infragistics.Win.Appearance _appearanceNormal = new Infragistics.Win.Appearance();
		private Infragistics.Win.Appearance _appearanceActive = new Infragistics.Win.Appearance();

		private int                  _minimumWidth = 0;
		private int                  _buttonSpace = 0;
		private int                  _topMargin = 0;
		private int                  _selectedIndex = 0;
		private System.Windows.Forms.ImageList		_imageList = null;
		private int                  _tabHeaderHeight = 20;
		private System.Windows.Forms.Orientation     _orientation = System.Windows.Forms.Orientation.Horizontal;
		private int                  _fitCount = -1; 
		private int                  _nVerticalScrollPos = 0;
		private CBTabsCollection     _tabsCollection = new CBTabsCollection();
		public  event EventHandler   SelectedTabChanged;

		// General Case
		//  + Start with all tab visible
		//  + Shrink down to min width
		//  + Shrink individual tabs in visible sequence

		private List<int> _layoutWidth = new List<int>();
		private int       _doNotShowTextCount = 0;
		private int       _xTabOverlap = 5;  // The distance by which two tabs overlap


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
		public CBTabStripControl()
		{
			// Initialise some style bits to set up double buffering
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);	
			SetStyle(ControlStyles.UserPaint, true);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_scrollButtonUp = new TabStripScrollButton(this, System.Windows.Forms.ScrollButton.Up);
			_scrollButtonDown = new TabStripScrollButton(this, System.Windows.Forms.ScrollButton.Down);

			// Create the double buffer
			_graphicManager = BufferedGraphicsManager.Current;  
			// The buffer is first sized to the control at construction time. OnResize reallocates
			// it whenever the size changes.
			_graphicManager.MaximumBuffer = new Size(this.Width+1, this.Height+1); 
			_managedBackBuffer = _graphicManager.Allocate(this.CreateGraphics(), ClientRectangle); 

			// Add the menu button
			_appearanceActive.ImageBackground = SolvoTro.Properties.Resources.ButtonBg;

			_picMenuButton = new UltraPictureBox();
			_picMenuButton.BorderShadowColor = Color.Empty;
			_picMenuButton.Appearance = _appearanceNormal;
			_picMenuButton.ImageTransparentColor = Color.Fuchsia;
			_picMenuButton.Image = SolvoTro.Properties.Resources.DownArrow;
			_picMenuButton.Location = new System.Drawing.Point(5, 5);
			_picMenuButton.Name = "btnMenu";
			_picMenuButton.Size = new System.Drawing.Size(16, 16);
			_picMenuButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
			// The menu button starts hidden. Hovering swaps between the normal and active
			// appearances, and only the active one has the background image.
			_picMenuButton.Visible = false;

			_picMenuButton.MouseLeave += new EventHandler(OnMenuButtonMouseLeave);
			_picMenuButton.Click += new EventHandler(OnMenuDropDownBtnClick);
			_picMenuButton.MouseEnter += new EventHandler(OnMenuButtonMouseEnter);

			this.Controls.Add(_picMenuButton);
		}

		//-------------------------------------------------------------------------
		// Property   : QuickMenu (System.Windows.Forms.ContextMenu)
		// Description: Get/Set the quickMenu ie the popup menu at the end of the 
		//              tabstrip. If set to Null then no menu is shown
		// Arguments  : none
		// Returns    : none
		//-------------------------------------------------------------------------
		public ContextMenu QuickMenu
		{
			get
			{ 
				return _quickMenu;
			}
			set
			{ 
				_quickMenu = value;
			}
		}

		//-------------------------------------------------------------------------
		// Function   : AddTab
		// Description: Adds a tab to this control, added tabs must only be added
		//              once.There can be only one Tab containing each unique key,
		//              searching on key can be carried out using Tabs.Find or by
		//              retrieving the selected tab using the SelectedTab property
		// Arguments  : key - the unique key for this tab
		//              text - the text to visualize the tab
		// Returns    : none
		//-------------------------------------------------------------------------
		public CBTab AddTab(string key, string text, Color backgroundColor, int imageIndex)
		{
			CBTab tab = new CBTab(this, key, text, backgroundColor, imageIndex);

			_tabsCollection.Add(tab);
			return tab;
		} // AddTab

		//-------------------------------------------------------------------------
		// Function   : ClearTabs
		// Description: Removes all tabs form the Tabs collection
		// Arguments  : none
		// Returns    : none
		//-------------------------------------------------------------------------
		public void ClearTabs()
		{
			_tabsCollection.Clear();
		} // ClearTabs

		//-------------------------------------------------------------------------
		// Property   : Tabs (Read-Only)
		// Description: Gets the Tabs collection for this control
		// Arguments  : none
		// Returns    : Collection<Tab>
		//-------------------------------------------------------------------------
		public CBTabsCollection Tabs
		{
			get {return _tabsCollection;}
		}

		//-------------------------------------------------------------------------
		// Property   : MinimumWidth (Read-Only)
		// Description: Gets the current minimum width
		// Arguments  : none
		// Returns    : minimum width
		//-------------------------------------------------------------------------
		public int MinimumWidth
		{
			get {return _minimumWidth;}
		}

		//-------------------------------------------------------------------------
		// Property   : HorizonalButtonSpace
		// Description: Gets/Sets the horizontal space 
		// Arguments  : none
		// Returns    : unknown
		//-------------------------------------------------------------------------
		public int HorizonalButtonSpace
		{
			get {return _buttonSpace;}
			set {_buttonSpace =value;}
		}
		
		//-------------------------------------------------------------------------
		// Property   : TopMargin
		// Description: Gets/Sets the tabs top margin ( This is an amount by which
		//              the tabs are moved in from the top)
		// Arguments  : none
		// Returns    : unknown
		//-------------------------------------------------------------------------
		public int TopMargin
		{
			get {return _topMargin;}
			set {_topMargin = value;}
		}

		//-------------------------------------------------------------------------
		// Property   : SelectedIndex
		// Description: Gets/Sets the index of the selectedTab
		// Arguments  : none
		// Returns    : 
		//-------------------------------------------------------------------------
		public int SelectedIndex
		{
			get 
			{
				return _selectedIndex;
			}
			set 
			{
				// The event is raised, and the control repainted, only when the index actually
				// changes. The value is not range-checked. An out-of-range index makes SelectedTab
				// return null.
				if (_selectedIndex != value)
				{
					_selectedIndex = value;
					if (SelectedTabChanged != null)
					{
						SelectedTabChanged(this, new EventArgs());
					}
					Refresh();
				}
			}
		}

		//-------------------------------------------------------------------------
		// Property   : SelectedTab
		// Description: Gets/Sets the selected tab
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		public CBTab SelectedTab
		{
			get 
			{
				if ((this.SelectedIndex >= 0) && (this.SelectedIndex < _tabsCollection.Count))
				{
					return _tabsCollection[this.SelectedIndex];
				}
				else
				{
					return null;
				}
			}
			set 
			{
				// A null value leaves the selection unchanged. So does a tab that is not in this
				// strip.
				if (value == null)
				{
				}
				else
				{
					int index = _tabsCollection.IndexOf(value);
					if (index != -1)
					{
						if (this.SelectedIndex != index)
						{
							this.SelectedIndex = index;
							this.Refresh();
						}
					}
				}
			}
		}

		//-------------------------------------------------------------------------
		// Property   : ImageList
		// Description: Get/Set the images to use when rendering the tabs
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		[DefaultValue((string)null)]
		public ImageList ImageList
		{
			get {	return _imageList; }
			set {	_imageList = value; }
		}

		//-------------------------------------------------------------------------
		// Property   : TabHeaderHeight
		// Description: Gets/Sets the height of the tab header
		// Arguments  : none
		// Returns    : 
		//-------------------------------------------------------------------------
		public int TabHeaderHeight
		{
			get {return _tabHeaderHeight;}
			set {_tabHeaderHeight = value;}
		}

		//-------------------------------------------------------------------------
		// Property   : Orientation
		// Description: Gets/Sets the Orientation of the tab strip
		// Arguments  : none
		// Returns    : 
		//-------------------------------------------------------------------------
		public Orientation Orientation
		{
			get {return _orientation;}
			set {_orientation = value;}
		}

		//-------------------------------------------------------------------------
		// Function   : GetVisibleTab
		// Description: Retrieves the nth visible tab, or null if there are no more
		//              visible tabs
		// Arguments  : index - the index of the required tab (0 based)
		// Returns    : the nth tab
		//-------------------------------------------------------------------------
		private CBTab GetVisibleTab(int index)
		{
			// count only advances on visible tabs, so index is a position among the visible tabs,
			// not an index into the collection.
			int count = 0;
            for (int i = 0; i < _tabsCollection.Count; i++)
            {
                if (!_tabsCollection[i].Visible)
                    continue;

                if (index == count)
                {
                    return _tabsCollection[i];
                }
                count++;
            }

            return null;
		} // GetVisibleTab

		//-------------------------------------------------------------------------
		// Function   : OnMenuButtonMouseEnter
		// Description: Called when mouse enters the menu button
		// Arguments  : sender - The UltraPictureBox that the mouse has moved over
		//              e - the event arguments
		// Returns    : n/a
		//-------------------------------------------------------------------------
		private void OnMenuButtonMouseEnter(object sender, EventArgs e)
		{
			UltraPictureBox picMenuButton = sender as UltraPictureBox;
			if (picMenuButton != null)
			{
				picMenuButton.Appearance = _appearanceActive;
			}
		} // OnMenuButtonMouseEnter

		//-------------------------------------------------------------------------
		// Function   : OnMenuButtonMouseLeave
		// Description: Called when mouse leaves the menu button
		// Arguments  : sender - The UltraPictureBox that the mouse has left
		//              e - the event arguments
		// Returns    : n/a
		//-------------------------------------------------------------------------
		private void OnMenuButtonMouseLeave(object sender, EventArgs e)
		{
			UltraPictureBox picMenuButton = sender as UltraPictureBox;
			if (picMenuButton != null)
			{
				picMenuButton.Appearance = _appearanceNormal;
			}
		} // OnMenuButtonMouseLeave

		//-------------------------------------------------------------------------
		// Function   : OnMenuDropDownBtnClick
		// Description: Called when the menu button is clicked
		// Arguments  : sender - the UltraPictureBox that has been clicked
		//              e - the event arguments
		// Returns    : n/a
		//-------------------------------------------------------------------------
		private void OnMenuDropDownBtnClick(object sender, EventArgs e)
		{
			if (_quickMenu != null)
			{
				// With no QuickMenu set, the button does nothing. The menu is shown at this
				// control's Location, which is relative to its parent, used as a point inside this
				// control.
				_quickMenu.Show(this, this.Location);
			}
		} // OnMenuDropDownBtnClick

		//-------------------------------------------------------------------------
		// Function   : LayoutTabs
		// Description: Sets the correct display state for the tabs based on the
		//              current width
		// Arguments  : none
		// Returns    : none
		//-------------------------------------------------------------------------
		public void LayoutTabs()
		{
			// First rest all tabs
			for (int i=0; i<_tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				tab.ShowText = true;
			}

			// Progeressively set each tab to not visible
			int currentCount = 0;
			for (int i=0; i<_layoutWidth.Count; i++)
			{
				// Walk the thresholds from the widest down. _layoutWidth[k] is the width needed
				// for the first k visible tabs at full width and the rest at minimum width. Stop
				// at the first threshold the current width exceeds.
				int index = _layoutWidth.Count - i - 1;
				if (Width > _layoutWidth[index])
				{
					break;
				}

				// Threshold k belongs to visible tab k-1. For k = 0 this gives -1, GetVisibleTab
				// returns null and nothing is hidden.
				int possTabNo = index -1; // The number of the tab we are considering
				CBTab possTab = GetVisibleTab(possTabNo);  // The tab itself

				if (possTab != null)
				{
					// If the tab is still visible remove it
					possTab.ShowText = false;
					currentCount++;
				} // if
			}

			// Only repaint when the number of text-less tabs changes. Layout runs on every resize,
			// so this avoids needless redraws.
			if (currentCount != _doNotShowTextCount)
			{
				// Must refresh if we change the width
				_doNotShowTextCount = currentCount;
				Refresh();
			}

		} // LayoutTabs

		//-------------------------------------------------------------------------
		// Function   : OnLayout
		// Description: Called when dialog is resized
		// Arguments  : levent Event arguments for this event
		// Returns    : none
		//-------------------------------------------------------------------------
		protected override void OnLayout(LayoutEventArgs levent)
		{
			CalcLayout();
			LayoutTabs();
			base.OnLayout(levent);
		}

		//-------------------------------------------------------------------------
		// Function   : CalcLayout
		// Description: Calculates the layout widths for this tab strip
		// Arguments  : none
		// Returns    : none
		//-------------------------------------------------------------------------
		public void CalcLayout()
		{
			// With no tabs, the previous _layoutWidth and _minimumWidth are kept as they were.
			if (_tabsCollection.Count == 0)
			{
				return;
			}

			_layoutWidth.Clear();
			// Entry 0 is the all-minimum width. Each later entry lets one more visible tab reach
			// its full width. Example: with 3 visible tabs, MinimumWidth 30 and full widths 80, 60
			// and 90, the list holds 90, 140, 170 and 230, each plus _buttonSpace.
			_minimumWidth = CBTab.MinimumWidth * _tabsCollection.VisibleTabsCount;
			_layoutWidth.Add(_minimumWidth + _buttonSpace);

			int count = 1;
			int actualWidth = 0;
			for (int i=0; i<_tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				int requiredWidth = 0;

				if (!tab.Visible)
					continue;

				// If i'm the i'th visible tab (4 for exapmle) then
				// I must have room for
				// 3 (if count == 4) 
				actualWidth += tab.FullWidth;
				// This counts the visible tabs after this one. Each of them is reserved at
				// CBTab.MinimumWidth.
				int visTabsToCome = _tabsCollection.VisibleTabsCount - count;
				requiredWidth = actualWidth + CBTab.MinimumWidth * visTabsToCome;
				_layoutWidth.Add(requiredWidth + _buttonSpace);
				count++;
			}
		}

		//-------------------------------------------------------------------------
		// Function   : OnPaintBackground
		// Description: Paint the background using the GDI+ Graphics
		// Arguments  : p - the pain event args
		// Returns    : none
		//-------------------------------------------------------------------------
		protected override void OnPaintBackground(PaintEventArgs p) 
		{
			base.OnPaintBackground (p);

			// In vertical mode the back buffer is cleared and its right border line is drawn here.
			// VerticalPaint then draws into the same buffer and renders it. In horizontal mode
			// only the area below the header is filled, using the selected tab's colour.
			if (Orientation == System.Windows.Forms.Orientation.Vertical)
			{
				_managedBackBuffer.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
				// The line starts 17 pixels above TopMargin.
				_managedBackBuffer.Graphics.DrawLine(SystemPens.ControlDark, new Point(this.Width-1, this.TopMargin-17), new Point(this.Width-1, this.Height));
				_managedBackBuffer.Render(p.Graphics);
			}
			else
			{
				Color backColor = SystemColors.ButtonFace;
				if (SelectedTab != null)
				{
					backColor = SelectedTab.BackColor;
				}
				using (Brush b = new SolidBrush(backColor))
				{
					p.Graphics.FillRectangle(b, new Rectangle(0, _tabHeaderHeight, ClientRectangle.Width, ClientRectangle.Height - _tabHeaderHeight)); 
				}
			}
		} // OnPaintBackground

		//-------------------------------------------------------------------------
		// Function   : CalcVerticalLayout
		// Description: Sets up the scrollbutton visiblity and the width of the tab
		//              strip for a vertical layout
		// Arguments  : none
		// Returns    : none
		//-------------------------------------------------------------------------
		private void CalcVerticalLayout()
		{
			// Subtracting 16 leaves room for a scroll button, and 5 is the gap between rows. The
			// result is never below 1, so at least one tab is always shown even when the control
			// is very short.
			_fitCount = Math.Max(1, (Height - TopMargin - 16) / (TabHeaderHeight + 5));
			// Example: with 10 tabs, scroll position 3 and _fitCount 5, 7 tabs remain. The down
			// button shows because 7 > 5.
			int visCount = _tabsCollection.Count - _nVerticalScrollPos;

			_scrollButtonUp.Visible = false;
			_scrollButtonDown.Visible = false;

			if (_nVerticalScrollPos > 0)
			{
				_scrollButtonUp.Visible = true;
			}
			if (_tabsCollection.Count - _nVerticalScrollPos > _fitCount)
			{
				_scrollButtonDown.Visible = true;
			}
		}

		//-------------------------------------------------------------------------
		// Function   : VerticalPaint
		// Description: Performs the painting in a vertical layout
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		private void VerticalPaint(PaintEventArgs pe)
		{
			int yPos = 0;

			CalcVerticalLayout();

			//  Show/scroll buttons if redqd
			if (_scrollButtonUp.Visible)
			{
				_scrollButtonUp.Draw(_managedBackBuffer.Graphics);
			}
			if (_scrollButtonDown.Visible)
			{
				_scrollButtonDown.Draw(_managedBackBuffer.Graphics);
			}

			// Loop from the first tab we want to show
			for (int i = _nVerticalScrollPos; i < _tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				// The limit counts collection slots, hidden tabs included. So a hidden tab inside
				// the window still uses one of the _fitCount places.
				if (i - _nVerticalScrollPos >= _fitCount)
				{
					break;
				}
				if (!tab.Visible)
					continue;

				tab.Draw(yPos, _managedBackBuffer.Graphics);
				yPos += tab.RectBounds.Height;
			}
			_managedBackBuffer.Render(pe.Graphics);
		}

		//-------------------------------------------------------------------------
		// Function   : OnPaint
		// Description: Paint the control using the GDI+ Graphics
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs pe)
		{
			if (Orientation == System.Windows.Forms.Orientation.Vertical)
			{
				VerticalPaint(pe);
				// Vertical painting finishes on its own. It returns before the horizontal overlap
				// logic runs.
				base.OnPaint (pe);
				return;
			}

			// Paint each tab
			int xPos = 0;	// Allow for overlap on left
			int selOffset = 0;
			int selxPos =0;
			CBTab selectedTab = null;

			for (int i = 0; i < _tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				if (!tab.Visible)
				{
					continue;
				}

				bool bIsSelected = (SelectedIndex == i) ? true :false;
				// Each tab is pulled left by _xTabOverlap times its collection index, so
				// neighbouring tabs overlap. The index counts hidden tabs too. Math.Max keeps the
				// first tab from starting left of 0.
				int xOffset = _xTabOverlap * i;

				if (bIsSelected)
				{
					selOffset = xOffset;
					selxPos = xPos;
					selectedTab = tab;
				}

				tab.Draw(Math.Max(0, xPos - xOffset), pe.Graphics);
				xPos += tab.RectBounds.Width;
			}

			// Ensure last selected tab is drawn on top
			if (selectedTab != null)
			{
				selectedTab.Draw(Math.Max(0, selxPos - selOffset), pe.Graphics); 
			}

			base.OnPaint (pe);
		}

		//-------------------------------------------------------------------------
		// Function   : OnClick
		// Description: Handle the click event form the control
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		void OnClick(object sender, EventArgs e)
		{
			// The click position is read from the cursor because Click carries no coordinates. The
			// scroll buttons are tested first, and a hit on them never changes the selection.
			Point point = this.PointToClient(Control.MousePosition);
			if (_scrollButtonDown.Visible && _scrollButtonDown.TestPoint(point))
			{
				// The scroll position is capped at the tab count, not the tab count minus
				// _fitCount. The down button hides itself once the remaining tabs fit.
				_nVerticalScrollPos = Math.Min(_tabsCollection.Count, _nVerticalScrollPos + 1);
				CalcVerticalLayout();
				Refresh();
				return;
			}

			if (_scrollButtonUp.Visible && _scrollButtonUp.TestPoint(point))
			{
				_nVerticalScrollPos = Math.Max(0, _nVerticalScrollPos - 1);
				CalcVerticalLayout();
				Refresh();
				return;
			}

			// Loop round the tabs and find which was clicked
			int position = 0;
			if (Orientation == System.Windows.Forms.Orientation.Vertical)
			{
				position = _topMargin;
			}
			int clickedTab = -1;
			int firstTabNo = 0;
			if (Orientation == Orientation.Vertical)
			{
				firstTabNo = _nVerticalScrollPos;
			}
			for (int i = firstTabNo; i < _tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				if (!tab.Visible)
					continue;

				Rectangle tabRect = tab.RectBounds;
				if (Orientation == System.Windows.Forms.Orientation.Horizontal)
					tabRect.Offset(Math.Max(0, position - _xTabOverlap * i), 0);
				else
					tabRect.Offset(0, position);

				if (tabRect.Contains(point))
				{
					clickedTab = i;
					break;
				} // if
				else
				{
					if (Orientation == System.Windows.Forms.Orientation.Horizontal)
						position += tab.RectBounds.Width;
					else
						position += tab.RectBounds.Height;
				}
			} //for

			// Clicking the tab that is already selected raises no SelectedTabChanged.
			if ( (clickedTab != -1) && (clickedTab != _selectedIndex) )
			{
				this.SelectedIndex = clickedTab;
				Refresh();
			}	
		} // OnClick

		//-------------------------------------------------------------------------
		// Function   : MouseDidMove
		// Description: Passes the mouse position to the scroll buttons and the
		//              tabs shown in a vertical layout
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		private void MouseDidMove(Point point)
		{
			_scrollButtonUp.MouseDidMove(point);
			_scrollButtonDown.MouseDidMove(point);

			// Loop round the shown tabs
			for (int i = _nVerticalScrollPos; i < Math.Min(_nVerticalScrollPos + _fitCount, _tabsCollection.Count); i++)
			{
				if (i < _tabsCollection.Count)
				{
                    CBTab tab = _tabsCollection[i];
                    tab.MouseDidMove(point);
				}
			} //for
		} // MouseDidMove

		//-------------------------------------------------------------------------
		// Function   : OnMouseMove
		// Description: Handle the mouse move event form the control
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point point = new Point(e.X, e.Y);

			if (Orientation == System.Windows.Forms.Orientation.Vertical)
			{
				MouseDidMove(point);
				return;
			}

			for (int i = 0; i < _tabsCollection.Count; i++)
			{
				CBTab tab = _tabsCollection[i];
				tab.MouseDidMove(point);
			} //for
		} // OnMouseMove

		//-------------------------------------------------------------------------
		// Function   : OnMouseLeave
		// Description: Handle the mouse leave event from the control
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		private void OnMouseLeave(object sender, System.EventArgs e)
        {
			if (Orientation == System.Windows.Forms.Orientation.Vertical)
			{
				CalcVerticalLayout();
				// Ensure tabs reload their state correctly
				Point point = this.PointToClient(Cursor.Position);
				MouseDidMove(point);
			}
        } //onMouseLeave
		
 	 	//-------------------------------------------------------------------------
		// Function   : OnResize
		// Description: Handle the resize event form the control
		// Arguments  : 
		// Returns    : 
		//-------------------------------------------------------------------------
		private void OnResize(object sender, System.EventArgs e)
        {
            // A zero height is skipped, so no buffer is allocated for an empty area, for example
            // while minimized.
            if (this.ClientRectangle.Height == 0)
                return;

            // The old buffer is released before a new one is allocated at the new size.
            // MaximumBuffer is one pixel larger than the control in each direction.
            if (_managedBackBuffer != null)
                _managedBackBuffer.Dispose();

            _graphicManager.MaximumBuffer = new Size(this.Width + 1, this.Height + 1); 
            _managedBackBuffer = _graphicManager.Allocate(this.CreateGraphics(), this.ClientRectangle); 
            Refresh();
        }

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
					if (components != null) 
					{
						components.Dispose();
					}
			}

			// The back buffer is released even when disposing is false.
			if ( _managedBackBuffer != null )
			{
				_managedBackBuffer.Dispose();
				_managedBackBuffer = null;
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.Click += new System.EventHandler(this.OnClick);
			this.Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);
		}
		#endregion
	} // CBTabStripControl
}
