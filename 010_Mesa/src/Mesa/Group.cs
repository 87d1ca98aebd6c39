/*
 * Represents a group role and provides two shared instances for the built-in groups with SqlId 0
 * and 1. A group with an empty RoleId counts as a system group. Rows loaded with either built-in
 * SqlId take the fixed name and description of the matching shared instance.
 */
using MesaUtilities;
using System;
using System.Data;

namespace Mesa
{
  [Serializable]
  public class Group : Role
  {
    public static Group everyoneGroup = new Group() { SqlId = 0, Name = "Everyone", Description = "A system group that contains every user in the system" };
    public static Group adminGroup = new Group() { SqlId = 1, Name = "Administrators", Description = "A system group that contains every administrator in the system" };

    public bool IsSystemGroup
    {
      get
      {
        return this.RoleId == Guid.Empty;
      }
    }

    public bool IsCustomGroup
    {
      get
      {
        return this.RoleId != Guid.Empty;
      }
    }

    public Group()
    {
      this.RoleType = RoleType.Group;
    }

    public Group(DataRow dr)
      : base(dr)
    {
      // For the two built-in ids, the stored name and description are replaced. Other rows keep
      // what the base constructor read.
      if (this.SqlId == Group.everyoneGroup.SqlId)
      {
        this.Name = Group.everyoneGroup.Name;
        this.Description = Group.everyoneGroup.Description;
      }
      else
      {
        if (this.SqlId != Group.adminGroup.SqlId)
          return;
        this.Name = Group.adminGroup.Name;
        this.Description = Group.adminGroup.Description;
      }
    }
  }
}
