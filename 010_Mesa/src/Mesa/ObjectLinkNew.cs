/*
 * Link between two ImportObjectNew ends, compared without regard to order. The ends live in this
 * class's own fields behind new properties. Code holding it as a plain ObjectLink reads the base
 * ends, which this class never sets.
 */
using System;
namespace Mesa
{
	[Serializable()]
	public class ObjectLinkNew : ObjectLink, IEquatable<ObjectLinkNew>
	{
		private ImportObjectNew object1 = null;
		private ImportObjectNew object2 = null;

		public ObjectLinkNew() { }

		/// <summary>
		/// Copies both ends through the ImportObjectNew copy constructor, so the new link does not
		/// share objects with the source.
		/// </summary>
		public ObjectLinkNew(ObjectLinkNew linkToCopy)
		{
			if (linkToCopy != null)
			{
				ImportObjectNew object1Copy = new ImportObjectNew(linkToCopy.Object1);
				ImportObjectNew object2Copy = new ImportObjectNew(linkToCopy.Object2);
				this.SetLink(object1Copy, object2Copy);
			}
		}

		public ObjectLinkNew(ImportObjectNew object1, ImportObjectNew object2)
		{
			this.SetLink(object1, object2);
		}

		public new ImportObjectNew Object1
		{
			get { return this.object1; }
			set { this.object1 = value; }
		}

		public new ImportObjectNew Object2
		{
			get { return this.object2; }
			set { this.object2 = value; }
		}

		/// <summary>
		/// Sets both ends only when neither is null; otherwise it keeps the current ends and
		/// returns false.
		/// </summary>
		public bool SetLink(ImportObjectNew object1, ImportObjectNew object2)
		{
			bool success = false;

			if (object1 != null && object2 != null)
			{
				success = true;
				this.object1 = object1;
				this.object2 = object2;
			}

			return success;
		}

		/// <summary>
		/// Returns the object number at the opposite end, matched through ImportObjectNew.Equals,
		/// or -1 when the object is null or not an end.
		/// </summary>
		public int LinkedObject(ImportObjectNew importObject)
		{
			int linkedObject = -1;

			if (importObject != null)
			{
				if (importObject.Equals(this.object1))
					linkedObject = this.object2.ObjectNumber;
				else if (importObject.Equals(this.object2))
					linkedObject = this.object1.ObjectNumber;
			}

			return linkedObject;
		}

		/// <summary>
		/// True when the ends match in either order. It is false when the other link is null or
		/// when this link has a null end.
		/// </summary>
		public bool Equals(ObjectLinkNew obj)
		{
			bool isEqual = false;

			if (obj != null && this.Object1 != null && this.Object2 != null)
			{
				if (this.Object1.Equals(obj.Object1) && this.Object2.Equals(obj.Object2))
				{
					isEqual = true;
				}
				else if (this.Object1.Equals(obj.Object2) && this.Object2.Equals(obj.Object1))
				{
					isEqual = true;
				}
			}

			return isEqual;
		}

		public override string ToString()
		{
			return this.Object1.DefaultName + " - " + this.Object2.DefaultName;
		}
	}
}
