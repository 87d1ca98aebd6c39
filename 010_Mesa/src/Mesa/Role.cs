using MesaUtilities;
using System;
using System.Data;

namespace Mesa
{
  /// <summary>
  /// A user or group that rights are given to: its id, its sql id, name and description. Rows
  /// load from the columns objectid, roleid, name, description, type and inactive.
  /// </summary>
  [Serializable]
  public class Role : IComparable<Role>
  {
    public Guid RoleId { get; set; }

    public int SqlId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public RoleType RoleType { get; set; }

    public bool Inactive { get; set; }

    public Role()
    {
      this.Name = string.Empty;
      this.Description = string.Empty;
      this.SqlId = -1;
    }

    /// <summary>
    /// Columns absent from the row keep their defaults.
    /// </summary>
    public Role(DataRow dr)
      : this()
    {
      if (dr == null)
        return;
      if (dr.Table.Columns.Contains("objectid"))
        this.RoleId = MesaUtilsBase.ParseGuid(dr["objectid"]);
      if (dr.Table.Columns.Contains("roleid"))
        this.SqlId = MesaUtilsBase.ParseInteger(dr["roleid"], -1);
      if (dr.Table.Columns.Contains("name"))
        this.Name = MesaUtilsBase.ParseString(dr["name"]);
      if (dr.Table.Columns.Contains("description"))
        this.Description = MesaUtilsBase.ParseString(dr["description"]);
      if (dr.Table.Columns.Contains("type"))
        this.RoleType = (RoleType) MesaUtilsBase.ParseInteger(dr["type"], 0);
      if (dr.Table.Columns.Contains("inactive"))
        this.Inactive = MesaUtilsBase.ParseBoolean(dr["inactive"], false);
    }

    /// <summary>
    /// Users carry object type 1 and groups 2, as the role's type says.
    /// </summary>
    public NameGuidType ToNameGuidType()
    {
      return new NameGuidType(this.Name, this.RoleId, (int) this.RoleType, 0, this.Inactive);
    }

    public int CompareTo(Role other)
    {
      if (other == null)
        return 1;
      return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
    }

    public override string ToString()
    {
      return this.Name;
    }
  }
}
