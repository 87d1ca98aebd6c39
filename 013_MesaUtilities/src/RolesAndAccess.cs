using System;
using System.Linq;
using System.Text;


namespace MesaUtilities
{
    /// <summary>
    /// Rights for one role when defaults are set by type. RoleRights is the int form of
    /// SecurityRights.
    /// </summary>
    public class SecurityByType
    {
        public int RoledId { get; set; }

        public int RoleRights { get; set; }
    }

    /// <summary>
    /// The same as SecurityByType, but with the object type stored on each row.
    /// </summary>
    public class DefaultSecurityByObject
    {
        public int ObjectType { get; set; }

        public int RoleId { get; set; }

        public int RoleRights { get; set; }
    }

    /// <summary>
    /// Access description for applications objects specified by type.
    /// </summary>
    public class SecuritySettings
    {
        /// <summary>
        /// Object info.
        /// </summary>
        public BasicObject ObjectInfo { get; set; }

        /// <summary>
        /// Settings for mulitple objects in or being updated.
        /// </summary>
        public Guid ResultSetId { get; set; }

        /// <summary>
        /// The guid of the user that is the owner of the object.
        /// </summary>
        public Guid OwnerId { get; set; }

        /// <summary>
        /// OwnerSqlId and OwnerName describe the owner given by OwnerId.
        /// </summary>
        public int OwnerSqlId { get; set; }

        public string OwnerName { get; set; }

        public RoleType OwnerType { get; set; }

        public AccessLevel BasicSecurity { get; set; }

        public AccessRight[] AccessRights { get; set; }
        /// <summary>
        /// Gets Rights setting as a String - this is the encoded string to pass to the Controller.
        /// </summary>
        /// <returns></returns>
        public string GetRightsString()
        {
            // Only the Custom level builds a string. Any other level, or a null or empty
            // AccessRights, gives an empty string. Example: rights "12,5" and "30,1" join into
            // "12,5;30,1".
            if (BasicSecurity == AccessLevel.Custom && !AccessRights.CollectionIsNullOrEmpty())
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < AccessRights.Length; i++)
                {
                    // Entries with no rights, or with a negative role id, come back empty and are
                    // skipped, so no stray semicolons appear.
                    string rightsStr = AccessRights[i].ToRightsString();
                    if (!string.IsNullOrEmpty(rightsStr))
                    {
                        //need semicolon between only.
                        if (sb.Length > 0)
                        {
                            sb.Append(";");
                        }
                        sb.Append(rightsStr);
                    }
                }
                return sb.ToString();
            }
            //if not custom, no rights string.
            return string.Empty;
        }

        public SecuritySettings()
        {
            // Starts at Invalid, so a caller that never sets a level gets an empty rights string.
            BasicSecurity = AccessLevel.Invalid;
        }

        /// <summary>
        /// TRUE when using DP and object must be partitioned
        /// </summary>
        public bool UseDatabasePartitioning { get; set; }

        /// <summary>
        /// Null when no partition is given. Read it together with UseDatabasePartitioning.
        /// </summary>
        public int? DatabasePartitionId { get; set; }

        public string DatabasePartitionName { get; set; }
    }

    /// <summary>
    /// Allow and deny settings for one role on each action. They map to and from SecurityRights
    /// flags.
    /// </summary>
    public class AccessRight
    {
        public int RoleSqlId { get; set; }

        public string RoleName { get; set; }

        public RoleType RoleType { get; set; }

        public AccessRightsLevel DeleteRights { get; set; }

        public AccessRightsLevel EditRights { get; set; }

        public AccessRightsLevel LinkRights { get; set; }

        public AccessRightsLevel ViewRights { get; set; }

        /// <summary>
        /// Gets an enumerated value for the security rights for this access right.
        /// </summary>
        public SecurityRights GetSecurityRights()
        {
            // Each action adds at most one flag, either allow or deny. A level that is neither
            // adds nothing, so all unset gives None (0).
            SecurityRights rights = SecurityRights.None;

            if (DeleteRights == AccessRightsLevel.Allow)
            {
                rights = rights | SecurityRights.Delete;
            }
            else if (DeleteRights == AccessRightsLevel.Deny)
            {
                rights = rights | SecurityRights.DenyDelete;
            }

            if (EditRights == AccessRightsLevel.Allow)
            {
                rights = rights | SecurityRights.Edit;
            }
            else if (EditRights == AccessRightsLevel.Deny)
            {
                rights = rights | SecurityRights.DenyEdit;
            }

            if (LinkRights == AccessRightsLevel.Allow)
            {
                rights = rights | SecurityRights.Relate;
            }
            else if (LinkRights == AccessRightsLevel.Deny)
            {
                rights = rights | SecurityRights.DenyRelate;
            }

            if (ViewRights == AccessRightsLevel.Allow)
            {
                rights = rights | SecurityRights.View;
            }
            else if (ViewRights == AccessRightsLevel.Deny)
            {
                rights = rights | SecurityRights.DenyView;
            }

            return rights;
        }

        /// <summary>
        /// Sets rights values (Allow, Deny, NONE) based upon specified Security rights.
        /// </summary>
        public void SetSecurityRights(SecurityRights rights)
        {
            // Passes the flag value as an int, so both overloads follow the same rules.
            int val = (int)rights;
            SetSecurityRights(val);
        }
        /// <summary>
        /// Sets rights values (Allow, Deny, NONE) based upon specified rights int.
        /// </summary>
        public void SetSecurityRights(int rights)
        {
            // Deny is checked before allow, so a value with both flags gives Deny. A level with
            // neither flag keeps its current value and is not reset.
            if (rights.EnumHasSetting(SecurityRights.DenyView))
            {
                ViewRights = AccessRightsLevel.Deny;
            }
            else if (rights.EnumHasSetting(SecurityRights.View))
            {
                ViewRights = AccessRightsLevel.Allow;
            }

            if (rights.EnumHasSetting(SecurityRights.DenyRelate))
            {
                LinkRights = AccessRightsLevel.Deny;
            }
            else if (rights.EnumHasSetting(SecurityRights.Relate))
            {
                LinkRights = AccessRightsLevel.Allow;
            }

            if (rights.EnumHasSetting(SecurityRights.DenyEdit))
            {
                EditRights = AccessRightsLevel.Deny;
            }
            else if (rights.EnumHasSetting(SecurityRights.Edit))
            {
                EditRights = AccessRightsLevel.Allow;
            }

            if (rights.EnumHasSetting(SecurityRights.DenyDelete))
            {
                DeleteRights = AccessRightsLevel.Deny;
            }
            else if (rights.EnumHasSetting(SecurityRights.Delete))
            {
                DeleteRights = AccessRightsLevel.Allow;
            }
        }

        /// <summary>
        /// Gets Rights setting as a String - this is the encoded string to pass to the Controller.
        /// </summary>
        public string ToRightsString()
        {
            int rightsValue = (int)GetSecurityRights();
            // Zero rights or a negative role id give an empty string, and GetRightsString leaves
            // these out.
            if (rightsValue > 0 && RoleSqlId >= 0)
            {
                // The format is "roleId,rights". For example, role 12 with flags 5 gives "12,5".
                return string.Format("{0},{1}", RoleSqlId, rightsValue);
            }
            return string.Empty;
        }

    }
}
