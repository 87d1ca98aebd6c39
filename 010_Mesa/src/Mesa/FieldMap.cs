/*
 * Pairs one target schema field, identified by object number, object type, field type and parent
 * field type or name, with a FieldExpression source that supplies its data. A map counts as mapped
 * when its source expression has a non-empty Field; a parent map holds child maps, and the mapping
 * checks and source clearing recurse into them. Constructors first seed identity from an
 * ImportObjectNew, then overlay values from a schema item, a data row or a parent map. Equality
 * and the duplicate-checking key read only identity fields, never the source.
 */
using System;
using System.Data;
using MesaUtilities;
using System.Xml.Serialization;

namespace Mesa
{
    [System.Serializable()]
	public class FieldMap : IComparable<FieldMap>, IEquatable<FieldMap>
	{
		#region FIELDS

		private FieldExpression _groupByField = new FieldExpression();
		private string _sourceData = string.Empty;
		private string _displayName = string.Empty;
		private FieldExpression _sourceField = new FieldExpression();
		private int _objectNumber = -1;
		private int _objectType = (int)SchemaObjectType.Base;
		private int _fieldType = (int)MesaFieldType.Field;
		private int _parentObjectType = (int)SchemaObjectType.Base;
		private int _parentFieldType = -1;
		private string _parentFieldName = string.Empty;
		private List_FieldMaps _childFields = new List_FieldMaps();
		private int _subType = -1;
		
		#endregion

		#region PROPERTIES
		/// <summary>
		/// This field is, and always should be, ignored during the serialization of this object!
		/// This field is only set after we've determined which table should be used for grouping other records.
		/// It's just used temporarily during processing, and can be ignored otherwise.
		/// </summary>
		[XmlIgnore()]
		public FieldExpression GroupByField { get { return _groupByField; } set { _groupByField = value; } }

		/// <summary>
		/// This field is, and always should be, ignored during the serialization of this object!
		/// This field is only set after we've selected the field to display in the preview window.
		/// It's just used temporarily during processing, and can be ignored otherwise.
		/// </summary>
		[XmlIgnore()]
		public string SampleData { get { string value = string.Empty; if( _sourceField != null ) value = _sourceField.SampleData; return value; } set { if( _sourceField == null ) _sourceField = new FieldExpression(); _sourceField.SampleData = value; } }

		/// <summary>
		/// This field is, and always should be, ignored during the serialization of this object!
		/// This field contains the resulting data value that should be used, and is always temporary.
		/// </summary>
		[XmlIgnore()]
		public string SourceData { get { if( IsMapped ) return _sourceData; else return string.Empty; } set { _sourceData = value; } }
		
		public string DisplayName { get { return _displayName; } set { _displayName = value; } }
		public FieldExpression SourceField { get { return _sourceField; } set { _sourceField = value; } }
		public int ObjectNumber { get { return _objectNumber; } set { _objectNumber = value; } }
		public int ObjectType { get { return _objectType; } set { _objectType = value; } }
		public int FieldType { get { return _fieldType; } set { _fieldType = value; } }

		public int ParentObjectType { get { return _parentObjectType; } set { _parentObjectType = value; } }
		public int ParentFieldType { get { return _parentFieldType; } set { _parentFieldType = value; } }
		public string ParentFieldName { get { return _parentFieldName; } set { _parentFieldName = value; } }
		/// <summary>
		/// The getter replaces a null list with an empty one, so callers never get null;
		/// IsParentFieldMap reads the field directly and is false for both null and empty lists.
		/// </summary>
		public List_FieldMaps ChildFields { get { if( _childFields == null ) _childFields = new List_FieldMaps(); return _childFields; } set { _childFields = value; } }

		public int SubType { get { return _subType; } set { _subType = value; } }
		/// <summary>
		/// SubTypeName and ParentFieldName share one backing field, so setting either changes both.
		/// </summary>
		public string SubTypeName { get { return this.ParentFieldName; } set { this.ParentFieldName = value; } }

		[XmlIgnore()]
		public bool IsParentFieldMap { get { return _childFields != null && _childFields.Count > 0; } }

		[XmlIgnore()]
		public bool IsUserField
		{
			get
			{
				bool isUserField = false;

				// UserFirst and UserLast count as user fields for any object type, while Name
				// counts only when the object type is User.
				switch( _fieldType )
				{
					case (int)MesaFieldType.UserFirst:
					case (int)MesaFieldType.UserLast:
						isUserField = true;
						break;
					case (int)MesaFieldType.Name:

						if( _objectType == (int)SchemaObjectType.User )
							isUserField = true;
						
						break;
				}

				return isUserField;
			}
		}

