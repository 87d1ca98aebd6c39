using System;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;

namespace Models
{
	/// <summary>
	/// This class is used to format info from the REST service. It will be converted to different types/entities by the underlying system.
	/// </summary>
	public class CBObjectInfo
	{
		/// <summary>
		/// Plain backing field behind FormMode, the one property here not written as an
		/// auto-property.
		/// </summary>
		private FormMode _formMode;
		public string ObjectId { get; set; }
		public int ObjectType { get; set; }
		public int SubType { get; set; }
		public int LayoutId { get; set; }
		public bool FormLayoutIsNew { get; set; }
		public string ParentId { get; set; }
		public int EventType { get; set; }
		public DateTime OccurrenceDate { get; set; }
		public RecurrenceSelectionType ItemSelection { get; set; }
		public int ParentType { get; set; }
		public bool CreateFollowup { get; set; }
		public string NamePrefix { get; set; }

		public FormMode FormMode
		{
			get => _formMode;
			set => _formMode = value;
		}

		public bool Memorized { get; set; }

		public List<CBFormField> Fields { get; set; }
	}


	/// <summary>
	/// This class is used to format info from the REST service. It will be converted to different types/entities by the underlying system.
	/// </summary>
	public class CBFormField
	{
		public string FieldID { get; set; }
		public string Value { get; set; }
		public string OriginalValue { get; set; }
		public string DataType { get; set; }
	}
}
