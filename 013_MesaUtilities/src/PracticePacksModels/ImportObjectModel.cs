/*
 * Describes collisions between an incoming import item and an existing one, with one class each
 * for fields, queries, document merge templates, email merge templates, workflows and form
 * layouts. Each class pairs the imported model with what it collided with and a nested enum naming
 * how they matched. Only the field collision keeps the existing item as a full model and also
 * records the object type; the others keep just the existing item's integer id. The parameterless
 * constructors leave the collision type at Invalid, ids at 0 and models null.
 */
namespace MesaUtilities.PracticePacksModels
{
    public class ImportFieldCollision
    {
        public ImportFieldCollision() { }

        /// <summary>
        /// The parameter order differs from the other collision classes: object type first, then
        /// the imported and existing models.
        /// </summary>
        public ImportFieldCollision(int _objectType, ImportFieldModel _importField, ImportFieldModel _existingField,  FieldCollisionType _collisionType)
        {
            ObjectType = _objectType;
            ImportField = _importField;
            ExistingField = _existingField;
            collisionType = _collisionType;
        }

        /// <summary>
        /// Members 1 to 3 are plain matches, and each TypeConflict member is its counterpart plus
        /// 3, so IdMatch 1 becomes IdMatchTypeConflict 4.
        /// </summary>
        public enum FieldCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            LabelMatch = 2,
            IdAndLabelMatch = 3,
            IdMatchTypeConflict = 4,
            LabelMatchTypeConflict = 5,
            IdAndLabelMatchTypeConflict = 6
        }

        public int ObjectType { get; set; }
        public ImportFieldModel ImportField { get; set; }
        public ImportFieldModel ExistingField { get; set; }
        public FieldCollisionType collisionType { get; set; }
    };

    public class ImportQueryCollision
    {
        public ImportQueryCollision() { }

        public ImportQueryCollision(ImportQueryModel _importQuery, int _existingQueryId, QueryCollisionType _collisionType)
        {
            ImportQuery = _importQuery;
            ExistingQueryId = _existingQueryId;
            collisionType = _collisionType;
        }

        /// <summary>
        /// The same four values recur in the template and workflow enums, so in each of them 3
        /// means both id and name matched.
        /// </summary>
        public enum QueryCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            NameMatch = 2,
            IdAndNameMatch = 3
        }

        public ImportQueryModel ImportQuery { get; set; }
        public int ExistingQueryId { get; set; }
        public QueryCollisionType collisionType { get; set; }
    };

    public class ImportDocMergeTemplateCollision
    {
        public enum DocMergeTemplateCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            NameMatch = 2,
            IdAndNameMatch = 3
        }

        public ImportDocMergeTemplateModel ImportTemplate { get; set; }
        public int ExistingTemplateId { get; set; }
        public DocMergeTemplateCollisionType collisionType { get;  set;}

        public ImportDocMergeTemplateCollision() { }
        public ImportDocMergeTemplateCollision(ImportDocMergeTemplateModel _importTemplate, int _existingTemplateId, DocMergeTemplateCollisionType _collisionType)
        {
            ImportTemplate = _importTemplate;
            ExistingTemplateId = _existingTemplateId;
            collisionType = _collisionType;
        }
    }

    public class ImportEmailMergeTemplateCollision
    {
        public enum EmailMergeTemplateCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            NameMatch = 2,
            IdAndNameMatch = 3
        }

        public ImportEmailMergeTemplateModel ImportTemplate { get; set; }
        public int ExistingTemplateId { get; set; }
        public EmailMergeTemplateCollisionType collisionType { get; set; }

        public ImportEmailMergeTemplateCollision() { }
        public ImportEmailMergeTemplateCollision(ImportEmailMergeTemplateModel _importTemplate, int _existingTemplateId, EmailMergeTemplateCollisionType _collisionType)
        {
            ImportTemplate = _importTemplate;
            ExistingTemplateId = _existingTemplateId;
            collisionType = _collisionType;
        }
    }

    public class ImportWorkflowCollision
    {
        public enum WorkflowCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            NameMatch = 2,
            IdAndNameMatch = 3
        }

        public ImportWorkflowModel ImportWorkflow { get; set; }
        public int ExistingWorkflowId { get; set; }
        public WorkflowCollisionType collisionType { get; set; }

        public ImportWorkflowCollision() { }
        public ImportWorkflowCollision(ImportWorkflowModel _importWorkflow, int _existingWorkflowId, WorkflowCollisionType _collisionType)
        {
            ImportWorkflow = _importWorkflow;
            ExistingWorkflowId = _existingWorkflowId;
            collisionType = _collisionType;
        }
    }

    public class ImportFormLayoutCollision
    {
        /// <summary>
        /// Form layouts are matched on Title, so TitleMatch and IdAndTitleMatch take the place of
        /// the Name members, with the same numbering.
        /// </summary>
        public enum FormLayoutCollisionType
        {
            Invalid = 0,
            IdMatch = 1,
            TitleMatch = 2,
            IdAndTitleMatch = 3
        }

        public ImportFormLayoutModel ImportFormLayout { get; set; }
        public int ExistingFormLayoutId { get; set; }
        public FormLayoutCollisionType collisionType { get; set; }

        public ImportFormLayoutCollision() { }
        public ImportFormLayoutCollision(ImportFormLayoutModel _importFormLayout, int _existingFormLayoutId, FormLayoutCollisionType _collisionType)
        {
            ImportFormLayout = _importFormLayout;
            ExistingFormLayoutId = _existingFormLayoutId;
            collisionType = _collisionType;
        }
    }
}
