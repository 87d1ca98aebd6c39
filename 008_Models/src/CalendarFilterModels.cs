/*
 * Filter shapes for calendar queries: a base with user ids, object type and an access-level enum,
 * plus a subtype that adds search text.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class Filters
    {
        public enum AccessLevel
        {
            Public = 0,
            Private = 1
        }
        public List<Guid> Userids { get; set; }
        public Filters FilterType { get; set; }
        public int ObjectType { get; set; }
    }

    public class CalendarFilter : Filters
    {
        private CalendarFilterInfo FilterInfo { get; set; }
        public string SearchFor { get; set; }
    }
}
