/*
 * Static lookup tables and conversions for schema metadata. They map column names to property
 * codes, local table names to stored table names and id columns, field types to CLR type names,
 * and CLR type names to SQL Server column types with length and precision.
 * ItemCtsTypeGet(FieldType) produces names that GetSqlType accepts. A lazily created singleton
 * holds the instance members, which build field id strings from object and item type numbers; the
 * cross-type form relies on the mapLookupItems dictionary. ValueChanged normalizes two values
 * before comparing them.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Mesa
{
  [Serializable]
  public class MesaSchema
  {
    private readonly ObjectField[] PROPERTYFIELDS;
    private static volatile MesaSchema _instance;
    private bool initialized;
    private Dictionary<string, SchemaItem> mapLookupItems;
    private static object syncRoot = new object();

    public static MesaSchema Instance
    {
      get
      {
        // Double-checked locking. The volatile field lets the unlocked read see a fully
        // constructed instance, and the second check inside the lock stops two threads that both
        // saw null from each creating an instance.
        if (MesaSchema._instance == null)
        {
          lock (MesaSchema.syncRoot)
          {
            if (MesaSchema._instance == null)
              MesaSchema._instance = new MesaSchema();
          }
        }
        return MesaSchema._instance;
      }
    }

    public static bool ValueChanged(int objectType, int itemType, Type dataType, object oldValue, object newValue)
    {
      // Values are normalized in this order. Item type 2 parses both values to integers. A bool
      // data type parses both to booleans. NameGuidType values are reduced to their GuidId, so a
      // NameGuidType and a bare Guid with the same id compare as equal.
      if (itemType == 2)
      {
        oldValue = MesaUtilsBase.ParseInteger(oldValue, 0);
        newValue = MesaUtilsBase.ParseInteger(newValue, 0);
      }
      if (dataType == typeof (bool))
      {
        oldValue = MesaUtilsBase.ParseBoolean(oldValue, false);
        newValue = MesaUtilsBase.ParseBoolean(newValue, false);
      }
      if (oldValue is NameGuidType)
        oldValue = ((NameGuidType) oldValue).GuidId;
      if (newValue is NameGuidType)
        newValue = ((NameGuidType) newValue).GuidId;
      // Two empty values count as unchanged, while exactly one empty value counts as a change.
      if (MesaUtilsBase.ValueIsEmpty(oldValue))
        return !MesaUtilsBase.ValueIsEmpty(newValue);
      if (MesaUtilsBase.ValueIsEmpty(newValue))
        return true;
      Type type1 = oldValue.GetType();
      Type type2 = newValue.GetType();
      // When the runtime types differ, each side not already of dataType is converted with
      // Convert.ChangeType, which throws if no conversion exists. Example: old "12" and new 12
      // with dataType int both become 12, so no change is reported.
      if (type1 != type2)
      {
        if (type1 != dataType)
          oldValue = Convert.ChangeType(oldValue, dataType);
        if (type2 != dataType)
          newValue = Convert.ChangeType(newValue, dataType);
      }
      return !object.Equals(oldValue, newValue);
    }

    public void Clear()
    {
    }

    public bool Initialized
    {
      get
      {
        return this.initialized;
      }
    }

    public static int PropertyGetByColumnName(string columnName)
    {
      if (string.IsNullOrEmpty(columnName))
        return -1;
      // Matching is case-insensitive. Null, empty or unknown names give -1.
      switch (columnName.ToLower())
      {
        case "ownerid":
          return 5;
        case "name":
          return 1026;
        case "subtype":
          return 2;
        case "inactive":
          return 1;
        default:
          return -1;
      }
    }

    public static string GetIdColumnName(string tableName)
    {
      string empty = string.Empty;
      // A null tableName throws on ToLower. Names without an entry, including syssubtypes, give an
      // empty string.
      switch (tableName.ToLower())
      {
        case "sysformdata":
        case "sysmasks":
        case "sysdropdowns":
        case "sysobjectrelationshipsets":
        case "sysobjectrelationshipvalues":
        case "sysobjects":
          return "id";
        case "plugins":
        case "sysautonaming":
          return "objecttype";
        case "sysitems":
          return "type";
        default:
          return empty;
      }
    }

    public static string GetTableName(string localTableName)
    {
      string empty = string.Empty;
      // Case-insensitive map from local names to stored table names. Unmapped names give an empty
      // string, and a null name throws on ToLower.
      switch (localTableName.ToLower())
      {
        case "sysobjects":
          return "MesaSysObjects";
        case "sysitems":
          return "MesaSysItems";
        case "syssubtypes":
          return "MesaSysSubTypes";
        case "sysmasks":
          return "MesaSysMasks";
        case "sysdropdowns":
          return "MesaSysDropDowns";
        case "sysobjectrelationshipsets":
          return "MesaSysObjectRelationshipSets";
        case "sysobjectrelationshipvalues":
          return "MesaSysObjectRelationshipValues";
        case "plugins":
          return "MesaSysStandardPlugins";
        case "sysautonaming":
          return "AutoNaming";
        default:
          return empty;
      }
    }

    public static string ItemCtsTypeGet(FieldType fieldType)
    {
      string str = string.Empty;
      // Field types other than the five listed give an empty string, which GetSqlType maps to
      // NVarChar with length 256.
      switch (fieldType)
      {
        case FieldType.YesNo:
          str = "Boolean";
          break;
        case FieldType.Date:
        case FieldType.DateTime:
          str = "DateTime";
          break;
        case FieldType.Numeric:
          str = "Decimal";
          break;
        case FieldType.Lookup:
          str = "Guid";
          break;
      }
      return str;
    }

    public Type ItemCtsTypeGet(int objectType, int itemType)
    {
      // objectType is not used. Any item type outside 1 to 9 maps to string.
      Type type = typeof (string);
      switch (itemType)
      {
        case 3:
        case 4:
          return typeof (DateTime);
        case 2:
        case 8:
          return typeof (int);
        case 5:
        case 6:
        case 7:
        case 9:
          return typeof (Guid);
        case 1:
          return typeof (bool);
        default:
          return type;
      }
    }

    public string BuildFieldId(int objectType, int itemType)
    {
      // Passing objectType as its own parent always takes the single-type branch and gives
      // "[objectType],itemType"; the -1 subtype is then unused.
      return this.BuildFieldId(objectType, objectType, itemType, -1);
    }

    public string BuildFieldId(int objectType, int parentItem, int itemType)
    {
      // A parentItem of -1 drops the middle part. Example: (12, 3, 7) gives "[12],3,7", while (12,
      // -1, 7) gives "[12],7".
      if (parentItem == -1)
        return string.Format("[{0}],{1}", objectType, itemType);
      return string.Format("[{0}],{1},{2}", objectType, parentItem, itemType);
    }

    public string BuildFieldId(int parentObjectType, int objectType, int itemType, int subType)
    {
      StringBuilder stringBuilder = new StringBuilder();
      if (parentObjectType == objectType)
      {
        stringBuilder.AppendFormat("[{0}],{1}", objectType, itemType);
      }
      else
      {
        // The lookup key joins the parent type, object type and subtype with commas. If no entry
        // exists, the id is empty.
        string key = string.Format("{0},{1},{2}", parentObjectType, objectType, subType);
        SchemaItem schemaItem = null;
        if (this.mapLookupItems.ContainsKey(key))
          schemaItem = this.mapLookupItems[key];
        if (schemaItem == null)
          return string.Empty;
        // Object type 53 adds itemType as a third part after the looked-up item type, while types
        // 58 and 7 end at the looked-up item type. Any other object type returns an empty string.
        // Example: parent 10, type 53, lookup ItemType 40 and itemType 6 give "[10],40,6".
        if (objectType == 53)
          stringBuilder.AppendFormat("[{0}],{1},{2}", parentObjectType, schemaItem.ItemType, itemType);
        if (objectType == 58 || objectType == 7)
          stringBuilder.AppendFormat("[{0}],{1}", parentObjectType, schemaItem.ItemType);
      }
      return stringBuilder.ToString();
    }

    public static bool IsCustomItem(int objectType)
    {
      // Example: values of 1000 and above, or 73 to 88 inclusive, are custom. 72, 89 and anything
      // at or below zero are not.
      if (objectType > 0)
      {
        if (objectType >= 1000)
          return true;
        if (objectType >= 73 && objectType <= 88)
          return true;
      }
      return false;
    }

    public static string GetCustomFieldColumn(int itemType)
    {
      // Example: item type 15 gives the column "c_15".
      return "c_" + itemType;
    }

    public static SqlDbType GetSqlType(string ctsDataType, int bulkType)
    {
      int length = 0;
      int precision = 0;
      return MesaSchema.GetSqlType(ctsDataType, bulkType, out length, out precision);
    }

    public static SqlDbType GetSqlType(string ctsDataType, int bulkType, out int length, out int precision)
    {
      length = 0;
      precision = 0;
      SqlDbType sqlDbType = SqlDbType.NVarChar;
      // A bulkType of 1 always yields NText with length and precision 0, whatever ctsDataType
      // says.
      if (bulkType == 1)
      {
        sqlDbType = SqlDbType.NText;
      }
      else
      {
        // An empty type name gets length 256, an unknown non-empty name falls to the default with
        // length 0, and only "string" gets 128.
        if (string.IsNullOrEmpty(ctsDataType))
        {
          length = 256;
          return SqlDbType.NVarChar;
        }
        switch (ctsDataType.ToLower())
        {
          case "guid":
            return SqlDbType.UniqueIdentifier;
          case "int32":
          case "integer":
            return SqlDbType.Int;
          case "int64":
            return SqlDbType.BigInt;
          case "boolean":
            return SqlDbType.Bit;
          case "datetime":
            return SqlDbType.DateTime;
          case "decimal":
            // Decimal and double both map to SQL Decimal and differ only in the length value
            // reported.
            length = 28;
            precision = 10;
            return SqlDbType.Decimal;
          case "double":
            length = 19;
            precision = 10;
            return SqlDbType.Decimal;
          case "string":
            length = 128;
            return SqlDbType.NVarChar;
          default:
            return SqlDbType.NVarChar;
        }
      }
      return sqlDbType;
    }

    public static bool ItemIsProperty(int itemType)
    {
      return MesaUtilsBase.IsObjectProperty(itemType);
    }

    public static bool SupportNewFields(int objectType, string tableName)
    {
      // Object types at or below zero, and type 2, never support new fields. Other types do only
      // when no table name is given.
      if (objectType <= 0 || objectType == 2)
        return false;
      return string.IsNullOrEmpty(tableName);
    }

    public enum SubTypeDepth
    {
      ImmediateChildren,
      AllChildren,
    }
  }
}
