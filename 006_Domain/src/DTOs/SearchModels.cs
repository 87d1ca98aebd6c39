using System;
using System.Collections.Generic;
using MesaUtilities;

// DTOs of searches and result sets.
namespace Domain
{
    public class ObjectSearchSettings
    {
    }

    public class SearchViewSettings
    {
    }

    public class DailyReportSearch
    {
    }

    /// <summary>
    /// One match of a conflict check. ExportHelper.ConflictCheckExport reads these by name.
    /// </summary>
    public class ConflictCheckSearchResultItem
    {
        public string objectName { get; set; }
        public string objectTypeName { get; set; }
        public string fieldName { get; set; }
        public string highlights { get; set; }
    }

    public class ConflictCheckSearchInitialResult
    {
    }

    public class FilterResultWithObjectType
    {
    }

    public class FilterResultForObjectTab
    {
    }

    public class ObjectIdsByType
    {
    }

    public class IndexRange
    {
    }

    public class MultiSelectValidationResult
    {
    }
}
