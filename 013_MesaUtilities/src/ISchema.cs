/*
 * Maps an object type and item type to a label string.
 */
namespace MesaUtilities
{
    public interface ISchema
    {
        string ItemLabelGet(int objectType, int itemType);
    }
}
