using System;
using System.Collections.Generic;
using System.Text;
using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Defines sort criteria allowed to be passed to search methods
	/// </summary>
	[Serializable()]
	public class TorlaroSortCriteria
	{
		#region class members

		private string _sortColumn = string.Empty;
		private SortDirection _sortDirection = SortDirection.Ascending;

		#endregion

		#region Properties
		/// <summary>
		/// Returns collection of valid column names that may be sorted on.  
		/// This collection may be searched in order to validate a given column name/
		/// 
		/// Valid Column names should be returned in all lower case.
		/// </summary>
		public virtual string[] VALIDCOLUMNS
		{
			// An empty list means every non-empty column name is accepted.
			get { return new string[0]; }
		}

		/// <summary>
		/// Column which criteria will be sorted on
		/// </summary>
		public string SortColumn
		{
			get { return _sortColumn; }
			set { _sortColumn = value; }
		}

		/// <summary>
		/// Direction (ascending/descending) which sorting will be performed
		/// </summary>
		public SortDirection SortDirection
		{
			get { return _sortDirection; }
			set { _sortDirection = value; }
		}

		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public TorlaroSortCriteria()
		{
		}

		/// <summary>
		/// Constructor which sets sortColumn
		/// </summary>
		/// <param name="sortColumn"></param>
		public TorlaroSortCriteria(string sortColumn) : this(sortColumn, SortDirection.Ascending)
		{	}

		/// <summary>
		/// Constructor which sets sortColumn and SortDirection
		/// </summary>
		/// <param name="sortColumn"></param>
		/// <param name="sortDirection"></param>
		public TorlaroSortCriteria(string sortColumn, SortDirection sortDirection)
		{
			_sortColumn = sortColumn;
			_sortDirection = sortDirection;
		}

		#region Static Utilities

		/// <summary>
		/// Returns valid SQL sortcommand clause from a list of Sort Criteria.  If no data is returned, its up to calling procedures to 
		/// determine default sort behavior. 
		/// 
		/// A valid sort command clause begins with "ORDER BY"
		/// </summary>
		/// <param name="sortCriteria"></param>
		/// <returns></returns>
		public static string GetSqlSortCommand<T>(List<T> sortCriteria)
			where T : TorlaroSortCriteria
		{
			StringBuilder cmd = new StringBuilder();

			if (sortCriteria != null)
			{
				TorlaroSortCriteria criteria = null;

				for (int i = 0; i < sortCriteria.Count; i++)
				{
					criteria = sortCriteria[i];

					// The column is both checked against the valid names and limited to letters,
					// digits, '_' and '.' before being placed in the SQL text.
					if (IsValid(criteria) && IsSafeColumnName(criteria.SortColumn))
					{
						if (cmd.Length == 0)
							cmd.Append("ORDER BY ");
						else
							cmd.Append(", ");

						cmd.Append(criteria.SortColumn);

						if (criteria.SortDirection == SortDirection.Descending)
							cmd.Append(" DESC");

					}
				}
			}

			return cmd.ToString();
		}

		/// <summary>
		/// Returns true if the column name holds only letters, digits, underscores and dots.
		/// </summary>
		/// <param name="columnName"></param>
		/// <returns></returns>
		private static bool IsSafeColumnName(string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
				return false;

			foreach (char c in columnName)
			{
				// char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII.
				if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
					return false;
			}

			return true;
		}

		/// <summary>
		/// Validates if the specified criteria is valid.  Validation is only performed vs SortColumn values.
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public static bool IsValid(TorlaroSortCriteria criteria)
		{
			if (criteria != null)
				return criteria.IsValidColumn(criteria.SortColumn);

			return false;
		}

		/// <summary>
		/// Validates if specified column name is valid.  Validation is done vs VALIDCOLUMNS property.
		/// </summary>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public bool IsValidColumn(string columnName)
		{
			if (!string.IsNullOrEmpty(columnName))
			{
				//if valid columns not specified, return true for all
				if (VALIDCOLUMNS == null || VALIDCOLUMNS.Length == 0)
				{
					return true;
				}
				else
				{
					//if in columns collection
					if (Array.IndexOf<string>(VALIDCOLUMNS, columnName.ToLower()) >= 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true if sort criteria collection contains a criteria with specified column name.
		/// </summary>
		/// <param name="sortCriteria"></param>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public static bool Contains<T>(List<T> sortCriteria, string columnName)
			where T : TorlaroSortCriteria
		{
			if(sortCriteria != null && sortCriteria.Count > 0)
			{
				// The first item's valid column list decides whether the name can match at all.
				TorlaroSortCriteria criteria = sortCriteria[0];
				if(!criteria.IsValidColumn(columnName))
					return false;

				for(int i = 0; i < sortCriteria.Count; i++)
				{
					criteria = sortCriteria[i];
					if(IsValid(criteria) && MesaUtilsBase.StringsAreEqual(criteria.SortColumn, columnName))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Convert criteria collection to concatenated Col:sortDirection representation.  
		/// Col names are separated by a '|'.  
		/// sortDirection is an integer representation of the SortDirection enumeration (0=asc,1=desc).
		/// </summary>
		/// <param name="sortCriteria"></param>
		/// <returns></returns>
		public static string ToArgs<T>(List<T> sortCriteria)
			where T : TorlaroSortCriteria
		{
			StringBuilder args = new StringBuilder();

			if (sortCriteria != null)
			{
				TorlaroSortCriteria criteria = null;

				for (int i = 0; i < sortCriteria.Count; i++)
				{
					criteria = sortCriteria[i];

					if (IsValid(criteria))
					{
						if (args.Length > 0) args.Append("|");
						// Example: name ascending and username descending give
						// "name:0|username:1".
						args.AppendFormat("{0}:{1}", criteria.SortColumn, (int)criteria.SortDirection);
					}
				}
			}

			return args.ToString();
		}

		/// <summary>
		/// Convert concatenated Col:sortDirection representation to criteria collection.  
		/// Col names are separated by a '|'.  
		/// sortDirection is an integer representation of the SortDirection enumeration (0=asc,1=desc).
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static List<T> FromArgs<T>(string args)
			where T : TorlaroSortCriteria, new()
		{
			List<T> sortCriteria = null;

			if (!string.IsNullOrEmpty(args))
			{
				string[] criteria = args.Split('|');
				if (criteria != null && criteria.Length > 0)
				{
					sortCriteria = new List<T>(criteria.Length);

					string currentCriteriaString = string.Empty;
					string[] currentCriteriaArgs = null;
					T currentCriteria = null;

					for (int i = 0; i < criteria.Length; i++)
					{
						currentCriteriaString = criteria[i];
						currentCriteriaArgs = currentCriteriaString.Split(':');
						// Entries without exactly one ':' are skipped, as are invalid columns.
						if (currentCriteriaArgs != null && currentCriteriaArgs.Length == 2)
						{
							currentCriteria = new T();
							currentCriteria.SortColumn = currentCriteriaArgs[0];
							currentCriteria.SortDirection = MesaUtilsBase.ParseEnumerator<SortDirection>(currentCriteriaArgs[1], SortDirection.Ascending);

							if (IsValid(currentCriteria))
								sortCriteria.Add(currentCriteria);
						}
					}

					// Null, not an empty list, is returned when nothing valid was parsed.
					if (sortCriteria.Count == 0)
						sortCriteria = null;
				}
			}

			return sortCriteria;
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(_sortColumn);
			if (builder.Length > 0) builder.Append(" - ");
			builder.Append(_sortDirection);

			return builder.ToString();
		}

		#endregion
	}
}
