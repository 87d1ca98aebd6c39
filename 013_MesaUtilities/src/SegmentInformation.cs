/*
 * Data shapes for editing code segments. A segment has a position and length and lists its values.
 * It also lists values to delete, each with a replacement id, and one new value to insert.
 */
namespace MesaUtilities {
	public class SegmentInformation {
		public int SegmentId { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }
		public int Position { get; set; }
		public int Length { get; set; }
		public SegmentValues[] SegmentValues { get; set; }
		public DeleteValues[] ValuesToDelete { get; set; }
		public string ValueToInsert { get; set; }
	}

	public class SegmentValues {
		public string Label { get; set; }
		public string Value { get; set; }
		public int ValueId { get; set; }
		public int SegmentId { get; set; }
		/// <summary>
		/// Marks whether the value is in use.
		/// </summary>
		public bool InUse { get; set; }
	}
	public class DeleteValues {
		public int ValueId { get; set; }
		/// <summary>
		/// ReplaceId gives the value that takes the place of the one being deleted.
		/// </summary>
		public int ReplaceId { get; set; }
		public string Value { get; set; }
	}
}
