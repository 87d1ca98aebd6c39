/*
 * Static helpers for showing and reading dates and durations, using the current culture and a
 * Gregorian calendar. FormatTimeSpan turns a duration into a short phrase in the largest unit that
 * fits it cleanly, with IsFormattable choosing the unit and the number of decimals. ParseTimeSpan
 * reads unparenthesised phrases of that kind back, using the same 7-day week and 30-day month. The
 * culture properties supply a time pattern and day and month names for display.
 */
using System;
using System.Globalization;

namespace MesaUtilities
{
	/// <summary>
	/// Date related utilities
	/// </summary>
	public class DateTimeUtilities
	{
		public DateTimeUtilities()
		{
		}

		/// <summary>
		/// Determines the time format
		/// </summary>
		/// <returns></returns>
		public static string TimeFormatString
		{
			get
			{
				// Removes seconds from the culture's long time pattern. Replacing ":s" first takes
				// the separator together with the first s, and the second Replace drops the
				// remaining s. For example, "h:mm:ss tt" becomes "h:mms tt", then "h:mm tt".
				string timeFormatString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern; //"hh:mm:ss tt"

				// remove the seconds together with their separator
				timeFormatString = timeFormatString.Replace(":s", string.Empty);
				// remove the seconds too, because for data filtering, the seconds don't effect anything
				timeFormatString = timeFormatString.Replace("s", string.Empty);
				return timeFormatString;
			}
		}


		/// <summary>
		/// Gets the total number of Days in the given months and year
		/// </summary>
		/// <returns></returns>
		public static int GetTotalNumberOfDaysInMonth(DateTime date)
		{
			// The Gregorian calendar is used whatever the culture's own calendar is; for example,
			// February in a leap year gives 29.
			GregorianCalendar cal = new GregorianCalendar();
			return cal.GetDaysInMonth(date.Year, date.Month);
		}

		/// <summary>
		/// Gets the days of the week
		/// </summary>
		/// <returns></returns>
		public static string[] DaysOfWeek
		{
			// DateTimeFormatInfo.DayNames starts with Sunday.
			get{return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames;}
		}

		public static string[] MonthsOfYear
		{
			get
			{
				string[] monthsOfYear = new string[12];
				// MonthNames has 13 entries, the thirteenth serving 13-month calendars, so only
				// the first 12 are copied.
				string[] originalMonths = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;

				for (int i = 0; i < 12; i++)
				{
					monthsOfYear[i] = originalMonths[i];
				}

				return monthsOfYear;
			}
		}

		/// <summary>
		///	Format: (### days) or (### weeks) or (### months)
		///	Format: (### months) = every 30 days; (### weeks) = every 7 days; (# days) = every day; (#.# days), same as 36 hours
		///			(####.# hours), decimal OK, same as 2 days; (#### minutes) minimum 
		/// </summary>
		public static string FormatTimeSpan(TimeSpan timeSpan, bool encloseInParentheses)
		{
			// Only minutes keep their sign; the larger units are absolute. A negative span is
			// therefore sized by its magnitude, but it prints negative if it falls to the minute
			// branch, as -30 minutes does.
			double totalMinutes = timeSpan.TotalMinutes;
			double totalHours = Math.Abs(timeSpan.TotalHours);
			double totalDays = Math.Abs(timeSpan.TotalDays);
			double totalWeeks = Math.Abs(totalDays / 7.0);
			double totalMonths = Math.Abs(totalDays / 30.0);

			string withoutParentheses = string.Empty;
			if (totalMinutes == 0) withoutParentheses = "0 minutes";
			string formatString = "f0";
			// Units are tried from largest to smallest, and the first whose value is at least 1
			// and a quarter multiple wins. For example, 36 hours gives 0.05 months and 0.21 weeks,
			// both below 1, then 1.5 days, which f1 prints as "1.5 days".
			if (DateTimeUtilities.IsFormattable(totalMonths, out formatString))
			{
				withoutParentheses = totalMonths.ToString(formatString) + " month";
				// The plural s is added only above 1, so exactly one unit reads "1 month".
				if (totalMonths > 1)
				{
					withoutParentheses += "s";
				}
			}
			else if (DateTimeUtilities.IsFormattable(totalWeeks, out formatString))
			{
				withoutParentheses = totalWeeks.ToString(formatString) + " week";
				if (totalWeeks > 1)
				{
					withoutParentheses += "s";
				}
			}
			else if (DateTimeUtilities.IsFormattable(totalDays, out formatString))
			{
				withoutParentheses = totalDays.ToString(formatString) + " day";
				if (totalDays > 1)
				{
					withoutParentheses += "s";
				}
			}
			else if (DateTimeUtilities.IsFormattable(totalHours, out formatString))
			{
				withoutParentheses = totalHours.ToString(formatString) + " hour";
				if (totalHours > 1)
				{
					withoutParentheses += "s";
				}
			}
			else
			{
				// Fallback for spans under an hour, or spans that are no quarter multiple of any
				// unit. For example, 100 minutes is 1.67 hours, so it prints "100 minutes".
				withoutParentheses = totalMinutes.ToString("f0") + " minute";
				if (totalMinutes > 1)
				{
					withoutParentheses += "s";
				}
			}

			if (encloseInParentheses) withoutParentheses = "(" + withoutParentheses + ")";

			return withoutParentheses;
		}

