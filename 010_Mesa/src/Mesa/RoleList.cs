/*
 * List of roles loaded from a DataTable, or from the first table of a DataSet, with each row built
 * as a User, a Group or a plain Role. Lookups scan the list linearly by RoleId, NameGuidType or
 * SqlId. GetDelimetedRoleIds keeps a cursor into the list between calls so it can hand out ids in
 * bounded chunks. Remove and UpdateRole refuse SqlIds 0 and 1, which Group uses for its built-in
 * groups.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Mesa
{
  [Serializable]
  public class RoleList : List<Role>
  {
    private int stringIndex = 0;

    protected virtual int listType
    {
      get
      {
        return 0;
      }
    }

    public RoleList()
    {
    }

    public RoleList(DataTable dtRoleList)
    {
      this.LoadFromTable(dtRoleList);
    }

    public RoleList(DataSet dsRoleList)
    {
      if (dsRoleList == null || dsRoleList.Tables.Count <= 0)
        return;
      this.LoadFromTable(dsRoleList.Tables[0]);
    }

    private void LoadFromTable(DataTable dtRoleList)
    {
      if (dtRoleList == null || dtRoleList.Rows.Count <= 0)
        return;
      // When a type column is present, it decides each row's class and overrides listType;
      // otherwise every row uses listType. Type 1 builds a User, 2 builds a Group, and anything
      // else builds a Role. Example: a GroupList table without a type column loads only Group
      // objects.
      int num1 = this.listType;
      bool flag = dtRoleList.Columns.Contains("type");
      for (int index = 0; index < dtRoleList.Rows.Count; ++index)
      {
        DataRow row = dtRoleList.Rows[index];
        if (flag)
          num1 = MesaUtilsBase.ParseInteger(row["type"], 0);
        Role role;
        switch (num1)
        {
          case 1:
            role = new User(row);
            break;
          case 2:
            role = new Group(row);
            break;
          default:
            role = new Role(row);
            break;
        }
        this.Add(role);
      }
    }

    public RoleList(IEnumerable<Role> collection)
      : base(collection)
    {
    }

    public Role this[Guid roleId]
    {
      get
      {
        // An empty Guid never matches, so roles without a RoleId cannot be found through this
        // indexer.
        if (roleId != Guid.Empty)
        {
          for (int index = 0; index < this.Count; ++index)
          {
            Role role = this[index];
            if (role != null && role.RoleId == roleId)
              return role;
          }
        }
        return null;
      }
    }

    public Role this[NameGuidType roleNameType]
    {
      get
      {
        if (roleNameType != null)
          return this[roleNameType.GuidId];
        return null;
      }
    }

    public Role GetBySqlId(int sqlId)
    {
      // Negative ids return null, while ids 0 and 1 are searched normally.
      if (sqlId >= 0)
      {
        for (int index = 0; index < this.Count; ++index)
        {
          Role role = this[index];
          if (role != null && role.SqlId == sqlId)
            return role;
        }
      }
      return null;
    }

    public LookupData ToLookupData()
    {
      LookupData lookupData = new LookupData();
      for (int index = 0; index < this.Count; ++index)
      {
        Role role = this[index];
        if (role != null)
          lookupData.Add(role.ToNameGuidType());
      }
      return lookupData;
    }

    /// <summary>
    /// Call repeatedly until it returns false. Each call continues from stringIndex, joins
    /// non-empty RoleIds with ";", and stops once the text reaches 7500 characters. A 36-character
    /// Guid plus a separator gives 37n - 1 characters for n ids, so a chunk holds 203 ids (7510
    /// characters). When nothing is left, the cursor resets to 0 and false is returned. Stopping
    /// early leaves the cursor mid-list for the next caller.
    /// </summary>
    public bool GetDelimetedRoleIds(out string delimetedGuids)
    {
      delimetedGuids = string.Empty;
      if (this.stringIndex < this.Count)
      {
        StringBuilder stringBuilder = new StringBuilder(8000);
        while (this.stringIndex < this.Count)
        {
          Role role = this[this.stringIndex];
          // Roles with an empty RoleId are skipped but still advance the cursor.
          if (role != null && role.RoleId != Guid.Empty)
          {
            if (stringBuilder.Length > 0)
              stringBuilder.Append(";");
            stringBuilder.Append(role.RoleId);
          }
          ++this.stringIndex;
          if (stringBuilder.Length >= 7500)
            break;
        }
        delimetedGuids = stringBuilder.ToString();
      }
      bool flag = !string.IsNullOrEmpty(delimetedGuids);
      if (!flag)
        this.stringIndex = 0;
      return flag;
    }

    public bool Remove(Role item)
    {
      bool flag = false;
      // Matching is by SqlId rather than by reference, and only the first match is removed. Roles
      // with a SqlId of 1 or below are never removed.
      if (item != null && item.SqlId > 1)
      {
        for (int index = 0; index < this.Count; ++index)
        {
          if (this[index].SqlId == item.SqlId)
          {
            flag = true;
            this.RemoveAt(index);
            break;
          }
        }
      }
      return flag;
    }

    public void UpdateRole(int oldSqlId, int newSqlId, string newName)
    {
      // Both ids must be above 1. Only the first role with oldSqlId is renumbered and renamed.
      if (oldSqlId <= 1 || newSqlId <= 1)
        return;
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index].SqlId == oldSqlId)
        {
          this[index].SqlId = newSqlId;
          this[index].Name = newName;
          break;
        }
      }
    }
  }
}
