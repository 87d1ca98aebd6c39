/*
 * Data holder for one grid filter: field id, lookup type, operator and values.
 */
using MesaUtilities;

namespace Models
{
	public class CBGridFilter
	{
		public string FieldId { get; set; }
		public int LookupType { get; set; }
		public int Operator { get; set; }
		public string[] Values { get; set; }
	}
}
