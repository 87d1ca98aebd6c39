/*
 * Describes one object type offered as a link target. Equality and hashing use ObjectType only, so
 * two entries with the same type but different names or images count as the same.
 */
using System;
using System.Drawing;

namespace Mesa
{
	public class LinkedTypeInfo : IEquatable<LinkedTypeInfo>
	{
		public int ObjectType;
		public string Name;
		public Image Image;

		public override string ToString()
		{
			return Name;
		}

		public override int GetHashCode()
		{
			return ObjectType.GetHashCode();
		}
		
		public override bool Equals(object obj)
		{
			return Equals(obj as LinkedTypeInfo);
		}
		
		public bool Equals(LinkedTypeInfo compareTo)
		{
			return compareTo == null ? false : (compareTo.ObjectType == ObjectType);
		}
	}
}
