/*
 * Gives MesaUtilsBase's parsing, comparison, hashing, data set and enum helpers an
 * extension-method form, so a value can be converted where it is read, as in
 * row["id"].ParseGuid(). Every method passes its receiver and arguments straight through, so
 * defaults, failure results and null handling are those of the static method. ToIsoString is the
 * one that goes to DateMethods instead. There is no state; only Equal carries logic of its own,
 * running an action when two values compare equal.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// The extension forms of MesaUtilsBase's parsers and helpers (x.ParseInteger(), ...); each
    /// hands on to the static method of the same name.
    /// </summary>
    public static class MesaUtilsExtensions
    {
        public static string ParseString(this object obj)
        {
            return MesaUtilsBase.ParseString(obj);
        }

        public static int ParseInteger(this object obj, int defaultVal = 0)
        {
            return MesaUtilsBase.ParseInteger(obj, defaultVal);
        }

        /// <summary>
        /// validConversion is ref here but out in ParseDecimal and ParseDouble below, so a caller
        /// must assign it before this call but not before those.
        /// </summary>
        public static int ParseInteger(this object obj, ref bool validConversion)
        {
            return MesaUtilsBase.ParseInteger(obj, ref validConversion);
        }

        public static bool ParseBoolean(this object obj, bool defaultVal = false)
        {
            return MesaUtilsBase.ParseBoolean(obj, defaultVal);
        }

        public static DateTime ParseDate(this object parseVal)
        {
            return MesaUtilsBase.ParseDate(parseVal);
        }

        public static DateTime ParseDate(this object parseVal, ref bool validConversion)
        {
            return MesaUtilsBase.ParseDate(parseVal, ref validConversion);
        }

        /// <summary>
        /// The format defaults to "s", the .NET sortable date and time pattern, and is passed on
        /// unchanged.
        /// </summary>
        public static string ParseDateString(this object parseVal, string format = "s")
        {
            return MesaUtilsBase.ParseDateString(parseVal, format);
        }

        public static Guid ParseGuid(this object val)
        {
            return MesaUtilsBase.ParseGuid(val);
        }

        public static decimal ParseDecimal(this object parseVal, decimal defaultVal = 0)
        {
            return MesaUtilsBase.ParseDecimal(parseVal, defaultVal);
        }

        public static decimal ParseDecimal(this object parseVal, out bool validConversion)
        {
            return MesaUtilsBase.ParseDecimal(parseVal, out validConversion);
        }

        public static double ParseDouble(this object parseVal, out bool validConversion)
        {
            return MesaUtilsBase.ParseDouble(parseVal, out validConversion);
        }

        public static bool StringsAreEqual(this string string1, string string2)
        {
            return MesaUtilsBase.StringsAreEqual(string1, string2);
        }

        public static string EncryptSHA1(this string password)
        {
            return MesaUtilsBase.EncryptSHA1(password);
        }

        public static bool DSHasTableAndRowCount(this System.Data.DataSet ds, string tableName, int minimumColumns)
        {
            return MesaUtilsBase.DSHasTableAndRowCount(ds, tableName, minimumColumns);
        }

        public static string DataSetToXmlWithSchema(this System.Data.DataSet dsSource)
        {
            return MesaUtilsBase.DataSetToXmlWithSchema(dsSource);
        }

        /// <summary>
        /// Extends an int holding combined flags; T is the enum whose value is looked for in it.
        /// </summary>
        public static bool EnumHasSetting<T>(this int settings, T settingToFind) where T : struct, IConvertible
        {
            return MesaUtilsBase.EnumHasSetting<T>(settings, settingToFind);
        }

        public static bool CollectionIsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return MesaUtilsBase.CollectionIsNullOrEmpty<T>(collection);
        }

        public static bool IsGuidValid(this object val)
        {
            return MesaUtilsBase.IsGuidValid(val);
        }

        public static System.Data.DataSet XmlToDataSet(this string xmlDocumentText)
        {
            return MesaUtilsBase.XmlToDataSet(xmlDocumentText);
        }

        public static T ParseEnumerator<T>(this object parseVal, T defaultVal) where T : struct, IConvertible
        {
            return MesaUtilsBase.ParseEnumerator<T>(parseVal, defaultVal);
        }

        public static string ToIsoString(this DateTime date)
        {
            // Unlike the other members, this forwards to DateMethods rather than MesaUtilsBase.
            return DateMethods.ToIsoString(date);
        }

        public static string GetEnumDescription(this Enum value)
        {
            return MesaUtilsBase.GetEnumDescription(value);
        }

        /// <summary>
        /// Runs whenEqual if value equals expected; a check written on the value it is about
        /// (e.g. text.Length.Equal(text.Length, 0, () => throw ...)).
        /// </summary>
        public static void Equal<T>(this T subject, T value, T expected, Action whenEqual)
        {
            // Compares value with expected using the default comparer of T, so two nulls count as
            // equal; subject is not compared and only gives the call its receiver. Example:
            // 0.Equal(count, 0, a) runs a when count is 0.
            if (EqualityComparer<T>.Default.Equals(value, expected))
                whenEqual();
        }
    }
}
