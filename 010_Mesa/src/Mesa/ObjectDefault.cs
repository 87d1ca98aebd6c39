/*
 * Empty serializable class, marked obsolete with a warning-level attribute.
 */
using System;

namespace Mesa
{
	[Serializable()]
	[Obsolete("PVs are no longer used, so this is not necessary", false)]
	public class ObjectDefault
	{
		public ObjectDefault() { }
	}
}
