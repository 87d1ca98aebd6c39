using System;
using System.Collections.Generic;
namespace Mesa
{
	/// <summary>
	/// Field-map list that can copy, sort on insert, and search nested parent maps.
	/// </summary>
	[Serializable()]
	public class List_FieldMaps : List<FieldMap>
	{
		public List_FieldMaps()
		{ }
		public List_FieldMaps(IEnumerable<FieldMap> collection)
		{
			CopyRange(collection);
		}
		public List_FieldMaps(int capacity)
			: base(capacity)
		{ }

		/// <summary>
		/// Adds copies of the FieldMaps found in the IEnumerable collection.
		/// </summary>
		/// <param name="collection"></param>
		public void CopyRange(IEnumerable<FieldMap> collection)
		{
			if (collection != null)
			{
				foreach (FieldMap map in collection)
				{
					this.AddCopy(map);
				}
			}
		}

		/// <summary>
		/// Creates a copy of the passed in FieldMap and returns it, after appending it to the internal list.
		/// </summary>
		/// <param name="mapToCopy"></param>
		/// <returns></returns>
		public FieldMap AddCopy(FieldMap mapToCopy)
		{
			FieldMap newMap = new FieldMap(mapToCopy);
			this.Add(newMap);
			return newMap;
		}

		/// <summary>
		/// Adds the passed in FieldMap to this list in a sorted order based on CompareTo().
		/// </summary>
		/// <param name="mapToAdd"></param>
		public void InsertField(FieldMap mapToAdd)
		{
			if (mapToAdd != null)
			{
				bool success = false;

				FieldMap currField = null;
				for (int i = 0; i < this.Count; i++)
				{
					currField = this[i];
					if (currField.CompareTo(mapToAdd) > 0)
					{
						success = true;
						this.Insert(i, mapToAdd);
						break;
					}
				}

				if (!success)
					this.Add(mapToAdd);
			}
		}

		/// <summary>
		/// Creates a copy of the passed in FieldMap and returns it, after inserting it into the list in a sorted order.
		/// </summary>
		/// <param name="mapToCopy"></param>
		/// <returns></returns>
		public FieldMap InsertCopy(FieldMap mapToCopy)
		{
			FieldMap newMap = null;
			if (mapToCopy != null)
			{
				newMap = new FieldMap(mapToCopy);
				this.InsertField(newMap);
			}
			return newMap;
		}

		/// <summary>
		/// Returns true/false whether or not the passed in FieldMap can be found.
		/// </summary>
		/// <param name="mapToFind"></param>
		/// <returns></returns>
		public bool FieldMapExists(FieldMap mapToFind)
		{
			FieldMap map = this.FindFieldMap(mapToFind);
			return (map != null);
		}

		/// <summary>
		/// Returns the FieldMap that was specified in mapToFind.
		/// </summary>
		/// <param name="mapToFind"></param>
		/// <returns></returns>
		public FieldMap FindFieldMap(FieldMap mapToFind)
		{
			FieldMap map = null;
			if (mapToFind != null)
			{
				FieldMap currMap = null;
				for (int i = 0; i < this.Count; i++)
				{
					currMap = this[i];
					if (currMap != null)
					{
						// A parent map is searched only through its child fields, never matched
						// itself.
						if (currMap.IsParentFieldMap)
						{
							if (currMap.IsSameType(mapToFind))
								map = currMap.ChildFields.FindFieldMap(mapToFind);
						}
						else if (currMap.Equals(mapToFind))
						{
							map = currMap;
						}
					}

					if (map != null)
					{
						break;
					}
				}
			}
			return map;
		}


		public FieldMap FindParentField(FieldMap childField)
		{
			FieldMap map = null;

			if (childField != null)
			{
				FieldMap currMap = null;
				for (int i = 0; i < this.Count; i++)
				{
					currMap = this[i];
					if (currMap != null &&
						currMap.IsParentFieldMap &&
						currMap.IsSameType(childField))
					{
						map = currMap;
						break;
					}
				}
			}

			return map;
		}


		/// <summary>
		/// Static string sources count only when includeStaticValues is true.
		/// </summary>
		public bool HasFieldMappings(int objectType, bool includeStaticValues)
		{
			bool retVal = false;

			FieldMap map = null;
			for (int i = 0; i < this.Count; i++)
			{
				map = this[i];
				if (map != null &&
					map.ObjectType == objectType &&
					map.IsMapped)
				{
					if (includeStaticValues ||
						!map.SourceField.IsStaticString)
					{
						retVal = true;
						break;
					}
				}
			}

			return retVal;
		}
	}
}