		/// <summary>
		/// A static string source also counts as mapped, since only a non-empty Field is checked;
		/// SourceData returns empty whenever this is false.
		/// </summary>
		[XmlIgnore()]
		public bool IsMapped { get { return _sourceField != null && !string.IsNullOrEmpty( _sourceField.Field ); } }

		#endregion

		public FieldMap()
		{
		}

		public FieldMap( FieldMap mapToCopyFrom )
		{
			CopyFrom( mapToCopyFrom );
		}

		/// <summary>
		/// The import object's type fills both _objectType and _parentObjectType; the other
		/// constructors run this one first through this(importObject) and then override what they
		/// need.
		/// </summary>
		public FieldMap( ImportObjectNew importObject )
		{
			if( importObject != null )
			{
				_objectNumber = importObject.ObjectNumber;
				_objectType = importObject.ObjectType;
				_parentObjectType = importObject.ObjectType;
				_parentFieldType = importObject.ParentFieldType;
			}
		}

		public FieldMap( ImportObjectNew importObject, SchemaItem field )
			: this( importObject )
		{
			if( !ReferenceEquals( field, null ) )
			{
				_fieldType = field.ItemType;
				_displayName = field.Label;
				// The schema item's object type replaces the import object's type in both fields.
				_objectType = field.ObjectType;
				_parentObjectType = field.ObjectType;
			}
		}

		public FieldMap( ImportObjectNew importObject, DataRow dr )
			: this( importObject )
		{
			if( dr != null )
			{
				// The source is read from the row's FromID and IsStatic columns; a missing or
				// unparsable MesaItemID leaves the field type as Field.
				_sourceField = new FieldExpression( dr );

				if( dr.Table.Columns.Contains( "MesaItemID" ) )
					_fieldType = MesaUtilsBase.ParseInteger( dr["MesaItemID"], (int)MesaFieldType.Field );
			}
		}

		/// <summary>
		/// A child map takes object type, object number and parent field data from its parent map,
		/// but _parentObjectType still comes from importObject, or stays Base when that is null.
		/// </summary>
		public FieldMap( ImportObjectNew importObject, FieldMap parentField )
			: this( importObject )
		{
			if( parentField != null )
			{
				_objectType = parentField._objectType;
				_objectNumber = parentField._objectNumber;
				_parentFieldType = parentField._parentFieldType;
				_parentFieldName = parentField._parentFieldName;
			}
		}

		/// <summary>
		/// Copies into the existing SourceField and ChildFields instances instead of replacing
		/// them; a null argument leaves this map unchanged, and GroupByField and SourceData are not
		/// copied.
		/// </summary>
		public void CopyFrom( FieldMap mapToCopyFrom )
		{
			if( mapToCopyFrom != null )
			{
				DisplayName = mapToCopyFrom.DisplayName;
				FieldType = mapToCopyFrom.FieldType;
				ObjectNumber = mapToCopyFrom.ObjectNumber;
				ObjectType = mapToCopyFrom.ObjectType;
				ParentObjectType = mapToCopyFrom.ParentObjectType;
				SourceField.CopyFrom( mapToCopyFrom.SourceField );
				ParentFieldType = mapToCopyFrom.ParentFieldType;
				ParentFieldName = mapToCopyFrom.ParentFieldName;
				SubType = mapToCopyFrom.SubType;
				ChildFields.CopyRange( mapToCopyFrom.ChildFields );
			}
		}

		/// <summary>
		/// The source is reset in place rather than set to null, and each child map is cleared the
		/// same way.
		/// </summary>
		public void ClearSource()
		{
			if( _sourceField == null )
				_sourceField = new FieldExpression();
			else
				_sourceField.Clear();
			
			if( IsParentFieldMap )
			{
				for( int i = 0; i < _childFields.Count; i++ )
					_childFields[i].ClearSource();
			}
		}
		
		public static bool HasFieldMappings( FieldMap fieldMap )
		{
			if( fieldMap != null )
				return fieldMap.HasFieldMappings();
			else
				return false;
		}

		public bool HasFieldMappings()
		{
			bool hasMappings = false;

			// A leaf map reports its own IsMapped, static values included; a parent map asks its
			// child list, passing its object type and true.
			if( !IsParentFieldMap )
				hasMappings = IsMapped;
			else
				hasMappings = _childFields.HasFieldMappings( _objectType, true );

			return hasMappings;
		}

