/*
 * Turns filter selections into a server-side stored query, merges that query's result set with an
 * existing one, and loads candidate rows for a search grid. Each filter key is parsed by
 * translateFieldId into object, item, lookup, child and tagging type numbers. ApplyFilters groups
 * the values by key, builds one condition group per key and runs the query through the request
 * manager. GetSearchFilterResults then combines that new set with the caller's set and clears the
 * intermediate one. SearchCandidates reads one page of a result set and maps each object through
 * GetCandidateSearchResultItem, adding columns taken from the candidate grid settings held in the
 * injected CBInfo.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.GalreTec
{
    public class SearchHelper
    {
        /// <summary>
        /// Every server call in the class goes through this manager; it is assigned once in the
        /// constructor and never replaced.
        /// </summary>
        ICBRequestManager _requestManager;
        /// <summary>
        /// Only SearchCandidates reads these settings, to find the candidate grid columns that
        /// decide which extra fields are requested and returned.
        /// </summary>
        CBInfo cbSettings;

        public SearchHelper( ICBRequestManager requestManager, CBInfo cbSettingsParam )
        {
            _requestManager = requestManager;
            cbSettings = cbSettingsParam;
        }

        public string GetDefaultSearchFilters( string key, string subKey )
        {
            List<SearchFilter> savedSearchFilters = new List<SearchFilter>();
            // The stored string for the key and sub-key is returned as it is, with an empty string
            // passed as the default; nothing here parses it into SearchFilter items.
            string storedFiltersFromRegistry = _requestManager.GetServerRegistryValue( key, subKey, "" );

            return storedFiltersFromRegistry;
        }

        public Guid GetSearchFilterResults( int objectType, ref Guid resultsId, ref int rowCount, CBKeyValuePairCollection fields )
        {
            Guid finalResultsId = Guid.Empty;
            List<CandidateSearchResultItem> results = new List<CandidateSearchResultItem>();
            // Runs the filters as a fresh query: finalResultsId receives its result set id, and
            // rowCount briefly holds that query's count until the merge overwrites it.
            ApplyFilters( objectType, fields, ref finalResultsId, ref rowCount );

            // The caller's existing set and the new filter set are combined with MergeType.OR, so
            // the merged set takes rows from either one.
            ListFilterResults mergedResults = _requestManager.GetObjectsByMergingResults( objectType, new List<Guid>
                    {
                        resultsId, finalResultsId
                    }, MergeType.OR, false );

            //3. if there are any new results, clear the filter result set and assign merged results id
            Guid newResultsId = new Guid( mergedResults.ResultsId );
            // The count handed back is the merged count, not the count of the filter query alone.
            rowCount = mergedResults.RowCount;
            // The intermediate filter set is cleared only when the merge returned rows and the
            // filter query produced a non-empty id; otherwise it is left on the server.
            if( mergedResults.RowCount > 0 && finalResultsId != Guid.Empty )
                _requestManager.ClearResultSet( finalResultsId );

            // The ref resultsId is not overwritten; the merged set id reaches the caller only
            // through this return value.
            return newResultsId;
        }

        /// <summary>
        /// Builds a stored query from the given field filters, with one condition group
        /// per field key, runs it and returns the result set id and row count.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="fields"></param>
        /// <param name="resultsId"></param>
        /// <param name="rowCount"></param>
        private void ApplyFilters( int objectType, CBKeyValuePairCollection fields, ref Guid resultsId, ref int rowCount )
        {
            // Values are grouped by key so that repeated keys share one condition group, e.g.
            // fields (a,x), (a,y), (b,"") become {a: [x, y], b: [""]}.
            Dictionary<string, List<string>> filters = new Dictionary<string, List<string>>();
            foreach( CBKeyValuePair field in fields )
            {
                if( filters.ContainsKey( field.Key ) )
                {
                    filters[ field.Key ].Add( field.Value );
                }
                else
                {
                    filters.Add( field.Key, new List<string>() { field.Value } );
                }
            }

            // The per-key groups are combined under LogicalOperator.All, and ActiveStatusFilter
            // limits the search to active objects.
            StoredQuery storedQuery = new StoredQuery
            {
                ObjectType = objectType,
                LogicalOperator = LogicalOperator.All,
                ActiveStatusFilter = ActiveObjects.Active,
                Conditions = new List<SearchCondition>(),
            };

            // These are overwritten by translateFieldId for every key; they live outside the loop
            // only as out targets.
            int fieldIdObjectType = 0;
            int fieldIdItemType = 0;
            int fieldIdLookupType = 0;
            int fieldIdChildItemType = 0;
            int fieldIdTaggingType = 0;

            foreach( string fieldKey in filters.Keys )
            {

                SearchGroup conditionGroup = new SearchGroup();
                // For the sample key 502:501:0,1026:500:0 this yields object 1026, item 500,
                // tagging 0, lookup 502 and child 501, so the child branch below is taken.
                translateFieldId( fieldKey,
                    out fieldIdObjectType,
                    out fieldIdItemType,
                    out fieldIdLookupType,
                    out fieldIdChildItemType,
                    out fieldIdTaggingType );

                foreach( string fieldValue in filters[ fieldKey ] )
                {
                    // Branch precedence: a non-zero child item type wins over a tagging type, and
                    // a key is treated as a plain field of the object only when both are zero.
                    // Every branch uses IsEmpty for a null or empty value and LikeBeginsWith
                    // otherwise.
                    if( fieldIdChildItemType > 0 )
                    {
                        //SIN Details
                        SearchCondition newCondition = new SearchCondition
                        {
                            LogicalOperator = LogicalOperator.None,
                            Operator = string.IsNullOrEmpty( fieldValue ) ? SearchOperatorType.IsEmpty : SearchOperatorType.LikeBeginsWith,
                            SearchValue = fieldValue,

                            Field = new SearchField
                            {
                                ObjectType = fieldIdLookupType,
                                ItemType = fieldIdChildItemType,
                                Chain = new List<SearchChainItem>(),
                            }
                        };

                        //Filter chain item
                        newCondition.Field.Chain.Add( new SearchChainItem
                        {
                            ObjectType = fieldIdObjectType,
                            LookupFieldType = fieldIdItemType,
                            LinkedObjectType = 0,
                        } );

                        //Filter chain entry
                        newCondition.Field.Chain.Add( new SearchChainItem
                        {
                            ObjectType = fieldIdLookupType,
                            LookupFieldType = fieldIdChildItemType,
                            LinkedObjectType = 0,
                        } );

                        // The field now targets the lookup object's child item, reached by a chain
                        // that starts at the containing object's item type and then steps through
                        // the lookup object to that child item.
                        conditionGroup.Conditions.Add( newCondition );
                        // All values of one key land in this one group, and the group operator is
                        // reset to None each time a condition is added.
                        conditionGroup.LogicalOperator = LogicalOperator.None;
                    }
                    else if( fieldIdTaggingType > 0 )
                    {
                        //Tagging
                        SearchCondition newCondition = new SearchCondition
                        {
                            LogicalOperator = LogicalOperator.None,
                            Operator = string.IsNullOrEmpty( fieldValue ) ? SearchOperatorType.IsEmpty : SearchOperatorType.LikeBeginsWith,
                            SearchValue = fieldValue,

                            Field = new SearchField
                            {
                                ObjectType = fieldIdTaggingType,
                                ItemType = 1026,
                                LookupType = -1,
                                Chain = new List<SearchChainItem>(),
                            }
                        };

                        //Filter chain item
                        newCondition.Field.Chain.Add( new SearchChainItem
                        {
                            ObjectType = fieldIdObjectType,
                            LookupFieldType = 0,
                            LinkedObjectType = fieldIdTaggingType,
                        } );

                        //Default value chain item
                        newCondition.Field.Chain.Add( new SearchChainItem
                        {
                            ObjectType = fieldIdTaggingType,
                            LookupFieldType = 1026,
                            LinkedObjectType = 0,
                        } );

                        // The tagging condition searches item 1026 of the tagging object, which is
                        // reached from the containing object through a chain entry with
                        // LookupFieldType 0 and LinkedObjectType set to the tagging type.
                        conditionGroup.Conditions.Add( newCondition );
                        conditionGroup.LogicalOperator = LogicalOperator.None;
                    }
                    else
                    {
                        // A plain field gets a single-hop chain that points at the same object and
                        // item as the field itself; lookup and tagging numbers play no part here.
                        SearchCondition newCondition = new SearchCondition
                        {
                            LogicalOperator = LogicalOperator.None,
                            Operator = string.IsNullOrEmpty( fieldValue ) ? SearchOperatorType.IsEmpty : SearchOperatorType.LikeBeginsWith,
                            SearchValue = fieldValue,

                            Field = new SearchField
                            {
                                ObjectType = fieldIdObjectType,
                                ItemType = fieldIdItemType,
                                Chain = new List<SearchChainItem>
                                    {
                                        new SearchChainItem
                                        {
                                            ObjectType = fieldIdObjectType,
                                            LookupFieldType = fieldIdItemType
                                        }
                                    },
                            }
                        };

                        conditionGroup.Conditions.Add( newCondition );
                        conditionGroup.LogicalOperator = LogicalOperator.None;
                    }
                }

                // One group is added per key, and no group is empty, because a key only enters the
                // dictionary together with a value.
                storedQuery.ChildGroups.Add( conditionGroup );
            }

            // With an empty fields collection, no groups are added and the query runs with only
            // the object type and the active filter.
            CBChartFindResultsResponse queryResponse = _requestManager.RunStoredQueryByQuery( storedQuery );
            resultsId = queryResponse.resultSetId;
            rowCount = queryResponse.resultsCount;

        }

        /// <summary>
        /// Key format: an optional filter segment lookup:child, then a comma, then the containing
        /// segment object:item:tagging. Without a comma, the single segment is the containing one.
        /// </summary>
        private void translateFieldId( string fieldId,
            out int fldObjectType, out int fldItemType, out int fldLookupType, out int fldChildItemType, out int fldTaggingType )
        {
            //sample: 502:501:0,1026:500:0 (Display group results)                      

            string[] fieldParams1 = fieldId.Split( new[] { ',' } ); //0 = the SIN filter | 1 = the containing object
            // With a comma, segment 1 is the containing object and segment 0 is the filter; any
            // segments after the second are ignored.
            if( fieldParams1.Length > 1 )
            {
                // The containing segment needs at least three colon parts and the filter segment
                // at least two; fewer parts makes the array index throw IndexOutOfRangeException.
                var parms1 = fieldParams1[ 1 ].Split( new[] { ':' } ); //containing object example 1489:531:0
                fldObjectType = MesaUtilsBase.ParseInteger( parms1[ 0 ] );
                fldItemType = MesaUtilsBase.ParseInteger( parms1[ 1 ] );
                fldTaggingType = MesaUtilsBase.ParseInteger( parms1[ 2 ] );

                var parms2 = fieldParams1[ 0 ].Split( new[] { ':' } ); //filter example 1026:500
                fldLookupType = MesaUtilsBase.ParseInteger( parms2[ 0 ] );
                fldChildItemType = MesaUtilsBase.ParseInteger( parms2[ 1 ] );
            }
            else
            {
                // E.g. 1489:531:0 gives object 1489, item 531 and tagging 0, with lookup and child
                // set to 0, so ApplyFilters uses the plain branch unless the third part is
                // non-zero.
                var parms1 = fieldParams1[ 0 ].Split( new[] { ':' } ); //containing object example 1489:531:0
                fldObjectType = MesaUtilsBase.ParseInteger( parms1[ 0 ] );
                fldItemType = MesaUtilsBase.ParseInteger( parms1[ 1 ] );
                fldLookupType = 0;
                fldChildItemType = 0;
                fldTaggingType = MesaUtilsBase.ParseInteger( parms1[ 2 ] );
            }
        }
        public List<CandidateSearchResultItem> SearchCandidates( ref int rowCount, ref Guid resultsId )
        {
            CandidateFields candidateFields = _requestManager.GetServerSettings<CandidateFields>();
            List<CandidateSearchResultItem> resultList = new List<CandidateSearchResultItem>();

            // The page size is capped at 500: a rowCount of 1200 requests 500 rows, while a
            // rowCount of 30 requests 30.
            int runUpTo = rowCount;
            if( rowCount > 500 )
                runUpTo = 500;

            // Only a single page starting at index 1 is requested, so no more than runUpTo
            // candidates come back, and the ref rowCount is left unchanged.
            ObjectListRequest objectListRequest = new ObjectListRequest
            {
                ResultsId = resultsId,
                ObjectType = candidateFields.ObjectType,
                StartIndex = 1,
                PageSize = runUpTo,
                Fields = new List<int>
                {
                candidateFields.FirstName,
                candidateFields.LastName,
                candidateFields.Keywords,
                candidateFields.CandidateNumber,
                candidateFields.CurrentCleanResume,
                candidateFields.CurrentEmployer,
                candidateFields.Title,
                candidateFields.Email,
                candidateFields.EmailMessage,
                candidateFields.Phone
                },
                PropertyFields = new List<ObjectField>() { ObjectField.Address }
            };

            CbGridSettings candidateGridSettings = cbSettings.CandidateSearchPageSettings.CandidateSearchGridSettings;

            List<GridColumn> additionalFields = new List<GridColumn>();
            // Only grid columns with an ItemType above zero become extra requested fields and
            // extra result columns; all other columns are skipped.
            if( !MesaUtilsBase.CollectionIsNullOrEmpty( candidateGridSettings.Columns ) )
            {
                foreach( GridColumn column in candidateGridSettings.Columns )
                {
                    if( column.ItemType > 0 )
                    {
                        additionalFields.Add( column );
                    }
                }
            }

            if( additionalFields.Count > 0 )
            {
                // The extra item types are appended after the fixed candidate fields, in grid
                // column order.
                objectListRequest.Fields.AddRange( additionalFields.Select( a => a.ItemType ) );
            }

            //2. retrieve candidates using request object
            ObjectListResult candidateListResponse = _requestManager.ObjectListRequest( objectListRequest );
            // A null response or an empty object list yields an empty list, never null.
            if( candidateListResponse != null && !MesaUtilsBase.CollectionIsNullOrEmpty( candidateListResponse.Objects ) )
            {
                foreach( BasicObject candidate in candidateListResponse.Objects )
                {
                    // The same additionalFields list is passed for every candidate, so each result
                    // carries the same columns in the same order.
                    CandidateSearchResultItem searchResult = GetCandidateSearchResultItem( candidateFields, candidate, additionalFields );
                    if( searchResult != null )
                    {
                        resultList.Add( searchResult );
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Maps one returned object into a grid row and returns null only when data is null.
        /// Callers may omit additionalFields, in which case no extra columns are filled.
        /// </summary>
        public CandidateSearchResultItem GetCandidateSearchResultItem( CandidateFields candidateFields, BasicObject data, List<GridColumn> additionalFields = null )
        {
            if( data != null )
            {
                CandidateSearchResultItem searchResult = new CandidateSearchResultItem();
                searchResult.CandidateId = data.ObjectId;
                searchResult.CurrentEmployerName = "";
                searchResult.CurrentTitle = data.GetDisplayValue( candidateFields.Title );
                searchResult.CurrentEmployerName = data.GetDisplayValue( candidateFields.CurrentEmployer );
                // Employer and resume are read as data values and parsed into Guids, while the
                // employer name and other text fields use display values.
                searchResult.CurrentEmployerId = MesaUtilsBase.ParseGuid( data.GetDataValue( candidateFields.CurrentEmployer ) );

                searchResult.Keywords = data.GetDisplayValue( candidateFields.Keywords );
                searchResult.Name = data.Name;
                searchResult.Score = 0.0M;
                searchResult.Selected = false;
                searchResult.CurrentCleanResume = MesaUtilsBase.ParseGuid( data.GetDataValue( candidateFields.CurrentCleanResume ) );
                searchResult.Phone = data.GetDisplayValue( candidateFields.Phone );
                searchResult.EmailMessage = data.GetDisplayValue( candidateFields.EmailMessage );
                searchResult.Email = data.GetDisplayValue( candidateFields.Email );

                searchResult.City = "";
                // The explicit cast throws InvalidCastException if the field exists but is not an
                // AddressField; a missing field leaves City as an empty string.
                AddressField mainAddress = (AddressField)data.GetField( candidateFields.Address );
                if( mainAddress != null )
                {
                    // A null city is stored as an empty string, so City is never null after this
                    // method.
                    searchResult.City = mainAddress.City ?? "";
                }

                // When no extra columns are given, AdditionalFields is not assigned here and keeps
                // whatever the new item started with.
                if( !MesaUtilsBase.CollectionIsNullOrEmpty( additionalFields ) )
                {
                    searchResult.AdditionalFields = new List<BasicField>();
                    for( int index = 0; index < additionalFields.Count; index++ )
                    {
                        GridColumn fieldDefinition = additionalFields[ index ];
                        // Each column yields one BasicField whose FieldId is the item type as
                        // text, e.g. ItemType 742 gives "742".
                        BasicField basicField = new BasicField
                        {
                            DataValue = data.GetDataValue( fieldDefinition.ItemType ),
                            DisplayValue = data.GetDisplayValue( fieldDefinition.ItemType ),
                            FieldId = fieldDefinition.ItemType.ToString()
                        };

                        // The display value is reformatted only when the column defines both a
                        // Format and a DataType; otherwise the raw display value from the object
                        // is kept.
                        if( fieldDefinition.Format != null && fieldDefinition.DataType != null )
                        {
                            basicField.DisplayValue = searchResult.GetFieldValue( basicField.DisplayValue, fieldDefinition.DataType, fieldDefinition.Format );
                        }


                        searchResult.AdditionalFields.Add( basicField );
                    }
                }

                return searchResult;
            }

            return null;
        }
    }
}
