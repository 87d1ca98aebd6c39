/*
 * Tracks a contiguous span of grid rows by holding its first and last rows and reading their
 * current Index values. It classifies an index as first, middle, last or outside the span, tests
 * whether one span nests inside another, and orders groups by depth with deeper groups first. When
 * a boundary row is removed, the group moves that end onto the adjacent row.
 */
using System;
using System.Windows.Forms;

namespace Mesa
{
	/// <summary>
	/// This class is basically a glorified Tuple since we also need row depth
	/// </summary>
	class RowGroup : IComparable
    {
		private DataGridViewRow _rowStart;
		private DataGridViewRow _rowEnd;
		private int _depth=0;

		public enum GroupHitTest
		{
			First,
			Middle,
			Last,
			None
		}

		public RowGroup()
		{
			_rowStart = null;
			_rowEnd = null;
		}

		public RowGroup(DataGridViewRow rowStart, DataGridViewRow rowEnd)
		{
			_rowStart = rowStart;
			_rowEnd = rowEnd;
		}

		public int Depth
		{
			get
			{
				return _depth;
			}
			set
			{
				_depth=value;
			}
		}

		public int StartIndex
		{
			get
			{
				return _rowStart.Index;
			}
		}

		public int EndIndex
		{
			get
			{
				return _rowEnd.Index;
			}
		}
		public int RowCount
		{
			get
			{
				// Both ends count, so a group from row 3 to row 5 holds 3 rows.
				return _rowEnd.Index - _rowStart.Index+1;
			}
		}
		public DataGridViewRow RowStart
		{
			get
			{
				return _rowStart;
			}
			set
			{
				this._rowStart=value;
			}
		}
		public DataGridViewRow RowEnd
		{
			get
			{
				return _rowEnd;
			}
			set
			{
				this._rowEnd=value;
			}
		}

		public GroupHitTest RowHitTest(int index){
			// Start is checked before end, so a one-row group reports First, never Last.
			if(index == this._rowStart.Index)
				return GroupHitTest.First;
			else if(index == this._rowEnd.Index)
				return GroupHitTest.Last;
			else if(index > this._rowStart.Index && index < this._rowEnd.Index)
				return GroupHitTest.Middle;
			else
				return GroupHitTest.None;
		}


		public  bool Contains(RowGroup group)
		{
			// Bounds are inclusive, so a group contains itself and any equal span.
			if( this.StartIndex <= group.StartIndex && this.EndIndex >= group.EndIndex)
				return true;
			else
				return false;
		}

		public int CompareTo(object obj)
		{
			if(obj is RowGroup){
				RowGroup temp= (RowGroup)obj;
				// The order is reversed so that deeper groups sort first; position is ignored, so
				// groups of equal depth compare as equal.
				if(this.Depth == temp.Depth )
					return 0;
				else if(this.Depth > temp.Depth)
					return -1;
				else
					return 1;
			}
			throw new ArgumentException("object is not a Group");
		}

		public bool RemoveRow(DataGridView grid, int index)
		{
			bool didRemove = false;
			// Returns false when the index matches neither end or when no neighbouring row exists
			// to take its place.
			if(this._rowStart.Index == index){
				if(grid.Rows.Count > index+1){
					_rowStart = grid.Rows[index+1];
					didRemove = true;
				}
			}
			if(this._rowEnd.Index == index){
				if(index-1 >= 0 && grid.Rows.Count > index-1){
					_rowEnd = grid.Rows[index-1];
					didRemove = true;
				}
			}
			return didRemove;
		}	
		
    }
}
