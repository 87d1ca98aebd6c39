/*
 * User role carrying name parts, a username, an admin flag, a contact id and an extra key, each
 * read from an optional column of the source row. When the row gives no Name, the constructor
 * derives one from the other name fields. ToNameGuidType can produce a reference with Type 4,
 * which UserList resolves through its contact id lookup.
 */
using MesaUtilities;
using System;
using System.Data;

namespace Mesa
{
  [Serializable]
  public class User : Role
  {
    private bool isAdmin = false;
    private string firstName = string.Empty;
    private string userName = string.Empty;
    private string middleName = string.Empty;
    private string lastName = string.Empty;
    private string fullName = string.Empty;
    private Guid contactId = Guid.Empty;
    private string otherKey = string.Empty;

    public bool IsSysAdmin
    {
      get
      {
        // Compares against one fixed Guid, which is parsed anew on each read.
        return this.RoleId == new Guid("a3f13d51-9f5a-4088-bf5e-f701cd31bc59");
      }
    }

    public bool IsAdmin
    {
      get
      {
        return this.isAdmin;
      }
      set
      {
        this.isAdmin = value;
      }
    }

    public string FirstName
    {
      get
      {
        return this.firstName;
      }
      set
      {
        this.firstName = value;
      }
    }

    public string UserName
    {
      get
      {
        return this.userName;
      }
      set
      {
        this.userName = value;
      }
    }

    public string MiddleName
    {
      get
      {
        return this.middleName;
      }
      set
      {
        this.middleName = value;
      }
    }

    public string LastName
    {
      get
      {
        return this.lastName;
      }
      set
      {
        this.lastName = value;
      }
    }

    public string FullName
    {
      get
      {
        return this.fullName;
      }
      set
      {
        this.fullName = value;
      }
    }

    public Guid ContactId
    {
      get
      {
        return this.contactId;
      }
      set
      {
        this.contactId = value;
      }
    }

    public string OtherKey
    {
      get
      {
        return this.otherKey;
      }
      set
      {
        this.otherKey = value;
      }
    }

    public User()
    {
      this.RoleType = RoleType.User;
    }

    public User(DataRow dr)
      : base(dr)
    {
      // This check only guards the column reads below; the base constructor has already received
      // the same row.
      if (dr == null)
        return;
      if (dr.Table.Columns.Contains("contactid"))
        this.contactId = MesaUtilsBase.ParseGuid(dr["contactid"]);
      if (dr.Table.Columns.Contains("admin"))
        this.isAdmin = MesaUtilsBase.ParseBoolean(dr["admin"], false);
      if (dr.Table.Columns.Contains("firstname"))
        this.firstName = MesaUtilsBase.ParseString(dr["firstname"]);
      if (dr.Table.Columns.Contains("middlename"))
        this.middleName = MesaUtilsBase.ParseString(dr["middlename"]);
      if (dr.Table.Columns.Contains("lastname"))
        this.lastName = MesaUtilsBase.ParseString(dr["lastname"]);
      if (dr.Table.Columns.Contains("fullname"))
        this.fullName = MesaUtilsBase.ParseString(dr["fullname"]);
      if (dr.Table.Columns.Contains("otherkey"))
        this.otherKey = MesaUtilsBase.ParseString(dr["otherkey"]);
      if (dr.Table.Columns.Contains("username"))
        this.userName = MesaUtilsBase.ParseString(dr["username"]);
      // A Name already set from the row is kept. Otherwise the fallback order is the full name,
      // then the parsed first, middle and last names, then the username. Example: with all name
      // columns empty and username "u1", Name becomes "u1".
      if (!string.IsNullOrEmpty(this.Name))
        return;
      if (!string.IsNullOrEmpty(this.fullName))
        this.Name = this.fullName;
      else
        this.Name = MesaUtilsBase.ParseName(this.firstName, this.middleName, this.lastName, false);
      if (!string.IsNullOrEmpty(this.Name))
        return;
      this.Name = this.userName;
    }

    public NameGuidType ToNameGuidType(UserNameType userType)
    {
      NameGuidType nameGuidType = this.ToNameGuidType();
      if (nameGuidType != null)
      {
        // ContactWithUserId keeps the user's RoleId but sets Type 4. Contact swaps in the contact
        // id and returns null when there is none. Any other value returns the base reference
        // unchanged.
        if (userType == UserNameType.ContactWithUserId)
          nameGuidType.Type = 4;
        else if (userType == UserNameType.Contact)
        {
          if (this.contactId == Guid.Empty)
            return null;
          nameGuidType.GuidId = this.contactId;
          nameGuidType.Type = 4;
        }
      }
      return nameGuidType;
    }
  }
}
