/*
 * Holds an object's name, id, type, subtype and inactive flag, plus a wrapper that records which
 * of its parts changed as bit flags. The parameterless and copy constructors start from Clear(),
 * so Name begins as an empty string rather than null. The five-argument constructor skips Clear
 * and takes its values as given, a null name included.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Identifies one object: its name, id, object type, subtype and inactive flag.
    /// </summary>
    [Serializable]
    public class NameGuidType
    {
        public string Name { get; set; }
        public Guid GuidId { get; set; }
        public int Type { get; set; }
        public int SubType { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// Valid once it names an object, that is once its id is set.
        /// </summary>
        public bool IsValid
        {
            get { return GuidId != Guid.Empty; }
        }

        public NameGuidType()
        {
            Clear();
        }

        /// <summary>
        /// Copying from null keeps the blank state that Clear() set through this(), so a null
        /// argument does not throw.
        /// </summary>
        public NameGuidType(NameGuidType nameType) : this()
        {
            if (nameType != null)
            {
                Name = nameType.Name;
                GuidId = nameType.GuidId;
                Type = nameType.Type;
                SubType = nameType.SubType;
                Inactive = nameType.Inactive;
            }
        }

        /// <summary>
        /// A new blank one (no name, no id), each time.
        /// </summary>
        public static NameGuidType Empty
        {
            get { return new NameGuidType(); }
        }

        public NameGuidType(string name, Guid guidId, int type) : this(name, guidId, type, 0, false)
        {
        }

        /// <summary>
        /// This constructor does not call Clear(), so a null name stays null and ToString then
        /// returns null.
        /// </summary>
        public NameGuidType(string name, Guid guidId, int type, int subType, bool inactive)
        {
            Name = name;
            GuidId = guidId;
            Type = type;
            SubType = subType;
            Inactive = inactive;
        }

        public void Clear()
        {
            Name = string.Empty;
            GuidId = Guid.Empty;
            Type = 0;
            SubType = 0;
            Inactive = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// An object's identity and which of its parts changed.
    /// </summary>
    [Serializable]
    public class NameGuidTypeChange
    {
        public NameGuidType NameType { get; set; }
        public NameGuidTypeChanges Changes { get; set; }

        public NameGuidTypeChange(NameGuidType nameType)
        {
            NameType = nameType;
            Changes = NameGuidTypeChanges.None;
        }

        public NameGuidTypeChange(NameGuidType nameType, NameGuidTypeChanges changes)
        {
            NameType = nameType;
            Changes = changes;
        }

        public void SetChanged(NameGuidTypeChanges change)
        {
            // Bitwise OR adds the given flags, and flags already set stay set; no call here ever
            // removes a flag.
            Changes |= change;
        }

        public bool HasChanged(NameGuidTypeChanges change)
        {
            // Every bit of change must be set. None is excluded because (Changes & 0) == 0 holds
            // for any Changes, which would make every check of None return true.
            return (Changes & change) == change && change != NameGuidTypeChanges.None;
        }
    }

    [Serializable]
    public class NameGuidType_List : List<NameGuidType>
    {
    }
}
