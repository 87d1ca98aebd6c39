/*
 * Declares display-format choices for dates and numbers as enums whose DescriptionAttribute text
 * gives a readable label for each member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Linq.Expressions;
using System.Web;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace Mesa
{
    public enum CBDateFormatValue
    {
        [System.ComponentModel.Description("Default")] Default = 0,
        [System.ComponentModel.Description("Short Date")] ShortDate = 1,
        [System.ComponentModel.Description("General Date and Time")] GeneralDateTime = 2,
        [System.ComponentModel.Description("Full Date and Time")] FullDateTime = 3,
        [System.ComponentModel.Description("Long Date")] LongDate = 4,
        [System.ComponentModel.Description("Month and Day")] MonthAndDay = 5,
        [System.ComponentModel.Description("Year and Month")] YearAndMonth = 6
    }

    /// <summary>
    /// Holds Default and the two date-and-time members of CBDateFormatValue with the same numbers.
    /// A value cast through int, such as FullDateTime = 3, lands on the same member in either enum.
    /// </summary>
    public enum CBDateFormatValueDateTime
    {
        [System.ComponentModel.Description("Default")] Default = 0,
        [System.ComponentModel.Description("General Date and Time")] GeneralDateTime = 2,
        [System.ComponentModel.Description("Full Date and Time")] FullDateTime = 3
    }

    /// <summary>
    /// The date-only subset, again numbered as in CBDateFormatValue. The gaps at 2 and 3 are
    /// exactly the members kept in CBDateFormatValueDateTime, so the two subsets with Default cover
    /// the full enum.
    /// </summary>
    public enum CBDateFormatValueDate
    {
        [System.ComponentModel.Description("Default")] Default = 0,
        [System.ComponentModel.Description("Short Date")] ShortDate = 1,
        [System.ComponentModel.Description("Long Date")] LongDate = 4,
        [System.ComponentModel.Description("Month and Day")] MonthAndDay = 5,
        [System.ComponentModel.Description("Year and Month")] YearAndMonth = 6
    }

    /// <summary>
    /// Default is 0, the value any unassigned field of this type holds.
    /// </summary>
    public enum CBNumericFormatValue
    {
        [System.ComponentModel.Description("Default")] Default = 0,
        [System.ComponentModel.Description("Number")] Number = 1,
        [System.ComponentModel.Description("Currency")] Currency = 2,
        [System.ComponentModel.Description("Fixed Point")] FixedPoint = 3,
        [System.ComponentModel.Description("Percent")] Percent = 4
    }
}
