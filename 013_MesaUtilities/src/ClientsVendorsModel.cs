/*
 * Holds one object's string id, name, integer type with its display name, and a payable-to name;
 * the constructor sets nothing.
 */
namespace MesaUtilities
{
    public class ClientsVendorsModel
    {
        public string ObjectId { get; set; }
        public string ObjectName { get; set; }
        public int ObjectType { get; set; }
        public string ObjectTypeName { get; set; }
        public string PayableToName { get; set; }

        public ClientsVendorsModel()
        {
            
        }
    }
}