		public static bool ValidSourceField( FieldMap fieldToTest )
		{
			return( fieldToTest != null && fieldToTest.IsMapped );
		}

		public static bool ValidSourceField( FieldExpression fieldToTest )
		{
			return( fieldToTest != null && !string.IsNullOrEmpty( fieldToTest.Field ) );
		}

		/// <summary>
		/// True only for a non-empty, non-static source on a field type that is not Link,
		/// RowFilter, UserLast, UserFirst or a virtual field.
		/// </summary>
		public static bool ValidRequiredField( FieldMap fieldToTest )
		{
			bool validRequired = false;
			
			if( fieldToTest != null &&
				!string.IsNullOrEmpty( fieldToTest.SourceField.Field ) &&
				!fieldToTest.SourceField.IsStaticString )
			{
				switch( fieldToTest._fieldType )
				{
					case (int)MesaFieldType.Link:
					case (int)MesaFieldType.RowFilter:
					case (int)MesaFieldType.UserLast:
					case (int)MesaFieldType.UserFirst:
						validRequired = false;
						break;
					default:
						validRequired = !MesaUtilsBase.IsVirtualField( fieldToTest._fieldType );
						break;
				}
			}

			return validRequired;
		}

		/// <summary>
		/// Example: with one child mapped to a column, one mapped to a static string and one
		/// unmapped, this returns 2 when includeStaticFields is true and 1 when it is false.
		/// </summary>
		public int GetMappedChildCount( bool includeStaticFields )
		{
			int count = 0;

			if( _childFields != null )
			{
				FieldMap fieldMap = null;
				
				for( int i = 0; i < _childFields.Count; i++)
				{
					fieldMap = _childFields[i];

					if( fieldMap != null &&
						fieldMap.IsMapped &&
						( includeStaticFields || !fieldMap._sourceField.IsStaticString ) )
					{
						count++;
					}
				}
			}

			return count;
		}

		public int CompareTo( FieldMap obj )
		{
			// Orders by display name with a case-sensitive, culture-aware string comparison.
			return this.DisplayName.CompareTo( obj.DisplayName );
		}

		public bool Equals( FieldMap obj )
		{
			// Object number and source are ignored, so maps from two objects of the same type and
			// field type are equal.
			return( IsSameType( obj ) && obj._fieldType == this._fieldType && obj._parentObjectType == this._parentObjectType );
		}

		public bool IsSameType( FieldMap mapToCompare )
		{
			bool isSameType = false;

			if( mapToCompare != null && mapToCompare._objectType == this._objectType )
			{
				// A positive parent field type on either side decides the match: types 5 and 0
				// give false even when the parent names agree; only when neither is positive are
				// the names compared.
				if( this._parentFieldType > 0 || mapToCompare._parentFieldType > 0 )
					isSameType = ( mapToCompare._parentFieldType == this._parentFieldType );
				else
					isSameType = MesaUtilsBase.StringsAreEqual( mapToCompare._parentFieldName, this._parentFieldName );
			}
			
			return isSameType;
		}

		public override string ToString()
		{
			// A static source shows in quotes, for example Phone - "n/a".
			if( IsMapped )
                return string.Format( "{0} - {1}", _displayName, _sourceField.SourceDisplay );
			else
				return _displayName;
		}

		/// <summary>
		/// Builds the key ",parentObjectType,parentItemType,itemType", writing -1 for a parent
		/// field type that is not positive. For a Company field on a Contact, or a City field on a
		/// Company, the parent field type moves into the item slot and the parent slot becomes -1,
		/// so parent type P gives ",X,-1,P".
		/// </summary>
		public string ToDupeCheckingArgs()
		{
			int thisItemType = _fieldType;
			int thisParentItemType = -1;
			
			if( _parentFieldType > 0 )
				thisParentItemType = _parentFieldType;

			// VERY AD-HOC!
			if( _objectType == (int)SchemaObjectType.Contact && thisItemType == (int)MesaFieldType.Company )
			{
				thisItemType = thisParentItemType;
				thisParentItemType = -1;
			}
			else if( _objectType == (int)SchemaObjectType.Company && thisItemType == (int)MesaFieldType.City )
			{
				thisItemType = thisParentItemType;
				thisParentItemType = -1;
			}
			// END AD-HOC

			return string.Format( ",{0},{1},{2}", _parentObjectType, thisParentItemType, thisItemType );
		}
	}
}
