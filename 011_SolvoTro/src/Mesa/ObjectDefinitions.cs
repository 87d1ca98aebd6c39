using MesaUtilities;

namespace Mesa
{
    // The object type numbers of the object classes the tabular views and activity code switch on.
    // Activity and document (attachment) take their numbers from the field constants; the others
    // are numbers no other object type uses.

    public static class ActivityDefinition { public const int ObjClass = ActivityFields.ObjectType; }
    public static class DocumentDefinition { public const int ObjClass = AttachmentFields.ObjectType; }
    public static class EvidenceDefinition { public const int ObjClass = 8; }
    public static class IssueDefinition { public const int ObjClass = 9; }
    public static class qsProposalDefinition { public const int ObjClass = 10; }
    public static class DataChartDefinition { public const int ObjClass = 11; }
    public static class ResultsetDefinition { public const int ObjClass = 12; }
    public static class FormDefinition { public const int ObjClass = 13; }
}
