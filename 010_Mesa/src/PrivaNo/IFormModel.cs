/*
 * Declares the operations a form uses on one object model. These cover reading and setting values
 * by integer item type or string field id; creating, linking, saving and naming objects; and
 * running custom actions. GetDataNoWait returns nothing itself, so its outcome can arrive only
 * through the GetDataNoWaitCompleted and ErrorRaised events. CancelAllRequests is declared
 * alongside them.
 */
using System;
using System.Collections.Generic;

using MesaUtilities;

namespace PrivaNo
{
  public interface IFormModel
  {
    Guid ObjectId { get; }
    int ObjectType { get; }
    string Name { get; set; }
    int SubType { get; set;}
    bool Inactive { get; set;}
    int AccessLevel{get;}
    bool CanEdit{get;set;}
    event GetDataCompletedEventHandler GetDataNoWaitCompleted;
    event ExceptionRaisedEventHandler ErrorRaised;

    void GetDataNoWait(Guid objectId);
    void CancelAllRequests ();

    object GetValue(int itemType);
    /// <summary>
    /// This GetValue overload and ValueChanged identify an item by object type and parent item type
    /// as well as item type.
    /// </summary>
    object GetValue(int objectType, int parentItemType, int itemType);
    
    void LoadDefaultValues(int objectType);
    void Initialize(object initializer);
    
    bool ValueChanged(int objectType, int parentItemType, int itemType, object newValue); 
    bool HasValue(int itemType);
    
    bool SetValue(int itemType, object newValue);
    void SetValue(string fieldID, object newValue);
    void Clear();

    bool Save(Dictionary<string, object> values);

    void SetModified();
    void SaveName(string newName);
    void SaveSubType(int newSubType);
    void New(int objectType, string objectName, int subType);
    void NewAndLink(int objectType, string objectName, int subType, Guid objectToLinkTo, int typeToLinkTo);
    Guid NewPlaceholder(int objectType);
    
    List<FormulaModel> GetFormulaFields(int objectType);
    Dictionary<string, List<SchemaItemValue>> GetAllDropDownValues(int objectType);

    void CreateRelatedHistory(string name, string regarding);
    bool ExecuteCustomAction(CustomActions action);
    object GetCustomActionInformation(CustomActions action, CustomActionStep step);

    void UnrelateFromType(int objectType);
  }

}
