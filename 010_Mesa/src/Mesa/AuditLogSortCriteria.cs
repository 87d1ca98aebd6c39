using System;
using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Defines sort criteria allowed to be passed to audit log search methods
	/// </summary>
	[Serializable()]
	public class AuditLogSortCriteria : TorlaroSortCriteria
	{
		/// <summary>
		/// Return list of valid column names
		/// </summary>
		public override string[] VALIDCOLUMNS
		{
			// Names are lower case because IsValidColumn lowercases the input before looking it
			// up.
			get { return new string[] { "name", "typename", "modificationdate", "oldvaluetext", "newvaluetext", "fieldlabel", "username"}; }
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public AuditLogSortCriteria()
		{}

		/// <summary>
		/// Constructor which sets sortColumn
		/// </summary>
		/// <param name="sortColumn"></param>
		public AuditLogSortCriteria(string sortColumn) : base(sortColumn)
		{}

		/// <summary>
		/// Constructor which sets sortColumn and SortDirection
		/// </summary>
		/// <param name="sortColumn"></param>
		/// <param name="sortDirection"></param>
		public AuditLogSortCriteria(string sortColumn, SortDirection sortDirection)
			: base(sortColumn, sortDirection)
		{
		}
	}
}
