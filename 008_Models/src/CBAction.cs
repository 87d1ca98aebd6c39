/*
 * Data holder for one action: its ActionType, key, link, display text, icon key and a single
 * string key/value pair.
 */
using System.Collections.Generic;

namespace Models
{
	public class CBAction
	{
		public ActionType ActionType { get; set; }
		public string ActionKey { get; set; }
		public string ActionLink { get; set; }
		public string DisplayText { get; set; }
		public string IconKey { get; set; }
		public KeyValuePair<string, string> Data { get; set; }
	}
}
