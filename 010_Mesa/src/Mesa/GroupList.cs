/*
 * Typed view over RoleList for groups. Because listType is 2, rows without a type column load as
 * Group. The indexers cast each element with as, so an element that is not a Group reads as null.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;

namespace Mesa
{
  [Serializable]
  public class GroupList : RoleList
  {
    protected override int listType
    {
      get
      {
        return 2;
      }
    }

    public bool ContainsSystemGroup
    {
      get
      {
        // Elements that are null or not a Group are skipped, and the scan stops at the first
        // match.
        bool flag = false;
        for (int index = 0; index < this.Count; ++index)
        {
          Group group = this[index];
          flag = group != null && group.IsSystemGroup;
          if (flag)
            break;
        }
        return flag;
      }
    }

    public bool ContainsCustomGroup
    {
      get
      {
        bool flag = false;
        for (int index = 0; index < this.Count; ++index)
        {
          Group group = this[index];
          flag = group != null && group.IsCustomGroup;
          if (flag)
            break;
        }
        return flag;
      }
    }

    public GroupList()
    {
    }

    public GroupList(DataTable dtRoleList)
      : base(dtRoleList)
    {
    }

    public GroupList(IEnumerable<Role> collection)
      : base(collection)
    {
    }

    public new Group this[int index]
    {
      get
      {
        return ((List<Role>) this)[index] as Group;
      }
    }

    /// <summary>
    /// System groups have an empty RoleId, which the base lookup always rejects, so they can never
    /// be found through this indexer.
    /// </summary>
    public new Group this[Guid groupId]
    {
      get
      {
        return base[groupId] as Group;
      }
    }
  }
}