		/// <summary>
		/// Returns false below 1. Otherwise it accepts whole numbers with f0, halves with f1 and
		/// quarters with f2, leaving f0 when it rejects a value. For example, 2.5 gives f1, 1.25
		/// gives f2, and 1.1 gives false.
		/// </summary>
		public static bool IsFormattable(double value, out string formatSpecifier)
		{
			formatSpecifier = "f0";

			bool formattable = false;

			if (value < 1) return false;
			else
			{
				if (value % 1.0 == 0.0)
				{
					formattable = true;
					formatSpecifier = "f0";
				}
				else if ((value % .5) == 0 )
				{
					formattable = true;
					formatSpecifier = "f1";
				}
				else if (value % .25 == 0 || value % .75 == 0)
				{
					formattable = true;
					formatSpecifier = "f2";
				}
			}
			return formattable;
		}

		public static bool ParseTimeSpan(string value, out TimeSpan timeSpan)
		{
			timeSpan = TimeSpan.Zero;
			if (value == null) return false;
			// Requires one unit word. The first match, in the order minute, hour, day, week,
			// month, year, decides the unit, and only that word is removed.
			if (value.IndexOf("minute") > -1 || value.IndexOf("hour") > -1 || value.IndexOf("day") > -1 || value.IndexOf("week") > -1 || value.IndexOf("month") > -1 || value.IndexOf("year") > -1)
			{
				string timeToStripValue = value;

				bool isMinute = false;
				bool isHour = false;
				bool isDay = false;
				bool isWeek = false;
				bool isMonth = false;
				bool isYear = false;

				if (value.IndexOf("minute") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("minute", string.Empty);
					isMinute = true;
				}
				else if (value.IndexOf("hour") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("hour", string.Empty);
					isHour = true;
				}
				else if (value.IndexOf("day") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("day", string.Empty);
					isDay = true;
				}
				else if (value.IndexOf("week") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("week", string.Empty);
					isWeek = true;
				}
				else if (value.IndexOf("month") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("month", string.Empty);
					isMonth = true;
				}
				else if (value.IndexOf("year") > -1)
				{
					timeToStripValue = timeToStripValue.Replace("year", string.Empty);
					isYear = true;
				}
				
				// Dropping every s and space strips plurals, leaving just the number. For example,
				// "1.5 days" becomes "1.5 s" and then "1.5", which yields 36 hours.
				timeToStripValue = timeToStripValue.Replace("s", string.Empty);
				timeToStripValue = timeToStripValue.Replace(" ", string.Empty);
				try
				{
					double valueOfTimeSpan = Convert.ToDouble(timeToStripValue);
					// Weeks, months and years become 7, 30 and 365 days; the 30-day month matches
					// the one FormatTimeSpan uses.
					if (isMinute) timeSpan = TimeSpan.FromMinutes(valueOfTimeSpan);
					else if (isHour) timeSpan = TimeSpan.FromHours(valueOfTimeSpan);
					else if (isDay) timeSpan = TimeSpan.FromDays(valueOfTimeSpan);
					else if (isWeek) timeSpan = TimeSpan.FromDays(valueOfTimeSpan * 7);
					else if (isMonth) timeSpan = TimeSpan.FromDays(valueOfTimeSpan * 30);
					else if (isYear) timeSpan = TimeSpan.FromDays(valueOfTimeSpan * 365);
					return true;
				}
				catch
				{
					return false;
				}
			}
			else return false;
        }

	}
}
