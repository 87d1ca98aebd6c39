using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Mesa
{
	/// <summary>
	/// Two expressions are equal when Field, TableName, ParentTable, GroupByValue and
	/// IsStaticString match. Display names, sample data, sort direction and child fields play no
	/// part.
	/// </summary>
	[System.Serializable()]
	public class FieldExpression : IEquatable<FieldExpression>, IComparable<FieldExpression>
	{
		#region FIELDS
		private string _tableName = string.Empty;
		private string _displayName = string.Empty;
		private bool _canSort = true;
		private Type _dataType = typeof( string );
		private List<FieldExpression> _childFields = new List<FieldExpression>();
		#endregion
		
		#region PROPERTIES
		/// <summary>
		/// This is the data portion of the expression.  
		/// If IsStaticString is true, this will contain the static text.
		/// If IsStaticString is false, this would contain the field name or full expression.
		/// </summary>
		public string Field { get; set; }

		/// <summary>
		/// If IsStaticString is false, then this property would contain the table name.
		/// If this value is empty, then it will default to the primary table.
		/// </summary>
		public string TableName
		{
			get
			{
				// A blank table name reads as "ImportTable". Because Equals compares through this
				// property, an expression with no table set equals one whose table is explicitly
				// "ImportTable".
				if( string.IsNullOrEmpty( _tableName ) )
					return "ImportTable";
				else
					return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}

		/// <summary>
		/// This is the table name to use for the UI.  It will be the same as the TableName, 
		/// unless there is already a field with the same display name for a different table. 
		/// If that is the case, then it is used to avoid confusion by adding a number to the 
		/// end to differentiate between the tables.  For example, if you imported data with
		/// two Company Name columns, one for the Contact Owner and one for the Company, then 
		/// when you select a field in the mapping screen, it will give you both fields.  The 
		/// second field with the same display name will have a TableDisplayName of 
		/// '[TABLENAME (2)]' in order to differentiate them for the user.
		/// </summary>
		public string TableDisplayName { get; set; }

		/// <summary>
		/// This is the display name to use for the UI.  If its value is String.Empty, then it will just return the Field property value.
		/// </summary>
		public string DisplayName
		{
			get
			{
				// Falls back to Field, so this is null while Field is null and no display name has
				// been set.
				if( string.IsNullOrEmpty( _displayName ) )
					return Field;
				else
					return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		/// <summary>
		/// This is the optional description that can be used to explain more about a custom field expression.
		/// </summary>
		public string Description { get; set; }

		[XmlIgnore()]
		public bool SortDescending { get; set; }

		[XmlIgnore()]
		public string SourceDisplay
		{
			get
			{
				string source = string.Empty;

				if( !string.IsNullOrEmpty( Field ) )
				{
					// Static text is shown in double quotes so it can't be mistaken for a column.
					// For example, static "N/A" displays as "N/A" with the quotes included. A null
					// or empty Field always gives an empty string.
					if( IsStaticString )
						source = string.Format( "\"{0}\"", Field );
					else
						source = DisplayName;

				}

				return source;
			}
		}

		/// <summary>
		/// This field is never serialized out because it does not get inserted into the query for SQL. 
		/// It's only set after it's read in from the database with the SourceID field.
		/// </summary>
		[XmlIgnore()]
		public bool IsMapped { get; set; }

		[XmlIgnore()]
		public string SampleData { get; set; }

		[XmlIgnore()]
		public bool CanSort { get { return _canSort; } set { _canSort = value; } }

		[XmlIgnore()]
		public Type DataType { get { return _dataType; } set { _dataType = value; } }

		/// <summary>
		/// This field is currently only used for sorting a grouped column source field.  For example, if you 
		/// want to combine two fields, combine them, create a calc column, group by them.. you would use this to sort.
		/// </summary>
		public string ParentTable { get; set; }

		public string GroupByValue { get; set; }

		/// <summary>
		/// This field is currently only used for sorting a grouped column source field.
		/// </summary>
		public List<FieldExpression> ChildFields { get { if( _childFields == null ) _childFields = new List<FieldExpression>(); return _childFields; } set { _childFields = value; } }

		/// <summary>
		/// If the TableName belongs to the primary table, and the Field value is a Date, DateTime, or Variant field, this 
		/// property indicates whether the tables came from an online database, and therefore uses Universal Coordinated Time.
		/// If it does use this option, then the date will be displayed in the details tree (and list).  If not, then the 
		/// date will be read as-is.
		/// </summary>
		public bool IsUtcDate { get; set; }

		public bool IsStaticString { get; set; }

		[XmlIgnore()]
		public bool IsParentSourceField { get { return _childFields != null && _childFields.Count > 0; } }

		#endregion

		public FieldExpression()
		{
		}

		public FieldExpression( string fieldName )
		{
			Field = fieldName;
		}

		public FieldExpression( DataRow dr )
		{
			if( dr != null )
			{
				// Both columns are optional. A row without "FromID" leaves Field null, which makes
				// the expression unmapped.
				if( dr.Table.Columns.Contains( "FromID" ) )
					Field = MesaUtilities.MesaUtilsBase.ParseString( dr["FromID"] );
				
				if( dr.Table.Columns.Contains( "IsStatic" ) )
					IsStaticString = MesaUtilities.MesaUtilsBase.ParseBoolean( dr["IsStatic"], false );
			}
		}

		public FieldExpression( DataColumn sourceColumn )
		{
			if( sourceColumn != null )
			{
				// Sets the column's own table, so TableDisplayName starts out equal to the table
				// name.
				SetFieldValue( sourceColumn.ColumnName, sourceColumn.Table.TableName, sourceColumn.Caption );

				_dataType = sourceColumn.DataType;
			}
		}

		public FieldExpression( FieldExpression expressionToCopy )
		{
			CopyFrom( expressionToCopy );
		}

		public override bool Equals( object obj )
		{
			return Equals( obj as FieldExpression );
		}

		public override int GetHashCode()
		{
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode( Field ?? string.Empty ) ^ IsStaticString.GetHashCode();
		}

		public bool Equals( FieldExpression field )
		{
			bool isEqual = false;

			if( field != null &&
				MesaUtilities.MesaUtilsBase.StringsAreEqual( Field, field.Field ) &&
				MesaUtilities.MesaUtilsBase.StringsAreEqual( TableName, field.TableName ) &&
				MesaUtilities.MesaUtilsBase.StringsAreEqual( ParentTable, field.ParentTable ) &&
				MesaUtilities.MesaUtilsBase.StringsAreEqual( GroupByValue, field.GroupByValue ) &&
				IsStaticString == field.IsStaticString )
			{
				isEqual = true;
			}

			return isEqual;
		}

		public int CompareTo( FieldExpression field )
		{
			return FieldExpression.SortByValue( this, field );
		}

		public static int SortByName( FieldExpression field1, FieldExpression field2 )
		{
			if(field1 == null)
			{
				if(field2 == null)
					return 0;
				else
					return -1;
			}
			else if(field2 == null)
			{
				return 1;
			}

			// Compares the raw display names case-insensitively, ignoring the fallback to Field.
			// Entries with no explicit display name therefore compare as null and sort first.
			// Nulls sort before non-null entries.
			return String.Compare(field1._displayName, field2._displayName, true);
		}

		public static int SortByValue(FieldExpression field1, FieldExpression field2)
		{
			int compareResult = 0;

			if( field1 == null )
			{
				if( field2 == null )
					return 0;
				else
					return -1;
			}
			else if( field2 == null )
			{
				return 1;
			}

			// Order is table name (case-insensitive, raw value), then Field (case-sensitive). On a
			// tie, static text sorts before a column reference.
			compareResult = string.Compare( field1._tableName, field2._tableName, true );

			if( compareResult == 0 )
			{
				compareResult = string.Compare( field1.Field, field2.Field );

				if( compareResult == 0 )
				{
					if(field1.IsStaticString != field2.IsStaticString)
					{
						if( field1.IsStaticString )
							compareResult = -1;
						else
							compareResult = 1;
					}
				}
			}

			return compareResult;
		}

		public void CopyFrom( FieldExpression expressionToCopy )
		{
			if( expressionToCopy == null )
			{
				Clear();
				return;
			}

			Field = expressionToCopy.Field;
			IsStaticString = expressionToCopy.IsStaticString;
			// Copies the raw table and display names so the "ImportTable" and Field fallbacks are
			// not baked into the copy. A blank source stays blank.
			TableName = expressionToCopy._tableName;
			TableDisplayName = expressionToCopy.TableDisplayName;
			DisplayName = expressionToCopy._displayName;
			SortDescending = expressionToCopy.SortDescending;
			IsMapped = expressionToCopy.IsMapped;
			SampleData = expressionToCopy.SampleData;
			ParentTable = expressionToCopy.ParentTable;
			GroupByValue = expressionToCopy.GroupByValue;
			IsUtcDate = expressionToCopy.IsUtcDate;
			Description = expressionToCopy.Description;
			_dataType = expressionToCopy._dataType;
			_canSort = expressionToCopy._canSort;

			if( expressionToCopy._childFields == null )
				_childFields = new List<FieldExpression>();
			else
				_childFields = new List<FieldExpression>( expressionToCopy._childFields );
		}

		public void Clear()
		{
			Field = string.Empty;
			IsStaticString = false;
			TableName = string.Empty;
			TableDisplayName = string.Empty;
			DisplayName = string.Empty;
			SortDescending = false;
			IsMapped = false;
			SampleData = string.Empty;
			_childFields = new List<FieldExpression>();
			ParentTable = string.Empty;
			GroupByValue = string.Empty;
			IsUtcDate = false;
		}

		public void SetStaticValue( string value )
		{
			// Clearing first ensures static text carries no table, display name or grouping left
			// over from an earlier mapping.
			Clear();
			Field = value;
			IsStaticString = true;
		}

		public void SetFieldValue( string value )
		{
			// Clears before setting, so any previous table name reverts to the "ImportTable"
			// default.
			Clear();
			Field = value;
			IsStaticString = false;
		}
		
		/// <summary>
		/// Unlike the single-argument overload, this does not Clear. Sort direction, sample data,
		/// grouping and children from before are kept.
		/// </summary>
		public void SetFieldValue(string value, string tableName, string displayName )
		{
			Field = value;
			TableName = tableName;
			TableDisplayName = tableName;
			DisplayName = displayName;
			IsStaticString = false;
		}
	}
}
