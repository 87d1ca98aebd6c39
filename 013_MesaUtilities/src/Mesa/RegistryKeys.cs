/*
 * Defines two closed sets of typed key names, top-level keys and subkeys, each built on StringEnum
 * in the same way. Each class registers its instances in its own dictionary during type
 * initialization and resolves strings back to instances through an explicit cast. A key and a
 * subkey therefore never share a lookup table. Nothing here links a subkey to a key; the regions
 * only group declarations.
 */
using System.Collections.Generic;
using System;

namespace Mesa
{
    public sealed class RegistryKeys : StringEnum
    {
        /// <summary>
        /// Adds the new instance to this class's dictionary; a repeated string throws from Add and
        /// fails type initialization.
        /// </summary>
        private RegistryKeys(string value)
            : base(value) {
            InstanceDictionary.Add(value, this);
        }

        /// <summary>
        /// Must stay above the instances, since static initializers run in textual order and the
        /// constructor needs the dictionary to exist.
        /// </summary>
        static Dictionary<string, RegistryKeys> InstanceDictionary { get; } = new Dictionary<string, RegistryKeys>();

        /// <summary>
        /// Exact, case-sensitive match; unknown strings throw InvalidCastException.
        /// </summary>
        public static explicit operator RegistryKeys(string value) {
            if (InstanceDictionary.TryGetValue(value, out RegistryKeys type)) {
                return type;
            } else {
                throw new InvalidCastException();
            }
        }

        #region Instances

        public static RegistryKeys UserSettings { get; } = new RegistryKeys("UserSettings");
        public static RegistryKeys UserDeviceId { get; } = new RegistryKeys("UserDeviceId");
        public static RegistryKeys DeviceVerification { get; } = new RegistryKeys("DeviceVerification");
        /// <summary>
        /// Registered independently of the same string in MesaSysSettingsKeys. The dictionaries are
        /// separate, so both coexist and cast to different types.
        /// </summary>
        public static RegistryKeys DefaultBillingRate { get; } = new RegistryKeys("DefaultBillingRate");
        public static RegistryKeys Office365 { get; } = new RegistryKeys("Office365");
        public static RegistryKeys Activities { get; } = new RegistryKeys("Activities");
        #region SendGrid
        public static RegistryKeys UserMailServerSettings { get; } = new RegistryKeys("UserMailServerSettings");
        #endregion

        #endregion
    }

    /// <summary>
    /// Same pattern as RegistryKeys, with its own dictionary and cast.
    /// </summary>
    public sealed class RegistrySubkeys : StringEnum
    {
        private RegistrySubkeys(string value)
            : base(value) {
            InstanceDictionary.Add(value, this);
        }

        /// <summary>
        /// One flat dictionary serves all regions, so a subkey string must be unique across every
        /// region below, not just within its own.
        /// </summary>
        static Dictionary<string, RegistrySubkeys> InstanceDictionary { get; } = new Dictionary<string, RegistrySubkeys>();

        public static explicit operator RegistrySubkeys(string value) {
            if (InstanceDictionary.TryGetValue(value, out RegistrySubkeys type)) {
                return type;
            } else {
                throw new InvalidCastException();
            }
        }

        #region Instances

        #region User.Mesa
        /// <summary>
        /// Each entry's property name matches its string, which is what the cast matches and
        /// ToString returns.
        /// </summary>
        public static RegistrySubkeys BillingRate { get; } = new RegistrySubkeys("BillingRate");
        public static RegistrySubkeys PhoneMobile { get; } = new RegistrySubkeys("PhoneMobile");
        public static RegistrySubkeys PhoneExtension { get; } = new RegistrySubkeys("PhoneExtension");
        public static RegistrySubkeys TimeZoneId { get; } = new RegistrySubkeys("TimeZoneId");
        public static RegistrySubkeys DisplayName { get; } = new RegistrySubkeys("DisplayName");
        public static RegistrySubkeys PersonalColor { get; } = new RegistrySubkeys("PersonalColor");
        public static RegistrySubkeys StaffCategory { get; } = new RegistrySubkeys("StaffCategory");
        public static RegistrySubkeys AddFollowup { get; } = new RegistrySubkeys("AddFollowup");
        public static RegistrySubkeys Email { get; } = new RegistrySubkeys("Email");
        public static RegistrySubkeys EmailSignature { get; } = new RegistrySubkeys("EmailSignature");
        public static RegistrySubkeys LastWrite { get; } = new RegistrySubkeys("LastWrite");
        public static RegistrySubkeys CacheBits { get; } = new RegistrySubkeys("CacheBits");
        #endregion
        #region User.Office365
        /// <summary>
        /// These subkeys and those above share one lookup, so similar names such as Email and
        /// OutlookEmail stay apart only because their strings differ.
        /// </summary>
        public static RegistrySubkeys IsExpired { get; } = new RegistrySubkeys("IsExpired");
        public static RegistrySubkeys SubscriptionId { get; } = new RegistrySubkeys("SubscriptionId");
        public static RegistrySubkeys SubscriptionExpiresOn { get; } = new RegistrySubkeys("SubscriptionExpiresOn");
        public static RegistrySubkeys OutlookUserId { get; } = new RegistrySubkeys("OutlookUserId");
        public static RegistrySubkeys OutlookUserName { get; } = new RegistrySubkeys("OutlookUserName");
        public static RegistrySubkeys OutlookEmail { get; } = new RegistrySubkeys("OutlookEmail");
        public static RegistrySubkeys RemainingAccessTokenGetAttempts { get; } = new RegistrySubkeys("RemainingAccessTokenGetAttempts");
        #endregion
        #region HKLM\SOFTWARE\Mesa\Settings\UserMailServerSettings
        public static RegistrySubkeys UserName { get; } = new RegistrySubkeys("UserName");
        public static RegistrySubkeys Password { get; } = new RegistrySubkeys("Password");
        public static RegistrySubkeys Host { get; } = new RegistrySubkeys("Host");
        public static RegistrySubkeys Port { get; } = new RegistrySubkeys("Port");
        public static RegistrySubkeys UseTLS { get; } = new RegistrySubkeys("UseTLS");
        #endregion
        #region HKLM\SOFTWARE\Mesa\Settings\Activities
        /// <summary>
        /// Like every entry here, each is created once before the class is first used and the same
        /// object is returned on every later access.
        /// </summary>
        public static RegistrySubkeys TaskFrameUserFilter { get; } = new RegistrySubkeys("TaskFrameUserFilter");
        public static RegistrySubkeys TaskFrameCompletedFilter { get; } = new RegistrySubkeys("TaskFrameCompletedFilter");
        public static RegistrySubkeys TaskFrameLastVisitedBoard { get; } = new RegistrySubkeys("TaskFrameLastVisitedBoard");

        #endregion
        #endregion
    }
}
