using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A workflow on one object type: its nodes (steps), each with field updates, assignees and
    /// actions that move to another node and run commands.
    /// </summary>
    [Serializable]
    public class WorkflowDefinition
    {
        public int Id { get; set; }
        public int ObjectType { get; set; }
        public List<WorkflowNode> Nodes { get; set; }
    }

    [Serializable]
    public class WorkflowNode
    {
        public int WorkflowId { get; set; }
        /// <summary>
        /// The workflow this node hands on to, if any.
        /// </summary>
        public int? NextWorkflowId { get; set; }
        public WorkflowDefinition NextWorkflow { get; set; }
        public List<WorkflowFieldDetails> FieldDetails { get; set; }
        public List<WorkflowMember> Assignees { get; set; }
        public List<WorkflowAction> Actions { get; set; }
    }

    /// <summary>
    /// A user, contact or linked object a workflow assigns to or emails: either the object a
    /// lookup field of type LinkedType points at, or the fixed object ObjectId of type ObjectIdType.
    /// -1 marks an unset field or link.
    /// </summary>
    [Serializable]
    public class WorkflowMember
    {
        public int LinkedType { get; set; } = -1;
        public Guid ObjectId { get; set; }
        public int ObjectIdType { get; set; } = -1;
        public int LookupField { get; set; } = -1;
        public int EmailField { get; set; } = -1;
    }

    /// <summary>
    /// A choice on a node: the node it leads to, the query that decides whether it applies, the
    /// form fields it asks for and the commands it runs.
    /// </summary>
    [Serializable]
    public class WorkflowAction
    {
        public WorkflowNode ToNode { get; set; }
        public int? QueryId { get; set; }
        public StoredQuery Query { get; set; }
        public List<WorkflowActionFormModel> ActionForms { get; set; }
        public List<WorkflowCommand> Commands { get; set; }
    }

    [Serializable]
    public class WorkflowActionFormModel
    {
        public int FieldId { get; set; }
        public int FieldChildObjectType { get; set; }
        public int FieldChildId { get; set; }
    }

    /// <summary>
    /// A command an action runs; CommandType tells which subclass it is.
    /// </summary>
    [Serializable]
    public class WorkflowCommand
    {
        public WorkflowCommandType CommandType { get; set; } = WorkflowCommandType.Invalid;
        public int ObjectType { get; set; }
    }

    [Serializable]
    public class WorkflowCommandEmail : WorkflowCommand
    {
        public WorkflowCommandEmail()
        {
            CommandType = WorkflowCommandType.Email;
        }

        public int TemplateId { get; set; }
        public WorkflowMember Sender { get; set; }
        public List<WorkflowMember> Recipients { get; set; }
    }

    [Serializable]
    public class WorkflowCommandMailMerge : WorkflowCommand
    {
        public WorkflowCommandMailMerge()
        {
            CommandType = WorkflowCommandType.MailMerge;
        }

        public int MergeTemplateId { get; set; }
        public int TemplateFieldId { get; set; }
    }

    /// <summary>
    /// Creates or updates an object (CommandType Create or Update), setting fields from others.
    /// </summary>
    [Serializable]
    public class WorkflowCommandUpdate : WorkflowCommand
    {
        public List<WorkflowCommandUpdateField> Fields { get; set; }
        public List<WorkflowFieldDetails> FieldDetails { get; set; }
    }

    [Serializable]
    public class WorkflowCommandUpdateField
    {
        public SearchField FieldToGet { get; set; }
        public SearchField FieldToSet { get; set; }
    }

    /// <summary>
    /// A field a node or command sets, with where its value comes from; in the field ids both
    /// null and -1 mean unset.
    /// </summary>
    [Serializable]
    public class WorkflowFieldDetails
    {
        public int workflownodeupdatefieldsid { get; set; }
        public int workflowcommanddetailsid { get; set; }
        public int? fieldchildid { get; set; }
        public int? valuefieldid { get; set; }
        public int? valuechildfieldid { get; set; }
        public int? lookupfieldid { get; set; }
        public int? lookupvaluefieldid { get; set; }
        public int? lookupvaluefieldobjecttype { get; set; }
        public int? lookupvaluechildfieldid { get; set; }
        public int? lookupvaluechildfieldobjecttype { get; set; }
    }
}
