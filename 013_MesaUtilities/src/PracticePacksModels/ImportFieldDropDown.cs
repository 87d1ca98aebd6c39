/*
 * Holds one dropdown option for a field, keyed by object and item type, with a label, an integer
 * value and a string value.
 */
namespace MesaUtilities.PracticePacksModels
{
    public class ImportFieldDropDown
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public int DataValue { get; set; }
        public string Value { get; set; }
    };
}
