/*
 * Comparison operators for search conditions on text, numbers, dates, and lookup collections;
 * Default is -1 so it stays apart from Equals at 0.
 */
using System;

using MesaUtilities;

namespace MesaUtilities
{
    public enum SearchOperatorType
    {
        Default = -1,
        // String Operators
        Equals = 0,
        DoesNotEqual = 1,

        // Number Operators
        GreatherThan = 2,
        LessThan = 3,
        GreatherThanOrEqual = 4,
        LessThanOrEqual = 5,

        // Other Opertors
        IsEmpty = 6,
        IsNotEmpty = 7,
        DateWildcard = 9,

        // Text operators
        ExactMatch = 13,
        /// <summary>
        /// ExactMatch, EndsWith, Contains and DoesNotContain carry 13 to 16 both here and in
        /// StringOperator, so their numeric values line up across the two enums.
        /// </summary>
        EndsWith = 14,
        Contains = 15,
        DoesNotContain = 16,
        ContainsAny = 17,
        ContainsAll = 18,
        StartsWithAny = 19,
        StartsWithAll = 20,
        FreeText = 21,

        // Number Operators
        IsBetween = 22,

        // Collection operators
        LookupCollectionContains = 23,
        LookupCollectionDoesNotContain = 24,
        LookupCollectionExactlyMatches = 25,

        // Text operators
        LikeBeginsWith = 26,
        EQUALS_ANY_OR_NOTHING = 27
    }
}
