/*
 * Holds the in-memory model of a practice pack import: objects with their fields, stored queries,
 * document and email merge templates with images, workflows, form layouts and form property
 * definitions. Every constructor that sets an import type sets it to Add. Each model keeps
 * HashSets of ids linking it to other items, and its get...String methods flatten one set into a
 * semicolon-separated string, using "objectType,itemType" pairs for ImportFieldIds.
 * ImportObjectModel can also rewrite the item codes in its auto-naming text, and the matching
 * RequiredFields entries, when an object type or item type id changes. ImportObjectCollision pairs
 * an imported object with an existing one and records how they matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MesaUtilities.PracticePacksModels
{

    #region Object Model Classes
    /*
     * Classes in this Section -  ImportObjectModel, ImportFieldModel, ImportQueryModel, ImportDocMergeTemplateModel, ImportEmailMergeTemplateModel, ImportMergeTemplateImageModel,
     * ImportWorkflowModel, ImportFormLayoutModel, ImportFormLayoutDetail, ImportFormLayoutChainItem, ImportFormLayoutProperty, ImportFormLayoutPropertyDefinition, ImportObjectCollision
     * */

    public class ImportObjectModel
    {
        /// <summary>
        /// Every collection starts empty and the import type starts at Add, so getField and the
        /// string builders can enumerate without null checks. AutoNaming is not set here and stays
        /// null until assigned.
        /// </summary>
        public ImportObjectModel()
        {
            this.fields = new List<ImportFieldModel>();
            this.fieldCollisions = new List<ImportFieldCollision>();
            this.importType = PracticePacksImportType.Add;
            this.dependentQueries = new HashSet<int>();
            this.dependentWorkflows = new HashSet<int>();
        }

        public int ObjectType { get; set; }
        public string PluralName { get; set; }
        public string SingularName { get; set; }
        public int? HideMode { get; set; }
        public int? ShowMode { get; set; }
        public string IconKey { get; set; }
        public bool TrackDeletion { get; set; }
        public int? FileSystemParent { get; set; }
        public int? FileSystemParentLookup { get; set; }
        public int? FolderCreationQueryId { get; set; }
        /// <summary>
        /// May be null. getFieldDependenciesString checks for that, but both Update...AutoNaming
        /// methods dereference it and its NamingText directly, so callers must only use them when
        /// auto naming exists.
        /// </summary>
        public ImportAutoNaming AutoNaming { get; set; }
        public List<ImportFieldModel> fields { get; set; }
        public List<ImportFieldCollision> fieldCollisions { get; set; }
        public PracticePacksImportType importType { get; set; }
        /// <summary>
        /// A plain public field rather than a property, so it starts false. Nothing in this class
        /// sets or reads it.
        /// </summary>
        public bool AutoNamingUpdated;
        public HashSet<int> dependentQueries { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }

        /// <summary>
        /// Returns the first field whose ItemType equals itemType, or null when none matches. If
        /// ItemType values repeat, later matches are never returned.
        /// </summary>
        public ImportFieldModel getField(int itemType)
        {
            return fields.Where(f => f.ItemType == itemType).FirstOrDefault();
        }
        
        /// <summary>
        /// Builds "objectType,itemType" pairs separated by ";". The first pair is the file-system
        /// parent lookup on this object, and after it come the auto-naming required fields. For
        /// example, ObjectType 4, FileSystemParentLookup 11 and required fields (4,2) and (6,1)
        /// give "4,11;4,2;6,1". With no lookup and no auto naming the result is an empty string.
        /// </summary>
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            //  FS parent lookup
            if (FileSystemParentLookup != null)
                sb.Append(ObjectType + "," + FileSystemParentLookup + ";");

            // auto naming fields
            if (AutoNaming != null)
                foreach (ImportFieldIds ids in AutoNaming.RequiredFields)
                    sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            //  remove semicolon from end of string
            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Joins the workflow ids as "id;id;..." in the HashSet's enumeration order, which is not
        /// sorted. An empty set yields an empty string.
        /// </summary>
        public string getDependentWorkflowsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentWorkflows)
                sb.Append(id + ";");

            // The length check keeps Remove from running on an empty builder, where index -1 would
            // be out of range.
            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Replaces object type oldId with newId in every item code of AutoNaming.NamingText, and
        /// moves each matching RequiredFields entry to the new object type. An item code is the
        /// text between "&lt;&lt;" and "&gt;&gt;", laid out as
        /// "objectType,itemType,extra[,itemType:objectType...]". Requires AutoNaming and NamingText
        /// to be non-null.
        /// </summary>
        public void UpdateAutoNamingTextObjectType(int oldId, int newId)
        {
            ImportAutoNaming autoNaming = this.AutoNaming;
            // Splits on "<<" first and then splits each piece on ">>". In every piece after the
            // first, element [0] is the item code and the remaining elements are the literal text
            // that follows it.
            string[][] itemCodes = autoNaming.NamingText.Split(new string[] { "<<" }, StringSplitOptions.None).Select(str => str.Split(new string[] { ">>" }, StringSplitOptions.None)).ToArray();
            // Index 0 is skipped because it holds only the text before the first "<<". That text
            // has no code to rewrite.
            for (int i = 1; i < itemCodes.Length; ++i)
            {

                // values[0] is the object type and values[1] is the item type. When values[1] is
                // "-1", the real item type is read from values[2].
                string[] values = itemCodes[i][0].Split(',');
                // This leaves the whole method, not just this item code. NamingText is then never
                // rebuilt and keeps its prior value, while any RequiredFields changes already made
                // for earlier codes remain.
                if (values.Length < 3)
                    return;

                //values[2] must exist in case the ItemType equals -1, those need to be checked too
                if (values[0] == oldId.ToString())
                {
                    // Only the object type is rewritten in the text. The item type, or the -1
                    // marker with its values[2], stays as written.
                    values[0] = newId.ToString();

                    int junk;
                    // Picks values[2] when values[1] is "-1" and values[1] otherwise. If that text
                    // is not an integer, the text is still updated but RequiredFields is left
                    // alone.
                    if (int.TryParse(values[1] == "-1" ? values[2] : values[1], out junk))
                    {
                        // Swaps the (oldId, itemType) entry for (newId, itemType). Remove is given
                        // a newly built ImportFieldIds, so it finds the old entry only if
                        // ImportFieldIds compares by its values.
                        autoNaming.RequiredFields.Remove(new ImportFieldIds(oldId, junk));
                        autoNaming.RequiredFields.Add(new ImportFieldIds(newId, junk));
                    }
                }

                //  These values will be missing when there is no extra info after the Item Code,
                //  this happens for Sequencing, NextValue, Random, Hyper Link, etc.
                for (int j = 3; j < values.Length; ++j)
                {
                    // Each extra value after index 2 is an "itemType:objectType" pair. Here
                    // conditional[1] is the object type to compare with oldId, and conditional[0]
                    // is the item type kept in RequiredFields.
                    string[] conditional = values[j].Split(':');
                    // A value without exactly one ':' ends the whole method the same way as a
                    // short item code, so NamingText is left unchanged.
                    if (conditional.Length != 2)
                        return;

                    // For example, "3:5" with oldId 5 and newId 9 becomes "3:9", and
                    // RequiredFields (5,3) is replaced by (9,3).
                    if (conditional[1] == oldId.ToString())
                    {
                        conditional[1] = newId.ToString();
                        values[j] = string.Join(":", conditional);

                        int junk;
                        if (int.TryParse(conditional[0], out junk))
                        {
                            autoNaming.RequiredFields.Remove(new ImportFieldIds(oldId, junk));
                            autoNaming.RequiredFields.Add(new ImportFieldIds(newId, junk));
                        }
                    }
                }

                // Writes the edited code back into its piece. Any literal text in itemCodes[i][1]
                // and after it is left untouched.
                itemCodes[i][0] = string.Join(",", values);
            }

            // Rejoins the pieces with the same separators. For example, "Client <<5,12,0>> -
            // <<5,-1,7,3:5>>" with oldId 5 and newId 9 becomes "Client <<9,12,0>> -
            // <<9,-1,7,3:9>>", and RequiredFields moves (5,12), (5,7) and (5,3) to object type 9.
            autoNaming.NamingText = string.Join("<<", itemCodes.Select(arr => string.Join(">>", arr)));
        }

        /// <summary>
        /// Renames item type oldItemType to newItemType for objectType in RequiredFields and in
        /// every auto-naming item code of that object type. Matches are checked in the main item
        /// type, in the values[2] slot used when the item type is -1, and in each
        /// "itemType:objectType" conditional.
        /// </summary>
        public void UpdateAutoNamingTextItemType(int objectType, int oldItemType, int newItemType)
        {
            ImportAutoNaming autoNaming = this.AutoNaming;
            // The RequiredFields swap happens before the text is parsed, so it takes effect even
            // when no item code matches or an early return stops the text rewrite.
            autoNaming.RequiredFields.Remove(new ImportFieldIds(objectType, oldItemType));
            autoNaming.RequiredFields.Add(new ImportFieldIds(objectType, newItemType));

            // Uses the same "<<" and ">>" split as UpdateAutoNamingTextObjectType. The loop below
            // again starts at index 1.
            string[][] itemCodes = autoNaming.NamingText.Split(new string[] { "<<" }, StringSplitOptions.None).Select(str => str.Split(new string[] { ">>" }, StringSplitOptions.None)).ToArray();
            for (int i = 1; i < itemCodes.Length; ++i)
            {

                string[] values = itemCodes[i][0].Split(',');
                // As in the object-type variant, a code with fewer than three values ends the
                // method and NamingText is not rebuilt.
                if (values.Length < 3)
                    return;

                //values[2] must exist in case the ItemType equals -1, those need to be checked too
                if (values[1] == "-1")
                {
                    // In a "-1" code the item type lives in values[2]. For example, "5,-1,7" with
                    // objectType 5, oldItemType 7 and newItemType 8 becomes "5,-1,8". A "-1" code
                    // never falls through to the values[1] check.
                    if (values[0] == objectType.ToString() && values[2] == oldItemType.ToString())
                        values[2] = newItemType.ToString();
                }
                else if (values[0] == objectType.ToString() && values[1] == oldItemType.ToString())
                    values[1] = newItemType.ToString();

                // Conditionals start at index 3, so codes with only three values skip this loop.
                for (int j = 3; j < values.Length; ++j)
                {
                    string[] conditional = values[j].Split(':');
                    if (conditional.Length != 2)
                        return;

                    // Both parts must match. Here the object type is conditional[1] and the item
                    // type is conditional[0], so "7:5" becomes "8:5" for objectType 5, oldItemType
                    // 7 and newItemType 8.
                    if (conditional[1] == objectType.ToString() && conditional[0] == oldItemType.ToString())
                    {
                        conditional[0] = newItemType.ToString();
                        values[j] = string.Join(":", conditional);
                    }
                }

                itemCodes[i][0] = string.Join(",", values);
            }

            // Rebuilds the naming text from all pieces, including the ones left unchanged.
            autoNaming.NamingText = string.Join("<<", itemCodes.Select(arr => string.Join(">>", arr)));
        }
    }

    /// <summary>
    /// Describes one field of an imported object. It carries lookup, tagging, auto-increment and
    /// default-value settings, drop-down values, formulas, and id sets linking it to queries,
    /// objects, other fields, templates, workflows and form layouts.
    /// </summary>
    public class ImportFieldModel
    {
        /// <summary>
        /// Every set and list starts empty so that each get...String method can enumerate it at
        /// once. A set added later needs the same initialisation here.
        /// </summary>
        public ImportFieldModel()
        {
            this.importType = PracticePacksImportType.Add;
            this.dependentQueries = new HashSet<int>();
            this.queryDependencies = new HashSet<int>();
            this.dependentObjects = new HashSet<int>();
            this.dependentFields = new HashSet<ImportFieldIds>();
            this.dependentDocMergeTemplates = new HashSet<int>();
            this.dependentEmailMergeTemplates = new HashSet<int>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentWorkflows = new HashSet<int>();
            this.dependentFormLayouts = new HashSet<int>();
            this.DropDownValues = new List<ImportFieldDropDown>();
            this.Formulas = new List<FormulaModel>();
        }

        public int ItemType { get; set; }
        public FieldType fieldType { get; set; }
        /// <summary>
        /// The object this field belongs to. Together with ItemType it forms the pair stored in
        /// ImportFieldIds sets elsewhere in these models.
        /// </summary>
        public int ObjectType { get; set; }
        public string Label { get; set; }
        public string ObjectPluralName { get; set; }
        public int? Validations { get; set; }
        public ItemCtrlType BulkType { get; set; }
        public string CtsDataType { get; set; }
        public int? LookupType { get; set; }
        public string LookupTypeObjectName { get; set; }
        public bool Required { get; set; }
        public int? LookupOptions { get; set; }
        public string LookupOptionsString { get; set; }
        public bool TrackChanges { get; set; }
        public int? DefaultValueOptions { get; set; }
        public bool AutoIncrement { get; set; }
        public int? AutoIncrement_Length { get; set; }
        public int? AutoIncrement_CurrentMax { get; set; }
        public int? AutoIncrement_Amount { get; set; }
        public int? AutoIncrement_Lookup { get; set; }
        public int? AutoIncrement_EnabledField { get; set; }
        public int? TaggingType { get; set; }
        public string TaggingTypeObjectName { get; set; }
        public List<ImportFieldDropDown> DropDownValues { get; set; }
        public List<FormulaModel> Formulas { get; set; }
        public PracticePacksImportType importType { get; set; }
        public HashSet<int> dependentQueries { get; set; }
        public HashSet<int> queryDependencies { get; set; }
        public HashSet<int> dependentObjects { get; set; }
        /// <summary>
        /// dependentFields and fieldDependencies hold "objectType,itemType" pairs, while the int
        /// sets hold plain ids. Each set has its own string method below.
        /// </summary>
        public HashSet<ImportFieldIds> dependentFields { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public HashSet<int> dependentDocMergeTemplates { get; set; }
        public HashSet<int> dependentEmailMergeTemplates { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }
        public HashSet<int> dependentFormLayouts { get; set; }
        
        /// <summary>
        /// Joins the ids with ";" in the set's enumeration order and trims the last separator. An
        /// empty set gives an empty string. The seven int-set methods below work the same way.
        /// </summary>
        public string getDependentQueriesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentQueries)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getQueryDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in queryDependencies)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentObjectsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentObjects)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        /// <summary>
        /// Writes each pair as "objectType,itemType" separated by ";". For example, (3,10) and
        /// (3,11) give "3,10;3,11". getDependentFieldsString uses the same format for the other
        /// set.
        /// </summary>
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentFieldsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in dependentFields)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentDocMergeTemplatesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentDocMergeTemplates)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public string getDependentEmailMergeTemplatesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentEmailMergeTemplates)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentWorkflowsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentWorkflows)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public string getDependentFormLayoutsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentFormLayouts)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Wraps a StoredQuery together with the object and field ids linked to it, plus the workflows
    /// tied to it, for import.
    /// </summary>
    public class ImportQueryModel
    {
        public ImportQueryModel()
        {
            this.importType = PracticePacksImportType.Add;
            this.objectDependencies = new HashSet<int>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentObjects = new HashSet<int>();
            this.dependentFields = new HashSet<ImportFieldIds>();
            this.dependentWorkflows = new HashSet<int>();
        }

        /// <summary>
        /// Sets Query and otherwise initialises the same empty sets as the parameterless
        /// constructor. The two constructors must be kept in step, or a string method will meet a
        /// null set.
        /// </summary>
        public ImportQueryModel(StoredQuery _query)
        {
            this.Query = _query;
            this.importType = PracticePacksImportType.Add;
            this.objectDependencies = new HashSet<int>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentObjects = new HashSet<int>();
            this.dependentFields = new HashSet<ImportFieldIds>();
            this.dependentWorkflows = new HashSet<int>();
        }

        /// <summary>
        /// Null after the parameterless constructor until it is assigned.
        /// </summary>
        public StoredQuery Query { get; set; }
        public string ObjectPluralName { get; set; }
        public HashSet<int> objectDependencies { get; set; }
        public HashSet<ImportFieldIds> dependentFields { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public HashSet<int> dependentObjects { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }
        public PracticePacksImportType importType { get; set; }

        /// <summary>
        /// Pairs are written as "objectType,itemType;", and the last ";" is trimmed.
        /// </summary>
        public string getDependentFieldsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in dependentFields)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentObjectsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentObjects)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentWorkflowsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentWorkflows)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Holds a document merge template's metadata, its raw BinaryData and its revision, plus the
    /// field pairs and workflow ids linked to it.
    /// </summary>
    public class ImportDocMergeTemplateModel
    {
        public ImportDocMergeTemplateModel()
        {
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.importType = PracticePacksImportType.Add;
            this.dependentWorkflows = new HashSet<int>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
        /// <summary>
        /// Nullable, so a template can exist without an object type.
        /// </summary>
        public int? ObjectType { get; set; }
        public string ObjectPluralName { get; set; }
        public byte[] BinaryData { get; set; }
        public int Revision { get; set; }
        public string Section { get; set; }
        public string Description { get; set; }
        public bool IsPublic { get; set; }
        public bool IsProtected { get; set; }
        public Guid Creator { get; set; }
        public Guid ModifiedBy { get; set; }
        public Guid ObjectId { get; set; }
        public PracticePacksImportType importType { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }
        
        /// <summary>
        /// Same "objectType,itemType" pair format as the other field-dependency strings. An empty
        /// set returns an empty string.
        /// </summary>
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public string getDependentWorkflowsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentWorkflows)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Holds an email merge template's HTML, subject, sender and flags, its embedded images, and
    /// the field pairs and workflow ids linked to it.
    /// </summary>
    public class ImportEmailMergeTemplateModel
    {
        public ImportEmailMergeTemplateModel()
        {
            this.images = new List<ImportMergeTemplateImageModel>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentWorkflows = new HashSet<int>();
            this.importType = PracticePacksImportType.Add;
        }

        public int Id { get; set; }
        public int? ObjectType { get; set; }
        public string ObjectPluralName { get; set; }
        public string TemplateName { get; set; }
        public int TemplateType { get; set; }
        public string Version { get; set; }
        public string Subject { get; set; }
        public string Sender { get; set; }
        public string EmailAddress { get; set; }
        public string Section { get; set; }
        public string Description { get; set; }
        public bool IsPublic { get; set; }
        public bool Protected { get; set; }
        public bool Canned { get; set; }
        public string HtmlText { get; set; }
        public Guid Creator { get; set; }
        public Guid ModifiedBy { get; set; }
        public List<ImportMergeTemplateImageModel> images { get; set; }
        public PracticePacksImportType importType { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }

        /// <summary>
        /// Returns the image whose Id equals imageId. Unlike getField, it uses First, which throws
        /// InvalidOperationException when no image matches instead of returning null.
        /// </summary>
        public ImportMergeTemplateImageModel getImage(int imageId)
        { return images.Where(i => i.Id == imageId).First(); }

        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Joins workflow ids with ";" in enumeration order and trims the last separator.
        /// </summary>
        public string getDependentWorkflowsString()
        {
          StringBuilder sb = new StringBuilder();

          foreach (int id in dependentWorkflows)            
            sb.Append(id + ";");

          if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
          return sb.ToString();
        }
    }

    /// <summary>
    /// One image from an email merge template. TemplateId is carried separately from the owning
    /// model's Id and is not checked against it.
    /// </summary>
    public class ImportMergeTemplateImageModel
    {
        public int Id { get; set; }
        public int TemplateId { get; set; }
        public string ImageName { get; set; }
        public byte[] BinaryData { get; set; }

        public ImportMergeTemplateImageModel() { }
    }

    /// <summary>
    /// Wraps a WorkflowDefinition with sets of the objects, fields, queries, merge templates and
    /// other workflows linked to it.
    /// </summary>
    public class ImportWorkflowModel
    {
        public ImportWorkflowModel()
        {
            this.importType = PracticePacksImportType.Add;
            this.objectDependencies = new HashSet<int>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentObjects = new HashSet<int>();
            this.workflowDependencies = new HashSet<int>();
            this.dependentWorkflows = new HashSet<int>();
            this.queryDependencies = new HashSet<int>();
            this.emailMergeTemplateDependencies = new HashSet<int>();
            this.docMergeTemplateDependencies = new HashSet<int>();
        }

        /// <summary>
        /// Sets Workflow and initialises the same eight sets as the parameterless constructor. A
        /// new set must be added to both.
        /// </summary>
        public ImportWorkflowModel(WorkflowDefinition _workflow)
        {
            this.Workflow = _workflow;
            this.importType = PracticePacksImportType.Add;
            this.objectDependencies = new HashSet<int>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.dependentObjects = new HashSet<int>();
            this.workflowDependencies = new HashSet<int>();
            this.dependentWorkflows = new HashSet<int>();
            this.queryDependencies = new HashSet<int>();
            this.emailMergeTemplateDependencies = new HashSet<int>();
            this.docMergeTemplateDependencies = new HashSet<int>();
        }

        /// <summary>
        /// Null after the parameterless constructor until it is assigned.
        /// </summary>
        public WorkflowDefinition Workflow { get; set; }
        public string ObjectPluralName { get; set; }
        public HashSet<int> objectDependencies { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public HashSet<int> dependentObjects { get; set; }
        public HashSet<int> workflowDependencies { get; set; }
        public HashSet<int> dependentWorkflows { get; set; }
        public HashSet<int> queryDependencies { get; set; }
        public HashSet<int> emailMergeTemplateDependencies { get; set; }
        public HashSet<int> docMergeTemplateDependencies { get; set; }
        public PracticePacksImportType importType { get; set; }
        
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        /// <summary>
        /// Each of the int-set string methods in this class joins ids with ";" and returns an empty
        /// string for an empty set.
        /// </summary>
        public string getQueryDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in queryDependencies)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDocMergeTemplateDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in docMergeTemplateDependencies)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getEmailMergeTemplateDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in emailMergeTemplateDependencies)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getWorkflowDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in workflowDependencies)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentObjectsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentObjects)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public string getDependentWorkflowsString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int id in dependentWorkflows)
                sb.Append(id + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Describes one form layout for an object type: its title, whether it is the default, its
    /// placed details, its layout-level properties, and the fields it references.
    /// </summary>
    public class ImportFormLayoutModel
    {
        public ImportFormLayoutModel()
        {
            this.details = new List<ImportFormLayoutDetail>();
            this.properties = new List<ImportFormLayoutProperty>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.importType = PracticePacksImportType.Add;
        }

        /// <summary>
        /// Assigns the identifying values and creates the same empty collections as the
        /// parameterless constructor.
        /// </summary>
        public ImportFormLayoutModel(int id, int objectType, string title, bool isDefault)
        {
            this.Id = id;
            this.ObjectType = objectType;
            this.Title = title;
            this.IsDefault = isDefault;
            this.details = new List<ImportFormLayoutDetail>();
            this.properties = new List<ImportFormLayoutProperty>();
            this.fieldDependencies = new HashSet<ImportFieldIds>();
            this.importType = PracticePacksImportType.Add;
        }

        public int Id { get; set; }
        public int ObjectType { get; set; }
        public string ObjectPluralName { get; set; }
        public string Title { get; set; }
        public bool IsDefault { get; set; }
        public List<ImportFormLayoutDetail> details { get; set; }
        public List<ImportFormLayoutProperty> properties { get; set; }
        public HashSet<ImportFieldIds> fieldDependencies { get; set; }
        public PracticePacksImportType importType { get; set; }
        
        /// <summary>
        /// Formats fieldDependencies as "objectType,itemType" pairs separated by ";".
        /// </summary>
        public string getFieldDependenciesString()
        {
            StringBuilder sb = new StringBuilder();

            foreach(ImportFieldIds ids in fieldDependencies)
                sb.Append(ids.ObjectType + "," + ids.ItemType + ";");

            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }

    /// <summary>
    /// One cell of a form layout at Row and Col. fieldChain lists the chain items that lead to the
    /// field shown, and properties holds the cell's own settings.
    /// </summary>
    public class ImportFormLayoutDetail
    {
        public ImportFormLayoutDetail()
        {
            this.fieldChain = new List<ImportFormLayoutChainItem>();
            this.properties = new List<ImportFormLayoutProperty>();
        }

        /// <summary>
        /// Assigns the position and creates empty collections, so items can be added straight away.
        /// </summary>
        public ImportFormLayoutDetail(int id, int row, int col)
        {
            this.Id = id;
            this.Row = row;
            this.Col = col;
            this.fieldChain = new List<ImportFormLayoutChainItem>();
            this.properties = new List<ImportFormLayoutProperty>();
        }

        public int Id { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public List<ImportFormLayoutChainItem> fieldChain { get; set; }
        public List<ImportFormLayoutProperty> properties { get; set; }
    }

    /// <summary>
    /// One link in a detail's field chain. Position orders the links within the chain.
    /// </summary>
    public class ImportFormLayoutChainItem
    {
        public ImportFormLayoutChainItem() { }

        /// <summary>
        /// DetailId is not set here and stays 0 until assigned.
        /// </summary>
        public ImportFormLayoutChainItem(int objectType, int itemType, int position)
        {
            this.ObjectType = objectType;
            this.ItemType = itemType;
            this.Position = position;
        }

        /// <summary>
        /// Links the item back to its ImportFormLayoutDetail by that detail's Id.
        /// </summary>
        public int DetailId { get; set; }
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// A single property value. ParentId points at the owner, and PropertyId selects the
    /// ImportFormLayoutPropertyDefinition that the Value belongs to.
    /// </summary>
    public class ImportFormLayoutProperty
    {
        public int ParentId { get; set; }
        public int PropertyId { get; set; }
        public string Value { get; set; }

        public ImportFormLayoutProperty() { }
    }

    /// <summary>
    /// Describes a form property that layouts can use: its name, label, context, value type and
    /// field type, along with its own import type.
    /// </summary>
    public class ImportFormLayoutPropertyDefinition
    {
        public ImportFormLayoutPropertyDefinition()
        {
            this.importType = PracticePacksImportType.Add;
        }

        public ImportFormLayoutPropertyDefinition(int id, string name, string label, FormPropertyContext context, FormPropertyValueType valueType, FormPropertyFieldType fieldType)
        {
            this.Id = id;
            this.Name = name;
            this.Label = label;
            this.Context = context;
            this.ValueType = valueType;
            this.FieldType = fieldType;
            this.importType = PracticePacksImportType.Add;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public FormPropertyContext Context { get; set; }
        public FormPropertyValueType ValueType { get; set; }
        public FormPropertyFieldType FieldType { get; set; }
        public PracticePacksImportType importType { get; set; }
    }

    /// <summary>
    /// Pairs an incoming object with an existing one. The parameterless constructor leaves both
    /// null and collisionType at Invalid, the enum's first member.
    /// </summary>
    public class ImportObjectCollision
    {
        /// <summary>
        /// IdMatch and NameMatch each record a single kind of match. IdAndNameMatch records that
        /// both the id and the name matched.
        /// </summary>
        public enum ObjectCollisionType { Invalid, IdMatch, NameMatch, IdAndNameMatch };
        public ImportObjectCollision() { }

        public ImportObjectCollision(ImportObjectModel _importObject, ImportObjectModel _existingObject, ObjectCollisionType _collisionType)
        {
            this.ImportObject = _importObject;
            this.ExistingObject = _existingObject;
            this.collisionType = _collisionType;
        }

        public ImportObjectModel ImportObject { get; set; }
        public ImportObjectModel ExistingObject { get; set; }
        public ObjectCollisionType collisionType { get; set; }
    }
    #endregion
}
