/*
 * Holds tabs in a list with lookup by key: the string indexer and ContainsKey scan in order and
 * compare with ==, so the first match wins.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolvoTro
{
	public class CBTabsCollection : List<CBTab>
	{
        /// <summary>
        /// Returns null when no tab has the key.
        /// </summary>
        public CBTab this[string key]
        {
            get
            {
                for (int item = 0; item < this.Count; item++)
                {
                    if (this[item].Key == key)
                    {
                        return this[item];
                    }
                }
                return null;
            }
        }
		public bool ContainsKey( string key)
		{
			for (int item = 0; item < this.Count; item++)
			{
				if (this[item].Key == key)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Counts tabs whose Visible is set, rescanning the list on each read.
		/// </summary>
		public int VisibleTabsCount
		{
			get
			{
				int cnt = 0;
				for (int i=0; i < this.Count; i++)
				{
					if (this[i].Visible)
						cnt++;
				}
				return cnt;
			}
		}
	}
}
