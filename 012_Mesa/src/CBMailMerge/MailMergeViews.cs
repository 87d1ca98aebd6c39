using System.Collections.Generic;
using System.ComponentModel;
using FindObject;
using MesaUtilities;

namespace CBMailMerge
{
    /// <summary>
    /// Where the merge goes: mailed to each item's address, or one merged HTML document.
    /// </summary>
    public enum Target
    {
        [Description("E-mail")]
        Email,
        [Description("HTML document")]
        HTMLDoc
    }

    /// <summary>
    /// Which items the merge runs on: a stored query's results, a list of uploaded ids, or one item.
    /// </summary>
    public enum Source
    {
        StoredQuery,
        UploadedResults,
        ObjectID
    }

    /// <summary>
    /// The wizard window: moves between the named pages and drives the navigation buttons.
    /// </summary>
    public interface IMailMergeWizardView
    {
        bool MoveWizard(string page);
        void CloseWizard();
        void EnableNavButton(string button, bool enable);
        void ShowNavButton(string button, bool show);
        void SetNavButtonText(string button, string text);
    }

    /// <summary>
    /// The page that picks the object type the merge runs on.
    /// </summary>
    public interface ISourceView
    {
        string ViewName { get; }
        void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int defaultTo);
    }

    /// <summary>
    /// The page that lists and picks a merge template.
    /// </summary>
    public interface ITemplatesView
    {
        string ViewName { get; }
        bool HidePublicTemplates { get; set; }
        MergeTemplateInfo SelectedTemplate { get; }
        void ShowNoTemplatesMessage(bool show, string message);
        void ClearTemplates();
        void LoadTemplatesInfo(string section, List<MergeTemplateInfo> templates);
        void DisplayTemplateEditor(object api, int templateId);
        void PageValidated(bool valid);
        bool PromptYesNo(string message);
    }

    /// <summary>
    /// The page that picks the target and, for e-mail, the sender and the recipient fields.
    /// </summary>
    public interface ITargetView
    {
        string Subject { get; }
        string SenderName { get; }
        string SenderEmail { get; }
        string RecipientNameField { get; }
        string RecipientEmailField { get; }
        string FieldIdMail { get; set; }
        string FieldIdName { get; set; }
        void MailEnabledOnServer(bool enabled);
        void UpdateTarget(Target target);
        void EnableMailSettings(bool enable);
        void LoadSubject(int objectType, string subject);
        void LoadSenderInformation(string senderEmail, string senderName);
        void LoadNameFields(List<Field> fields);
        void LoadMailFields(List<Field> fields);
    }

    /// <summary>
    /// The page that shows the summary before the merge runs.
    /// </summary>
    public interface ICommitView
    {
        void UpdateSummary(SummaryList summary);
    }

    /// <summary>
    /// The page that shows the running merge.
    /// </summary>
    public interface IProgressView
    {
        void ShowBusyIndicator(bool show, string message);
        void UpdateTotalRecords(int total);
        void UpdateProcessedRecords(string message, int processed);
        void UpdateResults(ResultsList results);
        void SetErrorText(string error);
        void OpenFileAndCloseWizard(string fileName);
    }
}
