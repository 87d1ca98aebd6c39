/*
 * Defines two typed key sets on StringEnum. Each registers its instances in its own dictionary at
 * type initialization and resolves strings back through an explicit cast that throws
 * InvalidCastException for unknown text.
 */
using System.Collections.Generic;
using System;

namespace Mesa
{
    public sealed class UserPermissionsKeys : StringEnum
    {
        private UserPermissionsKeys(string value)
            : base(value)
        {
            InstanceDictionary.Add(value, this);
        }

        /// <summary>
        /// Must stay above the instance it serves, as static initializers run in textual order.
        /// </summary>
        static Dictionary<string, UserPermissionsKeys> InstanceDictionary { get; } = new Dictionary<string, UserPermissionsKeys>();

        public static explicit operator UserPermissionsKeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out UserPermissionsKeys type))
            {
                return type;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        #region Instances

        /// <summary>
        /// The property name and string differ: this instance prints as "Defaults", and casting
        /// "GridSettings" to this class throws.
        /// </summary>
        public static UserPermissionsKeys GridSettings { get; } = new UserPermissionsKeys("Defaults");

        #endregion
    }

    public sealed class UserPermissionsSubkeys : StringEnum
    {
        private UserPermissionsSubkeys(string value)
            : base(value)
        {
            InstanceDictionary.Add(value, this);
        }

        static Dictionary<string, UserPermissionsSubkeys> InstanceDictionary { get; } = new Dictionary<string, UserPermissionsSubkeys>();

        public static explicit operator UserPermissionsSubkeys(string value)
        {
            if (InstanceDictionary.TryGetValue(value, out UserPermissionsSubkeys type))
            {
                return type;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        #region Instances

        /// <summary>
        /// Also named apart from its string, so (UserPermissionsSubkeys)"GridSettings" returns this
        /// instance and ToString gives "GridSettings".
        /// </summary>
        public static UserPermissionsSubkeys SetSystemDefaultGridSettings { get; } = new UserPermissionsSubkeys("GridSettings");

        #endregion
    }
}
