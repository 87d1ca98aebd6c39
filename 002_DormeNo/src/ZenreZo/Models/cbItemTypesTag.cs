/*
 * Pairs an integer object type with its singular name; the parameterless constructor leaves both
 * at their defaults.
 */
namespace ZenreZo.Models
{
    public class cbItemTypesTag
    {
        public int ObjectType { get; set; }
        public string SingularName { get; set; }

        public cbItemTypesTag()
        {

        }

        public cbItemTypesTag(int objectType, string singularname)
        {
            ObjectType = objectType;
            SingularName = singularname;
        }
    }
}
