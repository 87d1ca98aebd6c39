/*
 * Carries an edited custom grid: the owning object's id and type, a linked field id, line items
 * holding key-value fields, and strings for deleted line items.
 */
namespace Models
{
	public class CustomGridModel
	{
		public System.Guid ObjectId { get; set; }
		public int ObjectType { get; set; }
		public int LinkedItem_FieldId { get; set; }
		public GridLineItem[] LineItems { get; set; }
		public string[] DeletedLineItems { get; set; }
	}

	public class GridLineItem
	{
		public System.Guid ObjectId { get; set; }
		public int ObjectType { get; set; }
		public MesaUtilities.CBKeyValuePair[] Fields { get; set; }
	}
}
