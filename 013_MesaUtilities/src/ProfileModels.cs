using System;

namespace MesaUtilities
{
    /// <summary>
    /// One permission of a security profile (see SecurityProfile.UserPermissions).
    /// </summary>
    [Serializable]
    public class UserPermission
    {
    }

    /// <summary>
    /// An object an activity filter is linked to (see ActivityInfo.linkedItems).
    /// </summary>
    [Serializable]
    public class CBActivityFilterLinkedObject
    {
    }

    /// <summary>
    /// The candidate fields the server configuration saves with it (an extra type of its XML
    /// serializer).
    /// </summary>
    [Serializable]
    public class CandidateFields
    {
        public int ObjectType { get; set; }
        public int FirstName { get; set; }
        public int MiddleName { get; set; }
        public int LastName { get; set; }
        public int FullName { get; set; }
        public int Title { get; set; }
        public int CurrentEmployer { get; set; }
        public int CandidateNumber { get; set; }
        public int Keywords { get; set; }
        public int CurrentCleanResume { get; set; }
        public int Phone { get; set; }
        public int Email { get; set; }
        public int EmailMessage { get; set; }
        public int Website { get; set; }
        public int Address { get; set; }
        public int LinkedinProfile { get; set; }
        public int LinkedinPicture { get; set; }
        public int LinkedinSummary { get; set; }
        public int IsCandidate { get; set; }
        public int AutoParseTagType { get; set; }
    }
}
