/*
 * Builds a fixed catalogue of search operators, each pairing an operator type with a field type
 * and the label shown to the user, and hands out subsets of it by field type. The full list and a
 * separator entry are both created lazily on first access through double-checked locking. After
 * that they are shared by every caller for the life of the process. GetOperators maps a few field
 * types onto others before filtering, and returns the whole catalogue when the field type is
 * Invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class SearchOperator
    {
        public SearchOperatorType OperatorType { get; set; }
        public string DisplayText { get; set; }
        public FieldType FieldType { get; set; }

        /// <summary>
        /// A bare operator defaults to Invalid field type and Default operator type. The separator
        /// uses the same pair, so the two differ only by DisplayText.
        /// </summary>
        public SearchOperator()
        {
            FieldType = FieldType.Invalid;
            OperatorType = SearchOperatorType.Default;
        }

        /// <summary>
        /// Backing field for Separator. It is volatile so that a thread reading it outside the lock
        /// sees either null or a fully built instance, never a half-published one.
        /// </summary>
        private static volatile SearchOperator _separator;
        private static object separatorSync = new object();

        /// <summary>
        /// A single shared entry whose label is a run of dashes and whose types are the defaults.
        /// It is not part of AllOperators, so GetOperators never returns it.
        /// </summary>
        public static SearchOperator Separator
        {
            get
            {
                // The first check takes no lock, so every call after creation skips the lock. The
                // second check inside the lock stops two threads that both saw null from each
                // creating an instance.
                if (_separator == null)
                {
                    lock (separatorSync)
                    {
                        if (_separator == null)
                            _separator = new SearchOperator() { OperatorType = SearchOperatorType.Default, FieldType = FieldType.Invalid, DisplayText = "-------------------" };
                    }
                }

                return _separator;
            }
        }

        /// <summary>
        /// Backing field for AllOperators; volatile for the same publication reason as _separator.
        /// </summary>
        private static volatile List<SearchOperator> _allOperators;
        private static object allOpsSync = new object();

        /// <summary>
        /// Holds 49 entries in the order they are added: eight each for Text, Memo, Numeric and
        /// Date, one for YesNo, four for Lookup, six for FullText, five for LookupCollection and
        /// one for Invalid. The list returned is the shared instance itself. Adding, removing or
        /// editing entries through it changes what every later caller sees.
        /// </summary>
        public static List<SearchOperator> AllOperators
        {
            get
            {
                if (_allOperators == null)
                {
                    lock (allOpsSync)
                    {
                        if (_allOperators == null)
                        {
                            // The list is filled in a local variable and assigned to _allOperators
                            // only once complete. This way no reader on the lock-free path can see
                            // a partly filled catalogue.
                            var operators = new List<SearchOperator>();

                            // Text Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.Equals, DisplayText = "starts with" });
                            // A label alone does not fix the operator type. Equals is shown as
                            // "starts with" for Text and Memo, as "equals" for Numeric, YesNo,
                            // Lookup and Invalid, and as "is within" for Date. Likewise,
                            // DoesNotEqual reads "does not start with" here. Code acting on a
                            // choice has to read OperatorType and FieldType together.
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.EndsWith, DisplayText = "ends with" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.Contains, DisplayText = "contains" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.ExactMatch, DisplayText = "exactly matches" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.DoesNotEqual, DisplayText = "does not start with" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.DoesNotContain, DisplayText = "does not contain" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Text, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // Memo Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.Contains, DisplayText = "contains" });
                            // Memo carries the same eight operators as Text but in a different
                            // order, with the contains pair first. GetOperators keeps list order,
                            // so that is the order a caller receives.
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.DoesNotContain, DisplayText = "does not contain" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.Equals, DisplayText = "starts with" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.EndsWith, DisplayText = "ends with" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.ExactMatch, DisplayText = "exactly matches" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.DoesNotEqual, DisplayText = "does not start with" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Memo, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // Numeric Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.Equals, DisplayText = "equals" });
                            // Numeric offers the comparison operators. The greater and less pairs
                            // are reused for Date, where they are labelled as after and before.
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.DoesNotEqual, DisplayText = "does not equal" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.GreatherThan, DisplayText = "is greater than" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.GreatherThanOrEqual, DisplayText = "is greater or equal to" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.LessThan, DisplayText = "is less than" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.LessThanOrEqual, DisplayText = "is less or equal to" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Numeric, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // YesNo Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.YesNo, OperatorType = SearchOperatorType.Equals, DisplayText = "equals" });

                            // Date Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.Equals, DisplayText = "is within" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.GreatherThan, DisplayText = "is after" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.GreatherThanOrEqual, DisplayText = "is on or after" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.LessThan, DisplayText = "is before" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.LessThanOrEqual, DisplayText = "is on or before" });
                            // DateWildcard appears only under Date. It is offered for Date and,
                            // through the mapping in GetOperators, for DateTime fields, and
                            // otherwise only in the full list returned for Invalid.
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.DateWildcard, DisplayText = "wildcard" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Date, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // Lookup Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.Lookup, OperatorType = SearchOperatorType.Equals, DisplayText = "equals" });
                            // Lookup fields get only the equality and emptiness checks, four
                            // entries, with no text or range matching.
                            operators.Add(new SearchOperator() { FieldType = FieldType.Lookup, OperatorType = SearchOperatorType.DoesNotEqual, DisplayText = "does not equal" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Lookup, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.Lookup, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // FullText Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.ExactMatch, DisplayText = "exactly matches" });
                            // FullText is the only group with neither IsEmpty nor IsNotEmpty. It
                            // holds the any/all variants plus FreeText.
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.ContainsAny, DisplayText = "contains any" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.ContainsAll, DisplayText = "contains all" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.StartsWithAny, DisplayText = "starts with any" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.StartsWithAll, DisplayText = "starts with all" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.FullText, OperatorType = SearchOperatorType.FreeText, DisplayText = "magically contains" });

                            // Lookup Collection Operators
                            operators.Add(new SearchOperator() { FieldType = FieldType.LookupCollection, OperatorType = SearchOperatorType.LookupCollectionContains, DisplayText = "contains" });
                            // LookupCollection uses its own operator types for contains, does not
                            // contain and exactly matches. It shares only the emptiness checks
                            // with other groups.
                            operators.Add(new SearchOperator() { FieldType = FieldType.LookupCollection, OperatorType = SearchOperatorType.LookupCollectionDoesNotContain, DisplayText = "does not contain" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.LookupCollection, OperatorType = SearchOperatorType.LookupCollectionExactlyMatches, DisplayText = "exactly matches" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.LookupCollection, OperatorType = SearchOperatorType.IsEmpty, DisplayText = "is empty" });
                            operators.Add(new SearchOperator() { FieldType = FieldType.LookupCollection, OperatorType = SearchOperatorType.IsNotEmpty, DisplayText = "is not empty" });

                            // Searching Invalid like None for the field type
                            operators.Add(new SearchOperator() { FieldType = FieldType.Invalid, OperatorType = SearchOperatorType.Equals, DisplayText = "equals" });

                            // Assigning the finished list publishes it. From here on, the outer
                            // null check in later calls fails and the lock is no longer taken.
                            _allOperators = operators;
                        }
                    }
                }

                return _allOperators;
            }
        }

        /// <summary>
        /// Returns the operators offered for a field type. For Invalid, the shared full list comes
        /// back: all 49 entries, including the single Invalid "equals". For any other type, FindAll
        /// builds a new list, though its elements are still the shared, settable SearchOperator
        /// instances. A type with no entries of its own and no mapping yields an empty list, not
        /// null.
        /// </summary>
        public static List<SearchOperator> GetOperators(FieldType fieldType)
        {
            // return all operators if fieldtype is Invalid
            if (fieldType == FieldType.Invalid)
                return AllOperators;

            // DateTime has no entries of its own, so it is treated as Date. For example,
            // GetOperators(DateTime) returns the eight Date operators, starting with "is within".
            if (fieldType == FieldType.DateTime)
                fieldType = FieldType.Date;

            // for scheduled users changes since we can't search for this directly (yet!), we'll default to text
            if (fieldType == FieldType.ScheduledUsers)
                fieldType = FieldType.Text;

            // FindAll keeps catalogue order, so Text yields "starts with" first and "is not empty"
            // last.
            return AllOperators.FindAll(f => f.FieldType == fieldType);
        }
    }
}
