/*
 * Keeps a client-side cache of users, groups, the current user's groups and the licensed user
 * count, built from the role DataSet that MesaApi returns. Reload fills the cache, and the
 * constructor calls it, so every lookup works on what was last loaded. AddRole, RemoveRole and
 * UpdateGroup edit the cached lists in place after a change, so the client's copy matches without
 * another load. The lookup methods map between role ids, contact ids, SQL ids and names, checking
 * users before groups. The combined role list is built lazily by GetFullRoleList and dropped again
 * by Reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MesaUtilities;

namespace Mesa
{
    public class UsersObject
    {
        private MesaApi _mesaApi;
        internal UserList _userList;
        internal GroupList _groupList;
        private RoleList _fullRoleList;
        internal GroupList _myGroups;
        /// <summary>
        /// Starts at -1. Reload overwrites it only when the role DataSet arrives, and -1 is also
        /// the fallback handed to the parser.
        /// </summary>
        internal int _licensedUserCount = -1;

        public UsersObject(MesaApi mesaApi)
        {
            _mesaApi = mesaApi;
            // Loading here means the lists are filled before any lookup can run.
            Reload();
        }

        public void Reload()
        {
            _mesaApi.UsersCreateContacts();

            // The lists are cleared first, so a null DataSet leaves them null rather than stale.
            // _myGroups and _licensedUserCount are not cleared and keep their earlier values in
            // that case.
            _userList = null;
            _groupList = null;
            _fullRoleList = null;

            DataSet userDS = _mesaApi.UsersGetRoles(0, true);
            if (userDS != null)
            {
                // These table names must match the DataSet from UsersGetRoles, and the
                // LicensedUsers table needs at least one row for the count to be read.
                _userList = new UserList(userDS.Tables["Users"]);
                _groupList = new GroupList(userDS.Tables["Groups"]);
                _licensedUserCount = MesaUtilities.MesaUtilsBase.ParseInteger(userDS.Tables["LicensedUsers"].Rows[0]["UserCount"], -1);
                _myGroups = new GroupList(userDS.Tables["MyGroups"]);
            }
        }

        /// <summary>
        /// Persist a new Role and make it available immediately.
        /// </summary>
        public void AddRole(Role newRole)
        {
            // A null role is ignored. If its own list is null the role is skipped there but still
            // goes into the full list when that list exists.
            if (newRole != null)
            {
                //Add to the correct list.
                if (this._userList != null && newRole.RoleType == RoleType.User)
                {
                    _userList.Add(newRole);
                    // Each list is re-sorted after the add, so lookups and displays see the new
                    // role in order.
                    _userList.Sort();
                }
                else if (this._groupList != null && newRole.RoleType == RoleType.Group)
                {
                    _groupList.Add(newRole);
                    _groupList.Sort();
                }

                //Add to the FullList if it exists.
                if (this._fullRoleList != null)
                {
                    this._fullRoleList.Add(newRole);
                    this._fullRoleList.Sort();
                }
            }
        }

        /// <summary>
        /// Persist a Role deletion.
        /// </summary>
        public void RemoveRole(Role roleToRemove)
        {
            // Only roles with a SqlId above 1 are removed, so SqlId 0 or 1 is left in every list.
            if (roleToRemove != null && roleToRemove.SqlId > 1)
            {
                if (_userList != null && roleToRemove.RoleType == RoleType.User)
                {
                    _userList.Remove(roleToRemove);
                }
                else if (this._groupList != null && roleToRemove.RoleType == RoleType.Group)
                {
                    this._groupList.Remove(roleToRemove);
                }

                if (this._fullRoleList != null)
                {
                    this._fullRoleList.Remove(roleToRemove);
                }
            }
        }

        /// <summary>
        /// Persist a Group Name Change.  Called when a group is updated; so that the Client's copies can be updated too.
        /// </summary>
        public void UpdateGroup(int oldSqlId, int newSqlId, string newName)
        {
            // An old or new id of 1 or lower makes the whole update a no-op.
            if (oldSqlId <= 1)
                return;

            if (newSqlId <= 1)
                return;

            if (_groupList != null)
            {
                // Only the group list and the full list are updated; _myGroups is left as loaded.
                _groupList.UpdateRole(oldSqlId, newSqlId, newName);
                _groupList.Sort();
            }

            if (this._fullRoleList != null)
            {
                this._fullRoleList.UpdateRole(oldSqlId, newSqlId, newName); 
                this._fullRoleList.Sort();
            }
        }

        public LookupData GetUserListWithContactNames(bool showInactive)
        {
            // Returns null when users are not loaded, and an empty LookupData when every user is
            // filtered out as inactive.
            LookupData ld = null;

            if (_userList != null)
            {
                ld = new LookupData();
                User user = null;
                int icon = 1;

                for (int i = 0; i < _userList.Count; i++)
                {
                    user = _userList[i];
                    if (showInactive || !user.Inactive)
                    {
                        // Icon 1 marks a user with no linked contact (ContactId is Guid.Empty) and
                        // icon 4 one that has a contact.
                        if (user.ContactId == Guid.Empty)
                            icon = 1;
                        else
                            icon = 4;
                                                
                        ld.Add(user.RoleId, icon, user.Name, 0, user.Inactive);
                    }
                }
            }
            return ld;
        }

        public Guid GetUserIdFromContact(Guid contactid)
        {
            Guid userid = Guid.Empty;
            // Searches users only, so a contact id not linked to any user gives Guid.Empty.
            User user = _userList.GetByContactId(contactid);
            if (user != null)
                userid = user.RoleId;
            return userid;
        }

        public Guid GetContactIdFromUser(Guid userid)
        {
            Guid contact = Guid.Empty;
            // The Guid indexer yields null for an unknown id, which this method turns into
            // Guid.Empty.
            User user = _userList[userid];
            if (user != null)
                contact = user.ContactId;
            return contact;
        }

        public string GetContactFullNameFromUserId(Guid userid)
        {
            string name = string.Empty;
            User user = _userList[userid];
            if (user != null)
                name = user.Name;
            return name;
        }

        /// <summary>
        /// Retrieve the NameGuidType of a role (User or Group).
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public NameGuidType GetRoleObject(Guid userid)
        {
            NameGuidType result = null;
            Role role = GetRoleInfoWithRoleId(userid);
            if (role != null)
                result = role.ToNameGuidType();

            return result;
        }

        public NameGuidType GetUserObject(Guid userid)
        {
            NameGuidType result = null;
            User user = _userList[userid];
            if (user != null)
                result = user.ToNameGuidType(UserNameType.User);
            return result;
        }

        public NameGuidType GetUserObjectFromContact(Guid contactId)
        {
            NameGuidType result = null;
            User user = _userList.GetByContactId(contactId);
            if (user != null)
                result = user.ToNameGuidType(UserNameType.User);
            return result;
        }

        public NameGuidType GetContactObject(Guid userid)
        {
            NameGuidType result = null;
            User user = _userList[userid];
            if (user != null)
                result = user.ToNameGuidType(UserNameType.Contact);
            return result;
        }

        /// <summary>
        /// Decipher the NameGuidTypes into a LookupData with the appropriate
        /// names for each user type.
        /// </summary>
        /// <param name="lookupData"></param>
        /// <param name="newLookupData"></param>
        public void UserToContactName(LookupData lookupData, out LookupData newLookupData)
        {
	        // A null input gives a null output instead of an empty LookupData.
	        newLookupData = null;
	        if (lookupData != null)
	        {
		        newLookupData = new LookupData();

		        NameGuidType ngt = null;
		        for (int i = 0; i < lookupData.Count; i++)
		        {
			        ngt = lookupData[i];
			        switch (ngt.Type)
			        {
				        // Type 1 entries are replaced by the user's User-name form from
				        // GetUserObject, which adds null when the id is not a cached user. Every
				        // other type is copied unchanged.
				        case 1:
					        newLookupData.Add(GetUserObject(ngt.GuidId));
					        break;
				        default:
					        newLookupData.Add(ngt);
					        break;
			        }
		        }
	        }
        }

        public User GetUserInfoWithUserId(Guid mesaUserId)
        {
            return _userList[mesaUserId];
        }

        public bool IsUser(Guid objectId)
        {
            return GetUserInfoWithUserId(objectId) != null;
        }

        public int GetRoleSQLId(Guid roleId)
        {
            // -1 is returned for an empty id or an id found in neither list; users are checked
            // before groups.
            int sqlId = -1;

            if (roleId != Guid.Empty)
            {
                User u = this.GetUserInfoWithUserId(roleId);

                if (u != null)
                {
                    sqlId = u.SqlId;
                }
                else
                {
                    Group g = _groupList[roleId];

                    if (g != null)
                    {
                        sqlId = g.SqlId;
                    }
                }
            }

            return sqlId;
        }

        public string GetRoleName(Guid roleId)
        {
            Role r = GetRoleInfoWithRoleId(roleId);
            if (r != null)
                return r.Name;
            return String.Empty;
        }

        /// <summary>
        /// Retrieve a role (User or Group) for a given RoleId.
        /// </summary>
        public Role GetRoleInfoWithRoleId(Guid roleId)
        {
            Role result = null;

            // Guid.Empty returns null without searching either list.
            if (roleId != Guid.Empty)
            {
                User user = _userList[roleId];
                if (user != null)
                    result = user;
                else
                {
                    Group group = _groupList[roleId];
                    if (group != null)
                        result = group;
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieve a role (User or Group) for a give SqlID
        /// </summary>
        /// <param name="sqlId"></param>
        /// <returns></returns>
        public Role GetRoleInfoWithSqlId(int sqlId)
        {
            Role r = null;

            // A negative SqlId returns null at once. Otherwise users are searched first, so a
            // SqlId present in both lists resolves to the user.
            if (sqlId >= 0)
            {
                r = _userList.GetBySqlId(sqlId);
                if (r == null)
                    r = _groupList.GetBySqlId(sqlId);
            }

            return r;
        }

        /// <summary>
        /// Retrieve a combined list of the User and Group roles objects.
        /// </summary>
        /// <returns>RoleList, or null if Users haven't been loaded</returns>
        public RoleList GetFullRoleList()
        {
            // Once built, the list is reused; the add, remove and update methods keep it current,
            // and Reload sets it back to null so it is rebuilt from the new lists.
            if (_fullRoleList != null)
                return _fullRoleList;

            // Holds the same Role objects as the user and group lists, so a role changed through
            // one reference is seen in both.
            _fullRoleList = new RoleList();

            //Add the users
            for (int i = 0; i < _userList.Count; i++)
                _fullRoleList.Add(_userList[i]);

            //Add the groups
            for (int i = 0; i < _groupList.Count; i++)
                _fullRoleList.Add(_groupList[i]);

            _fullRoleList.Sort();
            return _fullRoleList;
        }

        internal bool IsMember(Guid groupId)
        {
            // True only for groups listed in the MyGroups table of the last load.
            return _myGroups[groupId] != null;
        }

        /// <summary>
        /// The id is first tried as a contact linked to a user, then as a user id. For a linked
        /// contact userId is that user and contactId is the input; for a user id contactId is its
        /// contact, which may be Guid.Empty. Anything else sets both to Guid.Empty.
        /// </summary>
        public void GetRoleIds(Guid objectIdToCheck, out Guid userId, out Guid contactId)
        {
            //Check if this objectid is a contact object from the contact linked to a user
            userId = GetUserIdFromContact(objectIdToCheck);
            if (userId != Guid.Empty)
            {
                contactId = objectIdToCheck;
                return;
            }
            //Otherwise, check if it's a user objet
            else if (IsUser(objectIdToCheck))
            {
                contactId = GetContactIdFromUser(objectIdToCheck);
                userId = objectIdToCheck;
                return;
            }
            else //nothing matched, this is really a group object
            {
                contactId = Guid.Empty;
                userId = Guid.Empty;
            }
        }
    }
}
