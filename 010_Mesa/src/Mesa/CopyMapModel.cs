using System;
using System.Windows.Forms;
using Mesa;

namespace Mesa
{
	/// <summary>
	///  Encapsulates a copymap entry as defined in the schema. Contains the
	///	rules on how to map data fields from a given source object type to the target object type.
	/// </summary>
	public class CopyMapModel
	{
		#region Members
        /// <summary>
        /// Object type data is copied from
        /// </summary>
        public int SourceObjectType { get; set; }
        /// <summary>
        /// Object type data is copied to
        /// </summary>
        public int TargetObjectType { get; set; }
        /// <summary>
        /// Field mappings between source and target object types
        /// </summary>
        public CopyMapDetailModel[] MapFields { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public CopyMapModel()
		{
		}

		#endregion

	}


	/// <summary>
	/// One field-to-field pair inside a copy map.
	/// </summary>
	public class CopyMapDetailModel
	{
		#region Members
        /// <summary>
        /// Field type data is copied from
        /// </summary>
        public int SourceFieldType { get; set; }
        /// <summary>
        /// Field type data is copied to
        /// </summary>
        public int TargetFieldType { get; set; }

		#endregion

		#region Constructors

		public CopyMapDetailModel()
		{
		}

		#endregion

	}
}
