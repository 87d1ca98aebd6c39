using Mesa;
using MesaUtilities;

namespace ElneVik
{
    /// <summary>
    /// Object types the new-item type picker offers or leaves out. The types with field constants
    /// take their numbers from them; People, Client, CoworkerNote and LibraryMailMessage have no
    /// constant anywhere and take numbers no other object type uses (the server's schema must
    /// give those types the same numbers).
    /// </summary>
    public enum ExtendedObject
    {
        Contact = ContactFields.ObjectType,
        Company = CompanyFields.ObjectType,
        Opportunity = OpportunityFields.ObjectType,
        Project = ProjectFields.ObjectType,
        Matter = MatterFields.ObjectType,
        MailMessage = EmailFields.ObjectType,
        EmailMessage = EmailFields.ObjectType,
        Issue = IssueDefinition.ObjClass,
        People = 5,
        Client = 39,
        CoworkerNote = 40,
        LibraryMailMessage = 41
    }
}
