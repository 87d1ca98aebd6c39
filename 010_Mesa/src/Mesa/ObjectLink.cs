/*
 * Serializable link between two ImportObject ends plus a default flag. ObjectLinkNew hides both
 * ends with its own separate fields.
 */
using System;

namespace Mesa
{
	[Serializable()]
	public class ObjectLink
	{
		protected bool isDefault = false;

		private ImportObject object1 = null;
		private ImportObject object2 = null;

		public ObjectLink() { }

		public bool IsDefault
		{
			get { return this.isDefault; }
			set { this.isDefault = value; }
		}

		public ImportObject Object1
		{
			get { return this.object1; }
			set { this.object1 = value; }
		}

		public ImportObject Object2
		{
			get { return this.object2; }
			set { this.object2 = value; }
		}
	}
}
