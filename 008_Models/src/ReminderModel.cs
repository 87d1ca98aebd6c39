/*
 * Reminder settings bound by lowercase names: email, popup and text delivery flags, a lead time
 * with its increment, and dates held as strings.
 */
using Newtonsoft.Json;
using System;
using System.Web;
using MesaUtilities;

namespace Models
{
    public class ReminderModel
    {
        public Guid objectid { get; set; }
        public Guid userid { get; set; }
        public string nextreminder { get; set; }
        public string modified { get; set; }
        public Boolean inactive { get; set; }
        public int notificationstatus { get; set; }
        public int indexid { get; set; }
        public Boolean email { get; set; }
        public Boolean popup { get; set; }
        public Boolean smsText { get; set; }
        public int priorTime { get; set; }
        public string priorIncrement { get; set; }

        public Guid activityid { get; set; } // for resetting a reminder
    }
}
