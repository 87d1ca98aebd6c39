/*
 * Typed view over RoleList for users. Because listType is 1, rows without a type column load as
 * User. The indexers cast with as, so an element that is not a User reads as null. Adds lookups by
 * the user's other key and by contact id.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;

namespace Mesa
{
  [Serializable]
  public class UserList : RoleList
  {
    protected override int listType
    {
      get
      {
        return 1;
      }
    }

    public UserList()
    {
    }

    public UserList(DataTable dtRoleList)
      : base(dtRoleList)
    {
    }

    public UserList(IEnumerable<Role> collection)
      : base(collection)
    {
    }

    public new User this[int index]
    {
      get
      {
        return ((List<Role>) this)[index] as User;
      }
    }

    public new User this[Guid userId]
    {
      get
      {
        return base[userId] as User;
      }
    }

    public new User this[NameGuidType roleNameType]
    {
      get
      {
        if (roleNameType != null)
        {
          // Type 4 means the Guid is a contact id, matching what User.ToNameGuidType produces.
          // Other types are looked up as RoleIds.
          if (roleNameType.Type == 4)
            return this.GetByContactId(roleNameType.GuidId);
          return this[roleNameType.GuidId];
        }
        return null;
      }
    }

    public User this[string otherKey]
    {
      get
      {
        if (!string.IsNullOrEmpty(otherKey))
        {
          for (int index = 0; index < this.Count; ++index)
          {
            User user = this[index];
            if (user != null && user.OtherKey == otherKey)
              return user;
          }
        }
        return null;
      }
    }

    public User GetByContactId(Guid contactId)
    {
      if (contactId != Guid.Empty)
      {
        for (int index = 0; index < this.Count; ++index)
        {
          User user = this[index];
          if (user != null && user.ContactId == contactId)
            return user;
        }
      }
      return null;
    }

    public LookupData ToLookupData(UserNameType userType)
    {
      LookupData lookupData = new LookupData();
      for (int index = 0; index < this.Count; ++index)
      {
        User user = this[index];
        // With UserNameType.Contact, a user without a contact id yields null from ToNameGuidType,
        // and that null is still added.
        if (user != null)
          lookupData.Add(user.ToNameGuidType(userType));
      }
      return lookupData;
    }
  }
}
