/*
 * Holds an optional lookup type; the nullable int can stay unset.
 */
using System.Xml.Serialization;

namespace MesaUtilities
{
    public class FieldFilter
    {
        public int? LookupType { get; set; }

        public FieldFilter()
        {
        }
    }
}
