/*
 * Pairs a field id, held as text, with a value string.
 */
namespace MesaUtilities
{
    public class SearchCriteria
    {
        public SearchCriteria() { }

        public string FieldID { get; set; }
        public string Value { get; set; }
    }
}
