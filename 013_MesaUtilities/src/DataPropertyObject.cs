using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// An object whose properties map to data columns: Properties pairs each column name (Key)
    /// with the property it fills (Value).
    /// </summary>
    [Serializable]
    public abstract class DataPropertyObject
    {
        public abstract List<CBKeyValuePair> Properties { get; }
    }

    /// <summary>
    /// Names the setting a property is stored under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SettingDataAttribute : Attribute
    {
        public string SettingName { get; private set; }

        public SettingDataAttribute(string settingName)
        {
            SettingName = settingName;
        }
    }

    /// <summary>
    /// Marks a class whose properties are stored as settings (see SettingDataAttribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingsDataObjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the column an item manager reads a property from, and whether the item manager
    /// leaves it read-only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ItemManagerDataAttribute : Attribute
    {
        public bool ReadOnly { get; private set; }
        public string ColumnName { get; private set; }

        public ItemManagerDataAttribute(bool readOnly, string columnName)
        {
            ReadOnly = readOnly;
            ColumnName = columnName;
        }
    }
}
