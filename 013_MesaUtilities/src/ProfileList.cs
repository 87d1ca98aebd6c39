/*
 * Data shapes for default object security and group membership. ProfileList holds default owner,
 * access and per-role rights for one object type. ObjectSecurity describes the settings for one
 * type, with an entry for each user. GroupInfo describes a group and whether it is selected.
 */
using System;

namespace MesaUtilities
{
    public class ProfileList
    {
        /// <summary>
        /// Object Type to get Default Security for.
        /// </summary>
        public SecurityByType[] ObjectSecurityByType { get; set; }

        public Guid DefaultOwner { get; set; }

        public int DefaultAccess { get; set; }

        public int ObjectType { get; set; }

    }

    public class GroupInfo
    {
        public string Name { get; set; }

        public Guid GroupId { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A plain bool for whether the group is marked, kept beside the group's identity fields.
        /// </summary>
        public bool setGroup { get; set; }
    }

    public class ObjectSecurity
    {
        public int ObjectType { get; set; }

        public string Label { get; set; }

        public bool isHidden { get; set; }

        public bool canCreate { get; set; }

        public Guid DefaultOwner { get; set; }

        /// <summary>
        /// A plain int, not the AccessLevel enum that ObjectDetails.Access uses, so values need a
        /// cast when moving between them.
        /// </summary>
        public int AccessLevel { get; set; }

        public ObjectSecurityByUser[] ByUser { get; set; }
    }

    public class ObjectSecurityByUser
    {
        public string Username { get; set; }
        public int RoleId { get; set; }
        public int RoleRights { get; set; }
    }
}
