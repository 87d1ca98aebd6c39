/*
 * Property-only types, most of them still empty. SecureChatMember is the one with members: seven
 * settable properties and two constructors. The full constructor copies each argument into the
 * property of the same name. The empty constructor leaves the Guids as Guid.Empty, ObjectType as
 * 0, IsRemoved false and the strings null, so a caller can set values one at a time.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

// DTOs of secure chat and the client portal.
namespace Domain
{
    /// <summary>
    /// One member of a secure chat thread: a user, a contact or a company, by id and type.
    /// </summary>
    public class SecureChatMember
    {
        public SecureChatMember()
        {
        }

        /// <summary>
        /// Arguments come in the same order as the properties below; both dates arrive as strings
        /// and are stored unparsed, so their format is whatever the caller passes.
        /// </summary>
        public SecureChatMember(Guid memberId, Guid objectId, int objectType, string dateAdded, string phoneNumber, bool isRemoved, string removedDate)
        {
            MemberId = memberId;
            ObjectId = objectId;
            ObjectType = objectType;
            DateAdded = dateAdded;
            PhoneNumber = phoneNumber;
            IsRemoved = isRemoved;
            RemovedDate = removedDate;
        }

        public Guid MemberId { get; set; }
        public Guid ObjectId { get; set; }
        /// <summary>
        /// A plain int with no range check here, so any value is accepted as it stands.
        /// </summary>
        public int ObjectType { get; set; }
        public string DateAdded { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Removal is held as a flag and a date string that are set separately, so a removed member
        /// keeps its MemberId, ObjectId and other fields unchanged.
        /// </summary>
        public bool IsRemoved { get; set; }
        public string RemovedDate { get; set; }
    }

    public class SecureChatDefinition
    {
    }

    public class SecureChatMessages
    {
    }

    public class SecurePhoneNumberSettings
    {
    }

    public class SecureChatUsersandLinkedContacts
    {
    }

    public class SecureChatThreadInformation
    {
    }

    public class SecureChatPhoneNumberSelect
    {
    }

    public class SecureChatMemberInformation
    {
    }

    public class SecureChatLinkedObjects
    {
    }

    public class PortalEmailVerification
    {
    }

    public class ClientPortalShareObjectModel
    {
    }

    public class ClientPortalUser
    {
    }

    public class ClientPortalSettingsView
    {
    }

    public class ClientPortalSettings
    {
    }

    public class WebFormModel
    {
    }
}
