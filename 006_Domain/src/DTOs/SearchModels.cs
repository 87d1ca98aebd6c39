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

    public class ConflictCheckSearchResultItem
    {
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
