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
    }
}
