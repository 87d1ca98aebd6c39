/*
 * Holds a group key and its Setting objects; Copy makes this group a shallow copy of another.
 */
using System.Collections.Generic;

namespace MesaUtilities
{
	public class CBSettingsGroup
	{
		public string GroupKey { get; set; }
		public List<Setting> Settings { get; set; }

		public CBSettingsGroup()
		{
			this.Settings = new List<Setting>();
		}

		public void Copy(CBSettingsGroup other)
		{
			this.GroupKey = other.GroupKey;
			// A new list, so adding here leaves the other group's list unchanged.
			this.Settings = new List<Setting>();
			if (!MesaUtilsBase.CollectionIsNullOrEmpty(other.Settings))
			{
				this.Settings.AddRange(other.Settings);
			}
		}
	}
}
