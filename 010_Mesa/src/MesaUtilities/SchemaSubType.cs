/*
 * Holds one subtype of an object type: its id, name, owning object type and parent id. It also
 * offers a shared Empty instance and two name orderings. CompareTo compares names with
 * string.CompareTo, while SchemaSubType_SortByName ignores case and puts nulls first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MesaUtilities
{
  [Serializable]
  public class SchemaSubType : IComparable<SchemaSubType>
  {
    private int id = 0;
    private string name = String.Empty;
    private int    objectType = 0;
    private int parentId = 0;
    private bool hasChildren = false;

    /// <summary>
    /// Empty is one shared instance, so setting its Name or HasChildren changes it for every user
    /// of Empty.
    /// </summary>
    private static readonly SchemaSubType _empty = new SchemaSubType();
    //=======================================================================
    // Constructors
    //=======================================================================

    public SchemaSubType()
    {
      objectType = 0;
      id = 0;
      name = string.Empty;
    }

    public SchemaSubType( int id, int objId, string name, int parentId)
    {
      this.id = id;
      // The objId argument becomes ObjectType.
      objectType = objId;
      this.name = name;
      this.parentId = parentId;
    }

    //=======================================================================
    // Properties
    //=======================================================================

    public static SchemaSubType Empty { get { return _empty; } }

    public int Id { get{return id;} }

    public string Name 
    {
      get{return name;} 
      set{name = value;} 
    }

    public int ObjectType { get{return this.objectType;} }

    public int ParentId { get{return this.parentId;} }
    public bool HasChildren {get{return this.hasChildren;}set{this.hasChildren = value;}}

    public int CompareTo(SchemaSubType obj)
    {
	    // A null argument sorts before this instance.
	    if(obj == null)
		    return 1;
	    else
		    return Name.CompareTo(obj.Name);
    }
    
    public override string ToString()
    {
      return name;
    }
  }

  public class SchemaSubType_SortByName : IComparer<SchemaSubType>
  {
    /// <summary>
    /// A CaseInsensitiveComparer built this way uses the culture that was current when it was
    /// constructed.
    /// </summary>
    private CaseInsensitiveComparer ObjectCompare = new CaseInsensitiveComparer();
    public SchemaSubType_SortByName()
    {
    }
        
    /// <summary>
    /// Example: null, "beta" and "Alpha" sort as null, Alpha, beta.
    /// </summary>
    public int Compare(SchemaSubType x, SchemaSubType y)
    {
      //This assures that the null is grouped and sorted first
      if (x == null) { if (y == null) return 0; else return -1; } 
      else {if (y == null) return 1; else return ObjectCompare.Compare(x.Name, y.Name);}
    }
  }
}
