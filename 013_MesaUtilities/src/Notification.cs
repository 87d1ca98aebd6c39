/*
 * Plain data for a user notification and for the user's notification preferences. Dates are kept
 * as strings, so their format is whatever the filling code writes.
 */
using System;

namespace MesaUtilities {
    public class Notification {
        public Guid id { get; set; }
        public int type { get; set; }
        public bool notyRead { get; set; }
        public String date { get; set; }
        public Guid UserId { get; set; }
        public String message { get; set; }
        public Guid objectId { get; set; }
        public Guid senderId { get; set; }
        public String senderName { get; set; }
        public String senderAvatar { get; set; }
        public String objectName { get; set; }
        /// <summary>
        /// Declared as Boolean, which is the same type as bool.
        /// </summary>
        public Boolean alldayevent { get; set; }
        public int index { get; set; }
		public string nextreminder { get; set; }
	}
	public class NotificationSettings {
		public bool notifsound { get; set; }
		/// <summary>
		/// A decimal, so fractional values are allowed; this class does not constrain them.
		/// </summary>
		public decimal notifclosetime { get; set; }
	}
}
