/*
 * Filter switches for related items of one object type: linked, inactive and completed.
 */
using MesaUtilities;

namespace Models{
    public class RelatedFilterModel {
        public int ObjectType { get; set; }
        public bool ShowFromLinked { get; set; }
        public bool ShowInactive { get; set; }
        public bool ShowCompleted { get; set; }
    }
}
