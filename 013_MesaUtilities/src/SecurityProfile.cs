/*
 * Data shapes for security profiles: a profile with its settings, default security for each object
 * type and user permissions, and a row that links a user to a profile.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class SecurityProfile
    {
        public string Description { get; set; }
        public bool isAdmin { get; set; }
        public string ProfileName { get; set; }
        public int ProfileID { get; set; }
        public CBUserSecuritySettings SecuritySettings { get; set; }
        public ObjectSecurity[] DefaultSecurity { get; set; }
        public List<UserPermission> UserPermissions { get; set; }
    }

    public class SecurityProfileUser
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public int ProfileId { get; set; }
        public string ProfileName { get; set; }
        /// <summary>
        /// Marks whether this user holds the profile named on the same row.
        /// </summary>
        public bool hasThisProfile { get; set; }
    }
}
