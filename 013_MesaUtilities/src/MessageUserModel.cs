/*
 * Two plain shapes for messaging: a user entry with id, label value and image, and a message with
 * its sender, text, date string and id.
 */
using System;

namespace MesaUtilities {
	public class MessageUserModel {
		public Guid id { get; set; }
		public string value { get; set; }
		public string image { get; set; }
	}
	public class MessageModel {
		public Guid user_id { get; set; }
		public string value { get; set; }
		public string date { get; set; }
		public string text { get; set; }
		public Guid id { get; set; }
	}
}
