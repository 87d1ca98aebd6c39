/*
 * Adds extension methods on Outlook mail items for storing and reading custom user properties,
 * each identified by a CBUserProperties value that GetPropertyKey turns into a fixed name.
 * SetUserProperty creates the property on first use, typing it as a number for int values and as
 * text otherwise, then assigns the value. The readers look the property up under the same name and
 * return null, an empty string or 0 when the item is null or the property is missing.
 * UserPropertyExists and the Try variants also treat an empty value as absent.
 */
using System;
using System.Windows.Forms;
using DormeNo;
using Microsoft.Office.Interop.Outlook;
using MesaUtilities;
using System.Reflection;
using Mesa;
using Models;

namespace DormeNo
{
    internal static class OutlookUtils
    {
        internal enum CBUserProperties
        {
            Contact,
            EmailProcessing,
            Flag,
            ServerId,
            BillingProcessing,
            BilledDate
        }

        /// <summary>
        /// Passed for the optional COM arguments of UserProperties.Add.
        /// </summary>
        private static object missing = Type.Missing;
        /// <summary>
        /// The returned strings are the names stored on mail items, so changing one leaves
        /// properties already saved under the old name unreadable. An enum value without a case
        /// returns an empty string, and every caller treats that as a no-op.
        /// </summary>
        public static string GetPropertyKey(CBUserProperties userProperty)
        {
            string userKey = string.Empty;
            switch(userProperty)
            {
                case CBUserProperties.Contact:
                    userKey = "Torlaro Location";
                    break;
                case CBUserProperties.EmailProcessing:
                    userKey = "EmailProcessing";
                    break;
                case CBUserProperties.Flag:
                    userKey = "Torlaro Flag";
                    break;
                case CBUserProperties.ServerId:
                    userKey = "Torlaro ServerID";
                    break;
                case CBUserProperties.BillingProcessing:
                    userKey = "BillingProcessing";
                    break;
                case CBUserProperties.BilledDate:
                    userKey = "Billing Entry Date";
                    break;
            }
            return userKey;
        }
        /// <summary>
        /// Only a boxed int maps to olNumber; long, double, DateTime, bool and every other type
        /// become olText.
        /// </summary>
        private static OlUserPropertyType GetPropertyType(object val)
        {
            OlUserPropertyType propertyType = OlUserPropertyType.olText;
            if(val is int)
            {
                propertyType = OlUserPropertyType.olNumber;
            }
            return propertyType;
        }
        /// <summary>
        /// The property type is chosen only when the property is created, so a later call with a
        /// value of another type reuses the existing type. A null item is ignored without error.
        /// </summary>
        internal static void SetUserProperty(this MailItem mailItem, CBUserProperties userProperty, object val)
        {
            if (mailItem != null)
            {
                string userPropKey = GetPropertyKey(userProperty);
                if(!string.IsNullOrEmpty(userPropKey))
                {
                    UserProperty prop = mailItem.UserProperties[userPropKey];
                    if(prop == null)
                    {
                        OlUserPropertyType propType = GetPropertyType(val);
                        prop = mailItem.UserProperties.Add(userPropKey, propType, missing, missing);
                    }
                    if (prop != null)
                    {
                        prop.Value = val;
                    }
                }
            }
        }
        internal static bool UserPropertyExists(this MailItem mailItem, CBUserProperties userProperty)
        {
            bool rc = false;
            if (mailItem != null)
            {
                string userPropKey = GetPropertyKey(userProperty);
                if (!string.IsNullOrEmpty(userPropKey))
                {
                    UserProperty prop = mailItem.UserProperties[userPropKey];
                    if (prop != null)
                    {
                        // A property that exists but holds an empty value counts as absent.
                        rc = MesaUtils.ParseString(prop.Value).Length > 0;
                    }
                }
            }
            return rc;
        }
        internal static string GetUserPropertyString(this MailItem mailItem, CBUserProperties userProperty)
        {
            return MesaUtilsBase.ParseString(GetUserProperty(mailItem, userProperty));
        }
        /// <summary>
        /// Returns 0 both for a missing property and for a stored 0; TryGetUserPropertyInt tells
        /// the two apart.
        /// </summary>
        internal static int GetUserPropertyInt(this MailItem mailItem, CBUserProperties userProperty)
        {
            return MesaUtilsBase.ParseInteger(GetUserProperty(mailItem, userProperty),0);
        }
        internal static bool TryGetUserPropertyInt(this MailItem mailItem, CBUserProperties userProperty, out int intValue)
        {
            object valObj = null;
            // The return value only reports that a non-empty value is present, not that it parsed
            // as an integer.
            bool rc = TryGetUserProperty(mailItem, userProperty, out valObj);
            intValue = MesaUtilsBase.ParseInteger(valObj, 0);
            return rc;
        }
        private static object GetUserProperty(MailItem mailItem, CBUserProperties userProperty)
        {
            object val = null;
            if (mailItem != null)
            {
                string userPropKey = GetPropertyKey(userProperty);
                if (!string.IsNullOrEmpty(userPropKey))
                {
                    UserProperty prop = mailItem.UserProperties[userPropKey];
                    if (prop != null)
                    {
                        val = prop.Value;
                    }
                }
            }
            return val;
        }
        /// <summary>
        /// value is filled whenever the property exists, even when rc stays false because the value
        /// is empty.
        /// </summary>
        private static bool TryGetUserProperty(MailItem mailItem, CBUserProperties userProperty,out object value)
        {
            bool rc = false;
            value = null;
            if (mailItem != null)
            {
                string userPropKey = GetPropertyKey(userProperty);
                if (!string.IsNullOrEmpty(userPropKey))
                {
                    UserProperty prop = mailItem.UserProperties[userPropKey];
                    if (prop != null)
                    {
                        rc = MesaUtils.ParseString(prop.Value).Length > 0;
                        value = prop.Value;
                    }
                }
            }
            return rc;
        }
    }
}
