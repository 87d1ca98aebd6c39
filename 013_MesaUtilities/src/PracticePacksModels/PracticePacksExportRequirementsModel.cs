/*
 * Collects the ids an export needs, grouped by kind. Objects, fields, queries and workflows each
 * have a base set, a dependency set and a ToAdd set. Form layouts, document merge templates and
 * email merge templates have one set each. Fields are keyed by ImportFieldIds, so equal object and
 * item type pairs are stored once.
 */
using System.Collections.Generic;

namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Model that tracks all the initial and dependency PP requirements tracked during export.
    /// </summary>
    public class PracticePacksExportRequirementsModel
    {
        /// <summary>
        /// All fifteen sets start empty, so none is null after this constructor.
        /// </summary>
        public PracticePacksExportRequirementsModel()
        {
            baseRequiredObjects = new HashSet<int>();
            baseRequiredFields = new HashSet<ImportFieldIds>();
            baseRequiredQueries = new HashSet<int>();
            dependencyRequiredObjects = new HashSet<int>();
            dependencyRequiredFields = new HashSet<ImportFieldIds>();
            dependencyRequiredQueries = new HashSet<int>();
            requiredObjectsToAdd = new HashSet<int>();
            requiredFieldsToAdd = new HashSet<ImportFieldIds>();
            requiredQueriesToAdd = new HashSet<int>();
            requiredFormLayouts = new HashSet<int>();
            requiredDocMergeTemplates = new HashSet<int>();
            requiredEmailMergeTemplates = new HashSet<int>();
            baseRequiredWorkflows = new HashSet<int>();
            dependencyRequiredWorkflows = new HashSet<int>();
            requiredWorkflowsToAdd = new HashSet<int>();
        }
        public PracticePacksExportRequirementsModel(
           HashSet<int> _requiredObjects,
           HashSet<ImportFieldIds> _requriedFields,
           HashSet<int> _requiredQueries,
           HashSet<int> _requiredFormLayouts,
           HashSet<int> _requiredDocMergeTemplates,
           HashSet<int> _requiredEmailMergeTemplates,
           HashSet<int> _requiredWorkflows)
        {
            // The caller's sets are stored by reference, not copied, so later changes through
            // either side are seen by both. A null argument leaves that set null.
            baseRequiredObjects = _requiredObjects;
            baseRequiredFields = _requriedFields;
            baseRequiredQueries = _requiredQueries;
            // The dependency and ToAdd sets start empty here, whatever was passed in.
            dependencyRequiredObjects = new HashSet<int>();
            dependencyRequiredFields = new HashSet<ImportFieldIds>();
            dependencyRequiredQueries = new HashSet<int>();
            requiredObjectsToAdd = new HashSet<int>();
            requiredFieldsToAdd = new HashSet<ImportFieldIds>();
            requiredQueriesToAdd = new HashSet<int>();
            requiredFormLayouts = _requiredFormLayouts;
            requiredDocMergeTemplates = _requiredDocMergeTemplates;
            requiredEmailMergeTemplates = _requiredEmailMergeTemplates;
            baseRequiredWorkflows = _requiredWorkflows;
            dependencyRequiredWorkflows = new HashSet<int>();
            requiredWorkflowsToAdd = new HashSet<int>();
        }

        /// <summary>
        /// Determines whether any lists of dependency requirements contain items to add.
        /// </summary>
        /// <returns>True if any of the combined required dependency objects contain any elements. False if only the set of common dependencies contain elements.</returns>
        public bool HasDependenciesToAdd()
        {
            // Only the field, object and query dependency sets are consulted;
            // dependencyRequiredWorkflows and every ToAdd set leave the result unchanged. For
            // example, a single entry in dependencyRequiredWorkflows alone gives false.
            return dependencyRequiredFields.Count > 0 || dependencyRequiredObjects.Count > 0 || dependencyRequiredQueries.Count > 0;
        }

        public HashSet<int> baseRequiredObjects { get; set; }
        public HashSet<ImportFieldIds> baseRequiredFields { get; set; }
        public HashSet<int> baseRequiredQueries { get; set; }

        public HashSet<int> dependencyRequiredObjects { get; set; }
        public HashSet<ImportFieldIds> dependencyRequiredFields { get; set; }
        public HashSet<int> dependencyRequiredQueries { get; set; }

        public HashSet<int> requiredObjectsToAdd { get; set;}
        public HashSet<ImportFieldIds> requiredFieldsToAdd { get; set;}
        public HashSet<int> requiredQueriesToAdd { get; set;}

        public HashSet<int> requiredFormLayouts { get; set; }
        public HashSet<int> requiredDocMergeTemplates { get; set; }
        public HashSet<int> requiredEmailMergeTemplates { get; set; }

        public HashSet<int> baseRequiredWorkflows { get; set; }
        public HashSet<int> dependencyRequiredWorkflows { get; set; }
        public HashSet<int> requiredWorkflowsToAdd { get; set; }
    }
}
