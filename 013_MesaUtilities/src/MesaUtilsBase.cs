/*
 * Static helpers shared across the program: tolerant converters that turn loosely typed values
 * (null, DBNull, boxed numbers, user text) into typed results, plus file, configuration, XML and
 * DataSet utilities, text formatters and date-range calculators. Most converters come in pairs: a
 * core overload reports success through a ref or out flag and returns a neutral value such as 0,
 * Guid.Empty or DateTime.MinValue on failure, and a thin overload substitutes a caller-supplied
 * default. Named date ranges flow from GetDateRange into GetCustomDateRange, which anchors on
 * WeekFirstDay and QuarterFirstDay. Field ids written as "type:item" by GetFieldId are read back
 * by the reporting converters. The only shared state is a type set, a prebuilt phone regex and
 * constants, none reassigned here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace MesaUtilities
{
	/// <summary>
	/// Has only static members and no instance state; ParseBoolean(object) is protected static, so
	/// derived classes can reach the strict boolean parser that the public overloads wrap.
	/// </summary>
	public class MesaUtilsBase
	{
		/// <summary>
		/// True for the eight built-in integer types from sbyte to ulong and for their Nullable
		/// forms; Nullable.GetUnderlyingType gives null for a non-nullable type, which the set
		/// reports as absent. char, bool and decimal give false.
		/// </summary>
		public static bool IsIntegralType(Type type)
		{
			return IntegralTypes.Contains(type) || IntegralTypes.Contains(
				Nullable.GetUnderlyingType(
					type));
		}

		/// <summary>
		/// Static field initializers run before any static method of the class executes, so
		/// declaring this after IsIntegralType is harmless.
		/// </summary>
		private static readonly HashSet<Type> IntegralTypes = new HashSet<Type>
	    {
		    typeof (sbyte),
		    typeof (byte),
		    typeof (short),
		    typeof (ushort),
		    typeof (int),
		    typeof (uint),
		    typeof(long),
		    typeof(ulong),
	    };

		/// <summary>
		/// Clears the lowest set bit on each pass, since value &amp; (value - 1) drops exactly one
		/// bit. For 12 (binary 1100) the passes give 8, then 0, so the result is 2. Negative input
		/// still ends after at most 32 passes; -1 gives 32. IsValidFlags uses this to pick
		/// single-bit enum members.
		/// </summary>
		public static int CountBits(int value)
		{
			int count = 0;
			while (value != 0)
			{
				count++;
				value &= value - 1;
			}

			return count;
		}

		/// <summary>
		/// Starts the program hidden with no console window. With waitForExit true the call blocks
		/// until the process ends and then releases the Process object; with false it returns right
		/// after the start and the exit is never observed here. Start failures, such as a missing
		/// program, propagate as exceptions.
		/// </summary>
		public static void RunProcess(string program, string arguments,
			bool waitForExit)
		{
			Process proc = new Process();

			proc.StartInfo.FileName = program;
			proc.StartInfo.Arguments = arguments;
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.CreateNoWindow = true;

			proc.Start();
			if (waitForExit)
			{
				proc.WaitForExit();
				proc.Close();
			}
		}


		/// <summary>
		/// Returns the member's DescriptionAttribute text, or the member name when there is none.
		/// The lookup goes through GetField(value.ToString()), so the value must be a single named
		/// member: an undefined number or a flags combination prints as text that is no field name,
		/// GetField returns null and the call throws.
		/// </summary>
		public static string GetEnumDescription(Enum value)
		{
			DescriptionAttribute[] attributes = (DescriptionAttribute[]) value.GetType()
				.GetField(value.ToString())
				.GetCustomAttributes(typeof (DescriptionAttribute), false);

			if (attributes.Length > 0)
				return attributes[0].Description;
			return value.ToString();
		}

		/// <summary>
		/// Scans the enum's public fields in declaration order and returns the first exact,
		/// case-sensitive match. A member with a DescriptionAttribute matches only by that text,
		/// not by its name; a member without one matches by name. On no match, or when T is not an
		/// enum, returns false with enumVal left at default(T).
		/// </summary>
		public static bool GetEnumValueByDescription<T>(string description, out T enumVal)
		{
			Type type = typeof(T);

			enumVal = default(T);

			if (type.IsEnum)
			{
				var fieldInfos = type.GetFields();
				foreach (var field in fieldInfos)
				{
					DescriptionAttribute attribute =
						Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
					if (attribute != null)
					{
						if (attribute.Description == description)
						{
							enumVal = (T)field.GetValue(null);
							return true;
						}
					}
					else
					{
						// no description attribute, so check against the default enum name
						if (field.Name == description)
						{
							enumVal = (T)field.GetValue(null);
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the defined values in Enum.GetValues order, which is sorted by underlying value.
		/// An enum with no members yields null rather than an empty list.
		/// </summary>
		public static List<T> GetEnumList<T>() where T : struct, IConvertible
		{
			List<T> enumList = null;

			Type enumType = typeof (T);
			if (!enumType.IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			Array values = Enum.GetValues(enumType);
			if (values != null  &&  values.Length > 0)
			{
				enumList = new List<T>(values.Length);

				for (int i = 0;  i < values.Length;  i++)
				{
					enumList.Add((T) values.GetValue(i));
				}
			}

			return enumList;
		}

		/// <summary>
		/// Relies on Enum.ToString: a defined member, or a flags combination of defined members,
		/// prints as names such as "A, B", while an undefined value prints as its number, such as
		/// "7" or "-3". A leading digit or minus sign therefore means the value has no name and
		/// gives false; null also gives false.
		/// </summary>
		public static bool ValidEnumValue(Enum value)
		{
			bool valInt = false;

			if (value == null)
				return false;

			char c = value.ToString()[0];

			if (Char.IsDigit(c) || c == '-')
				valInt = true;

			if (valInt)
				return false;

			return true;
		}

		/// <summary>
		/// Every failure writing the entry is swallowed, so logging never throws to the caller and
		/// a lost entry leaves no trace.
		/// </summary>
		public static void WriteToEventLog(string source, string message, EventLogEntryType entryType)
		{
			try
			{
				EventLog.WriteEntry(source, message, entryType);
			}
			catch {}
		}

		/// <summary>
		/// Produces "ERROR:  " with two spaces, the error, two newlines, then "Reason: " and the
		/// reason. An empty error returns an empty string whatever the reason; a null error throws
		/// on the Length check.
		/// </summary>
		public static string FormatErrorMsg(string error, string reason)
		{
			if (error.Length == 0)
				return string.Empty;

			return string.Format("ERROR:  {0}{1}{1}Reason: {2}",
				error, Environment.NewLine, reason);
		}

		public static string FormatErrorMsg(string error)
		{
			if (error.Length == 0)
				return string.Empty;

			return string.Format("ERROR:  {0}", error);
		}


        public const string ErrMsgNotLoggedIn = "User not logged in.";


        /// <summary>
        /// Chunk size of 4 MiB (4 × 1024 × 1024 bytes) for the buffered copy in FileWrite(string,
        /// Stream, bool).
        /// </summary>
        private const int FileBufferSize = 4194304;


        public const int DefaultInvalidAccountId = -999;


		/// <summary>
		/// Combines the roaming application-data folder with a fixed subfolder name; the folder is
		/// not created here. The check removes a leading six-character "file:\" when present, the
		/// same cleanup GetAssemblyDirectory needs.
		/// </summary>
		public static string GetAppDataDirectory()
		{
			string strDir = string.Empty;

			strDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Torlaro");

			if (strDir.StartsWith(@"file:\"))
				strDir = strDir.Remove(0, 6);

			return strDir;
		}

		/// <summary>
		/// Leading backslashes are removed from fileName because Path.Combine returns the second
		/// argument alone when it is rooted, so "\x.txt" would discard the directory. With an empty
		/// fileName the bare directory comes back.
		/// </summary>
		public static string GetAppDataDirectory(string fileName)
		{
			string strDir = string.Empty;
			strDir = GetAppDataDirectory();

			if (!string.IsNullOrEmpty(strDir) && !string.IsNullOrEmpty(fileName))
			{
				while (fileName.StartsWith(@"\"))
					fileName = fileName.TrimStart('\\');

				while (strDir.EndsWith(@"\"))
					strDir = strDir.TrimEnd('\\');

				strDir = Path.Combine(strDir, fileName);
			}

			return strDir;
		}

		/// <summary>
		/// CodeBase is a file URI; Path.GetDirectoryName turns it into text like "file:\C:\dir",
		/// and removing the first six characters leaves "C:\dir".
		/// </summary>
		public static string GetAssemblyDirectory()
		{
			string strDir = string.Empty;

			strDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);

			if (strDir.StartsWith(@"file:\"))
				strDir = strDir.Remove(0, 6);

			return strDir;
		}

		/// <summary>
		/// Same trimming rules as GetAppDataDirectory(string); DeSerializeFromFile calls this to
		/// look beside the assembly for a file missing at its given path.
		/// </summary>
		public static string GetAssemblyDirectory(string fileName)
		{
			string strDir = string.Empty;
			strDir = GetAssemblyDirectory();

			if (!string.IsNullOrEmpty(strDir) && !string.IsNullOrEmpty(fileName))
			{
				while (fileName.StartsWith(@"\"))
					fileName = fileName.TrimStart('\\');

				while (strDir.EndsWith(@"\"))
					strDir = strDir.TrimEnd('\\');

				strDir = Path.Combine(strDir, fileName);
			}

			return strDir;
		}


        /// <summary>
        /// Version of the assembly containing this class, not of the program's entry assembly.
        /// </summary>
        public static Version GetAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }


		/// <summary>
		/// True only when the file exists, was read-only and is no longer read-only afterwards; an
		/// already writable or missing file gives false. FileAttributes.Normal replaces every
		/// attribute, so hidden, system and archive flags are cleared as well.
		/// </summary>
		public static bool SetNormalFileAccess(string path)
		{
			bool success = false;

			if (File.Exists(path))
			{
				if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
				{
					File.SetAttributes(path, FileAttributes.Normal);
					success = (File.GetAttributes(path) & FileAttributes.ReadOnly) == 0;
				}
			}

			return success;
		}


		/// <summary>
		/// True only for a present, non-empty setting. A missing key sets settingValue to empty; an
		/// empty configured value is passed back empty with false. Configuration errors are caught
		/// and give false, leaving settingValue at whatever was last assigned.
		/// </summary>
		public static bool GetSafeAppSetting(string settingKey, ref string settingValue)
		{
			bool success = false;

			try
			{
				settingValue = ConfigurationManager.AppSettings[settingKey];

				if (settingValue != null)
					success = settingValue.Length > 0;
				else
					settingValue = string.Empty;
			}
			catch
			{
				success = false;
			}

			return success;
		}

		/// <summary>
		/// A missing key and an empty value both come back as an empty string.
		/// </summary>
		public static string GetSafeAppSetting(string settingKey)
		{
			string retVal = string.Empty;

			if (false == GetSafeAppSetting(settingKey, ref retVal))
				retVal = string.Empty;

			return retVal;
		}


		/// <summary>
		/// An unknown name makes the indexer return null and reading ConnectionString on it throws;
		/// the catch turns that into false with connectionString unchanged. An empty connection
		/// string gives false and is reset to empty.
		/// </summary>
		public static bool GetConnectionString(string name, ref string connectionString)
		{
			bool success = false;

			try
			{
				connectionString = ConfigurationManager.ConnectionStrings[name].ConnectionString;
				success = !string.IsNullOrEmpty(connectionString);

				if (!success)
					connectionString = string.Empty;
			}
			catch
			{
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Works through a separate temporary so a failed lookup always yields an empty string.
		/// </summary>
		public static string GetConnectionString(string name)
		{
			string connection = string.Empty;
			string tempConnection = string.Empty;

			if (GetConnectionString(name, ref tempConnection))
				connection = tempConnection;

			return connection;
		}


		/// <summary>
		/// Reads the whole file as bytes and decodes them as UTF-8 in one step. A null or empty
		/// path throws ArgumentNullException and a missing file FileNotFoundException before any
		/// I/O; errors while opening or reading are wrapped in a plain Exception carrying the cause
		/// as InnerException.
		/// </summary>
		public static string ReadTextFile(string filePath)
		{
			string htmlFileContents = string.Empty;

			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("FilePath", "No file was specified.");
			}

			if (!File.Exists(filePath))
			{
				throw new FileNotFoundException("The specified file was not found.  Unable to open the file.", filePath);
			}

			try
			{
				// Open the file
				FileStream fileStream = new FileStream(filePath, FileMode.Open,
					FileAccess.Read);

				// Read the file in bytes
				byte[] byteInfo = new byte[fileStream.Length];
				// The (int) cast means the file length must fit in an int.
				fileStream.Read(byteInfo, 0, (int)fileStream.Length);
				fileStream.Close();

				// Encode the bytes
				htmlFileContents = Encoding.UTF8.GetString(byteInfo);
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to read the specified file", ex);
			}

			// Return the file contents
			return htmlFileContents;
		}

		/// <summary>
		/// Unlike the one-argument overload, bad paths throw plain Exceptions and I/O errors
		/// propagate unwrapped. StreamReader(Stream, Encoding) also honours a byte-order mark, so a
		/// file with a BOM is decoded by the BOM's encoding whatever fileEncoding says. The nested
		/// using blocks dispose both reader and stream.
		/// </summary>
		public static string ReadTextFile(string fileName, Encoding fileEncoding)
		{
			string htmlFileContents = string.Empty;


			if (string.IsNullOrEmpty(fileName))
			{
				throw new Exception("The HTML file path was not specified.");
			}

			if ( !File.Exists(fileName) )
			{
				throw new Exception("The HTML file was not found.  Unable to open the file.");
			}

			using ( FileStream fileStream = new FileStream(
				fileName, FileMode.Open, FileAccess.Read) )
			{
				using ( StreamReader reader = new StreamReader(fileStream, fileEncoding) )
				{
					htmlFileContents = reader.ReadToEnd();
				}
			}				

			return htmlFileContents;
		}


		/// <summary>
		/// Runs ReadHtmlFile, then restores "&lt;&lt;" and "&gt;&gt;" markers that appear escaped
		/// as entities ("&amp;lt;&amp;lt;") or as URL escapes ("%3c%3c"). Only the lowercase hex
		/// escape is matched, so "%3C%3C" stays as it is.
		/// </summary>
		public static string ReadHtmlTemplateFile(string fileName)
		{
			return ReadHtmlFile(fileName)
				.Replace("&lt;&lt;", "<<")
				.Replace("&gt;&gt;", ">>")
				.Replace("%3c%3c", "<<")
				.Replace("%3e%3e", ">>");
		}

		/// <summary>
		/// Two passes: decode as Windows-1252, look for a declared charset and re-read with it when
		/// it differs, then replace typographic characters.
		/// </summary>
		public static string ReadHtmlFile(string fileName)
		{
			string htmlFileContents = ReadTextFile(fileName, Encoding.GetEncoding(1252));

			if (!string.IsNullOrEmpty(htmlFileContents))
			{
				// extract the encoding from the tag since encoding was being stripped
				string charSet = string.Empty;
				string srchStr = "charset=";
				// Takes the first "charset=" anywhere in the text, case-sensitive, up to the next
				// double quote. For content="text/html; charset=utf-8" that yields "utf-8" and a
				// UTF-8 re-read. For <meta charset="utf-8"> the quote follows at once, endIx
				// equals startIx, and the 1252 decoding stays.
				int startIx = htmlFileContents.IndexOf(srchStr);

				if (startIx >= 0)
				{
					startIx += srchStr.Length;
					int endIx = htmlFileContents.IndexOf("\"", startIx);

					if (endIx >= 0 && endIx > startIx)
					{
						charSet = htmlFileContents.Substring(startIx, endIx - startIx);

						if (!string.IsNullOrEmpty(charSet) && charSet.ToLower() != "windows-1252") // default
						{
							// Encoding.GetEncoding throws for an unknown charset name, and nothing
							// here catches it.
							htmlFileContents = ReadTextFile(fileName, Encoding.GetEncoding(charSet)); // re-read with correct encoding
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(htmlFileContents))
			{
				// Curly double and single quotes become straight ones; the no-break space (char
				// 160) and en dash (char 8211) become the text "&nbsp" and "&ndash", written
				// without a trailing semicolon.
				htmlFileContents = htmlFileContents.Replace("“", "\"");
				htmlFileContents = htmlFileContents.Replace("”", "\"");
				htmlFileContents = htmlFileContents.Replace("‘", "'");
				htmlFileContents = htmlFileContents.Replace("’", "'");
				htmlFileContents = htmlFileContents.Replace(((char)160).ToString(), "&nbsp");
				htmlFileContents = htmlFileContents.Replace(((char)8211).ToString(), "&ndash");
			}

			return htmlFileContents;
		}


		public static string FileWrite(string filePath, string contents)
		{
			return FileWrite(filePath, contents, true);
		}

		/// <summary>
		/// Returns an empty string on success and the exception message on failure instead of
		/// throwing; an empty path returns a fixed "ERROR:" message and a null path throws before
		/// the try. overWrite chooses FileMode.Create, which truncates, over FileMode.Append. Text
		/// is written with StreamWriter's default UTF-8 encoding.
		/// </summary>
		public static string FileWrite(string filePath, string contents, bool overWrite)
		{
			string retVal = string.Empty;
			FileStream fs = null;
			StreamWriter sw = null;

			if (filePath.Length == 0)
			{
				return "ERROR:  Empty file path specified.  Nothing done.";
			}

			try
			{
				FileMode fm = FileMode.Append;

				if (overWrite)
					fm = FileMode.Create;

				fs = new FileStream(filePath, fm, FileAccess.Write);

				sw = new StreamWriter(fs);

				// set position to end
				sw.BaseStream.Seek(0, SeekOrigin.End);
				sw.Write(contents);
				sw.Flush();
			}
			catch (Exception ex)
			{
				retVal = ex.Message;
			}
			finally
			{
				// Closing the writer also closes its stream; both closes are guarded for the case
				// where construction failed partway.
				if (sw != null)
					sw.Close();
				if (fs != null)
					fs.Close();
			}

			return retVal;
		}


		/// <summary>
		/// Copies from the stream's current position to its end in FileBufferSize chunks. The first
		/// chunk is read before the file is opened, so a stream with nothing left to read leaves
		/// the target untouched: no file is created and, even with overWrite true, an existing file
		/// is not truncated. The source is neither rewound nor closed.
		/// </summary>
		public static void FileWrite(string filePath, Stream contents, bool overWrite = true)
		{
			if (contents == null)
				throw new ArgumentNullException("contents", "No contents were provided to write to a file.");
			else if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException("filePath", "No file path was provided to write the file to.");

			byte[] buffer = new byte[FileBufferSize];
			int numberOfBytes = contents.Read(buffer, 0, FileBufferSize);

			if (numberOfBytes > 0)
			{
				using (FileStream destFs = new FileStream(filePath, overWrite ? FileMode.Create : FileMode.Append))
				{
					while (numberOfBytes > 0)
					{
						destFs.Write(buffer, 0, numberOfBytes);
						numberOfBytes = contents.Read(buffer, 0, FileBufferSize);
					}

					destFs.Flush();
				}
			}
		}


		/// <summary>
		/// Replaces each character from Path.GetInvalidFileNameChars with "_", so "a/b:c" becomes
		/// "a_b_c" on Windows. Path separators are among them, so pass a bare name; null throws.
		/// </summary>
		public static string RemoveInvalidCharsFromFileName(string fileNameWithoutExt)
		{
			char[] invalidChars = Path.GetInvalidFileNameChars();
			for (int i = 0; i < invalidChars.Length; i++)
			{
				fileNameWithoutExt = fileNameWithoutExt.Replace(invalidChars[i].ToString(), "_");
			}

			return fileNameWithoutExt;
		}

		/// <summary>
		/// Accepts a Guid, a NameGuidType (its GuidId) or text that IsGuidValid(val, false)
		/// accepts, so Guid.Empty and all-zero text count as valid conversions here. Anything else,
		/// including null, DBNull and other types such as byte arrays, returns Guid.Empty with
		/// validConversion false.
		/// </summary>
		public static Guid ParseGuid(object val, ref bool validConversion)
		{
			Guid retVal = Guid.Empty;

			validConversion = false;

			if ( val is Guid )
			{
				retVal = (Guid) val;
				validConversion = true;
			}
			else if ( val is NameGuidType )
			{
				retVal = ((NameGuidType) val).GuidId;
				validConversion = true;
			}
			else if ( IsGuidValid(val, false) )
			{
				try
				{
					retVal = new Guid(val.ToString());
					validConversion = true;
				}
				catch
				{
					validConversion = false;
				}
			}

			if (!validConversion)
				retVal = Guid.Empty;

			return retVal;
		}

		/// <summary>
		/// Without the flag, Guid.Empty is returned alike for an empty Guid and for unparseable
		/// input.
		/// </summary>
		public static Guid ParseGuid(object val)
		{
			bool validConversion = false;

			return ParseGuid(val, ref validConversion);
		}

		/// <summary>
		/// True for a Guid, or text that parses as one, other than Guid.Empty.
		/// </summary>
		public static bool IsGuidValid(object val)
		{
			return IsGuidValid(val, true);
		}

		/// <summary>
		/// Strings are trimmed and screened before the Guid constructor runs: under 32 characters
		/// is rejected, a 32-character string must contain no hyphen, and a longer one must have
		/// its first hyphen at index 8 or later unless it starts with "{0x". So the plain
		/// hyphenated form (hyphen at 8), the braced and parenthesised forms (hyphen at 9) and the
		/// {0x…} form reach the parser, while a longer hyphen-free string does not.
		/// withNonEmptyValue true also rejects the all-zero Guid. Non-string, non-Guid objects give
		/// false.
		/// </summary>
		public static bool IsGuidValid(object val, bool withNonEmptyValue)
		{
			bool retVal = false;

			if (val != null)
			{
				if (val is Guid)
				{ // already a Guid
					if (!withNonEmptyValue)
						retVal = true;
					else
						retVal = Guid.Empty != (Guid)val;
				}
				else if (val is string)
				{
					string potentialGuid = val.ToString().Trim();

					if (potentialGuid.Length >= 32)
					{
						int hyphenIx = potentialGuid.IndexOf('-');

						if (potentialGuid.Length == 32 && hyphenIx > -1)
						{ // hyphens in a 32 character string are not a valid Guid format
						}
						else if (potentialGuid.Length > 32 && hyphenIx < 8 && !potentialGuid.StartsWith("{0x"))
						{ // only the {0x...} format may lack a hyphen at the usual position
						}
						else
						{
							// check parsing to see if string gets converted to a Guid
							try
							{
								Guid tryParseResults = new Guid(potentialGuid);

								if (withNonEmptyValue)
									retVal = Guid.Empty != tryParseResults;
								else
									retVal = true;
							}
							catch { retVal = false; }	
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Null and DBNull map to an empty string, and a ToString that throws is also turned into
		/// an empty string.
		/// </summary>
		public static string ParseString(object obj)
		{
			string retVal = string.Empty;

			if (obj != null && obj != DBNull.Value)
			{
				try
				{
					retVal = obj.ToString();
				}
				catch
				{
					retVal = string.Empty;
				}
			}
			return retVal;
		}

		/// <summary>
		/// A parsed 0 and a failed parse differ only when defaultVal is not 0.
		/// </summary>
		public static int ParseInteger(object obj, int defaultVal = 0)
		{
			bool valid = false;

			int integerResult = ParseInteger(obj, ref valid);
			if (!valid)
				integerResult = defaultVal;

			return integerResult;
		}

		/// <summary>
		/// short, int and long convert directly; a long outside the int range throws
		/// OverflowException, which the catch reports as failure. Strings first lose currency,
		/// percent, plus and parenthesis characters, so "(12)" becomes 12 and "15%" becomes 15,
		/// while "$1,200" still fails on the comma. Other types, such as double, go through
		/// Convert.ToInt32, which rounds ties to even: 2.5 gives 2 and 3.5 gives 4. Failure returns
		/// 0.
		/// </summary>
		public static int ParseInteger(object obj, ref bool validConversion)
		{
			validConversion = false;
			int val = 0;

			if (obj != null && !(	obj is DBNull ))
			{
				try
				{
					if (obj is short || obj is int || obj is long) // do not include double, as this may need to be rounded
					{
						val = Convert.ToInt32(obj);
						validConversion = true;
					}
					else if ( obj is string )
					{
						string strNum = obj as string;

						if ( strNum != null && strNum.Length > 0 )
						{
							RemoveNumberTypeCharacters(ref strNum);

							val = Convert.ToInt32(strNum);
							validConversion = true;
						}
					}
					else
					{
						val = Convert.ToInt32(obj);
						validConversion = true;
					}
				}
				catch
				{
					validConversion = false;
				}
			}

			return val;
		}

		/// <summary>
		/// The int default is widened to long when conversion fails.
		/// </summary>
		public static long ParseLong(object obj, int defaultVal)
		{
			bool valid = false;

			long longResult = ParseLong(obj, ref valid);
			if (!valid)
				longResult = defaultVal;

			return longResult;
		}

		/// <summary>
		/// Same rules as ParseInteger(object, ref bool) with Int64 limits, so a long never
		/// overflows here; a double such as 2.5 still rounds to even through Convert.ToInt64.
		/// </summary>
		public static long ParseLong(object obj, ref bool validConversion)
		{
			validConversion = false;
			long val = 0;

			if (obj != null && !(	obj is DBNull ))
			{
				try
				{
					if (obj is short || obj is int || obj is long) // do not include double, as this may need to be rounded
					{
						val = Convert.ToInt64(obj);
						validConversion = true;
					}
					else if ( obj is string )
					{
						string strNum = obj as string;

						if ( strNum != null && strNum.Length > 0 )
						{
                            RemoveNumberTypeCharacters(ref strNum);

							val = Convert.ToInt64(strNum);
							validConversion = true;
						}
					}
					else
					{
						val = Convert.ToInt64(obj);
						validConversion = true;
					}
				}
				catch
				{
					validConversion = false;
				}
			}

			return val;
		}



		/// <summary>
		/// Null, DBNull or anything whose text is empty returns defaultVal without parsing; values
		/// the strict parser rejects with an exception also fall back to defaultVal.
		/// </summary>
		public static bool ParseBoolean(object obj, bool defaultVal = false)
		{
			bool result = defaultVal;

			if (obj != null && obj != DBNull.Value && obj.ToString().Length > 0)
			{
				try
				{
					result = ParseBoolean(obj);
				}
				catch
				{
					result = defaultVal;
				}
			}

			return result;
		}

		/// <summary>
		/// An empty string reaches the strict parser, which throws on it, so "" gives false with
		/// validConversion false; null and DBNull give the same pair without parsing.
		/// </summary>
		public static bool ParseBoolean(object obj, ref bool validConversion)
		{
			validConversion = false;
			bool resultVal = false;

			try
			{
				if (obj != null && obj != DBNull.Value)
				{
					resultVal = ParseBoolean(obj);
					validConversion = true;
				}
			}
			catch {  validConversion = false; }

			return resultVal;
		}

		/// <summary>
		/// Throws on input it cannot read, so the public overloads wrap it. Integer types are true
		/// only when equal to 1, so 2 or -1 is false. Strings are lowercased and matched against
		/// true, yes, y, x, 1, on and false, no, n, o, 0, off. Other types go to Convert.ToBoolean,
		/// where a non-zero double is true.
		/// </summary>
		protected static bool ParseBoolean(object obj)
		{
			bool result;

			if (obj is bool)
				result = (bool) obj;
			else if (obj is short || obj is int || obj is long)
				result = (ParseInteger(obj, 0) == 1);
			else if (obj is string)
			{
				string lowerString = obj.ToString().ToLower();

				switch (lowerString)
				{
					case "true":
						result = true;
						break;
					case "false":
						result = false;
						break;
					case "yes":
						result = true;
						break;
					case "no":
						result = false;
						break;
					case "y":
						result = true;
						break;
					case "n":
						result = false;
						break;
					case "x":
						result = true;
						break;
					case "o":
						result = false;
						break;
					case "1":
						result = true;
						break;
					case "0":
						result = false;
						break;
					case "on":
						result = true;
						break;
					case "off":
						result = false;
						break;
					default:
						// This may be a zip code that Convert.ToBoolean won't parse, so see if it's a number
						if ( lowerString.Length > 1 )
						{
							// Longer unmatched text is true when it starts with "1." and false
							// when it starts with "0.", so "1.0" is true. Anything else goes to
							// Convert.ToBoolean, which accepts only "true"/"false" in any case,
							// already handled above, so it throws.
							if ( lowerString.StartsWith("1.") )
								result = true;
							else if ( lowerString.StartsWith("0.") )
								result = false;
							else
								result = Convert.ToBoolean(obj); // if it's not a leading zero, it's probably a timestamp and it should throw an exception
						}
						else
						{
							// A single unmatched character is read as an integer: a digit such as
							// "5" is true through Convert.ToBoolean(int), which treats any
							// non-zero value as true. A non-digit such as "z" gets the -1 default
							// and the string conversion that follows throws.
							int num = ParseInteger(obj, -1);

							if ( num != -1 )
							{
								result = Convert.ToBoolean(num);
							}
							else
							{
								result = Convert.ToBoolean(obj); // if we get here, it should throw an exception
							}
						}
						break;
				}
			}
			else
				result = Convert.ToBoolean(obj);

			return result;
		}


		/// <summary>
		/// A DateTime passes straight through. Other values become text, which is tried with
		/// DateTime.TryParse in the current culture and then with the exact patterns MMddyyyy and
		/// MMddyy in the invariant culture. DBNull prints as an empty string and is skipped like
		/// null. Any failure returns DateTime.MinValue.
		/// </summary>
		public static DateTime ParseDate(object parseVal, ref bool validConversion)
		{
			DateTime retVal = DateTime.MinValue;

			if (parseVal is DateTime)
            {
                retVal = (DateTime) parseVal;
				validConversion = true;
            }
			else if ( parseVal != null )
			{
				string strVal = parseVal.ToString();

				if (strVal.Length > 0)
				{
					try
					{
						if (!DateTime.TryParse(strVal, out retVal))
						{
							int parseVal2 = -1;
							// Five- and seven-character all-digit strings get a leading zero so
							// that a one-digit month fills the two-digit MM: a five-digit MddYY
							// becomes MMddyy and a seven-digit MddYYYY becomes MMddyyyy.
							if (strVal.Length == 5 || strVal.Length == 7) // check for missing leading zero
							{
								if (int.TryParse(strVal, out parseVal2)) // if it's an int, then it must be missing a leading zero
								{
									strVal = "0" + strVal;
								}
							}

							string[] formatArray = { "MMddyyyy", "MMddyy" };
							int i;
							// Tries each pattern in turn and stops at the first match; after both
							// fail, the index reaches 2 and the array access throws, which the
							// catch below reports as a failed conversion.
							for (i = 0; !DateTime.TryParseExact(strVal, formatArray[i],
									System.Globalization.CultureInfo.InvariantCulture,
									System.Globalization.DateTimeStyles.None, out retVal); i++) ;

							if (i >= formatArray.Length)
							{
								throw new ValidationException();
							}
						}

						validConversion = true;
					}
					catch
					{
						validConversion = false;
					}
				}
			}

			if (!validConversion)
				retVal = DateTime.MinValue;

			return retVal;
		}

		/// <summary>
		/// A failed parse returns DateTime.MinValue with no other signal.
		/// </summary>
		public static DateTime ParseDate(object parseVal)
		{
			bool validConversion = false;

			return ParseDate(parseVal, ref validConversion);
		}

		/// <summary>
		/// DateTime.MinValue counts as no date, so it gives an empty string even when passed in
		/// directly. The default "s" format is the sortable yyyy-MM-ddTHH:mm:ss pattern.
		/// </summary>
		public static string ParseDateString(object parseVal, string format = "s")
		{
			bool valid = false;
			DateTime parsedDate = ParseDate(parseVal, ref valid);

			if (!valid || (parsedDate == DateTime.MinValue))
				return string.Empty;

			return parsedDate.ToString(format);
		}

		/// <summary>
		/// A DateTime contributes only its time of day. Text goes through TimeSpan.Parse, where
		/// "1:30" is one hour thirty minutes and a bare "2" is two days. Failure gives
		/// TimeSpan.MinValue, which callers can test instead of the flag.
		/// </summary>
		public static TimeSpan ParseTimeSpan(object parseVal, out bool validConversion)
		{
			TimeSpan retVal = TimeSpan.MinValue;
			validConversion = false;

			if (parseVal != null && parseVal != DBNull.Value)
			{
				if (parseVal is TimeSpan)
				{
					retVal = (TimeSpan) parseVal;
					validConversion = true;
				}
				else if (parseVal is DateTime)
				{
					retVal = ((DateTime) parseVal).TimeOfDay;
					validConversion = true;
				}
				else
				{
					string strVal = parseVal.ToString();

					if (!string.IsNullOrEmpty(strVal))
					{
						try
						{
							retVal = TimeSpan.Parse(strVal);
							validConversion = true;
						}
						catch
						{
							validConversion = false;
						}
					}
				}
			}

			if (!validConversion)
				retVal = TimeSpan.MinValue;

			return retVal;
		}

		public static TimeSpan ParseTimeSpan(object parseVal)
		{
			bool validConversion = false;

			return ParseTimeSpan(parseVal, out validConversion);
		}

		/// <summary>
		/// Only double and int convert directly; every other type, including float, long and
		/// decimal, goes through its text, loses currency, percent, plus and parenthesis
		/// characters, and is parsed by double.Parse in the current culture. Where the comma is the
		/// group separator, "$1,234.50" gives 1234.5. Failure returns 0 with validConversion false.
		/// </summary>
		public static double ParseDouble(object parseVal, out bool validConversion)
		{
			validConversion = false;
			double retVal = 0;

			if (parseVal != null && parseVal != DBNull.Value)
			{
				if (parseVal is double || parseVal is int)
				{
					retVal = Convert.ToDouble(parseVal);
					validConversion = true;
				}
				else
				{
					string strNum = parseVal.ToString();
					if (strNum.Length > 0)
					{
						RemoveNumberTypeCharacters(ref strNum);

						try
						{
							retVal = double.Parse(strNum);
							validConversion = true;
						}
						catch
						{
							validConversion = false;
						}
					}
				}
			}

			return retVal;
		}

		public static double ParseDouble(object parseVal, double defaultVal)
		{
			bool validConversion = false;

			double val = ParseDouble(parseVal, out validConversion);
			if (!validConversion)
				val = defaultVal;

			return val;
		}

		/// <summary>
		/// Like ParseDouble but decimal values also convert directly, and text goes through
		/// decimal.Parse, which allows group separators; "12%" gives 12, not 0.12. A double outside
		/// decimal's range throws OverflowException inside the try and is reported as a failed
		/// conversion.
		/// </summary>
		public static decimal ParseDecimal(object parseVal, out bool validConversion)
		{
			validConversion = false;
			decimal retVal = 0;

			try
			{
				if (parseVal != null && parseVal != DBNull.Value)
				{
					if (parseVal is double || parseVal is int || parseVal is decimal)
					{
						retVal = Convert.ToDecimal(parseVal);
						validConversion = true;
					}
					else
					{
						string strNum = parseVal.ToString();

						if (strNum.Length > 0)
						{
							RemoveNumberTypeCharacters(ref strNum);
							retVal = decimal.Parse(strNum);
							validConversion = true;
						}
					}
				}
			}
			catch
			{
				validConversion = false;
			}

			return retVal;
		}

		public static decimal ParseDecimal(object parseVal, decimal defaultVal = 0)
		{
			bool validConversion = false;

			decimal val = ParseDecimal(parseVal, out validConversion);
			if (!validConversion)
				val = defaultVal;

			return val;
		}

		/// <summary>
		/// Resolution order: null or DBNull gives defaultVal; a boxed T is returned as is; a string
		/// is parsed by name, ignoring case, and Enum.Parse also accepts numeric text and
		/// comma-separated names; an int for a [Flags] enum passes if IsValidFlags allows it; any
		/// other value must be a defined member. Every exception, such as an unknown name or a
		/// value of the wrong underlying type, becomes defaultVal.
		/// </summary>
		public static T ParseEnumerator<T>(object parseVal, T defaultVal) where T : struct, IConvertible
		{
			Type enumType = typeof (T);
			if (!enumType.IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			bool isFlagsEnum = enumType.GetCustomAttribute(typeof(FlagsAttribute)) != null;

			try
			{
				if (parseVal == null || parseVal == DBNull.Value)
					return defaultVal;
				
				if (parseVal is T)
					return (T) parseVal;

				if (parseVal is string)
					return (T) Enum.Parse(enumType, parseVal.ToString(), true);

				if (isFlagsEnum && parseVal is int)
				{
					// (T)parseVal unboxes the int as the enum, which the runtime allows only when
					// the enum's underlying type is int; otherwise it throws and the catch returns
					// defaultVal.
					if (IsValidFlags < T > ((int) parseVal))
						return (T) parseVal;

					return defaultVal;
				}

				string enumName = Enum.GetName(enumType, parseVal);
				if (!string.IsNullOrEmpty(enumName))
				{
					return (T) Enum.ToObject(enumType, parseVal);
				}

				return defaultVal;
			}
			catch
			{
				return defaultVal;
			}
		}

		/// <summary>
		/// Sums the enum values with exactly one bit set and accepts any checkValue from 0 to that
		/// sum, a range test rather than a per-bit test. With members 1, 2, 4 and a combined 3 the
		/// sum is 7, so 5 passes and 8 fails. Cast&lt;int&gt; unboxes each value, so the enum's
		/// underlying type must be int.
		/// </summary>
		public static bool IsValidFlags<T>(int checkValue) where T : struct, IConvertible
		{
			var valuesSum = Enum.GetValues(typeof (T)).Cast<int>().Where(val => CountBits(val) == 1).Sum();

			return checkValue >= 0  &&  checkValue <= valuesSum;
		}

		/// <summary>
		/// Removes $, %, +, parentheses and the listed currency signs; commas, periods, minus signs
		/// and spaces stay for the culture-aware parsers to handle. Null and empty input are left
		/// unchanged.
		/// </summary>
		public static void RemoveNumberTypeCharacters(ref string sourceText)
		{
			if (!string.IsNullOrEmpty(sourceText))
			{
				const string regexPattern = @"[\$\%\+\(\)¢£¥€₩฿]";
				sourceText = Regex.Replace(sourceText, regexPattern, string.Empty);
			}
		}

		/// <summary>
		/// With a comma, the text before the first comma is the last name, the first word after it
		/// the first name and the remaining words the middle name. Without a comma, the first word
		/// is the first name, the last word the last name and the words between the middle name; a
		/// single word becomes the last name. Words are split through "|", so a "|" already in the
		/// name also splits. The return value is the recomposed last-name-first form.
		/// </summary>
		public static string ParseName(string name, out string firstName, out string middleName, out string lastName)
		{
			firstName = string.Empty;
			middleName = string.Empty;
			lastName = string.Empty;

			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}

			string testName = name.Trim();

			if (testName.IndexOf(",") != -1)
			{
				lastName = testName.Substring(0, testName.IndexOf(","));
				string tempFirst = testName.Substring(testName.IndexOf(",")+1, testName.Length-(testName.IndexOf(",")+1)).TrimStart();
				char[] delimiters = "|".ToCharArray();
				string[] tempCol = null;
				// Consecutive spaces produce empty words, which add only spaces to the middle
				// name.
				tempCol = tempFirst.Replace(" ", "|").Split(delimiters);
				string tempString = string.Empty;
				StringBuilder sb = new StringBuilder(tempFirst.Length);
				for (int i = 0; i < tempCol.Length; i++)
				{
					tempString = tempCol[i];
					if (i == 0)
						firstName = tempString;
					else
						sb.AppendFormat("{0} ", tempString);
				}

				// The out middleName keeps the trailing space each AppendFormat adds; only the
				// recomposed return value is trimmed.
				middleName = sb.ToString();
			}
			else
			{
				char[] delimiters = "|".ToCharArray();
				string[] tempCol = null;
				tempCol = testName.Replace(" ", "|").Split(delimiters);
				int lastNameLookupIndex = tempCol.Length - 1;
				string tempString = string.Empty;
				StringBuilder sb = new StringBuilder(testName.Length);
				for (int i = 0; i < tempCol.Length; i++)
				{
					tempString = tempCol[i];
					if (i == 0)
					{
						if (i != lastNameLookupIndex)
							firstName = tempString;
						else
							lastName = tempString;
					}
					else if (i == lastNameLookupIndex)
					{
						lastName = tempString;
					}
					else
					{
						sb.AppendFormat("{0} ", tempString);
					}
				}
				middleName = sb.ToString();
			}

			// Always recomposes with lastNameFirst true, whatever the caller later wants.
			testName = ParseName(firstName, middleName, lastName, true);
			return testName;
		}

		public static string ParseName(string name)
		{
			return ParseName(name, true);
		}

		/// <summary>
		/// "First Middle Last" comes back unchanged with lastNameFirst false and as "Last, First
		/// Middle" with true.
		/// </summary>
		public static string ParseName(string name, bool lastNameFirst)
		{
			string firstName = string.Empty;
			string middleName = string.Empty;
			string lastName = string.Empty;
			ParseName(name, out firstName, out middleName, out lastName);
			return ParseName(firstName, middleName, lastName, lastNameFirst);
		}

		/// <summary>
		/// Nulls count as empty and every part is trimmed; separators are added only when text
		/// already precedes the part. ("First", "Middle", "Last", true) gives "Last, First Middle",
		/// false gives "First Middle Last", and a last name alone gives just "Last" either way.
		/// </summary>
		public static string ParseName(string firstName, string middleName, string lastName, bool lastNameFirst)
		{
			string retVal = string.Empty;

			if (firstName == null)
				firstName = string.Empty;

			if (middleName == null)
				middleName = string.Empty;

			if (lastName == null)
				lastName = string.Empty;

			firstName = firstName.Trim();
			middleName = middleName.Trim();
			lastName = lastName.Trim();

			if (lastNameFirst)
			{
				retVal = lastName;

				if (firstName.Length > 0)
				{
					if (retVal.Length > 0)
						retVal += ", ";
					retVal+= firstName;					
				}
				
				if (middleName.Length > 0)
				{
					if (retVal.Length > 0)
					{
						if (firstName.Length == 0)
							retVal += ", ";
						retVal+= " ";
					}
					retVal+= middleName;
				}					
			}
			else
			{
				retVal = firstName;

				if (middleName.Length > 0)
				{
					if (retVal.Length > 0)
						retVal+= " ";
					retVal+= middleName;
				}

				if (lastName.Length > 0)
				{
					if (retVal.Length > 0)
						retVal+= " ";
					retVal+= lastName;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Null, empty or "string" in any case give string, and "integer" in any case gives Int32.
		/// Anything else is looked up as "System." plus the name, case-sensitively, so "Int64"
		/// works but "int64" or "int" returns null.
		/// </summary>
		public static Type GetType(string typeName)
		{
			Type fieldType = typeof(string);

			if (!string.IsNullOrEmpty(typeName) && typeName.ToLower() != "string")
			{
				if (typeName.ToLower() == "integer")
					typeName = "Int32";

				fieldType = Type.GetType("System." + typeName);
			}

			return fieldType;
		}

		/// <summary>
		/// An unknown name makes GetType return null, and Type.GetTypeCode(null) returns
		/// TypeCode.Empty.
		/// </summary>
		public static TypeCode GetTypeCode(string typeName)
		{
			return Type.GetTypeCode(GetType(typeName));
		}

		/// <summary>
		/// Null and empty count as the same value, so (null, "") is equal; other pairs compare
		/// ignoring case under the current culture.
		/// </summary>
		public static bool StringsAreEqual(string string1, string string2)
		{
			bool equalStrings = false;

			if ( string.IsNullOrEmpty(string1) && string.IsNullOrEmpty(string2) )
				equalStrings = true;
			else if ( !string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2) )
			{
				equalStrings = string.Equals(string1, string2, StringComparison.CurrentCultureIgnoreCase);
			}

			return equalStrings;
		}


		/// <summary>
		/// True when the DataSet has a table at tableIndex with at least one row and, when names
		/// are given, every listed column; the loop stops at the first missing one. Calling with no
		/// names passes an empty array, so only the table and row checks apply.
		/// </summary>
		[DebuggerStepThrough]
		public static bool DSHasTableAndRowCount(DataSet ds, int tableIndex, params string[] columns)
		{
			bool success = false;

			if (ds != null && tableIndex >= 0 && ds.Tables.Count > tableIndex && ds.Tables[tableIndex].Rows.Count > 0)
			{
				success = true;

				if (columns != null)
					for (int i = 0; i < columns.Length; i++)
						if (!ds.Tables[tableIndex].Columns.Contains(columns[i]))
						{
							success = false;
							break;
						}
			}

			return success;
		}


		/// <summary>
		/// minimumColumns of -1 skips the column-count check; any other value requires at least
		/// that many columns. The DataSet name indexer returns null for a missing table, which the
		/// condition relies on; a null tableName throws on Length.
		/// </summary>
		[DebuggerStepThrough]
		public static bool DSHasTableAndRowCount(DataSet ds, string tableName, int minimumColumns)
		{
			bool success = false;

			if (tableName.Length > 0 && ds != null && ds.Tables.Count > 0 && ds.Tables[tableName] != null && ds.Tables[tableName].Rows.Count > 0)
			{
				if (minimumColumns == -1 || ds.Tables[tableName].Columns.Count >= minimumColumns)
					success = true;
			}

			return success;
		}


		/// <summary>
		/// Same checks as the index-and-columns overload, finding the table by name instead.
		/// </summary>
		[DebuggerStepThrough]	// turn off debugger computations on this method
		public static bool DSHasTableAndRowCount(DataSet ds, string tableName, params string[] columns)
		{
			bool success = false;

			if (ds != null && !string.IsNullOrEmpty(tableName) && ds.Tables.Contains(tableName) && ds.Tables[tableName].Rows.Count > 0)
			{
				success = true;

				if (columns != null)
					for (int i = 0; i < columns.Length; i++)
						if (!ds.Tables[tableName].Columns.Contains(columns[i]))
						{
							success = false;
							break;
						}
			}

			return success;
		}


		/// <summary>
		/// Resolves the index to the table's name and delegates, so the -1 and row-count rules of
		/// the name overload apply.
		/// </summary>
		[DebuggerStepThrough]
		public static bool DSHasTableAndRowCount(DataSet ds, int tableIndex, int minimumColumns)
		{
			bool success = false;

			if (ds != null && ds.Tables.Count > tableIndex)
			{
				string tableName = ds.Tables[tableIndex].TableName;
				success = DSHasTableAndRowCount(ds, tableName, minimumColumns);
			}

			return success;
		}


		/// <summary>
		/// Like the name-and-columns DSHasTableAndRowCount but an empty table still counts, for
		/// checks where only the schema matters.
		/// </summary>
		[DebuggerStepThrough]	// turn off debugger computations on this method
		public static bool DSHasTable(DataSet ds, string tableName, params string[] columns)
		{
			bool success = false;

			if (ds != null && !string.IsNullOrEmpty(tableName) && ds.Tables.Contains(tableName))
			{
				success = true;

				if (columns != null)
					for (int i = 0; i < columns.Length; i++)
						if (!ds.Tables[tableName].Columns.Contains(columns[i]))
						{
							success = false;
							break;
						}
			}

			return success;
		}


		/// <summary>
		/// Returns an empty string when MailAddress accepts the text and the parser's message
		/// otherwise; an empty address gets its own message. MailAddress also accepts display-name
		/// forms with the address in angle brackets, so those pass too.
		/// </summary>
		public static string VerifyEmailAddress(string emailAddress)
		{
			string verifyResult = string.Empty;

			try
			{
				if (string.IsNullOrEmpty(emailAddress))
					verifyResult = "The e-mail address is empty";
				else
				{
					MailAddress address = new MailAddress(emailAddress);
				}
			}
			catch(Exception ex)
			{
				verifyResult = ex.Message;
			}

			return verifyResult;
		}


		/// <summary>
		/// Writes indented XML with a caller-supplied serializer, creating or overwriting the file.
		/// A null object writes nothing and leaves any existing file alone. A null encoding makes
		/// XmlTextWriter write UTF-8.
		/// </summary>
		public static void SerializeToFile(
			XmlSerializer serializer, string path, object objectToSerialize, params Type[] extraTypes)
		{
			if (null != objectToSerialize)
			{
				using (XmlTextWriter writer = new XmlTextWriter(path, null))
				{
					writer.Formatting = Formatting.Indented;
					serializer.Serialize(writer, objectToSerialize);
				}
			}
		}


		/// <summary>
		/// The serializer is built for the object's runtime type plus extraTypes, which must list
		/// derived types reachable through base-typed members for serialization to succeed.
		/// </summary>
		public static void SerializeToFile(string path, object objectToSerialize, params Type[] extraTypes)
		{
			if (null != objectToSerialize)
			{
				using (XmlTextWriter writer = new XmlTextWriter(path, null))
				{
					writer.Formatting = Formatting.Indented;

					XmlSerializer ser = new XmlSerializer(objectToSerialize.GetType(), extraTypes);
					ser.Serialize(writer, objectToSerialize);
				}
			}
		}


		/// <summary>
		/// The XML comes from a StringWriter, so its declaration states encoding utf-16; a null
		/// object gives an empty string.
		/// </summary>
		public static string Serialize(object objectToSerialize, params Type[] extraTypes)
		{
			string rtrn = string.Empty;

			if (null != objectToSerialize)
			{
				using (StringWriter writer = new StringWriter())
				{
					XmlSerializer ser = new XmlSerializer(objectToSerialize.GetType(), extraTypes);
					ser.Serialize(writer, objectToSerialize);

					rtrn = writer.ToString();
				}
			}

			return rtrn;
		}


		/// <summary>
		/// Falls back to a file of the same name beside the assembly when path does not exist, and
		/// returns default(T) when neither exists. Errors from a malformed file propagate.
		/// </summary>
		public static T DeSerializeFromFile<T>(string path, params Type[] extraTypes)
		{
			T result = default(T);
			string pathToUse = string.Empty;

			if (!File.Exists(path))
				pathToUse = MesaUtilsBase.GetAssemblyDirectory(Path.GetFileName(path));
			else
				pathToUse = path;

			if (File.Exists(pathToUse))
			{
				using (Stream sr = new FileStream(pathToUse, FileMode.Open, FileAccess.Read))
				{
					XmlSerializer ser = new XmlSerializer(typeof(T), extraTypes);
					result = (T) ser.Deserialize(sr);
				}
			}

			return result;
		}


		/// <summary>
		/// Null or empty text gives default(T); otherwise the XML must match T as XmlSerializer
		/// maps it, or Deserialize throws.
		/// </summary>
		public static T DeSerialize<T>(string xml, params Type[] extraTypes)
		{
			T result = default(T);

			if (!string.IsNullOrEmpty(xml))
			{
				using (StringReader sr = new StringReader(xml))
				{
					XmlSerializer ser = new XmlSerializer(typeof (T), extraTypes);
					result = (T) ser.Deserialize(sr);
				}
			}

			return result;
		}


		/// <summary>
		/// Truncates toward zero: 1 of 3 gives 33 and 2 of 3 gives 66. A zero total gives 0; values
		/// above 100 or below 0 come back when current lies outside 0..total.
		/// </summary>
		public static int GetPercent(long current, long total)
		{
			if (total == 0)
				return 0;

			return (int) (((double) current / (double) total) * 100.0);
		}


		/// <summary>
		/// Null, DBNull, an empty string, DateTime.MinValue, Guid.Empty and a NameGuidType with an
		/// empty GuidId count as empty; 0 and whitespace text do not.
		/// </summary>
		public static bool ValueIsEmpty(object val)
		{
			return  (val == null || val == DBNull.Value
				|| (val is string && string.IsNullOrEmpty((string) val))
				|| (val is DateTime && (DateTime) val == DateTime.MinValue)
				|| (val is Guid && (Guid) val == Guid.Empty)
				|| (val is NameGuidType && ((NameGuidType) val).GuidId == Guid.Empty));
		}


		/// <summary>
		/// Sets DateTimeMode to Unspecified on every DateTime column of every table, so serialized
		/// dates carry no time-zone offset and are not shifted to the receiver's local time. The
		/// caller's DataSet is changed in place.
		/// </summary>
		public static void PreventRemotingDateConversion(ref DataSet ds)
		{
			if (ds != null && ds.Tables.Count > 0)
			{
				DataTable dt = null;
				DataColumn dc = null;
				for (int x = 0;  x < ds.Tables.Count;  x++)
				{
					dt = ds.Tables[x];
					for (int y = 0;  y < dt.Columns.Count;  y++)
					{
						dc = dt.Columns[y];
						if (dc.DataType == typeof(System.DateTime))
						{
							dc.DateTimeMode = System.Data.DataSetDateTime.Unspecified;
						}
					}
				}
			}
		}


		/// <summary>
		/// Single quotes are doubled for a quoted literal and "]" for a bracketed identifier, so
		/// "it's" becomes "it''s"; the caller still adds the quotes or brackets. Null and empty
		/// give an empty string.
		/// </summary>
		public static string PrepareSqlString(string text)
		{
			string result = string.Empty;

			if (!string.IsNullOrEmpty(text))
			{
				result = text.Replace("'", "''").Replace("]", "]]");
			}

			return result;
		}

		/// <summary>
		/// "a]b" becomes "[a]]b]"; null throws.
		/// </summary>
		public static string QuoteName(string text)
		{
			return string.Format("[{0}]", text.Replace("]", "]]"));
		}


		/// <summary>
		/// Passes now minus the due time to GetTimeSpanValue, so a positive number means overdue. A
		/// due time 3 hours 10 minutes ahead gives about -3:10 and "due in 3 hours"; 2 days late
		/// gives "overdue by 2 days"; under a minute either way gives "due now". The text is
		/// lowercased.
		/// </summary>
		public static string GetDueInString(DateTime utcDueTime)
		{
			int elapsedTime = 0;
			string elapsedQualifier = string.Empty;

			MesaUtilsBase.GetTimeSpanValue(
				(DateTime.UtcNow - utcDueTime), out elapsedTime, out elapsedQualifier);

			string prefix = string.Empty;
			if (elapsedTime == 0) return "due now";
			else if (elapsedTime < 0) prefix = "due in ";
			else prefix = "overdue by ";

			elapsedTime = Math.Abs(elapsedTime);
			return string.Format("{2}{0:N0} {1}", elapsedTime, elapsedQualifier, prefix).ToLower();
		}


		/// <summary>
		/// Same unit choice as GetDueInString with the sign dropped, so -2 hours and 2 hours both
		/// print "2 Hours".
		/// </summary>
		public static string GetTimeSpanString(TimeSpan span)
		{
			int number = 0;
			string qualifier = string.Empty;

			MesaUtilsBase.GetTimeSpanValue(span, out number, out qualifier);

			number = Math.Abs(number);
			return string.Format("{0:N0} {1}", number, qualifier);
		}

		/// <summary>
		/// Chooses one unit from the span's components, not its totals: minutes when there are no
		/// whole days or hours, hours when there are no whole days, weeks when the days are a
		/// positive multiple of 7, otherwise days with the hours dropped, so 1 day 23 hours is "1
		/// Day". The unit is pluralised unless the number is 1 or -1, so 0 gives "0 Minutes";
		/// negative whole weeks print as days.
		/// </summary>
		public static void GetTimeSpanValue(TimeSpan span, out int number, out string qualifier)
		{
			number = 0;
			qualifier = "Minute";

			if (span.Days == 0)
			{
				if (span.Hours == 0)
				{
					number = span.Minutes;
				}
				else
				{
					number = span.Hours;
					qualifier = "Hour";
				}
			}
			else if (span.Days >= 7  &&  (span.Days % 7) == 0)
			{
				number = (span.Days / 7);
				qualifier = "Week";
			}
			else
			{
				number = span.Days;
				qualifier = "Day";
			}

			if (number == 0 || number > 1 || number < -1)
				qualifier = qualifier + "s";
		}


		/// <summary>
		/// Takes a new Guid as 32 lowercase hex digits without hyphens and cuts it to limitSize; a
		/// limit of 0 or less, or of 32 or more, returns all 32.
		/// </summary>
		public static string GenerateId(int limitSize)
		{
			string generatedId = string.Empty;

			generatedId = Guid.NewGuid().ToString().Replace("-", string.Empty);

			if (limitSize > 0  &&  limitSize < generatedId.Length)
				generatedId = generatedId.Substring(0, limitSize);

			return generatedId;
		}


		/// <summary>
		/// Computes a one-way SHA-1 digest of the UTF-8 bytes and returns it as Base64, so 20 bytes
		/// become 28 characters and equal inputs give equal output. Empty input gives an empty
		/// string and null throws.
		/// </summary>
		public static string EncryptSHA1(string password)
		{
			string encryptedVal = string.Empty;

			if (password.Length > 0)
			{
				System.Security.Cryptography.SHA1CryptoServiceProvider provider =
					new System.Security.Cryptography.SHA1CryptoServiceProvider();
				byte[] hashBytes = provider.ComputeHash(Encoding.UTF8.GetBytes(password));
				provider.Clear();

				encryptedVal = Convert.ToBase64String(hashBytes);
			}

			return encryptedVal;
		}


		/// <summary>
		/// Keeps the original width when the result fits: "0099" gives "0100", while "999" grows to
		/// "1000". A negative result is not padded ("-05" gives "-4"), and text int.TryParse
		/// rejects, including values beyond the int range, gives an empty string. int.MaxValue
		/// wraps to int.MinValue in the default unchecked context.
		/// </summary>
		public static string IncrementWithLeadingZeroes(string numberToInc)
		{
			string retVal = string.Empty;

			if (string.IsNullOrEmpty(numberToInc))
				return retVal;

			int currentNum;

			if (int.TryParse(numberToInc, out currentNum))
			{
				currentNum++;
				retVal = currentNum.ToString();

				if (numberToInc.Length > retVal.Length && currentNum >= 0)
					retVal = retVal.PadLeft(numberToInc.Length, '0');
			}

			return retVal;
		}


		/// <summary>
		/// "0100" gives "0099", and "0" gives "-1" unpadded because the result is negative.
		/// </summary>
		public static string DecrementWithLeadingZeroes(string numberToDec)
		{
			string retVal = string.Empty;

			if (string.IsNullOrEmpty(numberToDec))
				return retVal;

			int currentNum;

			if (int.TryParse(numberToDec, out currentNum))
			{
				currentNum--;
				retVal = currentNum.ToString();

				if (numberToDec.Length > retVal.Length && currentNum >= 0)
					retVal = retVal.PadLeft(numberToDec.Length, '0');
			}

			return retVal;
		}

		public static bool EnumHasSetting<T>(int settings, T settingToFind) where T : struct, IConvertible
		{
			return EnumHasSettings<T>(settings, false, settingToFind);
		}

		public static bool EnumHasAnySetting<T>(int settings, params T[] settingsToFind) where T : struct, IConvertible
		{
			return EnumHasSettings<T>(settings, false, settingsToFind);
		}

		public static bool EnumHasAllSetting<T>(int settings, params T[] settingsToFind) where T : struct, IConvertible
		{
			return EnumHasSettings<T>(settings, true, settingsToFind);
		}

		/// <summary>
		/// Adds the requested values into one mask and ANDs it with settings: for settings 5
		/// (binary 101) and {1, 2} the mask is 3 and the overlap 1, so "any" is true and "all"
		/// false. Values are added, not OR-ed, so a duplicate such as {1, 1} builds mask 2. An
		/// empty list, or settings of zero or less, returns false before any test.
		/// </summary>
		private static bool EnumHasSettings<T>(int settings, bool all, params T[] settingsToFind) where T : struct, IConvertible
		{
			int flags = 0;

			if (settingsToFind == null  ||  settingsToFind.Length == 0  ||  settings <= 0)
				return false;

			for (int i = 0; i < settingsToFind.Length;  i++)
			{
				flags += Convert.ToInt32(settingsToFind[i]);
			}

			var result = flags & settings;

			return all ? result == flags : result > 0;
		}


		/// <summary>
		/// Arrays count as ICollection&lt;T&gt;, which FieldIdsToReportingField relies on.
		/// </summary>
		public static bool CollectionIsNullOrEmpty<T>(ICollection<T> collection)
		{
			return collection == null || collection.Count <= 0;
		}

		/// <summary>
		/// Each "#" takes the next character of cleanNumber and other format characters are copied;
		/// once cleanNumber runs out the format stops, trailing literals included. "1234567890"
		/// with "(###) ###-####" gives "(123) 456-7890", while "1234" gives "(123) 4". Characters
		/// left after the last "#" are appended unchanged; a null or empty number or format returns
		/// cleanNumber as is.
		/// </summary>
		public static string FormatPhoneNumber(string cleanNumber, string phoneFormat)
		{
			if (string.IsNullOrEmpty(cleanNumber) || string.IsNullOrEmpty(phoneFormat))
				return cleanNumber;

			StringBuilder formattedPhoneNumber = new StringBuilder();
			int cleanNumberIdx = 0;
			for (int i = 0; i < phoneFormat.Length; i++)
			{
				char symbol = phoneFormat[i];

				if (symbol == '#')
				{
					formattedPhoneNumber.Append(cleanNumber[cleanNumberIdx]);
					cleanNumberIdx++;

					if (cleanNumberIdx >= cleanNumber.Length)
						break;
				}
				else
					formattedPhoneNumber.Append(symbol);
			}

			// if the # count was more than the number of characters in the non-formatted number, 
			// then add any additional numbers as what the customer entered
			for (int i = cleanNumberIdx; i < cleanNumber.Length;  i++)
			{
				formattedPhoneNumber.Append(cleanNumber[i]);
			}

			return formattedPhoneNumber.ToString();
		}


		/// <summary>
		/// Matches any character that is not an ASCII letter or digit; built once and reused by
		/// CleanPhoneNumber.
		/// </summary>
		private static Regex _phoneCleaner = new Regex("[^A-Za-z0-9]");

		/// <summary>
		/// "(123) 456-7890" becomes "1234567890", and letters in a lettered number survive; null
		/// gives an empty string. The result suits FormatPhoneNumber's cleanNumber.
		/// </summary>
		public static string CleanPhoneNumber(string phoneNumber)
		{
			if (string.IsNullOrEmpty(phoneNumber))
				return string.Empty;

			return _phoneCleaner.Replace(phoneNumber, "");
		}

		/// <summary>
		/// Appends one block per call: a dashed line, the local time in round-trip "o" format, the
		/// message and another dashed line. The file is created when missing; I/O errors such as a
		/// missing folder propagate.
		/// </summary>
		public static void WriteToDebugLog(string msg, string filePath = @"C:\users\public\CbDebugLog.txt")
		{
			using (StreamWriter writer = File.AppendText(filePath))
			{
				writer.WriteLine("-------------------------------");
				writer.WriteLine("Log Entry : {0}", DateTime.Now.ToString("o"));
				writer.WriteLine("{0}", msg);
				writer.WriteLine("-------------------------------");
			}
		}

		/// <summary>
		/// Replaces each parenthesised part and its surrounding whitespace with one space, then
		/// removes inc, llc, lp, llp or incorporated ending at a word boundary, with any comma and
		/// spaces before it and a following period, ignoring case. "Example Widgets, Inc." becomes
		/// "Example Widgets". The result is not trimmed; null or empty text comes back unchanged.
		/// </summary>
		public static string CleanCompanyName(string company)
		{
			if (!string.IsNullOrEmpty(company))
			{
				string noParens = Regex.Replace(company, @"\s*\([^)]*\)\s*", " ");
				const string regex = @"\,?\s*(inc|llc|lp|llp|incorporated)\b\.?";

				return Regex.Replace(noParens, regex, "", RegexOptions.IgnoreCase);
			}
			return company;
		}

		/// <summary>
		/// Goes through ParseInteger, so decimal text works but hex text does not; a failed
		/// conversion gives null.
		/// </summary>
		public static string ArgbToHex(object argb, bool includePound)
		{
			bool valid = false;
			int argbInt = ParseInteger(argb, ref valid);

			if (valid)
				return ArgbToHex(argbInt, includePound);

			return null;
		}


		/// <summary>
		/// Zero counts as no colour and gives null. Only the red, green and blue bytes are written
		/// as uppercase hex, so alpha is dropped: 0xFF336699 gives "#336699", or "336699" without
		/// the pound sign.
		/// </summary>
		public static string ArgbToHex(int argb, bool includePound)
		{ 
			if (argb == 0)
				return null;

			StringBuilder hex = new StringBuilder();

			if (includePound)
				hex.Append("#");

			// AARRGGBB
			var red = (argb >> 16) & 0xff;
			hex.Append(red.ToString("X2")); //Store Red hex string
			var green = (argb >> 8) & 0xff;
			hex.Append(green.ToString("X2")); //Store Green hex string
			var blue = (argb) & 0xff;
			hex.Append(blue.ToString("X2")); //Store Blue hex string

			return hex.ToString();
		}

		/// <summary>
		/// Adds "#" when missing and lets ColorTranslator.FromHtml parse it, so "336699" and
		/// "#336699" both give 0xFF336699 as a negative int with full alpha. Null, empty or
		/// unparseable text gives 0, the value ArgbToHex treats as no colour.
		/// </summary>
		public static int HexToArgb(string hexColor)
		{
			if (string.IsNullOrEmpty(hexColor))
				return 0;

			try
			{
				if (!hexColor.Contains("#"))
					hexColor = "#" + hexColor;

				var color = System.Drawing.ColorTranslator.FromHtml(hexColor);
				return color.ToArgb();
			}
			catch (Exception)
			{
				return 0;
			}


		}

		/// <summary>
		/// Null or empty text gives null rather than an empty DataSet. Without an inline schema,
		/// ReadXml infers one.
		/// </summary>
		public static DataSet XmlToDataSet(string xmlDocumentText)
		{
			DataSet ds = null;

			if (!string.IsNullOrEmpty(xmlDocumentText))
			{
				using (StringReader reader = new StringReader(xmlDocumentText))
				{
					ds = new DataSet();
					ds.ReadXml(reader);
				}
			}

			return ds;
		}

		/// <summary>
		/// The inline schema lets ReadXml restore column types; a null DataSet or one without
		/// tables gives an empty string.
		/// </summary>
		public static string DataSetToXmlWithSchema(DataSet dsSource)
		{
			StringBuilder stringBuilder = new StringBuilder();

			if (dsSource != null  &&  dsSource.Tables.Count > 0)
			{
				using (StringWriter writer = new StringWriter(stringBuilder))
				{
					dsSource.WriteXml(writer, XmlWriteMode.WriteSchema);
				}
			}

			return stringBuilder.ToString();
		}


		/// <summary>
		/// Anchors on the unit boundary containing now (current minute, hour, midnight, week start,
		/// month, quarter or year), moves the end by subtractSign units and the start by
		/// includeDate units, and swaps the two for Past so the result runs forward. The end is the
		/// exclusive start of the following unit; no second is subtracted, unlike the
		/// CustomDateDirection overload. Past, 1 day, today excluded gives subtractSign -1 and
		/// includeDate 0: yesterday midnight to today midnight.
		/// </summary>
		public static void GetCustomDateRange(DateRangeAdvPeriod direction, bool includeToday, int amount, DateUnits unit,
			DayOfWeek firstDayOfWeek, out DateTime? startDate, out DateTime? endDate)
		{
			startDate = null;
			endDate = null;

			int subtractSign = 0;
			// Next, 1 day, today excluded gives subtractSign 2 and includeDate 1, so tomorrow
			// midnight to the midnight after; Next, 0 units, today included gives subtractSign 1:
			// today midnight to tomorrow midnight.
			if (direction == DateRangeAdvPeriod.Past)
				subtractSign = amount * -1;
			else
				subtractSign = amount + 1;

			int includeDate = 0;
			// includeDate moves one bound by one unit: a Past range including today ends after
			// today, and a Next range excluding today starts at the following unit.
			if (includeToday && direction == DateRangeAdvPeriod.Past)
				includeDate = 1;
			else if (!includeToday && direction == DateRangeAdvPeriod.Next)
				includeDate = 1;

			DateTime? customStartDate = null;
			DateTime? customEndDate = null;

			try
			{
				DateTime currentDate = DateTime.Now;

				switch (unit)
				{
					case DateUnits.Minutes:
						customStartDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
							currentDate.Hour, currentDate.Minute, 0);

						customEndDate = customStartDate.Value.AddMinutes(subtractSign);
						customStartDate = customStartDate.Value.AddMinutes(includeDate);

						break;

					case DateUnits.Hours:
						customStartDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
							currentDate.Hour, 0, 0);

						customEndDate = customStartDate.Value.AddHours(subtractSign);
						customStartDate = customStartDate.Value.AddHours(includeDate);
						break;

					case DateUnits.Days:
						customStartDate = currentDate.Date;
						customEndDate = customStartDate.Value.AddDays(subtractSign);
						customStartDate = customStartDate.Value.AddDays(includeDate);
						break;

					case DateUnits.Weeks:
						// Weeks anchor on WeekFirstDay and step in sevens of days; quarters anchor
						// on QuarterFirstDay and step in threes of months.
						customStartDate = WeekFirstDay(currentDate, firstDayOfWeek);
						customEndDate = customStartDate.Value.AddDays(subtractSign * 7);
						customStartDate = customStartDate.Value.AddDays(includeDate * 7);
						break;

					case DateUnits.Months:
						customStartDate = new DateTime(currentDate.Year, currentDate.Month, 1);
						customEndDate = customStartDate.Value.AddMonths(subtractSign);
						customStartDate = customStartDate.Value.AddMonths(includeDate);
						break;

					case DateUnits.Quarters:
						customStartDate = QuarterFirstDay(currentDate);
						customEndDate = customStartDate.Value.AddMonths(subtractSign * 3);
						customStartDate = customStartDate.Value.AddMonths(includeDate * 3);
						break;

					case DateUnits.Years:
						customStartDate = new DateTime(currentDate.Year, 1, 1);
						customEndDate = customStartDate.Value.AddYears(subtractSign);
						customStartDate = customStartDate.Value.AddYears(includeDate);
						break;
				}
			}
			catch(ArgumentOutOfRangeException)
			{
				// Stepping past DateTime's range throws ArgumentOutOfRangeException; customEndDate
				// is then null, which after the swap is the start for Past and the end for Next,
				// leaving that side open.
				if (direction == DateRangeAdvPeriod.Next)
				{
					customEndDate = null;
				}
				else
				{
					customEndDate = null;
				}
			}

			if (direction == DateRangeAdvPeriod.Past)
			{
				startDate = customEndDate;
				endDate = customStartDate;
			}
			else
			{
				startDate = customStartDate;
				endDate = customEndDate;
			}

			// this is just an extra safeguard, remove this if that this case can happen
			if (endDate < startDate)
			{
				// Comparisons with a null bound are false, so open-ended ranges skip this reset.
				startDate = endDate = DateTime.MinValue;
			}
		}


		/// <summary>
		/// Steps back to the latest firstDayOfWeek and drops the time: for a Wednesday with Monday
		/// first, (3 - 1 + 7) % 7 = 2 days back; for a Sunday, (0 - 1 + 7) % 7 = 6. Adding 7 keeps
		/// the value non-negative, and the first day itself gives 0.
		/// </summary>
		public static DateTime WeekFirstDay(DateTime sourceDate, DayOfWeek firstDayOfWeek)
		{
			int differenceOfFirstWeekDay = ((int)sourceDate.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
			DateTime weekStartDate = sourceDate.AddDays(-differenceOfFirstWeekDay);
			weekStartDate = new DateTime(weekStartDate.Year, weekStartDate.Month, weekStartDate.Day, 0, 0, 0, 0);
			return weekStartDate;
		}

		/// <summary>
		/// The quarter is (Month - 1) / 3 + 1; its first month is 1 for Q1, otherwise quarter × 2 +
		/// (quarter - 2), so Q2 gives 4, Q3 gives 7 and Q4 gives 10.
		/// </summary>
		public static DateTime QuarterFirstDay(DateTime sourceDate)
		{
			int currentQuarter = (sourceDate.Month - 1) / 3 + 1;
			int quarterFirstMonth = currentQuarter == 1 ? 1 : (currentQuarter * 2 + (currentQuarter - 2));
			return new DateTime(sourceDate.Year, quarterFirstMonth, 1);
		}


		/// <summary>
		/// Maps each of the seven DayOfWeek members to the SqlDayOfWeek member of the same name;
		/// any other value throws.
		/// </summary>
		public static SqlDayOfWeek GetSqlDayOfWeek(DayOfWeek dotNetDayOfWeek)
		{
			switch (dotNetDayOfWeek)
			{
				case DayOfWeek.Monday:
					return SqlDayOfWeek.Monday;

				case DayOfWeek.Tuesday:
					return SqlDayOfWeek.Tuesday;

				case DayOfWeek.Wednesday:
					return SqlDayOfWeek.Wednesday;

				case DayOfWeek.Thursday:
					return SqlDayOfWeek.Thursday;

				case DayOfWeek.Friday:
					return SqlDayOfWeek.Friday;

				case DayOfWeek.Saturday:
					return SqlDayOfWeek.Saturday;

				case DayOfWeek.Sunday:
					return SqlDayOfWeek.Sunday;

				default:
					throw new Exception("Unable to determine the SQL day of week");
			}
		}

		/// <summary>
		/// "Last" ranges call GetCustomDateRange with Past and 1 unit, "This" ranges with Next, 0
		/// units and today included, and "Next" ranges with Next, 1 unit and today excluded. Values
		/// without a case, such as Invalid or Custom, leave both bounds null, like All.
		/// </summary>
		public static void GetDateRange(DateRange dateRange, DayOfWeek firstDayOfWeek, out DateTime? startDate, out DateTime? endDate)
		{
			startDate = null;
			endDate = null;
			DateTime cur = DateTime.Now;
			switch (dateRange)
			{
				case DateRange.LastHour:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Hours, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisHour:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Hours, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.NextHour:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Hours, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.LastDay:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Days, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisDay:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Days, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.NextDay:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Days, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.LastWeek:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Weeks, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisWeek:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Weeks, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.NextWeek:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Weeks, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.LastMonth:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Months, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisMonth:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Months, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisMonthToDate:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Months, firstDayOfWeek, out startDate, out endDate);
					// To-date ranges replace the period's exclusive end with the current moment.
					endDate = DateTime.Now;
					break;
				case DateRange.NextMonth:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Months, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.LastQuarter:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Quarters, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisQuarter:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Quarters, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.NextQuarter:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Quarters, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.LastYear:
					GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Years, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisYear:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Years, firstDayOfWeek, out startDate, out endDate);
					break;
				case DateRange.ThisYearToDate:
					GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Years, firstDayOfWeek, out startDate, out endDate);
					endDate = DateTime.Now;
					break;
				case DateRange.LastYearToDate:
					GetCustomDateRange(DateRangeAdvPeriod.Past, true, 1, DateUnits.Years, firstDayOfWeek, out startDate, out endDate);
					// Runs from the first day of last year to this moment one year ago; the
					// computed end is overwritten.
					endDate = DateTime.Now.AddYears(-1);
					break;
				case DateRange.NextYear:
					GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Years, firstDayOfWeek, out startDate, out endDate);
					break;
				// All leaves both bounds null, meaning no limit, while AllDates gives explicit
				// DateTime.MinValue and MaxValue for callers that need concrete values.
				case DateRange.All:
					startDate = null;
					endDate = null;
					break;
				case DateRange.AllDates:
					startDate = DateTime.MinValue;
					endDate = DateTime.MaxValue;
					break;
				// Past ends at today's midnight and excludes today; TodayAndPast ends at
				// tomorrow's midnight to include it, and Future starts there.
				case DateRange.Past:
					startDate = null;
					endDate = cur.Date;
					break;
				case DateRange.TodayAndPast:
					startDate = null;
					endDate = cur.Date.AddDays(1); // add a day so this includes the whole day
					break;
				case DateRange.TodayAndFuture:
					startDate = cur.Date;
					endDate = null;
					break;
				case DateRange.Future:
					startDate = cur.Date.AddDays(1); // add a day to get the next day
					endDate = null;
					break;
				// Fixed quarters of the current year; each end is the first day of the next
				// quarter, so FourthQuarter ends on the first day of next year.
				case DateRange.FirstQuarter:
					startDate = new DateTime(cur.Year, 1, 1);
					endDate = ((DateTime)startDate).AddMonths(3);
					break;
				case DateRange.SecondQuarter:
					startDate = new DateTime(cur.Year, 4, 1);
					endDate = ((DateTime)startDate).AddMonths(3);
					break;
				case DateRange.ThirdQuarter:
					startDate = new DateTime(cur.Year, 7, 1);
					endDate = ((DateTime)startDate).AddMonths(3);
					break;
				case DateRange.FourthQuarter:
					startDate = new DateTime(cur.Year, 10, 1);
					endDate = ((DateTime)startDate).AddMonths(3);
					break;
			}
		}

		/// <summary>
		/// Invalid shows "None", and any value without a case gives an empty string.
		/// </summary>
		public static string GetDateRangeText(DateRange dateRange)
		{
			switch (dateRange)
			{
				case DateRange.Invalid:
					return "None";
				case DateRange.ThisHour:
					return "This Hour";
				case DateRange.ThisDay:
					return "Today";
				case DateRange.ThisWeek:
					return "This Week";
				case DateRange.ThisMonth:
					return "This Month";
				case DateRange.ThisMonthToDate:
					return "This Month to Date";
				case DateRange.ThisYear:
					return "This Year";
				case DateRange.ThisYearToDate:
					return "This Year to Date";
				case DateRange.LastYearToDate:
					return "Last Year to Date";
				case DateRange.LastHour:
					return "Last Hour";
				case DateRange.LastDay:
					return "Yesterday";
				case DateRange.LastWeek:
					return "Last Week";
				case DateRange.LastMonth:
					return "Last Month";
				case DateRange.LastYear:
					return "Last Year";
				case DateRange.LastQuarter:
					return "Last Quarter";
				case DateRange.NextQuarter:
					return "Next Quarter";
				case DateRange.ThisQuarter:
					return "This Quarter";
				case DateRange.FirstQuarter:
					return "First Quarter";
				case DateRange.SecondQuarter:
					return "Second Quarter";
				case DateRange.ThirdQuarter:
					return "Third Quarter";
				case DateRange.FourthQuarter:
					return "Fourth Quarter";
				case DateRange.DateRange:
					return "Date Range";
				case DateRange.All:
					return "All Dates";
				case DateRange.Wildcard:
					return "Wildcard";
				case DateRange.NextHour:
					return "Next Hour";
				case DateRange.NextDay:
					return "Tomorrow";
				case DateRange.NextWeek:
					return "Next Week";
				case DateRange.NextMonth:
					return "Next Month";
				case DateRange.NextYear:
					return "Next Year";
				case DateRange.Past:
					return "Past";
				case DateRange.Future:
					return "Future";
				case DateRange.TodayAndFuture:
					return "Today and Future";
				case DateRange.TodayAndPast:
					return "Today and Past";
				case DateRange.Custom:
					return "Custom";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Amount 0 reuses the "This" labels; otherwise the text joins the direction's enum name,
		/// the amount with group separators, the unit's enum name and "*" when today is included.
		/// For 1 the unit name loses its last character, so Days becomes Day. Minutes has no "This"
		/// label, so 0 minutes uses the general text.
		/// </summary>
		public static string GetCustomDateRangeText(DateRangeAdvPeriod direction, bool includeToday, int amount, DateUnits unit)
		{
			if (direction == DateRangeAdvPeriod.Invalid || unit == DateUnits.None)
				return string.Empty;

			if (amount == 0)
			{
				switch(unit)
				{
					case DateUnits.Hours:
						return GetDateRangeText(DateRange.ThisHour);
					case DateUnits.Days:
						return GetDateRangeText(DateRange.ThisDay);
					case DateUnits.Weeks:
						return GetDateRangeText(DateRange.ThisWeek);
					case DateUnits.Months:
						return GetDateRangeText(DateRange.ThisMonth);
					case DateUnits.Quarters:
						return GetDateRangeText(DateRange.ThisQuarter);
					case DateUnits.Years:
						return GetDateRangeText(DateRange.ThisYear);
				}
			}

			string unitString = unit.ToString();
			if (amount == 1)
				unitString = unitString.Remove(unitString.Length - 1);

			string todayString = string.Empty;
			if (includeToday)
				todayString = "*";

			return string.Format("{0} {1:N0} {2}{3}", direction, amount, unitString, todayString); // ignore these words for localization
		}

		/// <summary>
		/// Amount 0 gives the "This" label; otherwise "Past" or "Next", the amount without
		/// grouping, the unit name (singular for 1) and "*" for the AndToday directions. Any
		/// direction other than Last and LastAndToday prints "Next".
		/// </summary>
		public static string GetCustomDateRangeText(CustomDateDirection direction, int amount, DateUnits unit)
		{
			string returnVal = string.Empty;

			if (direction == CustomDateDirection.Invalid || unit == DateUnits.None)
				return returnVal;

			switch (unit)
			{
				case DateUnits.Hours:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisHour);
					}
					break;
				case DateUnits.Days:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisDay);
					}
					break;
				case DateUnits.Weeks:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisWeek);
					}
					break;
				case DateUnits.Months:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisMonth);
					}
					break;
				case DateUnits.Quarters:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisQuarter);
					}
					break;
				case DateUnits.Years:
					if (amount == 0)
					{
						returnVal = GetDateRangeText(DateRange.ThisYear);
					}
					break;
			}

			if (string.IsNullOrEmpty(returnVal))
			{
				string unitString = unit.ToString();
				if (amount == 1)
					unitString = unitString.Remove(unitString.Length - 1);

				string todayString = string.Empty;
				if (direction == CustomDateDirection.NextAndToday || direction == CustomDateDirection.LastAndToday)
					todayString = "*";
				if (direction == CustomDateDirection.Last || direction == CustomDateDirection.LastAndToday)
					returnVal = string.Format("Past {0} {1}{2}", amount, unitString, todayString); // ignore these words for localization
				else
					returnVal = string.Format("Next {0} {1}{2}", amount, unitString, todayString); // ignore these words for localization
			}

			return returnVal;
		}



		/// <summary>
		/// Anchors on the unit boundary containing now and makes the end inclusive by taking off
		/// one second. Next 2 days runs from tomorrow 00:00 to 23:59:59 on the day after tomorrow;
		/// NextAndToday covers the current unit plus amount more; Last covers amount units ending
		/// just before the current one; LastAndToday adds the current unit. A direction without a
		/// case keeps the Next behaviour; a unit without a case leaves both bounds at
		/// DateTime.MinValue.
		/// </summary>
		public static void GetCustomDateRange(CustomDateDirection direction, int amount, DateUnits unit,
			DayOfWeek firstDayOfWeek, out DateTime? startDate, out DateTime? endDate)
		{
			startDate = DateTime.MinValue;
			endDate = DateTime.MinValue;
			bool startWithToday = false;
			bool retrievingNextDates = true;

			try
			{
				switch (direction)
				{
					case CustomDateDirection.Last:
						retrievingNextDates = false;
						break;
					case CustomDateDirection.LastAndToday:
						startWithToday = true;
						retrievingNextDates = false;
						break;
					case CustomDateDirection.NextAndToday:
						startWithToday = true;
						break;
				}


				DateTime currentDate = DateTime.Now;


				switch (unit)
				{
					case DateUnits.Hours:
						startDate = endDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
							currentDate.Hour, 0, 0);

						// Next moves both bounds to the following unit; a direction including
						// today pushes only the end past the current unit; plain Last moves
						// neither before amount is applied.
						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddHours(1);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddHours(1);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddHours(amount);
						}
						else
						{
							startDate = startDate.Value.AddHours(-amount);
						}

						break;

					case DateUnits.Days:
						startDate = endDate = currentDate.Date;

						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddDays(1);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddDays(1);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddDays(amount);
						}
						else
						{
							startDate = startDate.Value.AddDays(-amount);
						}

						break;

					case DateUnits.Weeks:
						startDate = endDate = WeekFirstDay(currentDate, firstDayOfWeek);

						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddDays(7);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddDays(7);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddDays(amount * 7);
						}
						else
						{
							startDate = startDate.Value.AddDays(-(amount * 7));
						}

						break;

					case DateUnits.Months:
						startDate = endDate = new DateTime(currentDate.Year, currentDate.Month, 1);

						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddMonths(1);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddMonths(1);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddMonths(amount);
						}
						else
						{
							startDate = startDate.Value.AddMonths(-amount);
						}

						break;

					case DateUnits.Quarters:
						startDate = endDate = QuarterFirstDay(currentDate);

						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddMonths(3);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddMonths(3);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddMonths(amount * 3);
						}
						else
						{
							startDate = startDate.Value.AddMonths(-(amount * 3));
						}

						break;

					case DateUnits.Years:
						startDate = endDate = new DateTime(currentDate.Year, 1, 1);

						if (!startWithToday && retrievingNextDates)
						{
							startDate = startDate.Value.AddYears(1);
							endDate = startDate;
						}
						else if (retrievingNextDates || startWithToday)
						{
							endDate = endDate.Value.AddYears(1);
						}

						if (retrievingNextDates)
						{
							endDate = endDate.Value.AddYears(amount);
						}
						else
						{
							startDate = startDate.Value.AddYears(-amount);
						}

						break;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				// Overflow opens the range at the extreme in the direction of travel: MaxValue for
				// the end going forward, MinValue for the start going back.
				if (retrievingNextDates)
				{
					endDate = DateTime.MaxValue;
				}
				else
				{
					startDate = DateTime.MinValue;
				}
			}
			catch (Exception)
			{ // We have the value we need, keep going
			}


			// because end date is exclusive of the value, subtract one sec from end time so that it's inclusive (important for
			// period queries).
			if (endDate != DateTime.MinValue)
				endDate = endDate.Value.AddSeconds(-1);

			// this is just an extra safeguard, remove this if that this case can happen
			if (endDate < startDate)
			{
				startDate = endDate = DateTime.MinValue;
			}
		}

		/// <summary>
		/// Appends each positive part: the month's full name in the current culture, then the day,
		/// after the word "Day" when there is no month, then the year, after a comma when a day is
		/// present. (0, 15, 0) gives "Day 15", and a month of 3 alone gives its full name. A
		/// positive month above 12 makes the DateTime constructor throw.
		/// </summary>
		public static string GetWildcardText(int month, int day, int year)
		{
			StringBuilder wildCardText = new StringBuilder(100);

			if (month > 0)
				wildCardText.AppendFormat("{0:MMMM}", new DateTime(1900, month, 1));

			if (day > 0)
			{
				if (month == 0)
					wildCardText.Append("Day");

				wildCardText.AppendFormat(" {0}", day);
			}

			if (year > 0)
			{
				if (day > 0)
					wildCardText.Append(",");

				wildCardText.AppendFormat(" {0}", year);
			}

			return wildCardText.ToString();
		}

		/// <summary>
		/// Field ids have the form "objectType:itemType", which the reporting converters split on
		/// ":".
		/// </summary>
		public static string GetFieldId(int objectType, int itemType)
		{
			return string.Format("{0}:{1}", objectType, itemType);
		}


		/// <summary>
		/// With both child values positive the child pair comes first: (1, 2, 3, 4) gives
		/// "3:4,1:2"; otherwise the child values are ignored.
		/// </summary>
		public static string GetFieldId(int objectType, int itemType, int childObjectType, int childItemType)
		{
			if (childObjectType > 0  &&  childItemType > 0)
				return string.Format("{0}:{1},{2}:{3}", childObjectType, childItemType, objectType, itemType);
			else
				return GetFieldId(objectType, itemType);
		}

		/// <summary>
		/// Splits "type:item" pairs on commas. When the first pair's type is 53, 58 or 7, its item
		/// becomes a parent link and the second pair is the base, written "type,item,parentLink";
		/// otherwise the first pair is written "type,-1,item". Remaining pairs follow from last to
		/// first as ",item:type". "5:10,1:20" gives "5,-1,10,20:1", and "53:9,1:20,2:30" gives
		/// "1,20,9,30:2". Every pair needs a colon, and a parent-link pair needs a following pair,
		/// or indexing throws.
		/// </summary>
		public static string FieldIdToReportingField(string fieldId)
		{
			if (string.IsNullOrEmpty(fieldId))
				return string.Empty;

			StringBuilder buffer = new StringBuilder();
			string[] fieldParts = fieldId.Split(',');
			int parentLink = -1;
			int objectType;
			int itemId;
			int startIdx = 1; // skip at least first entry

			// parentLink : objType,objId,parentLink:childObjType,childObjId
			// childObjType,childObjId:objType,objId,

			string fieldPart = fieldParts[0];
			string[] fieldComps = fieldParts[0].Split(':');
			objectType = ParseInteger(fieldComps[0], -1);
			itemId = ParseInteger(fieldComps[1], -1);
			switch (objectType)
			{
				case 53:
				case 58:
				case 7:
					parentLink = itemId;

					fieldPart = fieldParts[1];
					fieldComps = fieldParts[1].Split(':');
					objectType = ParseInteger(fieldComps[0], -1);
					itemId = ParseInteger(fieldComps[1], -1);
					startIdx++;
					break;
			}
			

			if (parentLink > 0)
				buffer.AppendFormat("{0},{1},{2}", objectType, itemId, parentLink);
			else
				buffer.AppendFormat("{0},-1,{1}", objectType, itemId);

			for (int i = fieldParts.Length - 1; i >= startIdx; i--)
			{
				fieldPart = fieldParts[i];
				fieldComps = fieldPart.Split(':');
				objectType = ParseInteger(fieldComps[0], -1);
				itemId = ParseInteger(fieldComps[1], -1);
				buffer.AppendFormat(",{0}:{1}", itemId, objectType);				
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Joins the non-empty conversions, each followed by ";", so the result ends with a
		/// semicolon; null or empty input gives an empty string.
		/// </summary>
		public static string FieldIdsToReportingField(string[] fieldList)
		{
			if (CollectionIsNullOrEmpty(fieldList))
				return string.Empty;

			StringBuilder buffer = new StringBuilder();
			string reportField;

			for (int i = 0; i < fieldList.Length;  i++)
			{
				reportField = FieldIdToReportingField(fieldList[i]);
				if (!string.IsNullOrEmpty(reportField))
				{
					buffer.AppendFormat("{0};", reportField);
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Same parsing as FieldIdToReportingField but builds "f_type_item", adding "_parentLink"
		/// when positive, then "_f_type_item" for the remaining pairs from last to first:
		/// "5:10,1:20" gives "f_5_10_f_1_20".
		/// </summary>
		public static string FieldIdToReportingColumn(string fieldId)
		{
			if (string.IsNullOrEmpty(fieldId))
				return string.Empty;

			StringBuilder buffer = new StringBuilder();
			string[] fieldParts = fieldId.Split(',');
			int parentLink = -1;
			int objectType;
			int itemId;
			int startIdx = 1; // skip at least first entry

			// parentLink : objType,objId,parentLink:childObjType,childObjId
			// childObjType,childObjId:objType,objId,

			string fieldPart = fieldParts[0];
			string[] fieldComps = fieldParts[0].Split(':');
			objectType = ParseInteger(fieldComps[0], -1);
			itemId = ParseInteger(fieldComps[1], -1);
			switch (objectType)
			{
				case 53:
				case 58:
				case 7:
					parentLink = itemId;

					fieldPart = fieldParts[1];
					fieldComps = fieldParts[1].Split(':');
					objectType = ParseInteger(fieldComps[0], -1);
					itemId = ParseInteger(fieldComps[1], -1);
					startIdx++;
					break;
			}

			if (parentLink > 0)
				buffer.AppendFormat("f_{0}_{1}_{2}", objectType, itemId, parentLink);
			else
				buffer.AppendFormat("f_{0}_{1}", objectType, itemId);

			for (int i = fieldParts.Length - 1; i >= startIdx; i--)
			{
				fieldPart = fieldParts[i];
				fieldComps = fieldPart.Split(':');
				objectType = ParseInteger(fieldComps[0], -1);
				itemId = ParseInteger(fieldComps[1], -1);
				buffer.AppendFormat("_f_{0}_{1}", objectType, itemId);
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Tabs become spaces, runs of spaces collapse by repeated replacement and the ends are
		/// trimmed: "a\t\tb" becomes "a b". Null or empty gives an empty string.
		/// </summary>
		public static string TrimTabs(string strWithTabs)
		{
			string returnVal = string.Empty;
			string textWithoutTabs = string.Empty;
			if (!string.IsNullOrEmpty(strWithTabs))
			{
				textWithoutTabs = strWithTabs.Replace("\t", " ");
				while (textWithoutTabs.IndexOf("  ") > 0)
				{
					textWithoutTabs = textWithoutTabs.Replace("  ", " ");
				}
				returnVal = textWithoutTabs.Trim();
			}
			return returnVal;
		}

		/// <summary>
		/// Accepts a member's description, read through GetEnumDescription on every call, or its
		/// digit string "0" to "7"; matching is exact and case-sensitive, and anything else gives
		/// Invalid.
		/// </summary>
		public static TrustTransactionTypes GetTrustTransactionTypeEnum(string transactionTypeName)
		{
			TrustTransactionTypes types = TrustTransactionTypes.Invalid;
			
			if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Deposit) || transactionTypeName == "0")
				types = TrustTransactionTypes.Deposit;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Disburse) || transactionTypeName == "1")
				types = TrustTransactionTypes.Disburse;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Refund) || transactionTypeName == "2")
				types = TrustTransactionTypes.Refund;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Transfer) || transactionTypeName == "3")
				types = TrustTransactionTypes.Transfer;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ApplyToInvoice) || transactionTypeName == "4")
				types = TrustTransactionTypes.ApplyToInvoice;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.PayToAccount) || transactionTypeName == "5")
				types = TrustTransactionTypes.PayToAccount;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ToAccountReversal) || transactionTypeName == "6")
				types = TrustTransactionTypes.ToAccountReversal;
			else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ToInvoiceReversal) || transactionTypeName == "7")
				types = TrustTransactionTypes.ToInvoiceReversal;
			
			return types;
		}

		/// <summary>
		/// Maps 0 to 7 to the same members as the string overload; any other value gives Invalid.
		/// </summary>
		public static TrustTransactionTypes GetTrustTransactionTypeEnum(int transactionTypeInt)
		{
			TrustTransactionTypes types = TrustTransactionTypes.Invalid;

			if (transactionTypeInt == 0)
				types = TrustTransactionTypes.Deposit;
			if (transactionTypeInt == 4)
				types = TrustTransactionTypes.ApplyToInvoice;
			if (transactionTypeInt == 1)
				types = TrustTransactionTypes.Disburse;
			if (transactionTypeInt == 2)
				types = TrustTransactionTypes.Refund;
			if (transactionTypeInt == 3)
				types = TrustTransactionTypes.Transfer;
			if (transactionTypeInt == 5)
				types = TrustTransactionTypes.PayToAccount;
			if (transactionTypeInt == 6)
				types = TrustTransactionTypes.ToAccountReversal;
			if (transactionTypeInt == 7)
				types = TrustTransactionTypes.ToInvoiceReversal;

			return types;
		}

        /// <summary>
        /// Reads the "Content Type" value from the extension's key under HKEY_CLASSES_ROOT, so the
        /// result depends on what the machine has registered; a missing or empty value falls back
        /// to the built-in table.
        /// </summary>
        public static string GetContentType(string filePath)
        {
            string contentType = string.Empty;
            string extension = Path.GetExtension(filePath);
            Microsoft.Win32.RegistryKey reg_key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);
            if (reg_key != null)
            {
                contentType = reg_key.GetValue("Content Type", string.Empty).ToString();
            }
            if (string.IsNullOrEmpty(contentType))
            {
                contentType = GetDefaultContentType(extension);
            }
            return contentType;
        }

        /// <summary>
        /// Lowercased lookup of a few document and archive extensions; anything else, including an
        /// empty extension, is application/octet-stream.
        /// </summary>
        private static string GetDefaultContentType(string extension)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                switch (extension.ToLower())
                {
                    case ".pdf":
                        return "application/pdf";
                    case ".doc":
                        return "application/msword";
                    case ".docx":
                        return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                    case ".xls":
                        return "application/vnd.ms-excel";
                    case ".xlsx":
                        return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    case ".zip":
                        return "application/zip";
                    case ".msg":
                        return "application/msg";
                }
            }
            return "application/octet-stream";
        }


		/// <summary>
		/// Trims slashes and backslashes at the join only, so "a/b/" and "/c" give "a/b/c". If
		/// either part is null or empty the other comes back unchanged.
		/// </summary>
		public static string UrlCombine(string url1, string url2)
		{
			if (string.IsNullOrEmpty(url1))
				return url2;

			if (string.IsNullOrEmpty(url2))
				return url1;

			url1 = url1.TrimEnd(new char[] { '/', '\\' });
			url2 = url2.TrimStart(new char[] { '/', '\\' });

			return string.Format("{0}/{1}", url1, url2);
		}

        /// <summary>
        /// True for 200 to 299 inclusive.
        /// </summary>
        public static bool IsSuccessStatusCode(HttpStatusCode statusCode)
        {
            return ((int)statusCode >= 200) && ((int)statusCode <= 299);
        }
        /// <summary>
        /// A negative amount prints as "-" before the positive amount in the culture's currency
        /// format, so it always has a leading minus instead of the culture's own negative pattern.
        /// </summary>
        public static string CurrencyDisplay(decimal value)
        {
            if (value < decimal.Zero)
            {
                return string.Format("-{0:C}", (value * -1));
            }

            return value.ToString("C");
        }


		/// <summary>
		/// Packs the values' text into separator-joined strings of at most maxLength characters,
		/// starting a new one when the next value would not fit. With maxLength 10, "abc" and
		/// "defg" make "abc,defg" (8), and "hij" would need 12, so it starts a second string. A
		/// value longer than maxLength throws, as does a null element on ToString; null input gives
		/// an empty list.
		/// </summary>
		public static ICollection<string> ConvertToCSVs<T>(
			IEnumerable<T> values, string separator = ",", int maxLength = 8000)
		{
			if (values == null)
				return new List<string>();

			List<string> csvItems = new List<string>();
			StringBuilder currentCsv = new StringBuilder();

			foreach (string value in values.Select(v => v.ToString()))
			{
				if (value.Length > maxLength)
					throw new Exception("Some values are longer than the max length");

				if ((currentCsv.Length + separator.Length + value.Length) > maxLength)
				{
					csvItems.Add(currentCsv.ToString());

					currentCsv.Clear();
				}

				if (currentCsv.Length > 0)
					currentCsv.Append(separator);

				currentCsv.Append(value);
			}

			if (currentCsv.Length > 0)
				csvItems.Add(currentCsv.ToString());

			return csvItems;
		}


		/// <summary>
		/// Decides in three stages: fixed itemType codes (1 and 3 to 6 give Label, 2 Selector, 1094
		/// URL, 23 ScheduledUsers), then the control type for address, lookup, phone, email and
		/// memo, then validation bits and the CLR type. Bit 4 or a Guid type forces Text, and bit 8
		/// turns a DateTime into DateTime rather than Date. Anything unmatched stays
		/// FieldType.Invalid.
		/// </summary>
		public static FieldType FieldTypeGet(
			int itemType, ItemCtrlType itemCtrlType, Type ctsType, int validation)
		{
			FieldType fieldType = FieldType.Invalid;

			switch (itemType)
			{
				case 1:
				case 3:
				case 4:
				case 5:
				case 6:
					return FieldType.Label;

				case 2:
					return FieldType.Selector;

				case 1094:
					return FieldType.URL;

				case 23:
					return FieldType.ScheduledUsers;

				default:
					if (itemCtrlType == ItemCtrlType.Address)
					{
						fieldType = FieldType.Address;
					}
					else if (itemCtrlType == ItemCtrlType.Lookup)
					{
						fieldType = FieldType.Lookup;
					}
					else if (itemCtrlType == ItemCtrlType.Phone)
					{
						fieldType = FieldType.PhoneNumber;
					}
					else if (itemCtrlType == ItemCtrlType.Email)
					{
						fieldType = FieldType.EmailAddress;
					}
					else if (itemCtrlType == ItemCtrlType.Memo)
					{
						fieldType = FieldType.Memo;
					}
					else
					{
						// Negative validation is read as no flags, so its sign bits cannot trigger
						// the 4 or 8 tests.
						if (validation < 0) validation = 0;

						if ((validation & 4) > 0 || ctsType == typeof(Guid))
						{
							fieldType = FieldType.Text;
						}
						else if (ctsType == typeof(string))
						{
							fieldType = FieldType.Text;
						}
						else if (ctsType == typeof(bool))
						{
							fieldType = FieldType.YesNo;
						}
						else if (ctsType == typeof(DateTime))
						{
							if ((validation & 8) > 0)
							{
								fieldType = FieldType.DateTime;
							}
							else
							{
								fieldType = FieldType.Date;
							}
						}
						else if (SchemaItem.IsNumeric(ctsType))
						{
							fieldType = FieldType.Numeric;
						}
					}
					return fieldType;
			}
		}


		/// <summary>
		/// Starts from the ParseString text and reformats only Numeric, Date and DateTime values.
		/// Numbers default to "N2", two decimals with group separators; dates to the culture's
		/// short date "d", or general "g" for DateTime. Unparseable values and other field types
		/// keep their text, and null becomes an empty string.
		/// </summary>
		public static string FormatFieldValue(FieldType fieldType, object value, string format = "")
		{
			string retVal = MesaUtilsBase.ParseString(value);

			bool validConversion = false;

			switch (fieldType)
			{
				case FieldType.Numeric:
					decimal decValue = ParseDecimal(value, out validConversion);

					if (validConversion)
					{
						if (!string.IsNullOrEmpty(format))
						{
							retVal = decValue.ToString(format);
						}
						else
						{
							retVal = decValue.ToString("N2");
						}
					}
					break;

				case FieldType.Date:
				case FieldType.DateTime:
					DateTime dateValue = ParseDate(value, ref validConversion);

					if (validConversion)
					{
						if (!string.IsNullOrEmpty(format))
						{
							retVal = dateValue.ToString(format);
						}
						else if (fieldType == FieldType.DateTime)
						{
							retVal = dateValue.ToString("g");
						}
						else
						{
							retVal = dateValue.ToString("d");
						}
					}
					break;
			}

			return retVal;
		}


		/// <summary>
		/// Builds ids shaped like GetFieldId(1, item) for six ObjectField members and two fixed
		/// item numbers; a new list is returned each call, so callers may change it.
		/// </summary>
		public static List<string> GetUserFieldIdsToSkip()
		{
			return new List<string>
			{
				string.Format("{0}:{1}", 1, (int)ObjectField.Status),
				string.Format("{0}:{1}", 1, (int)ObjectField.Class),
				string.Format("{0}:{1}", 1, (int)ObjectField.Created),
				string.Format("{0}:{1}", 1, (int)ObjectField.Modified),
				string.Format("{0}:{1}", 1, (int)ObjectField.Owner),
				string.Format("{0}:{1}", 1, (int)ObjectField.Creator),
				string.Format("{0}:{1}", 1, 1011),
				string.Format("{0}:{1}", 1, 1026)
			};
		}


		/// <summary>
		/// Joins the non-empty parts as "City, ST 12345": a comma only between city and state, a
		/// space before the zip. Without a city it gives "ST 12345"; with only city and zip, "City
		/// 12345".
		/// </summary>
		public static string GetCityStateZip(string city, string state, string zipcode)
		{
			StringBuilder cityStateZip = new StringBuilder();

			if (!string.IsNullOrEmpty(city))
			{
				cityStateZip.Append(city);
			}

			if (!string.IsNullOrEmpty(state))
			{
				if (cityStateZip.Length > 0)
					cityStateZip.AppendFormat(", {0}", state);
				else
					cityStateZip.Append(state);
			}

			if (!string.IsNullOrEmpty(zipcode))
			{
				if (cityStateZip.Length > 0)
					cityStateZip.AppendFormat(" {0}", zipcode);
				else
					cityStateZip.Append(zipcode);
			}

			return cityStateZip.ToString();
		}


		/// <summary>
		/// Item types 1 to 20 and 1026 count; 21 is excluded directly and 22 to 24 through
		/// IsVirtualField. So 5 gives true, 23 false and 25 false.
		/// </summary>
		public static bool IsObjectProperty(int itemType)
		{
			switch (itemType)
			{
				case 21:
					return false;

				case 1026:
					return true;

				default:
					if (IsVirtualField(itemType))
						return false;

					return (itemType >= 1
						&& itemType <= 24);
			}
		}


		public static bool IsVirtualField(int itemType)
		{
			switch (itemType)
			{
				case 22:
				case 23:
				case 24:
					return true;

				default:
					return false;
			}
		}


		/// <summary>
		/// Groups linked field types under 53, 58 or 7, the same three types
		/// FieldIdToReportingField treats as carrying a parent link; unlisted values give 0.
		/// </summary>
		public static int GetObjectTypeFromLinkedFieldType(int linkedFieldType)
		{
			switch (linkedFieldType)
			{
				case 1027:
				case 1028:
				case 1029:
				case 1030:
				case 1031:
				case 1032:
				case 1033:
				case 1395:
					return 53;

				case 1035:
				case 1036:
				case 1080:
				case 1396:
				case 5801:
				case 5802:
					return 58;

				case 1259:
					return 7;
			}

			return 0;
		}
	}
}
