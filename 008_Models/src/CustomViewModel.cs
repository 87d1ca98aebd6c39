/*
 * Groups one object type's custom views for a tabular view type, together with a default flag.
 */
using MesaUtilities;

namespace Models
{
	public class CustomViewModel
	{
		public int objectType { get; set; }
		public TabularViewType viewType { get; set; }
		public bool isDefault { get; set; }
		public CustomViewInfo[] customViews { get; set; }
	}
}
