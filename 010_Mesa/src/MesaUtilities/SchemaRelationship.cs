/*
 * Immutable description of one schema relationship: ids, value set, parent and child object types,
 * a display description, a data value and a matching relation id. Only the two constructors that
 * take arguments set ValidRelation to true. The parameterless constructor and the shared Empty
 * instance leave it false, with DataVal at -1.
 */
using System;
using System.Windows.Forms;

namespace MesaUtilities
{
  public class SchemaRelationship
  {
    private int id = 0;
    private int valueSetId = 0;
    private int parentType = 0;
    private int childType = 0;
    private string description = String.Empty;
    private int dataVal = -1;
    private int matchingRelationId = 0; 
    private bool validRelation = false;

    public SchemaRelationship() {}
    /// <summary>
    /// Empty is created once and returned to every caller; since only getters are exposed, callers
    /// cannot change it.
    /// </summary>
    private static readonly SchemaRelationship _empty = new SchemaRelationship();
    public static SchemaRelationship Empty { get { return _empty; } }

    /// <summary>
    /// This overload leaves ParentType and ChildType at 0.
    /// </summary>
    public SchemaRelationship( int id, int valueSetId,
      string desc, int dataVal, int matchingId )
    {
      this.id = id;
      this.valueSetId = valueSetId;
      this.description = desc;
      this.dataVal = dataVal;
      matchingRelationId = matchingId;
      validRelation = true;
    }
 
    public SchemaRelationship( int id, int valueSetId, int parentType, int childType,
      string desc, int dataVal, int matchingId )
    {
      this.id = id;
      this.valueSetId = valueSetId;
      this.parentType = parentType;
      this.childType = childType;
      this.description = desc;
      this.dataVal = dataVal;
      matchingRelationId = matchingId;
      validRelation = true;
    }

    //=======================================================================
    // Properties
    //=======================================================================

    public int Id             { get{return id;} }
    public int ValueSetId     { get{return valueSetId;} }
    public int ParentType     { get{return parentType;} }
    public int ChildType      { get{return childType;} }
    public string Description { get{return description;} }
    public int DataVal        { get{return dataVal;} }
    public int MatchingRelationId { get{return matchingRelationId;} }
    public bool ValidRelation { get {return validRelation;} }

    /// <summary>
    /// Returns Description, so Empty shows as an empty string.
    /// </summary>
    public override string ToString()
    {
      return description;
    }
  }

}
