/*
 * Holds the full state of a practice-pack export or import: object and field models, queries, form
 * layouts, merge templates and workflows, plus lists of items that could not be exported and logs
 * of ids changed during import. On the export side, the Set...Dependencies methods record which
 * items refer to which, and the RemoveInvalid... methods prune items that fail checks or are
 * listed as unexportable. GetXML then serializes the whole graph, and FromXML rebuilds it. On the
 * import side, ApplyImportOptions sets the import flags, and the update... methods rewrite every
 * stored reference to an id that changes, appending old/new pairs to the updated... lists. All
 * methods share the same lists and mutate models in place, so each step sees the changes made by
 * earlier ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MesaUtilities.PracticePacksModels
{
    public class ImportSettingsModel
    {
        /// <summary>
        /// Object type that workflow child-field ids (fieldchildid and valuechildfieldid) are
        /// paired with. On export they are recorded under this type. On import they are remapped
        /// only when an item-type change names this type.
        /// </summary>
        private const int FieldDefinitionObjectType = 53;
        /// <summary>
        /// Sentinel meaning no item or type is set. It is compared against member LinkedType,
        /// EmailField and LookupField and against lookupfieldid. Some checks below compare with a
        /// literal -1 instead, which is the same value.
        /// </summary>
        private const int EmptyItemId = -1;

        /// <summary>
        /// These are public fields while the collections are properties, but XmlSerializer writes
        /// and reads both, so these counters, flags and strings survive a GetXML/FromXML round
        /// trip.
        /// </summary>
        public int maxObjectType;
        public int maxItemType;
        public int maxQueryId;
        public int maxFormulaId;
        public int maxFormulaArgumentId;
        public int maxFormLayoutId;
        public int maxFormLayoutPropertyId;
        public int maxDocMergeTemplateId;
        public int maxEmailMergeTemplateId;
        public int maxImageId;
        public int maxWorkflowId;
        /// <summary>
        /// All false until ApplyImportOptions switches them on. updateObjectType and
        /// updateFieldType consult addDropDownValues, addAutoNaming and addFormulas to decide
        /// whether drop-down values, auto-naming settings and formulas follow an id change.
        /// </summary>
        public bool addFileSystemSettings = false;
        public bool addDropDownValues = false;
        public bool addAutoNaming = false;
        public bool addFormulas = false;
        public bool fromManager = false;
        public string managerSelections = "";

        // New or updated item types
        public List<ImportObjectModel> objects { get; set; }
        public List<ImportObjectCollision> objectCollisions { get; set; }
        public List<ImportQueryCollision> queryCollisions { get; set; }
        public List<ImportFormLayoutCollision> formLayoutCollisions { get; set; }
        public List<ImportDocMergeTemplateCollision> docMergeTemplateCollisions { get; set; }
        public List<ImportEmailMergeTemplateCollision> emailMergeTemplateCollisions { get; set; }
        public List<ImportWorkflowCollision> workflowCollisions { get; set; }

        // Unexportable item types
        public List<ImportQueryModel> queries { get; set; }
        public List<UnexportableQuery> unexportableQueries { get; set; }
        /// <summary>
        /// RemoveInvalidExportQueries removes queries listed here from queries and also strips
        /// their entries from unexportableQueries, so a stranded query ends up in neither export
        /// list.
        /// </summary>
        public List<ImportQueryModel> strandedQueries { get; set; }
        /// <summary>
        /// FindInvalidExportQueries adds one entry per bad condition, carrying the query id,
        /// condition id, reason text, query name and query object type.
        /// </summary>
        public List<UnexportableQueryCondition> unexportableQueryConditions { get; set; }
        public List<ImportFormLayoutModel> unexportableFormLayouts { get; set; }
        public List<ImportDocMergeTemplateModel> unexportableDocMergeTemplates { get; set; }
        /// <summary>
        /// RemoveInvalidDocMergeTemplates removes these from docMergeTemplates, then drops from
        /// this list any template that is also in unexportableDocMergeTemplates.
        /// </summary>
        public List<ImportDocMergeTemplateModel> corruptedDocMergeTemplates { get; set; }
        public List<ImportEmailMergeTemplateModel> unexportableEmailMergeTemplates { get; set; }
        public List<ImportWorkflowModel> unexportableWorkflows { get; set; }

        public List<ImportDocMergeTemplateModel> docMergeTemplates { get; set; }
        public List<ImportEmailMergeTemplateModel> emailMergeTemplates { get; set; }
        public List<ImportWorkflowModel> workflows { get; set; }
        public List<ImportFormLayoutModel> formLayouts { get; set; }
        public List<ImportFormLayoutPropertyDefinition> formLayoutProperties { get; set; }

        // Update Item Types
        public List<ImportUpdatedId> updatedObjectTypes { get; set; }
        public List<ImportUpdatedId> updatedDocMergeTemplateIds { get; set; }
        public List<ImportUpdatedId> updatedEmailMergeTemplateIds { get; set; }
        public List<ImportUpdatedItemType> updatedItemTypes { get; set; }
        public List<ImportUpdatedImageId> updatedImageIds { get; set; }

        //External References
        public HashSet<ImportFieldIds> fieldsToClear { get; set; }
        public Guid SchemaId { get; set; }
        public Guid ExportAllSchemaId { get; set; }

        /// <summary>
        /// Counts non-null field entries across all objects. For example, two objects whose field
        /// lists hold [a, null, b] and [c] give 3.
        /// </summary>
        public int numberOfFields()
        {
            int count = 0;

            foreach (ImportObjectModel o in objects)
            {
                foreach (ImportFieldModel f in o.fields)
                {
                    if (f != null)
                        count++;
                }
            }
            return count;
        }


        /// <summary>
        /// XmlSerializer calls this parameterless constructor when FromXML builds an instance. It
        /// starts every list the lookup, update and dependency methods iterate as empty, so those
        /// methods can loop and Add without null checks.
        /// </summary>
        public ImportSettingsModel()
        {
            //to be used for import:
            objects = new List<ImportObjectModel>();
            objectCollisions = new List<ImportObjectCollision>();
            queryCollisions = new List<ImportQueryCollision>();
            formLayoutCollisions = new List<ImportFormLayoutCollision>();


            // to be used for export:
            queries = new List<ImportQueryModel>();
            unexportableQueries = new List<UnexportableQuery>();
            strandedQueries = new List<ImportQueryModel>();
            unexportableQueryConditions = new List<UnexportableQueryCondition>();
            unexportableFormLayouts = new List<ImportFormLayoutModel>();
            unexportableDocMergeTemplates = new List<ImportDocMergeTemplateModel>();
            corruptedDocMergeTemplates = new List<ImportDocMergeTemplateModel>();
            unexportableEmailMergeTemplates = new List<ImportEmailMergeTemplateModel>();
            unexportableWorkflows = new List<ImportWorkflowModel>();

            //to be used for both import and export
            docMergeTemplates = new List<ImportDocMergeTemplateModel>();
            emailMergeTemplates = new List<ImportEmailMergeTemplateModel>();
            updatedObjectTypes = new List<ImportUpdatedId>();
            updatedItemTypes = new List<ImportUpdatedItemType>();
            updatedDocMergeTemplateIds = new List<ImportUpdatedId>();
            updatedEmailMergeTemplateIds = new List<ImportUpdatedId>();
            updatedImageIds = new List<ImportUpdatedImageId>();
            workflows = new List<ImportWorkflowModel>();
            formLayouts = new List<ImportFormLayoutModel>();
            formLayoutProperties = new List<ImportFormLayoutPropertyDefinition>();
        }

        /// <summary>
        /// Serializes with the runtime type from GetType(). All public fields and read/write
        /// properties, including every nested model list, go into one XML string.
        /// </summary>
        public string GetXML
        {
            get
            {
                var writer = new StringWriter();
                XmlTextWriter myOutputWriter = null;
                try
                {
                    var xmlSerializer = new XmlSerializer(GetType());
                    myOutputWriter = new XmlTextWriter(writer);
                    xmlSerializer.Serialize(myOutputWriter, this);
                }
                finally
                {
                    writer.Close();
                    if (myOutputWriter != null)
                    {
                        myOutputWriter.Close();
                    }
                }
                return writer.ToString();
            }
        }

        /// <summary>
        /// Rebuilds a model from XML such as GetXML produces. If Deserialize throws, the exception
        /// leaves after the finally block has closed both readers, and the instance created first
        /// is not returned. On success, that instance is replaced by the deserialized one.
        /// </summary>
        public static ImportSettingsModel FromXML(string xml)
        {
            StringReader myInputReader = null;
            XmlTextReader myInputXmlReader = null;
            var ret = new ImportSettingsModel();
            try
            {
                myInputReader = new StringReader(xml);
                var serializer = new XmlSerializer(typeof(ImportSettingsModel));
                myInputXmlReader = new XmlTextReader(myInputReader);
                // Prohibit makes the reader throw XmlException on any DOCTYPE instead of
                // processing it.
                myInputXmlReader.DtdProcessing = DtdProcessing.Prohibit;
                // With no resolver, external references in the XML are not fetched.
                myInputXmlReader.XmlResolver = null;
                ret = (ImportSettingsModel)serializer.Deserialize(myInputXmlReader);
            }
            finally
            {
                if (myInputXmlReader != null)
                    myInputXmlReader.Close();
                if (myInputReader != null)
                    myInputReader.Close();
            }
            return ret;
        }

        /// <summary>
        /// Returns the first object whose ObjectType matches, or null. The get... and remove...
        /// methods that take an object type resolve it here, so an object type listed twice always
        /// resolves to its first entry.
        /// </summary>
        public ImportObjectModel getObject(int objectType)
        {
            return objects.Where(o => o.ObjectType == objectType).FirstOrDefault();
        }

        /// <summary>
        /// Finds the object first, then the first field with the item type, and returns null if
        /// either is missing. With getObjName set, it writes the owning object's plural name into
        /// the found field, so the field keeps that name after the call.
        /// </summary>
        public ImportFieldModel getField(int objectType, int itemType, bool getObjName = false)
        {
            ImportObjectModel objectModel = getObject(objectType);
            if (objectModel == null)
                return null;
            ImportFieldModel fieldModel = objectModel.fields.Where(f => f.ItemType == itemType).FirstOrDefault();

            if (fieldModel != null && getObjName)
                fieldModel.ObjectPluralName = objectModel.PluralName;

            return fieldModel;
        }

        public ImportQueryModel getQuery(int queryId, bool getObjName = false)
        {
            // Matches on the query's ID. When getObjName is set, the plural name is always
            // overwritten, with an empty string if the query's object type is not among objects,
            // so no name from an earlier call lingers.
            ImportQueryModel queryModel = queries.Where(q => q.Query.ID == queryId).FirstOrDefault();

            if (queryModel != null && getObjName)
            {
                ImportObjectModel objectModel = getObject(queryModel.Query.ObjectType);
                if (objectModel == null)
                {
                    queryModel.ObjectPluralName = "";
                }
                else
                {
                    queryModel.ObjectPluralName = objectModel.PluralName;
                }
            }

            return queryModel;
        }
        public ImportDocMergeTemplateModel getDocMergeTemplate(int templateId, bool getObjName = false)
        {
            // Like getQuery, except that the template's ObjectType is nullable: a null type and a
            // type missing from objects both give an empty ObjectPluralName. For example,
            // ObjectType 7 with an object 7 named Clients gives Clients, and ObjectType null gives
            // an empty string.
            ImportDocMergeTemplateModel templateModel = docMergeTemplates.Where(t => t.Id == templateId).FirstOrDefault();

            if (templateModel != null && getObjName)
            {
                if (templateModel.ObjectType != null)
                {
                    ImportObjectModel objectModel = getObject((int)templateModel.ObjectType);
                    if (objectModel == null)
                    {
                        templateModel.ObjectPluralName = "";
                    }
                    else
                    {
                        templateModel.ObjectPluralName = objectModel.PluralName;
                    }
                }
                else
                {
                    templateModel.ObjectPluralName = "";
                }
            }

            return templateModel;
        }

        public ImportEmailMergeTemplateModel getEmailMergeTemplate(int templateId, bool getObjName = false)
        {
            // Same lookup and naming rules as getDocMergeTemplate, applied to emailMergeTemplates.
            ImportEmailMergeTemplateModel templateModel = emailMergeTemplates.Where(t => t.Id == templateId).FirstOrDefault();

            if (templateModel != null && getObjName)
            {
                if (templateModel.ObjectType != null)
                {
                    ImportObjectModel objectModel = getObject((int)templateModel.ObjectType);
                    if (objectModel == null)
                    {
                        templateModel.ObjectPluralName = "";
                    }
                    else
                    {
                        templateModel.ObjectPluralName = objectModel.PluralName;
                    }
                }
                else
                {
                    templateModel.ObjectPluralName = "";
                }
            }

            return templateModel;
        }

        /// <summary>
        /// Searches only the images of email merge templates, in list order. It returns the first
        /// image with the id no matter which template owns it, or null when none matches.
        /// </summary>
        public ImportMergeTemplateImageModel getMergeTemplateImage(int imageId)
        {
            foreach (ImportEmailMergeTemplateModel template in emailMergeTemplates)
            {
                foreach (ImportMergeTemplateImageModel image in template.images)
                {
                    if (image.Id == imageId)
                    {
                        return image;
                    }
                }
            }
            return null;
        }

        public ImportWorkflowModel getWorkflow(int workflowId, bool getObjName = false)
        {
            // Matches on the nested Workflow.Id. The plural name comes from Workflow.ObjectType,
            // which is passed straight to getObject, so only a type missing from objects yields an
            // empty name.
            ImportWorkflowModel workflowModel = workflows.Where(w => w.Workflow.Id == workflowId).FirstOrDefault();

            if (workflowModel != null && getObjName)
            {
                ImportObjectModel objectModel = getObject(workflowModel.Workflow.ObjectType);
                if (objectModel == null)
                {
                    workflowModel.ObjectPluralName = "";
                }
                else
                {
                    workflowModel.ObjectPluralName = objectModel.PluralName;
                }
            }

            return workflowModel;
        }

        public ImportFormLayoutModel getFormLayout(int formLayoutId, bool getObjName = false)
        {
            // Matches on the layout Id. The plural name comes from the layout's own ObjectType and
            // is empty when that type is not among objects.
            ImportFormLayoutModel formLayoutModel = formLayouts.Where(fl => fl.Id == formLayoutId).FirstOrDefault();

            if (formLayoutModel != null && getObjName)
            {
                ImportObjectModel objectModel = getObject(formLayoutModel.ObjectType);
                if (objectModel == null)
                {
                    formLayoutModel.ObjectPluralName = "";
                }
                else
                {
                    formLayoutModel.ObjectPluralName = objectModel.PluralName;
                }
            }

            return formLayoutModel;
        }

        // Import Only
        public void updateObjectType(int oldId, int newId)
        {
            // Logs the mapping first, then walks objects, fields, queries, merge templates,
            // workflows and form layouts, replacing oldId with newId wherever these loops find it.
            // For example, with oldId 10 and newId 25, an object of type 10 becomes 25, a field
            // dependency (10, 4) becomes (25, 4), and a query whose objectDependencies held 10 has
            // its condition tree rewritten.
            updatedObjectTypes.Add(new ImportUpdatedId(oldId, newId));

            foreach (ImportObjectModel object1 in objects)
            {
                if (object1.ObjectType == oldId)
                {
                    object1.ObjectType = newId;
                    // The object's own auto-naming type follows its ObjectType only when
                    // auto-naming is being imported.
                    if (addAutoNaming && object1.AutoNaming != null)
                    {
                        object1.AutoNaming.ObjectType = newId;
                    }
                }

                // This is separate from the block above because any object's auto-naming may
                // require fields on oldId, not only the renumbered object. The text rewrite runs
                // only when a required field names oldId.
                if (addAutoNaming && object1.AutoNaming != null)
                {
                    if (object1.AutoNaming.RequiredFields.Select(p => p.ObjectType).Contains(oldId))
                    {
                        object1.UpdateAutoNamingTextObjectType(oldId, newId);
                    }

                }

                foreach (ImportFieldModel field in object1.fields)
                {
                    // For a field of the renumbered object, drop-down values follow whenever
                    // drop-downs are imported. Formulas follow only when formulas are imported,
                    // and only those whose own ObjectType was oldId.
                    if (field.ObjectType == oldId)
                    {
                        field.ObjectType = newId;
                        if (addDropDownValues)
                        {
                            foreach (ImportFieldDropDown dropDown in field.DropDownValues)
                            {
                                dropDown.ObjectType = newId;
                            }
                        }
                        if (addFormulas)
                        {
                            foreach (FormulaModel fm in field.Formulas)
                            {
                                if (fm.ObjectType == oldId)
                                {
                                    fm.ObjectType = newId;
                                }
                            }
                        }
                    }

                    // Remove returns true only if oldId was present, so newId is added only in
                    // that case, and a set that never named oldId is left as it was.
                    if (field.dependentObjects.Remove(oldId))
                    {
                        field.dependentObjects.Add(newId);
                    }

                    // Matches are gathered first and swapped afterwards, because changing
                    // fieldDependencies while enumerating it throws InvalidOperationException.
                    // Each pair is replaced by a new ImportFieldIds with the same item type, so
                    // (10, 4) becomes (25, 4).
                    var fieldDependenciesToChange = new HashSet<ImportFieldIds>();
                    foreach (ImportFieldIds fieldId in field.fieldDependencies)
                    {
                        if (fieldId.ObjectType == oldId)
                        {
                            fieldDependenciesToChange.Add(fieldId);
                        }
                    }
                    foreach (ImportFieldIds fieldId in fieldDependenciesToChange)
                    {
                        field.fieldDependencies.Remove(fieldId);
                        field.fieldDependencies.Add(new ImportFieldIds(newId, fieldId.ItemType));
                    }

                    // Formula argument chains are rewritten only when at least one of this field's
                    // dependencies named oldId. FindFormulaDependencies fills fieldDependencies
                    // from those same chains, so the two are kept in step.
                    if (fieldDependenciesToChange.Count > 0)
                    {
                        foreach (FormulaModel fm in field.Formulas)
                        {
                            foreach (FormulaArgumentModel fa in fm.Arguments)
                            {
                                foreach (FormulaFieldChainModel cm in fa.FieldChain)
                                {
                                    if (cm.ObjectType == oldId)
                                    {
                                        cm.ObjectType = newId;
                                    }
                                }
                            }
                        }
                    }

                    // The same two-step swap, applied to the fields that depend on this one.
                    var dependentFieldsToChange = new HashSet<ImportFieldIds>();
                    foreach (ImportFieldIds fieldId in field.dependentFields)
                    {
                        if (fieldId.ObjectType == oldId)
                        {
                            dependentFieldsToChange.Add(fieldId);
                        }
                    }
                    foreach (ImportFieldIds fieldId in dependentFieldsToChange)
                    {
                        field.dependentFields.Remove(fieldId);
                        field.dependentFields.Add(new ImportFieldIds(newId, fieldId.ItemType));
                    }
                }
            }

            foreach (ImportQueryModel query in queries)
            {
                // doQueryUpdate records whether the query's objectDependencies named oldId. Only
                // then is the condition tree walked, because FindExportQueryDependencies builds
                // objectDependencies from the object types found in that tree.
                bool doQueryUpdate = false;

                // The query's own root type changes whether or not its dependency sets name oldId.
                if (query.Query.ObjectType == oldId)
                {
                    query.Query.ObjectType = newId;
                }
                if (query.objectDependencies.Remove(oldId))
                {
                    doQueryUpdate = true;
                    query.objectDependencies.Add(newId);
                }
                if (query.dependentObjects.Remove(oldId))
                {
                    query.dependentObjects.Add(newId);
                }

                var fieldDependenciesToChange = new HashSet<ImportFieldIds>();
                foreach (ImportFieldIds fieldId in query.fieldDependencies)
                {
                    if (fieldId.ObjectType == oldId)
                    {
                        fieldDependenciesToChange.Add(fieldId);
                    }
                }
                foreach (ImportFieldIds fieldId in fieldDependenciesToChange)
                {
                    query.fieldDependencies.Remove(fieldId);
                    query.fieldDependencies.Add(new ImportFieldIds(newId, fieldId.ItemType));
                }

                var dependentFieldsToChange = new HashSet<ImportFieldIds>();
                foreach (ImportFieldIds fieldId in query.dependentFields)
                {
                    if (fieldId.ObjectType == oldId)
                    {
                        dependentFieldsToChange.Add(fieldId);
                    }
                }
                foreach (ImportFieldIds fieldId in dependentFieldsToChange)
                {
                    query.dependentFields.Remove(fieldId);
                    query.dependentFields.Add(new ImportFieldIds(newId, fieldId.ItemType));
                }

                if (doQueryUpdate)
                {
                    updateObjectTypeInQuery(query.Query, oldId, newId);
                }
            }

            // Template ObjectType is nullable. A null compared with oldId is false, so templates
            // without a type are skipped.
            foreach (ImportDocMergeTemplateModel template in docMergeTemplates)
            {
                if (template.ObjectType == oldId)
                {
                    template.ObjectType = newId;
                }
            }

            foreach (ImportEmailMergeTemplateModel template in emailMergeTemplates)
            {
                if (template.ObjectType == oldId)
                {
                    template.ObjectType = newId;
                }
            }

            // Every workflow is walked, because workflows hold object types at many depths.
            // updateObjectTypeInWorkflow checks each one.
            foreach (ImportWorkflowModel workflow in workflows)
            {
                updateObjectTypeInWorkflow(workflow.Workflow, oldId, newId);
            }

            // Both the layout's own type and each step of each detail's field chain are checked.
            foreach (ImportFormLayoutModel formLayout in formLayouts)
            {
                if (formLayout.ObjectType == oldId)
                {
                    formLayout.ObjectType = newId;
                }
                foreach (ImportFormLayoutDetail flDetail in formLayout.details)
                {
                    foreach (ImportFormLayoutChainItem item in flDetail.fieldChain)
                    {
                        if (item.ObjectType == oldId)
                        {
                            item.ObjectType = newId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the search tree depth first, handling child groups before this group's conditions.
        /// For each condition, it changes the field's object type and, for each chain step, both
        /// ObjectType and LinkedObjectType, since either can name the renumbered object.
        /// </summary>
        private void updateObjectTypeInQuery(SearchGroup query, int oldId, int newId)
        {
            foreach (SearchGroup group in query.ChildGroups)
            {
                updateObjectTypeInQuery(group, oldId, newId);
            }
            foreach (SearchCondition condition in query.Conditions)
            {
                if (condition.Field.ObjectType == oldId)
                {
                    condition.Field.ObjectType = newId;
                }
                foreach (SearchChainItem chainItem in condition.Field.Chain)
                {
                    if (chainItem.ObjectType == oldId)
                    {
                        chainItem.ObjectType = newId;
                    }
                    if (chainItem.LinkedObjectType == oldId)
                    {
                        chainItem.LinkedObjectType = newId;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the workflow's own type, then descends into nodes, field details, action forms
        /// and commands, skipping any null collection. The two lookup object types in field details
        /// are checked independently. Email recipients and sender are checked on LinkedType and
        /// ObjectIdType, and update/create commands on each get/set field.
        /// </summary>
        private void updateObjectTypeInWorkflow(WorkflowDefinition workflow, int oldId, int newId)
        {
            if (workflow.ObjectType == oldId)
            {
                workflow.ObjectType = newId;
            }
            if (workflow.Nodes != null)
            {
                foreach (WorkflowNode node in workflow.Nodes)
                {
                    if (node.FieldDetails != null)
                    {
                        foreach (WorkflowFieldDetails fd in node.FieldDetails)
                        {
                            if (fd.lookupvaluefieldobjecttype == oldId)
                            {
                                fd.lookupvaluefieldobjecttype = newId;
                            }
                            if (fd.lookupvaluechildfieldobjecttype == oldId)
                            {
                                fd.lookupvaluechildfieldobjecttype = newId;
                            }
                        }
                    }
                    if (node.Actions != null)
                    {
                        foreach (WorkflowAction action in node.Actions)
                        {
                            if (action.ActionForms != null)
                            {
                                foreach (WorkflowActionFormModel form in action.ActionForms)
                                {
                                    if (form.FieldChildObjectType == oldId)
                                    {
                                        form.FieldChildObjectType = newId;
                                    }
                                }
                            }
                            if (action.Commands != null)
                            {
                                for (int cNum = 0; cNum < action.Commands.Count; cNum++)
                                {
                                    WorkflowCommand command = action.Commands[cNum];
                                    // Checked for every command, whatever its type, before the
                                    // type-specific casts below.
                                    if (command.ObjectType == oldId)
                                    {
                                        command.ObjectType = newId;
                                    }

                                    // CommandType decides the cast, so each command's class must
                                    // match its CommandType or the cast throws
                                    // InvalidCastException.
                                    if (command.CommandType == WorkflowCommandType.Email)
                                    {
                                        WorkflowCommandEmail emailCommand = (WorkflowCommandEmail)command;

                                        if (emailCommand.Recipients != null)
                                        {
                                            foreach (WorkflowMember member in emailCommand.Recipients)
                                            {
                                                if (member.LinkedType == oldId)
                                                {
                                                    member.LinkedType = newId;
                                                }
                                                if (member.ObjectIdType == oldId)
                                                {
                                                    member.ObjectIdType = newId;
                                                }
                                            }
                                        }
                                        if (emailCommand.Sender != null)
                                        {
                                            if (emailCommand.Sender.LinkedType == oldId)
                                            {
                                                emailCommand.Sender.LinkedType = newId;
                                            }
                                            if (emailCommand.Sender.ObjectIdType == oldId)
                                            {
                                                emailCommand.Sender.ObjectIdType = newId;
                                            }
                                        }
                                        command = emailCommand;
                                    }
                                    else if (command.CommandType == WorkflowCommandType.Update || command.CommandType == WorkflowCommandType.Create)
                                    {
                                        WorkflowCommandUpdate updateCreateCommand = (WorkflowCommandUpdate)command;

                                        if (updateCreateCommand.ObjectType == oldId)
                                        {
                                            updateCreateCommand.ObjectType = newId;
                                        }
                                        if (updateCreateCommand.Fields != null)
                                        {
                                            foreach (WorkflowCommandUpdateField updateField in updateCreateCommand.Fields)
                                            {
                                                if (updateField.FieldToGet != null && updateField.FieldToGet.ObjectType == oldId)
                                                {
                                                    updateField.FieldToGet.ObjectType = newId;
                                                }
                                                if (updateField.FieldToSet != null && updateField.FieldToSet.ObjectType == oldId)
                                                {
                                                    updateField.FieldToSet.ObjectType = newId;
                                                }
                                            }
                                        }
                                        if (updateCreateCommand.FieldDetails != null)
                                        {
                                            foreach (WorkflowFieldDetails fd in updateCreateCommand.FieldDetails)
                                            {
                                                if (fd.lookupvaluefieldobjecttype == oldId)
                                                {
                                                    fd.lookupvaluefieldobjecttype = newId;
                                                }
                                                if (fd.lookupvaluechildfieldobjecttype == oldId)
                                                {
                                                    fd.lookupvaluechildfieldobjecttype = newId;
                                                }
                                            }
                                        }
                                        command = updateCreateCommand;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // Import Only
        public void updateObjectName(int id, string newPluralName, string newSingularName)
        {
            // Renames the first object with the id in place. The id must exist in objects,
            // otherwise the null from getObject makes the assignment throw NullReferenceException.
            ImportObjectModel obj = getObject(id);
            obj.PluralName = newPluralName;
            obj.SingularName = newSingularName;
        }

        // Import Only
        public void updateFieldType(int objectType, int oldItemType, int newItemType)
        {
            // Logs the mapping, then replaces oldItemType with newItemType wherever the pair
            // (objectType, oldItemType) is referenced. Item types are matched together with their
            // object type, so changing (7, 3) to (7, 9) leaves a field (8, 3) untouched.
            // Dependency sets are searched with Remove(new ImportFieldIds(...)), which only finds
            // entries if ImportFieldIds compares equal by its two numbers.
            updatedItemTypes.Add(new ImportUpdatedItemType(objectType, oldItemType, newItemType));

            foreach (ImportObjectModel object1 in objects)
            {
                // FileSystemParentLookup is a field on the object itself, so it only changes when
                // the object is objectType and its value equals oldItemType.
                if (object1.ObjectType == objectType && object1.FileSystemParentLookup == oldItemType)
                {
                    object1.FileSystemParentLookup = newItemType;
                }

                if (addAutoNaming && object1.AutoNaming != null)
                {

                    // Contains relies on the same value equality of ImportFieldIds. The
                    // auto-naming text itself is rewritten by UpdateAutoNamingTextItemType.
                    if (object1.AutoNaming.RequiredFields.Contains(new ImportFieldIds(objectType, oldItemType)))
                    {
                        object1.UpdateAutoNamingTextItemType(objectType, oldItemType, newItemType);
                    }
                }

                foreach (ImportFieldModel field in object1.fields)
                {
                    // This is the field being renumbered. Its drop-down values follow only when
                    // drop-downs are imported, and its formulas only when formulas are imported
                    // and the formula is keyed to the same pair.
                    if (field.ObjectType == objectType && field.ItemType == oldItemType)
                    {
                        field.ItemType = newItemType;
                        if (addDropDownValues)
                        {
                            foreach (ImportFieldDropDown dropDown in field.DropDownValues)
                            {
                                dropDown.ItemType = newItemType;
                            }
                        }
                        if (addFormulas)
                        {
                            foreach (FormulaModel fm in field.Formulas)
                            {
                                if (fm.ObjectType == objectType && fm.ItemType == oldItemType)
                                {
                                    fm.ItemType = newItemType;
                                }
                            }
                        }
                    }
                    // When this field depended on the changed field, the pair in fieldDependencies
                    // is swapped and every formula chain step naming the old pair is updated. This
                    // happens whether or not addFormulas is set.
                    if (field.fieldDependencies.Remove(new ImportFieldIds(objectType, oldItemType)))
                    {
                        field.fieldDependencies.Add(new ImportFieldIds(objectType, newItemType));

                        foreach (FormulaModel fm in field.Formulas)
                        {
                            foreach (FormulaArgumentModel fa in fm.Arguments)
                            {
                                foreach (FormulaFieldChainModel cm in fa.FieldChain)
                                {
                                    if (cm.ObjectType == objectType && cm.ItemType == oldItemType)
                                    {
                                        cm.ItemType = newItemType;
                                    }
                                }
                            }
                        }
                    }
                    if (field.dependentFields.Remove(new ImportFieldIds(objectType, oldItemType)))
                    {
                        field.dependentFields.Add(new ImportFieldIds(objectType, newItemType));
                    }
                }
            }
            foreach (ImportQueryModel query in queries)
            {
                // Queries track fields in two sets. Only a hit in fieldDependencies triggers the
                // condition-tree walk, because FindExportQueryDependencies builds that set from
                // the tree.
                if (query.dependentFields.Remove(new ImportFieldIds(objectType, oldItemType)))
                {
                    query.dependentFields.Add(new ImportFieldIds(objectType, newItemType));
                }
                if (query.fieldDependencies.Remove(new ImportFieldIds(objectType, oldItemType)))
                {
                    query.fieldDependencies.Add(new ImportFieldIds(objectType, newItemType));
                    updateItemTypeInQuery(query.Query, objectType, oldItemType, newItemType);
                }
            }

            // Every workflow is walked. updateItemTypeInWorkflow decides, slot by slot, which
            // object type an item type belongs to.
            foreach (ImportWorkflowModel workflow in workflows)
            {
                updateItemTypeInWorkflow(workflow.Workflow, objectType, oldItemType, newItemType);
            }

            foreach (ImportFormLayoutModel formLayout in formLayouts)
            {
                foreach (ImportFormLayoutDetail flDetail in formLayout.details)
                {
                    foreach (ImportFormLayoutChainItem item in flDetail.fieldChain)
                    {
                        // A chain step is matched on both its object type and item type, like
                        // fields elsewhere in this method.
                        if (item.ObjectType == objectType && item.ItemType == oldItemType)
                        {
                            item.ItemType = newItemType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first, like updateObjectTypeInQuery. A condition's field changes
        /// only when both its object type and its item type match.
        /// </summary>
        private void updateItemTypeInQuery(SearchGroup query, int objectType, int oldItemType, int newItemType)
        {
            foreach (SearchGroup group in query.ChildGroups)
            {
                updateItemTypeInQuery(group, objectType, oldItemType, newItemType);
            }
            foreach (SearchCondition condition in query.Conditions)
            {
                if (condition.Field.ObjectType == objectType && condition.Field.ItemType == oldItemType)
                {
                    condition.Field.ItemType = newItemType;
                }
                foreach (SearchChainItem chainItem in condition.Field.Chain)
                {
                    // A chain step's lookup field belongs to the step's object type, so both are
                    // matched.
                    if (chainItem.ObjectType == objectType && chainItem.LookupFieldType == oldItemType)
                    {
                        chainItem.LookupFieldType = newItemType;
                    }
                }
            }
        }

        /// <summary>
        /// Each item-type slot in a workflow belongs to a known object type and changes only when
        /// that type equals objectType. Child ids belong to FieldDefinitionObjectType, and
        /// valuefieldid, lookupfieldid, assignee LookupField, form FieldId and mail-merge
        /// TemplateFieldId belong to the workflow's type. Lookup value fields and form child fields
        /// carry their own type. For example, with workflow type 12, objectType 12 and old 4, a
        /// valuefieldid of 4 changes but a fieldchildid of 4 does not.
        /// </summary>
        private void updateItemTypeInWorkflow(WorkflowDefinition workflow, int objectType, int oldItemType, int newItemType)
        {
            if (workflow.Nodes != null)
            {
                foreach (WorkflowNode node in workflow.Nodes)
                {
                    if (node.FieldDetails != null)
                    {
                        foreach (WorkflowFieldDetails fd in node.FieldDetails)
                        {
                            if (objectType == FieldDefinitionObjectType && fd.fieldchildid == oldItemType)
                            {
                                fd.fieldchildid = newItemType;
                            }
                            if (workflow.ObjectType == objectType && fd.valuefieldid == oldItemType)
                            {
                                fd.valuefieldid = newItemType;
                            }
                            if (objectType == FieldDefinitionObjectType && fd.valuechildfieldid == oldItemType)
                            {
                                fd.valuechildfieldid = newItemType;
                            }
                            // Lookup slots are considered only when a lookup field is set. A null
                            // or EmptyItemId lookupfieldid leaves the detail's lookup value ids
                            // alone too.
                            if (fd.lookupfieldid != null && fd.lookupfieldid != EmptyItemId)
                            {
                                if (workflow.ObjectType == objectType && fd.lookupfieldid == oldItemType)
                                {
                                    fd.lookupfieldid = newItemType;
                                }
                                if (fd.lookupvaluefieldobjecttype == objectType)
                                {
                                    if (fd.lookupvaluefieldid == oldItemType)
                                    {
                                        fd.lookupvaluefieldid = newItemType;
                                    }
                                }
                                if (fd.lookupvaluechildfieldobjecttype == objectType)
                                {
                                    if (fd.lookupvaluechildfieldid == oldItemType)
                                    {
                                        fd.lookupvaluechildfieldid = newItemType;
                                    }
                                }
                            }
                        }
                    }
                    if (node.Assignees != null)
                    {
                        foreach (WorkflowMember member in node.Assignees)
                        {
                            // Assignee lookup fields sit on the workflow's own object type.
                            if (workflow.ObjectType == objectType && member.LookupField == oldItemType)
                            {
                                member.LookupField = newItemType;
                            }
                        }
                    }
                    if (node.Actions != null)
                    {
                        foreach (WorkflowAction action in node.Actions)
                        {
                            if (action.ActionForms != null)
                            {
                                foreach (WorkflowActionFormModel form in action.ActionForms)
                                {
                                    if (workflow.ObjectType == objectType && form.FieldId == oldItemType)
                                    {
                                        form.FieldId = newItemType;
                                    }
                                    // An action form's child field is matched on its own
                                    // FieldChildObjectType, not on the workflow's type.
                                    if (form.FieldChildObjectType == objectType && form.FieldChildId == oldItemType)
                                    {
                                        form.FieldChildId = newItemType;
                                    }
                                }
                            }
                            if (action.Commands != null)
                            {
                                for (int cNum = 0; cNum < action.Commands.Count; cNum++)
                                {
                                    WorkflowCommand command = action.Commands[cNum];
                                    // Only email, update/create and mail-merge commands hold item
                                    // types here. Commands of any other type are passed over.
                                    if (command.CommandType == WorkflowCommandType.Email)
                                    {
                                        WorkflowCommandEmail emailCommand = (WorkflowCommandEmail)command;
                                        if (emailCommand.Recipients != null)
                                        {
                                            foreach (WorkflowMember member in emailCommand.Recipients)
                                            {
                                                updateItemTypeInCommandEmailMembers(workflow, member, objectType, oldItemType, newItemType);
                                            }
                                        }
                                        if (emailCommand.Sender != null)
                                        {
                                            updateItemTypeInCommandEmailMembers(workflow, emailCommand.Sender, objectType, oldItemType, newItemType);
                                        }
                                        command = emailCommand;
                                    }
                                    else if (command.CommandType == WorkflowCommandType.Update || command.CommandType == WorkflowCommandType.Create)
                                    {
                                        WorkflowCommandUpdate updateCreateCommand = (WorkflowCommandUpdate)command;
                                        if (updateCreateCommand.Fields != null)
                                        {
                                            foreach (WorkflowCommandUpdateField updateField in updateCreateCommand.Fields)
                                            {
                                                if (updateField.FieldToGet != null && updateField.FieldToGet.ObjectType == objectType && updateField.FieldToGet.ItemType == oldItemType)
                                                {
                                                    updateField.FieldToGet.ItemType = newItemType;
                                                }
                                                if (updateField.FieldToSet != null && updateField.FieldToSet.ObjectType == objectType && updateField.FieldToSet.ItemType == oldItemType)
                                                {
                                                    updateField.FieldToSet.ItemType = newItemType;
                                                }
                                            }
                                        }
                                        if (updateCreateCommand.FieldDetails != null)
                                        {
                                            foreach (WorkflowFieldDetails fd in updateCreateCommand.FieldDetails)
                                            {
                                                // The same slot rules as node field details above,
                                                // applied to the command's own field details.
                                                if (objectType == FieldDefinitionObjectType)
                                                {
                                                    if (fd.fieldchildid == oldItemType)
                                                    {
                                                        fd.fieldchildid = newItemType;
                                                    }
                                                }
                                                if (workflow.ObjectType == objectType && fd.valuefieldid == oldItemType)
                                                {
                                                    fd.valuefieldid = newItemType;
                                                }
                                                if (objectType == FieldDefinitionObjectType)
                                                {
                                                    if (fd.valuechildfieldid == oldItemType)
                                                    {
                                                        fd.valuechildfieldid = newItemType;
                                                    }
                                                }
                                                if (fd.lookupfieldid != null && fd.lookupfieldid != EmptyItemId)
                                                {
                                                    if (workflow.ObjectType == objectType)
                                                    {
                                                        if (fd.lookupfieldid == oldItemType)
                                                        {
                                                            fd.lookupfieldid = newItemType;
                                                        }
                                                    }
                                                    if (fd.lookupvaluefieldobjecttype == objectType)
                                                    {
                                                        if (fd.lookupvaluefieldid == oldItemType)
                                                        {
                                                            fd.lookupvaluefieldid = newItemType;
                                                        }
                                                    }
                                                    if (fd.lookupvaluechildfieldobjecttype == objectType)
                                                    {
                                                        if (fd.lookupvaluechildfieldid == oldItemType)
                                                        {
                                                            fd.lookupvaluechildfieldid = newItemType;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        command = updateCreateCommand;
                                    }
                                    else if (command.CommandType == WorkflowCommandType.MailMerge)
                                    {
                                        WorkflowCommandMailMerge mmCommand = (WorkflowCommandMailMerge)command;
                                        // The mail-merge template field lives on the workflow's
                                        // own object type.
                                        if (workflow.ObjectType == objectType && mmCommand.TemplateFieldId == oldItemType)
                                            mmCommand.TemplateFieldId = newItemType;
                                        command = mmCommand;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void updateItemTypeInCommandEmailMembers(WorkflowDefinition workflow, WorkflowMember member, int objectType, int oldItemType, int newItemType)
        {
            // An email member's EmailField sits on the linked type if set, else on the object-ID
            // type if an object is set, else on the workflow's type. It is remapped only when that
            // type equals objectType.
            int emailFieldType = member.LinkedType != EmptyItemId ? member.LinkedType : (member.ObjectId != Guid.Empty ? member.ObjectIdType : workflow.ObjectType);
            if (emailFieldType == objectType)
            {
                if (member.EmailField == oldItemType)
                {
                    member.EmailField = newItemType;
                }
            }
            // LookupField is keyed to the workflow's type independently of where EmailField sits,
            // so one call can change both.
            if (workflow.ObjectType == objectType && member.LookupField == oldItemType)
            {
                member.LookupField = newItemType;
            }
        }

        // Import Only
        public void updateFieldLabel(int objectType, int itemType, string newLabel)
        {
            // Sets the label on the first matching field. The pair must exist, since a null from
            // getField makes the assignment throw NullReferenceException.
            ImportFieldModel field = getField(objectType, itemType);
            field.Label = newLabel;
        }

        public void updateQueryId(int oldId, int newId)
        {
            // Replaces a query id in object folder-creation settings, object and field dependency
            // sets, formula arguments, the query's own ID and workflow actions. For example,
            // renumbering 40 to 55 turns a FolderCreationQueryId of 40 into 55 and swaps 40 for 55
            // in every dependentQueries set that held it.
            foreach (ImportObjectModel object1 in objects)
            {
                // FolderCreationQueryId is nullable, and a null never equals oldId.
                if (object1.FolderCreationQueryId == oldId)
                {
                    object1.FolderCreationQueryId = newId;
                }
                if (object1.dependentQueries.Remove(oldId))
                {
                    object1.dependentQueries.Add(newId);
                }
                foreach (ImportFieldModel field in object1.fields)
                {
                    // Formula arguments storing the query are rewritten only when the field lists
                    // the query among its queryDependencies, which FindFormulaDependencies fills
                    // from those same arguments.
                    if (field.queryDependencies.Remove(oldId))
                    {
                        field.queryDependencies.Add(newId);

                        foreach (FormulaModel fm in field.Formulas)
                        {
                            foreach (FormulaArgumentModel fa in fm.Arguments)
                            {
                                if (fa.StoredQueryId == oldId)
                                {
                                    fa.StoredQueryId = newId;
                                }
                            }
                        }
                    }
                    if (field.dependentQueries.Remove(oldId))
                    {
                        field.dependentQueries.Add(newId);
                    }
                }
            }
            // Every query whose ID matches is renumbered, not only the first.
            foreach (ImportQueryModel query in queries)
            {
                if (query.Query.ID == oldId)
                {
                    query.Query.ID = newId;
                }
            }
            foreach (ImportWorkflowModel workflow in workflows)
            {
                if (workflow.Workflow.Nodes != null)
                {
                    foreach (WorkflowNode node in workflow.Workflow.Nodes)
                    {
                        if (node.Actions != null)
                        {
                            foreach (WorkflowAction action in node.Actions)
                            {
                                // A null QueryId never equals oldId, so actions without a query
                                // are left alone.
                                if (action.QueryId == oldId)
                                {
                                    action.QueryId = newId;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Import Only
        public void updateDocMergeTemplateId(int oldId, int newId)
        {
            // Logs the mapping, then updates field dependency sets, each template's Id and
            // ParentId, and the MergeTemplateId of mail-merge commands. ParentId is checked on
            // every template, so templates pointing at the renumbered one follow it.
            updatedDocMergeTemplateIds.Add(new ImportUpdatedId(oldId, newId));

            foreach (ImportObjectModel object1 in objects)
            {
                foreach (ImportFieldModel field in object1.fields)
                {

                    if (field.dependentDocMergeTemplates.Remove(oldId))
                    {

                        field.dependentDocMergeTemplates.Add(newId);
                    }
                }
            }

            foreach (ImportDocMergeTemplateModel template in docMergeTemplates)
            {
                if (template.Id == oldId)
                {
                    template.Id = newId;
                }
                if (template.ParentId == oldId)
                {
                    template.ParentId = newId;
                }
            }


            foreach (ImportWorkflowModel workflow in workflows)
            {
                if (workflow.Workflow.Nodes != null)
                {
                    foreach (WorkflowNode node in workflow.Workflow.Nodes)
                    {
                        if (node.Actions != null)
                        {
                            foreach (WorkflowAction action in node.Actions)
                            {
                                if (action.Commands != null)
                                {
                                    for (int cNum = 0; cNum < action.Commands.Count; cNum++)
                                    {
                                        WorkflowCommand command = action.Commands[cNum];
                                        // Only mail-merge commands reference doc merge templates
                                        // here. The cast relies on CommandType matching the
                                        // command's class.
                                        if (command.CommandType == WorkflowCommandType.MailMerge)
                                        {
                                            WorkflowCommandMailMerge mmCommand = (WorkflowCommandMailMerge)command;
                                            if (mmCommand.MergeTemplateId == oldId)
                                                mmCommand.MergeTemplateId = newId;
                                            command = mmCommand;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Import Only
        public void updateEmailMergeTemplateId(int oldId, int newId)
        {
            // Logs the mapping, then renumbers field dependency sets, the template, its images'
            // TemplateId and the TemplateId of email commands.
            updatedEmailMergeTemplateIds.Add(new ImportUpdatedId(oldId, newId));

            foreach (ImportObjectModel object1 in objects)
            {
                foreach (ImportFieldModel field in object1.fields)
                {

                    if (field.dependentEmailMergeTemplates.Remove(oldId))
                    {
                        field.dependentEmailMergeTemplates.Add(newId);
                    }
                }
            }

            foreach (ImportEmailMergeTemplateModel template in emailMergeTemplates)
            {
                if (template.Id == oldId)
                {
                    template.Id = newId;
                    // Only images of the template whose Id matched have their TemplateId changed,
                    // keeping their back-reference equal to their owner's Id.
                    foreach (ImportMergeTemplateImageModel image in template.images)
                    {
                        image.TemplateId = newId;
                    }
                }
            }

            foreach (ImportWorkflowModel workflow in workflows)
            {
                if (workflow.Workflow.Nodes != null)
                {
                    foreach (WorkflowNode node in workflow.Workflow.Nodes)
                    {
                        if (node.Actions != null)
                        {
                            foreach (WorkflowAction action in node.Actions)
                            {
                                if (action.Commands != null)
                                {
                                    for (int cNum = 0; cNum < action.Commands.Count; cNum++)
                                    {
                                        WorkflowCommand command = action.Commands[cNum];
                                        if (command.CommandType == WorkflowCommandType.Email)
                                        {
                                            WorkflowCommandEmail emailCommand = (WorkflowCommandEmail)command;
                                            if (emailCommand.TemplateId == oldId)
                                                emailCommand.TemplateId = newId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void updateImageId(int templateId, int oldId, int newId)
        {
            // Only records the mapping of template, old image id and new image id. No image model
            // in this class is changed.
            updatedImageIds.Add(new ImportUpdatedImageId(templateId, oldId, newId));
        }


        // Import Only
        public void updateWorkflowId(int oldId, int newId)
        {
            // Renumbers the matching workflow and, in every workflow, each node's WorkflowId and
            // NextWorkflowId. Nodes in other workflows that chain into the renumbered one follow
            // it: renumbering 3 to 8 turns any NextWorkflowId of 3 into 8.
            foreach (ImportWorkflowModel workflow in workflows)
            {
                if (workflow.Workflow.Id == oldId)
                {
                    workflow.Workflow.Id = newId;
                }
                if (workflow.Workflow.Nodes != null)
                {
                    foreach (WorkflowNode node in workflow.Workflow.Nodes)
                    {
                        if (node.WorkflowId == oldId)
                        {
                            node.WorkflowId = newId;
                        }
                        if (node.NextWorkflowId == oldId)
                        {
                            node.NextWorkflowId = newId;
                        }
                    }
                }
            }
        }

        // Import Only
        public void updateFormLayoutId(int oldId, int newId)
        {
            // Changes the Id of each matching layout and nothing else.
            foreach (ImportFormLayoutModel formLayout in formLayouts)
            {
                if (formLayout.Id == oldId)
                {
                    formLayout.Id = newId;
                }
            }
        }

        public void updateFormLayoutPropertyId(int oldId, int newId)
        {
            // Renumbers the property definition and every use of it, at layout level and on each
            // layout detail. Both kinds of use refer to the definition by PropertyId.
            foreach (ImportFormLayoutPropertyDefinition flPropDef in formLayoutProperties)
            {
                if (flPropDef.Id == oldId)
                {
                    flPropDef.Id = newId;
                }
            }
            foreach (ImportFormLayoutModel formLayout in formLayouts)
            {
                foreach (ImportFormLayoutProperty flProp in formLayout.properties)
                {
                    if (flProp.PropertyId == oldId)
                    {
                        flProp.PropertyId = newId;
                    }
                }
                foreach (ImportFormLayoutDetail flDetail in formLayout.details)
                {
                    foreach (ImportFormLayoutProperty flProp in flDetail.properties)
                    {
                        if (flProp.PropertyId == oldId)
                        {
                            flProp.PropertyId = newId;
                        }
                    }
                }
            }
        }

        // Export Only
        public void removeImportObject(int objectType)
        {
            // Marks the first object with the type as Invalid instead of removing it from objects,
            // so getObject still finds it afterwards. The type must be present, or the null result
            // makes the assignment throw.
            ImportObjectModel objectModel = getObject(objectType);
            objectModel.importType = PracticePacksImportType.Invalid;
        }
        // Export Only
        public void removeImportField(int objectType, int itemType)
        {
            // Marks the field Invalid in place and leaves it in its object's list. The pair must
            // exist, or the assignment throws.
            ImportFieldModel fieldModel = getField(objectType, itemType);
            fieldModel.importType = PracticePacksImportType.Invalid;
        }

        // Export Only
        public void SetExportObjectDependencies()
        {
            // Records reverse edges from each object to what it needs: the field in its
            // FileSystemParentLookup, the query in FolderCreationQueryId, and each auto-naming
            // required field. Each target that is found gets the object's type added to
            // dependentObjects. Targets not in the model are skipped.
            foreach (ImportObjectModel object1 in objects)
            {
                if (object1.FileSystemParentLookup.HasValue)
                {
                    int field = object1.FileSystemParentLookup.Value;
                    // The parent lookup is looked up as a field of this same object.
                    ImportFieldModel fieldModel = getField(object1.ObjectType, field);
                    if (fieldModel != null)
                        fieldModel.dependentObjects.Add(object1.ObjectType);
                }

                if (object1.FolderCreationQueryId.HasValue)
                {
                    int queryId = object1.FolderCreationQueryId.Value;
                    ImportQueryModel queryModel = getQuery(queryId);
                    if (queryModel != null)
                        queryModel.dependentObjects.Add(object1.ObjectType);
                }

                if (object1.AutoNaming != null)
                {
                    foreach (ImportFieldIds field in object1.AutoNaming.RequiredFields)
                    {
                        ImportFieldModel fieldModel = getField(field.ObjectType, field.ItemType);
                        if (fieldModel != null)
                            fieldModel.dependentObjects.Add(object1.ObjectType);
                    }
                }
            }
        }

        // Export Only
        public void SetFormulaDependencies()
        {
            // Walks every formula of every field and links it both ways to the queries and fields
            // its arguments use, through FindFormulaDependencies.
            foreach (ImportObjectModel obj in objects)
            {
                foreach (ImportFieldModel field in obj.fields)
                {
                    foreach (FormulaModel fm in field.Formulas)
                    {
                        FindFormulaDependencies(fm, field);
                    }
                }
            }
        }

        // Export Only
        private void FindFormulaDependencies(FormulaModel formula, ImportFieldModel field)
        {
            // For each argument, a stored query found in queries gets the field in
            // dependentFields, and the field gets the query id in queryDependencies. Each chain
            // step that resolves to a field is linked the same way through dependentFields and
            // fieldDependencies. For example, field (7, 3) with a chain through (9, 2) adds (9, 2)
            // to its fieldDependencies and (7, 3) to that field's dependentFields.
            foreach (FormulaArgumentModel argument in formula.Arguments)
            {
                ImportQueryModel queryModel = getQuery(argument.StoredQueryId, false);

                if (queryModel != null)
                {
                    queryModel.dependentFields.Add(new ImportFieldIds(field.ObjectType, field.ItemType));
                    field.queryDependencies.Add(argument.StoredQueryId);
                }

                foreach (FormulaFieldChainModel chainNode in argument.FieldChain)
                {
                    ImportFieldModel chainField = getField(chainNode.ObjectType, chainNode.ItemType, false);
                    if (chainField != null)
                    {
                        chainField.dependentFields.Add(new ImportFieldIds(field.ObjectType, field.ItemType));
                        field.fieldDependencies.Add(new ImportFieldIds(chainField.ObjectType, chainField.ItemType));
                    }
                }
            }
        }


        // Export Only
        public void SetExportQueryDependencies()
        {
            // Rebuilds query links from scratch. Every object's and field's dependentQueries and
            // each query's objectDependencies and fieldDependencies are emptied first, so a second
            // run gives the same result instead of keeping links from the first. The query's
            // dependentObjects and dependentFields, which other methods fill, are left as they
            // are.
            foreach (ImportObjectModel obj in objects)
            {
                obj.dependentQueries.Clear();
                foreach (ImportFieldModel field in obj.fields)
                {
                    field.dependentQueries.Clear();

                }
            }
            foreach (ImportQueryModel query in queries)
            {
                query.objectDependencies.Clear();
                query.fieldDependencies.Clear();
                // Passes the root group with the query's own ID, so conditions in nested groups
                // are credited to the same query.
                FindExportQueryDependencies(query.Query, query.Query.ID);
            }
        }

        // Export Only
        private void FindExportQueryDependencies(SearchGroup query, int queryId)
        {
            // Walks the tree depth first. Each condition field, and each chain step's lookup
            // field, that exists in the model links the query with its object and field both ways.
            // For example, a condition on field (7, 3) in query 40 puts 40 into object 7's and
            // field (7, 3)'s dependentQueries, and 7 and (7, 3) into query 40's sets.
            foreach (SearchGroup group in query.ChildGroups)
            {
                FindExportQueryDependencies(group, queryId);

            }
            foreach (SearchCondition condition in query.Conditions)
            {
                int objectType = condition.Field.ObjectType;
                int itemType = condition.Field.ItemType;

                ImportObjectModel objectModel = getObject(objectType);
                if (objectModel != null)
                {
                    ImportFieldModel fieldModel = objectModel.getField(itemType);
                    if (fieldModel != null)
                    {
                        // The query is looked up again by id rather than passed in, so it must be
                        // present in queries for the Add calls below.
                        ImportQueryModel queryModel = getQuery(queryId, false);

                        objectModel.dependentQueries.Add(queryId);
                        queryModel.objectDependencies.Add(objectType);

                        fieldModel.dependentQueries.Add(queryId);
                        queryModel.fieldDependencies.Add(new ImportFieldIds(objectType, itemType));
                    }
                }
                if (condition.Field.Chain != null)
                {
                    // Chain steps are checked on ObjectType and LookupFieldType, the same pair
                    // that updateItemTypeInQuery rewrites.
                    foreach (SearchChainItem chainItem in condition.Field.Chain)
                    {
                        int objectTypeC = chainItem.ObjectType;
                        int itemTypeC = chainItem.LookupFieldType;

                        ImportObjectModel objectModelC = getObject(objectTypeC);
                        if (objectModelC != null)
                        {
                            ImportFieldModel fieldModelC = objectModelC.getField(itemTypeC);
                            if (fieldModelC != null)
                            {
                                ImportQueryModel queryModel = getQuery(queryId, false);

                                objectModelC.dependentQueries.Add(queryId);
                                queryModel.objectDependencies.Add(objectTypeC);

                                fieldModelC.dependentQueries.Add(queryId);
                                queryModel.fieldDependencies.Add(new ImportFieldIds(objectTypeC, itemTypeC));
                            }
                        }
                    }
                }
            }
        }



        // Export Only
        public void RemoveInvalidExportQueries()
        {
            // Stranded queries are removed first, so they are neither checked nor reported. Except
            // also drops duplicate entries, keeping the first of each.
            queries = queries.Except(strandedQueries).ToList();

            HashSet<ImportQueryModel> queriesToRemove = new HashSet<ImportQueryModel>();
            foreach (ImportQueryModel query in queries)
            {
                // FindInvalidExportQueries also edits the query: it clears bad chains, prunes
                // empty child groups and reports bad conditions. It returns true only when the
                // query has neither groups nor conditions left.
                if (FindInvalidExportQueries(query.Query, query.Query.ID, query.Query.Name, query.Query.ObjectType))
                {
                    queriesToRemove.Add(query);
                    unexportableQueries.Add(new UnexportableQuery(query, "No valid conditions"));
                }
            }

            queries = queries.Except(queriesToRemove).ToList();

            // A query that is in strandedQueries is removed from the unexportable report as well,
            // including entries added before this call.
            unexportableQueries = unexportableQueries.Where(q => !strandedQueries.Contains(q.Query)).ToList();
        }

        // Export Only
        public void RemoveInvalidDocMergeTemplates()
        {
            // Removes both bad lists from docMergeTemplates, then keeps in
            // corruptedDocMergeTemplates only templates not already unexportable. For example,
            // with A unexportable and A and B corrupted, docMergeTemplates loses A and B and the
            // corrupted list ends as [B].
            docMergeTemplates = docMergeTemplates.Except(unexportableDocMergeTemplates).ToList();
            docMergeTemplates = docMergeTemplates.Except(corruptedDocMergeTemplates).ToList();
            corruptedDocMergeTemplates = corruptedDocMergeTemplates.Except(unexportableDocMergeTemplates).ToList();
        }

        // Export Only
        public void RemoveInvalidEmailMergeTemplates()
        {
            // Keeps only templates not listed as unexportable. Except also removes duplicates.
            emailMergeTemplates = emailMergeTemplates.Except(unexportableEmailMergeTemplates).ToList();
        }
        // Export Only
        public void RemoveInvalidWorkflows()
        {
            // Keeps only workflows not listed as unexportable, with duplicates dropped by Except.
            workflows = workflows.Except(unexportableWorkflows).ToList();
        }
        // Export Only
        public void RemoveInvalidFormLayouts()
        {
            // Keeps only form layouts not listed as unexportable, with duplicates dropped by
            // Except.
            formLayouts = formLayouts.Except(unexportableFormLayouts).ToList();
        }

        private bool FindInvalidExportQueries(SearchGroup query, int queryId, string queryName, int queryObjectType)
        {
            // Checks child groups first and removes those that report true, so empty subtrees
            // disappear from the bottom up. Conditions are never removed: a bad condition is only
            // added to unexportableQueryConditions. A group therefore reports true only if it has
            // no conditions and all of its child groups were removed.
            HashSet<SearchGroup> groupsToRemove = new HashSet<SearchGroup>();
            foreach (SearchGroup group in query.ChildGroups)
            {
                if (FindInvalidExportQueries(group, queryId, queryName, queryObjectType))
                {
                    groupsToRemove.Add(group);
                }
            }
            foreach (SearchCondition condition in query.Conditions)
            {
                HashSet<ImportFieldIds> badFields = new HashSet<ImportFieldIds>();
                if (condition.Field.Chain != null)
                {
                    // A step is bad when its object type is not in the model, or when its lookup
                    // field is not on that object and its LinkedObjectType is not in the model
                    // either. For example, step (5, 9) counts as good when object 5 lacks field 9
                    // but LinkedObjectType 6 is present.
                    foreach (SearchChainItem chainItem in condition.Field.Chain)
                    {
                        int objectType = chainItem.ObjectType;
                        int itemType = chainItem.LookupFieldType;
                        ImportObjectModel objectModel = getObject(objectType);
                        if (objectModel != null)
                        {
                            if (objectModel.getField(itemType) == null)
                            {
                                ImportObjectModel chainObj = getObject(chainItem.LinkedObjectType);
                                if (chainObj == null)
                                {
                                    badFields.Add(new ImportFieldIds(objectType, itemType));
                                }
                            }

                        }
                        else
                        {
                            badFields.Add(new ImportFieldIds(objectType, itemType));
                        }
                    }
                    // One bad step clears the whole chain, which sends the condition into the
                    // empty-chain branch below with a reason naming the bad step.
                    if (badFields.Count > 0)
                    {
                        condition.Field.Chain.Clear();
                    }
                }

                // condition with empty chain
                if (condition.Field.Chain == null || condition.Field.Chain.Count < 1)
                {
                    string reason = "Empty Field";
                    // With one bad step (5, 9), the reason reads Invalid field in field chain:
                    // Object Type 5, Item Type 9. A chain that was null or already empty keeps
                    // Empty Field.
                    if (badFields.Count == 1)
                    {
                        reason = "Invalid field in field chain: Object Type " + badFields.First().ObjectType + ", Item Type " + badFields.First().ItemType;
                    }
                    else if (badFields.Count > 1)
                    {
                        reason = "Multiple invalid fields in field chain";
                    }
                    unexportableQueryConditions.Add(new UnexportableQueryCondition(queryId, condition.Id, reason, queryName, queryObjectType));
                }
                else
                {
                    // conditions with emptydata fields
                    Guid emptyGuid;
                    // A search value that parses as a GUID is reported as an empty value unless it
                    // equals the one literal compared here. Values that do not parse pass.
                    if (Guid.TryParse(condition.SearchValue, out emptyGuid) && condition.SearchValue != "a3f13d51-9f5a-4088-bf5e-f701cd31bc59")
                    {
                        unexportableQueryConditions.Add(new UnexportableQueryCondition(queryId, condition.Id, "Empty Value", queryName, queryObjectType));
                    }

                }
            }

            // Assigns ChildGroups a new list without the groups marked above.
            query.ChildGroups = query.ChildGroups.Except(groupsToRemove).ToList();

            if (query.ChildGroups.Count < 1 && query.Conditions.Count < 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills each workflow model's workflow, field, query, object and template dependency sets
        /// from its nodes and commands. For field details whose lookup field and lookup value field
        /// are both set, it adds (details id, workflow object type) pairs to the two
        /// caller-supplied sets. It also sets the NextWorkflow, ToNode and Query references on
        /// nodes and actions to null, leaving only the ids.
        /// </summary>
        public void SetExportWorkflowDependencies(HashSet<Tuple<int, int>> commandDetailsToLookup, HashSet<Tuple<int, int>> nodeDetailsToLookup)
        {
            foreach (ImportWorkflowModel workflowModel in workflows)
            {
                WorkflowDefinition workflow = workflowModel.Workflow;
                if (workflow.Nodes != null)
                {
                    foreach (WorkflowNode node in workflow.Nodes)
                    {
                        if (node.NextWorkflowId != null)
                        {
                            // The object reference is cleared, and the id is kept as a workflow
                            // dependency.
                            node.NextWorkflow = null;
                            workflowModel.workflowDependencies.Add((int)node.NextWorkflowId);
                        }

                        if (node.FieldDetails != null)
                        {
                            foreach (WorkflowFieldDetails details in node.FieldDetails)
                            {
                                // Child ids are recorded under FieldDefinitionObjectType and the
                                // other ids under the workflow's own type, with null and -1 both
                                // treated as unset. For example, workflow type 12 with
                                // valuefieldid 4 and fieldchildid 6 adds (12, 4) and
                                // (FieldDefinitionObjectType, 6).
                                if (details.fieldchildid != null && details.fieldchildid != -1)
                                {
                                    workflowModel.fieldDependencies.Add(new ImportFieldIds(FieldDefinitionObjectType, (int)details.fieldchildid));
                                }
                                if (details.valuefieldid != null && details.valuefieldid != -1)
                                {
                                    workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, (int)details.valuefieldid));
                                }
                                if (details.valuechildfieldid != null && details.valuechildfieldid != -1)
                                {
                                    workflowModel.fieldDependencies.Add(new ImportFieldIds(FieldDefinitionObjectType, (int)details.valuechildfieldid));
                                }
                                if (details.lookupfieldid != null)
                                {
                                    if (details.lookupfieldid != -1)
                                    {
                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, (int)details.lookupfieldid));

                                        // The lookup value field is not added directly. The node
                                        // detail id and the workflow type go into
                                        // nodeDetailsToLookup, and only when the lookup field
                                        // itself is set.
                                        if (details.lookupvaluefieldid != null && details.lookupvaluefieldid != -1)
                                        {
                                            nodeDetailsToLookup.Add(new Tuple<int, int>(details.workflownodeupdatefieldsid, workflow.ObjectType));
                                        }
                                    }
                                }
                            }
                        }
                        if (node.Assignees != null)
                        {
                            foreach (WorkflowMember member in node.Assignees)
                            {
                                workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, member.LookupField));
                            }
                        }
                        if (node.Actions != null)
                        {
                            foreach (WorkflowAction action in node.Actions)
                            {
                                // ToNode is cleared on every action, with or without a query.
                                action.ToNode = null;
                                // Only positive query ids count. The Query object is then cleared
                                // and its id kept as a dependency.
                                if (action.QueryId != null && action.QueryId > 0)
                                {
                                    action.Query = null;
                                    workflowModel.queryDependencies.Add((int)action.QueryId);
                                }
                                if (action.ActionForms != null)
                                {
                                    foreach (var form in action.ActionForms)
                                    {
                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, form.FieldId));
                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(form.FieldChildObjectType, form.FieldChildId));
                                    }
                                }
                                if (action.Commands != null)
                                {
                                    foreach (WorkflowCommand command in action.Commands)
                                    {
                                        if (command.CommandType == WorkflowCommandType.Email)
                                        {
                                            WorkflowCommandEmail emailCommand = (WorkflowCommandEmail)command;
                                            // Every email command adds its TemplateId to the email
                                            // template dependencies, then its recipients and
                                            // sender are handled by
                                            // SetWorkflowCommandEmailMemberDependencies.
                                            workflowModel.emailMergeTemplateDependencies.Add(emailCommand.TemplateId);
                                            if (emailCommand.Recipients != null)
                                            {
                                                foreach (WorkflowMember member in emailCommand.Recipients)
                                                {
                                                    SetWorkflowCommandEmailMemberDependencies(workflowModel, member);
                                                }
                                            }
                                            if (emailCommand.Sender != null)
                                            {
                                                SetWorkflowCommandEmailMemberDependencies(workflowModel, emailCommand.Sender);
                                            }
                                        }
                                        else if (command.CommandType == WorkflowCommandType.Update || command.CommandType == WorkflowCommandType.Create)
                                        {
                                            WorkflowCommandUpdate updateCreateCommand = (WorkflowCommandUpdate)command;
                                            // Update and create commands depend on the object type
                                            // they write, on each get/set field, and on their
                                            // detail ids under the same rules as node field
                                            // details.
                                            workflowModel.objectDependencies.Add(updateCreateCommand.ObjectType);
                                            if (updateCreateCommand.Fields != null)
                                            {
                                                foreach (WorkflowCommandUpdateField updateField in updateCreateCommand.Fields)
                                                {
                                                    if (updateField.FieldToGet != null)
                                                    {
                                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(updateField.FieldToGet.ObjectType, updateField.FieldToGet.ItemType));
                                                    }
                                                    if (updateField.FieldToSet != null)
                                                    {
                                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(updateField.FieldToSet.ObjectType, updateField.FieldToSet.ItemType));
                                                    }
                                                }
                                            }
                                            if (updateCreateCommand.FieldDetails != null)
                                            {
                                                foreach (WorkflowFieldDetails details in updateCreateCommand.FieldDetails)
                                                {
                                                    if (details.fieldchildid != null && details.fieldchildid != -1)
                                                    {
                                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(FieldDefinitionObjectType, (int)details.fieldchildid));
                                                    }
                                                    if (details.valuefieldid != null && details.valuefieldid != -1)
                                                    {
                                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, (int)details.valuefieldid));
                                                    }
                                                    if (details.valuechildfieldid != null && details.valuechildfieldid != -1)
                                                    {
                                                        workflowModel.fieldDependencies.Add(new ImportFieldIds(FieldDefinitionObjectType, (int)details.valuechildfieldid));
                                                    }
                                                    if (details.lookupfieldid != null)
                                                    {
                                                        if (details.lookupfieldid != -1)
                                                        {
                                                            workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, (int)details.lookupfieldid));

                                                            if (details.lookupvaluefieldid != null && details.lookupvaluefieldid != -1)
                                                            {
                                                                // Command details go to commandDetailsToLookup,
                                                                // keyed by the command detail id rather than a node
                                                                // detail id.
                                                                commandDetailsToLookup.Add(new Tuple<int, int>(details.workflowcommanddetailsid, workflow.ObjectType));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (command.CommandType == WorkflowCommandType.MailMerge)
                                        {
                                            WorkflowCommandMailMerge mmCommand = (WorkflowCommandMailMerge)command;
                                            // A mail-merge command depends on its template field,
                                            // on the workflow's own type, and on the doc merge
                                            // template it uses.
                                            workflowModel.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, mmCommand.TemplateFieldId));
                                            workflowModel.docMergeTemplateDependencies.Add(mmCommand.MergeTemplateId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same type choice as updateItemTypeInCommandEmailMembers. EmailField is recorded
        /// under LinkedType if set, else under ObjectIdType when ObjectId is not Guid.Empty, else
        /// under the workflow's type. In the last case LookupField is recorded, and EmailField is
        /// recorded only when LookupField is set. For example, LinkedType -1, ObjectId Guid.Empty,
        /// workflow type 12, LookupField 5 and EmailField 8 add (12, 5) and (12, 8).
        /// </summary>
        private void SetWorkflowCommandEmailMemberDependencies(ImportWorkflowModel w, WorkflowMember member)
        {
            WorkflowDefinition workflow = w.Workflow;

            if (member.LinkedType != EmptyItemId)
            {
                if (member.EmailField != EmptyItemId)
                {
                    w.fieldDependencies.Add(new ImportFieldIds(member.LinkedType, member.EmailField));
                }
            }
            else if (member.ObjectId != Guid.Empty)
            {
                if (member.EmailField != EmptyItemId)
                {
                    w.fieldDependencies.Add(new ImportFieldIds(member.ObjectIdType, member.EmailField));
                }
            }
            else
            {
                if (member.LookupField != EmptyItemId)
                {
                    w.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, member.LookupField));
                    if (member.EmailField != EmptyItemId)
                    {
                        w.fieldDependencies.Add(new ImportFieldIds(workflow.ObjectType, member.EmailField));
                    }
                }
            }
        }

        public void SetExportFormLayoutDependencies()
        {
            // Adds each chain step as (ObjectType, ItemType), so a layout depends on every field
            // along each chain, not only the last one.
            foreach (ImportFormLayoutModel formLayoutModel in formLayouts)
            {
                foreach (ImportFormLayoutDetail flDetail in formLayoutModel.details)
                {
                    foreach (ImportFormLayoutChainItem item in flDetail.fieldChain)
                    {
                        formLayoutModel.fieldDependencies.Add(new ImportFieldIds(item.ObjectType, item.ItemType));
                    }
                }
            }

        }

        /// <summary>
        /// Builds a compact text with six tagged sections, F:, Q:, FL:, DT:, ET: and W:, in that
        /// order, each followed by comma-separated ids, with fields written as objectType-itemType.
        /// Sections are joined with no separator, and an empty section leaves only its tag. For
        /// example, fields (7, 3) and (7, 4) plus query 40 give F:7-3,7-4Q:40FL:DT:ET:W:.
        /// </summary>
        public string GetManagerSelectionsString(PracticePacksExportRequirementsModel requiredSchema)
        {
            StringBuilder selections = new StringBuilder();
            bool anyItems = false;
            selections.Append("F:");
            foreach (ImportFieldIds field in requiredSchema.baseRequiredFields)
            {
                anyItems = true;
                selections.Append(field.ObjectType + "-" + field.ItemType + ",");
            }
            // anyItems shows that this section wrote at least one entry, so the trailing comma can
            // be removed. Without the check, an empty section would lose the colon of its own tag.
            // It is reset for the next section.
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            selections.Append("Q:");
            foreach (int query in requiredSchema.baseRequiredQueries)
            {
                anyItems = true;
                selections.Append(query + ",");
            }
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            selections.Append("FL:");
            foreach (int formLayout in requiredSchema.requiredFormLayouts)
            {
                anyItems = true;
                selections.Append(formLayout + ",");
            }
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            selections.Append("DT:");
            foreach (int docTemplate in requiredSchema.requiredDocMergeTemplates)
            {
                anyItems = true;
                selections.Append(docTemplate + ",");
            }
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            selections.Append("ET:");
            foreach (int emailTemplate in requiredSchema.requiredEmailMergeTemplates)
            {
                anyItems = true;
                selections.Append(emailTemplate + ",");
            }
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            selections.Append("W:");
            foreach (int wf in requiredSchema.baseRequiredWorkflows)
            {
                anyItems = true;
                selections.Append(wf + ",");
            }
            if (anyItems)
            {
                selections.Remove(selections.Length - 1, 1);
                anyItems = false;
            }
            return selections.ToString();
        }

        /// <summary>
        /// Reads four positional flags: characters 0 to 3 switch on file-system settings, drop-down
        /// values, auto-naming and formulas when they are '1'. Any other character leaves a flag
        /// unchanged, and a flag already true is never reset. For example, 0110 sets
        /// addDropDownValues and addAutoNaming. The string needs at least four characters, since
        /// indexing a shorter one throws IndexOutOfRangeException.
        /// </summary>
        public void ApplyImportOptions(string importOptions)
        {
            if (importOptions[0] == '1')
            {
                addFileSystemSettings = true;
            }
            if (importOptions[1] == '1')
            {
                addDropDownValues = true;
            }
            if (importOptions[2] == '1')
            {
                addAutoNaming = true;
            }
            if (importOptions[3] == '1')
            {
                addFormulas = true;
            }
        }
    }
}
