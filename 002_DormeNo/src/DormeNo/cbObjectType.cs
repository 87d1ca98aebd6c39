/*
 * Pairs an object type's name with its numeric id; the parameterless constructor leaves the name
 * null and the id zero.
 */
using MesaUtilities;

namespace DormeNo
{
    public class cbObjectType
    {
        public string ObjectTypeName { get; set; }
        public int ObjectTypeId { get; set; }
        public cbObjectType() { }
        public cbObjectType(string name, int id)
        {
            ObjectTypeName = name;
            ObjectTypeId = id;
        }
    }
}
