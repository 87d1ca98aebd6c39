/*
 * Base type for filter classes; carries no state, only the nested AccessLevel and FilterType
 * enums.
 */
using System.Xml.Serialization;

namespace MesaUtilities
{
    public class Filter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Filter()
        {
        }

        public enum AccessLevel { Public, Private, Protected }

        public enum FilterType { CalendarActivity }
    }
}
