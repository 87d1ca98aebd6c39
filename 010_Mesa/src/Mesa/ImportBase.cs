using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// ImportObject is being replaced by ImportObjectNew, it will fully support the new FieldMap properties, including source columns 
	/// that have been concatenated.
	/// </summary>
	[System.Serializable()]
	public class ImportObject
	{
		#region FIELDS
		
		/// <summary>
		/// Starts at 0 here, while FieldMap's parent field type starts at -1.
		/// FieldMap.ToDupeCheckingArgs treats both as "no parent".
		/// </summary>
		protected int _objectNumber = -1;
		protected int _objectType = (int)SchemaObjectType.Base;
		protected int _parentFieldType = 0;
		protected List_FieldMaps _fieldMappings = new List_FieldMaps();
		protected List_FieldMaps _propertyMappings = new List_FieldMaps();
		protected RequiredFields requiredFields = new RequiredFields();
		protected DuplicateChecking _duplicateOptions = new DuplicateChecking();
		private List<ImportObject> _linkedObjects = new List<ImportObject>();
		protected bool _showInList = true;
		protected Guid _columnId = Guid.Empty;
		
		#endregion

		#region PROPERTIES
		
		public int ObjectNumber { get { return _objectNumber; } set { _objectNumber = value; } }
		public int ObjectType { get { return _objectType; } set { _objectType = value; } }
		public int ParentFieldType { get { return this._parentFieldType; } set { this._parentFieldType = value; } }
		public List_FieldMaps FieldMappings { get { return _fieldMappings; } set { _fieldMappings = value; } }
		/// <summary>
		/// Kept out of saved settings. Only FieldMappings is written.
		/// </summary>
		[XmlIgnore()]
		public List_FieldMaps PropertyMappings { get { return _propertyMappings; } set { _propertyMappings = value; } }
		[XmlIgnore()]
		public RequiredFields RequiredFields { get { return this.requiredFields; } set { this.requiredFields = value; } }
		[XmlIgnore()]
		[Obsolete( "No longer used.  Moved to mapping object.  Still available for deserialization of legacy import settings files.", false )]
		public DuplicateChecking DuplicateOptions { get { return _duplicateOptions; } set { _duplicateOptions = value; } }
		[XmlIgnore()]
		[Obsolete( "No longer used.  Still available for deserialization of legacy import settings files.", false)]
		public List<ImportObject> LinkedObjects { get { return _linkedObjects; } set { _linkedObjects = value; } }
		[XmlIgnore()]
		[Obsolete( "No longer used.  Still available for deserialization of legacy import settings files.", false)]
		public bool ShowInList { get { return _showInList; } set { _showInList = value; } }
		[XmlIgnore()]
		public Guid ColumnId { get { return this._columnId; } set { this._columnId = value; } }
		
		#endregion
		
		/// <summary>
		/// Not part of saved settings. It is carried across only by CopyFromBase.
		/// </summary>
		[XmlIgnore()]
		internal string _findExistingKeys = string.Empty;

		/// <summary>
		/// Class constructor
		/// </summary>
		public ImportObject()
		{
		}
	}
	
	/// <summary>
	/// This is an update to the ImportObject class in order to support the new FieldMap 
	/// class, and will eventually replace the ImportObject class.
	/// </summary>
	[System.Serializable()]
	public class ImportObjectNew : ImportObject, IEquatable< ImportObjectNew >
	{
		#region FIELDS
		private string _parentFieldName = string.Empty;
		private FieldExpression _groupByField = null;
		private string _tableName = string.Empty;
		#endregion

		#region PROPERTIES
		public string ParentFieldName { get { return _parentFieldName; } set { _parentFieldName = value; } }

		/// <summary>
		/// This is used for OTHER/CHILD objects (not PRIMARY), to indicate which table the 
		/// objects should be linked to (when multiple objects of the same type are put through this import object).
		/// </summary>
		public FieldExpression GroupByField { get { return _groupByField; } set { _groupByField = value; } }

		/// <summary>
		/// This is equivalent to the ImportTable object's MesaObjectName property.
		/// </summary>
		public string TableName { get { if( string.IsNullOrEmpty( _tableName ) ) return "ImportTable"; else return _tableName; } set { _tableName = value; } }

		/// <summary>
		/// This can be used to keep track of this object when new tables are generated dynamically.
		/// </summary>
		public string DefaultName { get; set; }

		#endregion

		public ImportObjectNew()
		{
		}

		/// <summary>
		/// Constructor that copies from a legacy ImportObject
		/// </summary>
		/// <param name="copyObject"></param>
		public ImportObjectNew( ImportObject copyObject )
		{
			CopyFromBase( copyObject );
		}

		public ImportObjectNew( ImportObjectNew copyObject )
		{
			CopyFrom( copyObject );
		}
		
		/// <summary>
		/// This method goes through our field mappings to build a list of required fields based on 
		/// the source fields that are mapped to the Required fields.
		/// </summary>
		public void CheckRequiredFields( ImportTables tableList )
		{
			// Builds the list only once. If any required fields already exist, nothing is rebuilt,
			// so call RequiredFields.Clear first to rebuild after the mappings change.
			if( !requiredFields.HasRequiredFields )
			{
				FieldMap map = null;
				FieldExpression field = null;
				FieldMap nameMap = null;

				for( int i = 0; i < _fieldMappings.Count; i++ )
				{
					map = _fieldMappings[i];

					if( map.IsMapped && FieldMap.ValidRequiredField( map ) )
					{
						// Works on a copy so that blanking GroupByValue leaves the mapping's own
						// source untouched.
						field = new FieldExpression( map.SourceField );
						field.GroupByValue = string.Empty;

						// For companies, the Name field must be present (AND). Every other mapped
						// field is an alternative (OR).
						if( this._objectType == (int)SchemaObjectType.Company && map.FieldType == (int)MesaFieldType.Name )
						{
							nameMap = map;
							this.requiredFields.AndFields.Add( field );
						}
						else
						{
							this.requiredFields.OrFields.Add( field );
						}
					}
				}
				
				// VERY AD-HOC
				if( this._objectType == (int)SchemaObjectType.Company && nameMap == null )
				{
					// Invalid object! Clear all import information, so it doesn't save it
					this._fieldMappings.Clear();
					this.requiredFields.Clear();
					this._groupByField = null;
				}
				else if( this._groupByField != null )
				{
					if( tableList != null &&
						string.IsNullOrEmpty( this._groupByField.ParentTable ) == false &&
						MesaUtilsBase.StringsAreEqual( this._groupByField.TableName, this._groupByField.ParentTable ) == false  )
					{
						// These can be different tables, and if they are we need to include the ID from 
						// the base table in the primary key and the required fields.
						ImportLink link = tableList.GetLink( this._groupByField.TableName, this._groupByField.ParentTable );
						
						// When the group-by table and its parent differ, the linking table's
						// primary column becomes required too.
						if( link != null )
						{
							FieldExpression fe = new FieldExpression();
							fe.Field = link.ChildTable.PrimaryColumn;
							fe.TableName = link.ChildTable.TableName;
							this.requiredFields.AndFields.Add( fe );
						}
					}
					
					// The group-by expression itself is added, not a copy, and only when both
					// Field and GroupByValue are set.
					if( string.IsNullOrEmpty( this._groupByField.Field ) == false && string.IsNullOrEmpty( this._groupByField.GroupByValue ) == false )
						this.requiredFields.AndFields.Add( this._groupByField );
				}
				// END AD-HOC
			}
		}

		public bool Equals( ImportObjectNew compareObj )
		{
			return( compareObj != null && compareObj._objectNumber == this._objectNumber );
		}

		public void CopyFromBase( ImportObject copyObject )
		{
			if( copyObject != null )
			{
				_objectNumber = copyObject.ObjectNumber;
				_objectType = copyObject.ObjectType;
				_parentFieldType = copyObject.ParentFieldType;
				_columnId = copyObject.ColumnId;
				_findExistingKeys = copyObject._findExistingKeys;
				// Fresh lists, so later adds or removes on one object do not affect the other.
				_propertyMappings = new List_FieldMaps( copyObject.PropertyMappings );
				_fieldMappings = new List_FieldMaps( copyObject.FieldMappings );
				
				this.requiredFields = new RequiredFields( copyObject.RequiredFields );
			}
			else
			{
				Clear();
			}
		}

		public void CopyFrom( ImportObjectNew copyObject )
		{
			if( copyObject != null )
			{
				CopyFromBase( copyObject );
				_tableName = copyObject._tableName;
				_parentFieldName = copyObject._parentFieldName;
				DefaultName = copyObject.DefaultName;
				// The group-by expression is shared by reference. Editing it through the copy also
				// changes the original.
				_groupByField = copyObject._groupByField;
			}
			else
			{
				Clear();
			}
		}

		public void Clear()
		{
			// Clear sets ObjectNumber to 0, not the -1 a new instance starts with.
			_objectNumber = 0;
			_objectType = (int)SchemaObjectType.Base;
			_parentFieldType = 0;
			_columnId = Guid.Empty;
			_tableName = string.Empty;
			_groupByField = null;
			_findExistingKeys = string.Empty;
			// The lists are emptied in place, so any other holder of the same list instance sees
			// them emptied as well.
			_propertyMappings.Clear();
			_fieldMappings.Clear();
			this._duplicateOptions.Clear();
			this.requiredFields.Clear();
		}

		public static bool HasFieldMappings( ImportObjectNew importObject )
		{
			if( importObject != null )
				return importObject.HasFieldMappings();
			else
				return false;
		}

		public bool HasFieldMappings()
		{
			return this.HasFieldMappings( true );
		}

		public bool HasFieldMappings( bool includeStaticValues )
		{
			if( _fieldMappings != null )
				return _fieldMappings.HasFieldMappings( _objectType, includeStaticValues );
			else
				return false;
		}

		/// <summary>
		/// Keeps the list ordered by DisplayName using string.Compare. The same instance is never
		/// added twice if it is met before the insertion point. For example, inserting "Email" into
		/// ["Address", "Phone"] puts it at index 1. On an empty list the map is added first, and
		/// the loop then stops on its own reference.
		/// </summary>
		public void InsertFieldMap( FieldMap fieldMap )
		{
			if( fieldMap != null )
			{
				if( _fieldMappings.Count == 0 )
					_fieldMappings.Add( fieldMap );

				for( int i = 0; i < _fieldMappings.Count; i++ )
				{
					if( object.ReferenceEquals( _fieldMappings[i], fieldMap ) )
					{
						break;
					}
					else if( string.Compare( _fieldMappings[i].DisplayName, fieldMap.DisplayName ) > 0 )
					{
						_fieldMappings.Insert( i, fieldMap );
						break;
					}
					else if( i == _fieldMappings.Count - 1 )
					{
						_fieldMappings.Add( fieldMap );
						break;
					}
				}
			}
		}

		public FieldMap FindSimilarField( FieldMap mapToFind )
		{
			return ImportObjectNew.FindSimilarField( _objectNumber, _fieldMappings, mapToFind );
		}
		
		public static FieldMap FindSimilarField( int objectNumber, List_FieldMaps fieldMaps, FieldMap mapToFind )
		{
			FieldMap foundField = null;
			
			// For a map from another object, this returns the first map of the same field type belonging
			// to any other object of the same object type. Otherwise the map is looked up with the list's
			// IndexOf.
			if( mapToFind != null && mapToFind.ObjectNumber != objectNumber )
			{
				FieldMap fieldMap = null;
				
				for( int i = 0; i < fieldMaps.Count; i++ )
				{
					fieldMap = fieldMaps[i];
					
					if( fieldMap.ObjectNumber != objectNumber && fieldMap.ObjectType == mapToFind.ObjectType && fieldMap.FieldType == mapToFind.FieldType )
					{
						foundField = fieldMap;
						break;
					}
				}
			}
			else
			{
				int mapIndex = fieldMaps.IndexOf( mapToFind );
				
				if( mapIndex >= 0 )
					foundField = fieldMaps[ mapIndex ];
			}

			return foundField;
		}
		
		public FieldMap FindMappedNameField()
		{
			return FindMappedField( (int)MesaFieldType.Name );
		}

		public FieldMap FindMappedField( int fieldType )
		{
			if( _fieldMappings != null )
			{
				FieldMap fieldMap = null;
				
				for( int i = 0; i < _fieldMappings.Count; i++ )
				{
					fieldMap = _fieldMappings[i];
					
					// Unmapped entries of the same field type are skipped. The first mapped one is
					// returned.
					if( fieldMap.IsMapped && fieldMap.FieldType == fieldType )
						return fieldMap;
				}
			}
			
			return null;
		}
	}

	[Serializable]
	public class ImportColumnError
	{
		public ImportColumnErrorType ErrorType { get; set; }
		public string ColumnName { get; set; }
		public List<int> ColumnIndices { get; set; }

		public ImportColumnError()
		{
		}
	}

	[Serializable]
	public class ImportDataError
	{
		private List<int> _recordIDs = new List<int>();

		public ImportDataErrorType ErrorType { get; set; }
		public FieldMap StaticField { get; set; }
		public string ColumnName { get; set; }
		public List<int> RecordIDs { get { if( _recordIDs == null ) _recordIDs = new List<int>(); return _recordIDs; } set { _recordIDs = value; } }

		public static int GetLastIndexInRange( ImportDataError error, int startIndex )
		{
			if( error == null )
				throw new ArgumentNullException( "error" );

			if( startIndex < 0 || startIndex >= error.RecordIDs.Count )
				throw new ArgumentOutOfRangeException( "startIndex" );

			int index = startIndex;

			// Walks forward while IDs are consecutive and returns the end of that run. For
			// example, with [4, 5, 6, 9], start 0 gives 2 and start 3 gives 3. The IDs are
			// expected in ascending order.
			while( index + 1 < error.RecordIDs.Count && error.RecordIDs[ index ] + 1 == error.RecordIDs[ index + 1 ] )
				index++;

			return index;
		}
	}

	/// <summary>
	/// This is the import settings object!
	/// </summary>
	[System.Serializable()]
	public class ImportWizard_Settings
	{
		/// <summary>
		/// Both lists are null until filled. Created stays DateTime.MinValue until set.
		/// </summary>
		public List<ImportObject> List_ImportObjects = null;
		public List<ObjectLink> List_ObjectLinks = null;
		public Guid Guid = Guid.Empty;
		public string Name = String.Empty;
		public string Description = String.Empty;
		public DateTime Created = DateTime.MinValue;
		public bool Is_Public = true;
	}
}
