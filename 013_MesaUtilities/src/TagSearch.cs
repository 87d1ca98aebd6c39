/*
 * Carries the input for a tag search: a top-level object type, an array of per-type criteria with
 * included and excluded id strings, and two optional integer flags.
 */
namespace MesaUtilities
{
    public class TagSearch
    {
        public int ObjectType { get; set; }
        public TagSearchCriteria[] SearchCriterias { get; set; }

        public int? IsCandidateField { get; set; }
        public int? IsCandidateField_TrueOrFalseOrBoth { get; set; }
    }

    public class TagSearchCriteria
    {
        public int ObjectType { get; set; }
        public bool IncludeAll { get; set; }
        public string[] IncludeObjectIds { get; set; }
        public string[] ExcludeObjectIds { get; set; }
    }
}
