using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class Setting
    {

		public Setting()
		{

		}

		public int SettingsId { get; set; }
		public string GroupKey { get; set; }
		public string SubGroupKey { get; set; }
		public string SettingKey { get; set; }
		public string Value { get; set; }
		public string Datatype { get; set; }
		public string identifier { get; set; }
		public string objidentifier { get; set; }
		public List<String> DropDownValues { get; set; }
		public string Label { get; set; }
		public string ToolTip { get; set; }
		public int Order { get; set; }
		



		/// <summary>
		///if the value is true returns "checked = 'checked'" from settings ui table else returns empty string
		/// </summary>
		/// <returns></returns>
		public string GetCheckedDisplay()
		{
			// This throws when Value is null. The match ignores case, so "True" and "TRUE" both
			// count as checked.
			if (Value.ToLower().Equals("true"))
			{
				return "checked='checked'";
			}
			else
			{
				return "";
			}
		}  
	}
}
