/*
 * Static helpers used across the application, calling ParseInteger, ParseBoolean, ParseDate and
 * related Parse helpers throughout. They fall into loose groups: reading files into MesaFile
 * objects and writing them back, converting between images and byte arrays, converting boxed
 * values between types, launching processes and showing message boxes, reading and writing the
 * registry and playing sounds, and merging DataTable and DataSet contents. Many methods report
 * failure through a returned error string, a bool or a default value rather than by throwing. The
 * error-text helpers return an empty string for empty input, and ShowErrMsg skips empty text, so a
 * chain of them can end in no dialog at all. The class keeps no state of its own, only constants.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Collections;

using Microsoft.Win32;

using MesaUtilities;

using System.Collections.Generic;
using System.Web;

using GotDotNet.XPath;
using System.Text.RegularExpressions;
#endregion

namespace MesaUtilities
{
	public class MesaUtils : MesaUtilsBase
	{
        #region Constant Declarations

		public const string URLFILEPREFIX = "file:///";
		
		// Related error msgs.
		public const string DefaultTorlaroReminderSound = "CBReminder.wav";
		public const string ErrMsgMethodNotSupported = "Method not supported.";
		public const string ErrMsgInvalidApiInstance = "Invalid Torlaro Api instance.";
		public const string ErrMsgUserIsReadOnly = "User has read-only permission.";
		public const string ErrMsgInvalidMesaObjId = "Invalid Torlaro object id specified.";
		public const string ErrMsgInvalidMesaObj = "Invalid Torlaro object.";
		public const string ErrMsgInvalidMesaObjType = "Invalid Torlaro object type specified.";
        public const string StandardHeaderInfoMsg = "Torlaro";
        public const string StandardHeaderQuestionMsg = "Torlaro";
		
		public const string ClientApplicationName = "Torlaro Pro Edition";
		public const string ServerApplicationName = "Torlaro Server Configurator";
		
		/// <summary>
		/// Native winmm PlaySound, with the name marshalled as an ANSI string because of
		/// CharSet.Ansi. It is wrapped by PlaySoundFile and PlaySoundForApplication, which both
		/// swallow any exception from the call.
		/// </summary>
		[DllImport("winmm.dll", CharSet = CharSet.Ansi)]
		protected static extern int PlaySound(
			string lpszName,
			int hModule,
			int dwFlags
		);

        
        #endregion
		
		#region Public Properties
		
		public static int MaximumMesaObjNameSize
		{
			get
			{
				return 255; // This is what the database allows.
			}
		}

		#endregion

		#region Public Functions

		public MesaUtils()
		{
		}
		
		/// <summary>
		/// Keeps only the file-name part and places it in the directory returned by
		/// GetAssemblyDirectory(). For example, "C:\temp\a.txt" becomes "&lt;assembly
		/// directory&gt;\a.txt". An empty string gives an empty result, and a null argument throws
		/// on the Length check.
		/// </summary>
		public static string GetPath(string file)
		{
			string path = string.Empty;
			
			if(file.Length > 0)
			{
                file = Path.GetFileName(file);
                path = string.Format(@"{0}\{1}", GetAssemblyDirectory(), file);
			}
				
			return path;
		}

        #region DecodeUrlFilePath

        public static string DecodeUrlFilePath(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                string decodedFilePath = filePath.ToLower();

                if (decodedFilePath.StartsWith(URLFILEPREFIX))
                    decodedFilePath = decodedFilePath.Remove(0, URLFILEPREFIX.Length);

                decodedFilePath = HttpUtility.UrlDecode(decodedFilePath);
                decodedFilePath = decodedFilePath.Replace(@"/", @"\");

                return decodedFilePath;
            }
            else
                return string.Empty;
        }

        #endregion

        #region GetEmbeddedBitmap
		/// <summary>
		/// Looks up a manifest resource in the assembly that holds thisType's module, so fileName
		/// must be the full manifest resource name, not a disk file name. bmpRet is replaced, and
		/// true returned, only when that resource exists. Otherwise bmpRet keeps whatever the
		/// caller passed in.
		/// </summary>
		public static bool GetEmbeddedBitmap(string fileName, Type thisType, ref Bitmap bmpRet)
		{
			bool getBmp = false;
      
			if(null != thisType)
			{
				System.IO.Stream fileStream = thisType.Module.Assembly.GetManifestResourceStream(fileName);
        
				if(fileStream != null)
				{
					bmpRet = new Bitmap(fileStream);
					fileStream.Close();
					getBmp = true;
				}
			}
      
			return getBmp;
		}
		#endregion

        #region CtrlKeyPressed
        public static bool CtrlKeyPressed()
        {
            // Reads the live keyboard state rather than an event's. It is true whenever Ctrl is
            // down, even if Shift or Alt are also held.
            return (Control.ModifierKeys & Keys.Control) != 0;
        }

        #endregion

        #region InsideControl

        public static bool IsInsideControl(int X, int Y, Control ctrl)
        {
            // X and Y are in the control's own client coordinates. The range excludes 0 but
            // includes the full size: for a control 100 wide, X = 0 gives false and X = 100 gives
            // true.
            bool insideControl = (X > 0 && X <= ctrl.Size.Width && Y > 0 && Y <= ctrl.Size.Height);
            return insideControl;
        }

        #endregion

		#region Image Conversions

		public static Image ConvertSysArrayToImage(object itemValue)
		{
			Image imgRetVal = null; // default to nothing.

			// Failure is folded into a null return, so callers of this overload cannot tell a bad
			// byte array from a null input.
			ConvertSysArrayToImage(itemValue, out imgRetVal);

			return imgRetVal;
		}

		/// <summary>
		/// Call with itemValue as a byte[] and it will convert it to an Image object.
		/// </summary>
		public static bool ConvertSysArrayToImage(ref object itemValue)
		{
			Image imgRetVal = null; // default to nothing.

			bool success = ConvertSysArrayToImage(itemValue, out imgRetVal);
			// itemValue is replaced only on success, so on failure the caller still holds its
			// original value.
			if(success)
				itemValue = imgRetVal;

			return success;
		}

		public static bool ConvertSysArrayToImage(object itemValue, out Image imageValue)
		{
			bool retVal = false;

			imageValue = null;

			// Is it a byte[]
			if(itemValue is Array) // A safe normal check.
			{
				try
				{
					byte[] imageBytes = new byte[0];
					imageBytes = (byte[])itemValue;

					// The MemoryStream is left open. An Image loaded by FromStream keeps reading
					// from its stream for its lifetime, so disposing it here would break the
					// returned image.
					MemoryStream ms = new MemoryStream(imageBytes);
					imageValue = Image.FromStream(ms);
					retVal = true;
				}
				catch
				{
					retVal = false;
					imageValue = null;
				}
			}

			return retVal;
		}

		public static byte[] ConvertImageToSysArray(object itemValue)
		{
			byte[] retVal = null;
			// Returns null on any failure, including input that is neither an Image nor a usable
			// file path.
			ConvertImageToSysArray(itemValue, out retVal);
			return retVal;
		}

		/// <summary>
		/// Call with itemValue as an image object and it will convert it to a byte[].
		/// </summary>
		public static bool ConvertImageToSysArray(ref object itemValue)
		{
			byte[] sysArray = null; // default to nothing.

			bool success = ConvertImageToSysArray(itemValue, out sysArray);
			// As with the image overload, itemValue is swapped to the byte array only on success.
			if(success)
				itemValue = sysArray;

			return success;
		}

		/// <param name="itemValue">Image or FileName.</param>
		public static bool ConvertImageToSysArray(object itemValue, out byte[] sysArray)
		{
			bool retVal = false;
			Image imageValue = itemValue as Image;
			Stream ms = null;

			sysArray = null; // default to nothing.

			// An Image is always re-encoded as JPEG, whatever its source format. The bytes
			// therefore differ from the original file, and any transparency is lost.
			if(imageValue != null)
			{
				ms = new MemoryStream();
				imageValue.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
			else
			{
				// A string argument is treated as a file path, and the file's raw bytes are
				// returned unchanged with no image decoding.
				string imagePathManifest = (itemValue as string);

				if(!string.IsNullOrEmpty(imagePathManifest))
					ms = new FileStream(imagePathManifest, FileMode.Open);
			}

			try
			{
				// When itemValue is neither an Image nor a non-empty string, ms is still null
				// here. Reading its Length throws inside the try, and the catch returns false with
				// sysArray null.
				byte[] imageBytes = new byte[ms.Length];
				// Image.Save leaves the stream positioned at its end, so it must be rewound before
				// reading or nothing would be copied.
				ms.Position = 0;
				ms.Read(imageBytes, 0, Convert.ToInt32(ms.Length));
				sysArray = imageBytes;
				retVal = true;
			}
			catch
			{
				sysArray = null;
				retVal = false;
			}
			finally
			{
				// Disposes whichever stream was used, the in-memory JPEG or the opened file, on
				// success and failure alike.
				if(ms != null)
					ms.Dispose();
			}

			return retVal;
		}

		#endregion

		//-------------------------------------------------------------------------
		public static bool ExtensionIsExecutable (string extension)
		{
			bool extensionIsExecutable = false;
      
			// Expects the extension with its leading dot, as Path.GetExtension returns it. The
			// match ignores case, so ".EXE" is true but "exe" without a dot is false.
			switch (extension.ToLower())
			{
				case ".exe" :
				case ".com" :
				case ".bat" :
				case ".cmd" :
				case ".pif" :
				case ".vbs" :
					extensionIsExecutable = true;
					break;
			}
      
			return extensionIsExecutable;
		}

		#region FileExistsWithSize

		//-------------------------------------------------------------------------
		public static bool FileExistsWithSize(string fullFilePath)
		{
			long fileSize = 0;
			// Same check as the overload below, with the file size thrown away.
			return FileExistsWithSize(fullFilePath, ref fileSize);
		}

		#endregion

		#region FileExistsWithSize

		//-------------------------------------------------------------------------
		public static bool FileExistsWithSize(string fullFilePath, ref long fileSize)
		{
			bool existsWithSize = false;

			try
			{
				// For a missing file, reading Length throws FileNotFoundException, which the empty
				// catch absorbs, so the result is false and fileSize keeps its earlier value. An
				// existing empty file sets fileSize to 0 and also returns false.
				FileInfo fi = new FileInfo(fullFilePath);
				fileSize = fi.Length;
				existsWithSize = fi.Exists && (fi.Length > 0);
			}
			catch
			{
			}
			
			return existsWithSize;
		}

		#endregion

		public static bool DirExists(string directoryPath)
		{
			return Directory.Exists(directoryPath);
		}

		#region GetMemoryStream

		/// <summary>
		/// Writes contents as UTF-8 through a StreamWriter and returns the MemoryStream positioned
		/// at its end, so a caller must seek to 0 before reading. The writer is flushed but never
		/// disposed, because disposing it would close the stream being returned. Empty contents
		/// return null, and null contents throw.
		/// </summary>
		public static System.IO.MemoryStream GetMemoryStream(string contents)
		{
			MemoryStream loadStream = null;
			
			StreamWriter loadWriter = null;

			if(contents.Length == 0)
			    return null;
			
			try
			{
			    loadStream = new MemoryStream();
                
			    loadWriter = new StreamWriter(loadStream);
			    loadWriter.BaseStream.Seek(0, SeekOrigin.End);
			    loadWriter.Write(contents);
			    loadWriter.Flush();
			}
			catch
			{
			    loadStream = null;
			}

			return loadStream;
        }
        
        #endregion

		#region FileWrite

		/// <summary>
		/// returns an empty string if was successful or the error message if it failed.
		/// </summary>
		public static string FileWrite(string filePath, MesaFile mesaFile)
		{
			// Returns an empty string on success or the exception message on failure.
			// FileMode.Create truncates any existing file. When FileContentsUTF is empty, the file
			// is neither created nor touched and the result is still empty.
			string error = string.Empty;
			FileStream loadStream = null;
			
			if (filePath.Length == 0)
				return "ERROR:  Empty file path specified.  Nothing done.";

			try
			{
				if (mesaFile.FileContentsUTF.Length > 0) 
				{
					loadStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
					
					byte[] data = null;

					// Base64Format takes precedence: those contents are decoded even if Encrypted
					// or Compressed is set. Plain UTF-8 bytes are written only when the file is
					// neither encrypted nor compressed.
					if (mesaFile.Base64Format)
					{
						// The FileContentsUTF property is encoded in base64
						data = Convert.FromBase64String(mesaFile.FileContentsUTF);
					}
					else if (!mesaFile.Encrypted && !mesaFile.Compressed)
					{
						data = Encoding.UTF8.GetBytes(mesaFile.FileContentsUTF);
					}

					if (data.Length > 0)
						loadStream.Write(data, 0, data.Length);
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				// Closing in finally releases the file handle even when base64 decoding or the
				// write throws.
				if (loadStream != null)
					loadStream.Close();
			}

			return error;
		}

        /// <summary>
		/// Append to the same file specified.
		/// </summary>
		public static void FileWriteAppend(string filePath, MesaFile mesaFile)
		{
			// Unlike FileWrite, this overload reports problems by throwing rather than by
			// returning a message.
			if(string.IsNullOrEmpty(filePath))
				throw new Exception("Empty file path specified.  Nothing done.");
			
            if (mesaFile.FileContents_Bytes.Length > 0)
            {
                using (FileStream loadStream = new FileStream(filePath, FileMode.Append))
                {
                    // Writes numberofUncompressedBytes bytes, not the whole array, so that count
                    // must not exceed FileContents_Bytes.Length or Write throws. FileMode.Append
                    // creates the file if it does not exist.
                    loadStream.Write(mesaFile.FileContents_Bytes, 0, mesaFile.numberofUncompressedBytes);
                }
            }
		}

		#endregion

		#region OpenExistingFile

		public static void OpenExistingFile(string filePath)
		{
			// An empty path and a missing file each throw with their own user-facing text before
			// any launch is tried. A launch failure is rethrown wrapped, with the original as
			// InnerException.
			if(filePath.Length == 0)
			{
				throw new Exception("The specified file is missing.\n\nPlease enter a valid filename to continue.");
			}
				
			if(!System.IO.File.Exists(filePath))
			{
				throw new Exception("The specified file was not found.  Unable to open the file.");
			}
			
			try
			{
				// On Unix Mono's shell execute does not hand a document to the desktop's opener
				bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
				Process process = new Process();
				// On Windows the shell opens the document with its associated application. On Unix
				// xdg-open is run directly, with the path quoted so spaces stay in one argument.
				// The method returns without waiting for the launched process.
				process.StartInfo.UseShellExecute = !unix;
				process.StartInfo.FileName = unix ? "xdg-open" : filePath;
				process.StartInfo.Arguments = unix ? "\"" + filePath + "\"" : string.Empty;
				process.Start();
			}
			catch (Exception ex)
			{
				string error = string.Format("Unable to open the specified file, '{0}'", filePath);
				throw new Exception(error, ex);
			}
		}

		#endregion

		#region ShellExecProcess

		/// <summary>
		/// execInfo may be a document, an executable or a URL, since the shell resolves it. Returns
		/// an empty string on success or a formatted message that includes the exception text. A
		/// null execInfo throws on the Length check.
		/// </summary>
		public static string ShellExecProcess(string execInfo, string startInfoArguments)
		{
			string errMsg = string.Empty;
			if(execInfo.Length == 0)
			{
				errMsg = "ERROR:  The specified item to open is missing.  Unable to perform the action.";
			}
			else
			{
				try
				{
					Process process = new Process();
					process.StartInfo.UseShellExecute = true;
					process.StartInfo.FileName = execInfo;
                    process.StartInfo.Arguments = startInfoArguments;
					process.Start();
				}
				catch (Exception ex)
				{
					errMsg = string.Format("ERROR: Unable to execute the specified item, '{0}'.\n\nReason: {1}", execInfo, ex.Message);
				}
			}
			
			return errMsg;
		}

		#endregion

		public static void VisitWebPage(string URL)
		{
			// Converts ShellExecProcess's error string into an exception for callers that expect
			// throwing behaviour.
			string error = ShellExecProcess(URL, string.Empty);
			if(!string.IsNullOrEmpty(error))
				throw new Exception(error);
		}

		public static bool PerformValueConversion(ref object itemValue, Type conversionType, object defaultVal)
		{
			// Leaves itemValue untouched when it is null, when conversionType is null, or when the
			// type already matches. Otherwise it tries VerifyItemValueType first and falls back to
			// Convert.ChangeType only if that reports an error. If the fallback throws, itemValue
			// becomes defaultVal and false is returned. Target types that VerifyItemValueType does
			// not handle, such as String, come back with no error and no change. For example, a
			// boxed int 5 requested as string stays an int and the result is true.
			bool reval = true;

			if(itemValue != null && null != conversionType && itemValue.GetType() != conversionType)
			{
				try
				{
					bool changed = false;
					string error = VerifyItemValueType(ref itemValue, Type.GetTypeCode(conversionType), ref changed);
					if(error.Length > 0)
						itemValue = System.Convert.ChangeType(itemValue, conversionType);

					reval = true;
				}
				catch
				{
					itemValue = defaultVal;
					reval = false;
				}
			}

			return reval;
		}

		public static bool PerformValueConversion(ref object itemValue, Type conversionType)
		{
			bool reval = true;

			if(itemValue != null && null != conversionType && itemValue.GetType() != conversionType)
			{
				try
				{
                    bool changed = false;

					// int, long and short targets all go through ParseInteger. When it reports a
					// change, the stored value is a boxed int even if long or short was requested.
					if(conversionType == typeof(int) || conversionType == typeof(long) || conversionType == typeof(short))
					{
						int intVal = ParseInteger(itemValue, ref changed);
						if(changed)
							itemValue = intVal;
					}
                    else if(conversionType== typeof(Guid))
                    {
                        Guid guidVal = ParseGuid(itemValue, ref changed);
                        if (changed)
                            itemValue = guidVal;
                    }
					else if(conversionType == typeof(double))
					{
						double dblVal = ParseDouble(itemValue, out changed);
						if(changed)
							itemValue = dblVal;
					}
					else if(conversionType ==  typeof(decimal))
					{
						decimal decVal = ParseDecimal(itemValue, out changed);
						if(changed)
							itemValue = decVal;
					}
					else if(conversionType == typeof(DateTime))
					{
						DateTime dateVal = ParseDate(itemValue, ref changed);
						if(changed)
							itemValue = dateVal;
					}
					else if(conversionType == typeof(bool))
					{
						bool boolVal = ParseBoolean(itemValue, ref changed);
						if(changed)
							itemValue = boolVal;
					}
					else if(conversionType == typeof(string))
					{
						// Strings are always produced through ParseString, so changed is forced
						// true and the ChangeType fallback is never used for them.
						itemValue = ParseString(itemValue);
                        changed = true;
					}

                    // Any target type not handled above, or a parse that reported no change, falls
                    // back to Convert.ChangeType. If that throws, the catch returns false and
                    // itemValue keeps its value, because this overload has no default to
                    // substitute.
                    if(!changed)
                        itemValue = System.Convert.ChangeType(itemValue, conversionType);

					reval = true;
                }
				catch
				{
					reval = false;
				}
			}

			return reval;
		}

		/// <param name="destTypeCode">TypeCode</param>
		/// <param name="changed">True if type was swapped.  False, if already of same type.</param>
		public static string VerifyItemValueType(ref object itemValue, TypeCode destTypeCode, ref bool changed)
		{
			// Returns an empty string on success or a message on failure. changed is true only
			// when itemValue was actually replaced. Destination codes outside the numeric, Boolean
			// and DateTime cases fall through the switch with no error and changed false. A null
			// itemValue makes GetType throw, which becomes an error message.
			string error = string.Empty;
			changed = false;

			try
			{
				// Do we even need to swap, ie. are they both the same type?
				if(Type.GetTypeCode(itemValue.GetType()) == destTypeCode)
					return error; // nothing to do here.

				switch(destTypeCode)
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						// Is it possible the number was stored as type string?
						try
						{
							// Handles numbers stored as strings; for example, "12" with
							// TypeCode.Int32 becomes a boxed int 12.
							itemValue= Convert.ChangeType(itemValue, destTypeCode);
							changed = true;
						}
						catch 
                        {
                            // Boolean text is mapped to 0 or 1 before retrying as a decimal. For
                            // example, "True" to Int32: ChangeType throws FormatException,
                            // itemValue becomes 1, and ParseDecimal then yields decimal 1. The
                            // stored value is a decimal here, not the requested integer type.
                            if ("false" == itemValue.ToString().ToLower())
                                itemValue = 0;
                            else if ("true" == itemValue.ToString().ToLower())
                                itemValue = 1;
                                
							bool error2;
							decimal decVal = ParseDecimal(itemValue, out error2);
							// The out flag from ParseDecimal is treated as success. When it is
							// true the parsed decimal is kept; when it is false the original
							// ChangeType exception is rethrown.
							if(error2)
							{
								itemValue = decVal;
								changed = true;
							}
                            else
                            {
                                // The rethrow reaches the outer catch, which turns it into the
                                // "Unable to convert type" message.
                                throw;
                            }

						}
						break;
					case TypeCode.Boolean:
						// Booleans are always replaced by ParseBoolean's result, so changed is
						// true even when the text was not a recognizable boolean.
						itemValue = ParseBoolean(itemValue);
						changed = true;
                        
						break;
					case TypeCode.DateTime:
						itemValue = ParseDate(itemValue);
						
                        // DateTime.MinValue from ParseDate is the failure marker. itemValue is
                        // left holding MinValue and the error text is returned.
                        if (DateTime.MinValue == (DateTime)itemValue)
							error = "Invalid date format.  Unable to update a date value.";
						else
							changed = true;
						
                        break;

				}
			}
			catch(Exception ex)
			{
				error = string.Format("Unable to convert type to system specified type, {0}.  Reason: {1}", destTypeCode.ToString(), ex.Message);
			}

			return error;
		}

		/// <summary>
		/// Copy all the file attributes over too.
		/// </summary>
		public static string CopyFileWithSameTime(string fullFilePath, string newFullFileName)
		{
			// File.Copy does not overwrite, so an existing target throws and its message is
			// returned without touching the target. The three timestamps are then copied from the
			// source so the copy shows the same creation, write and access times. Returns an empty
			// string on success.
			string errMsg = string.Empty;

			try
			{
				File.Copy(fullFilePath, newFullFileName);

				if(File.Exists(fullFilePath) && File.Exists(newFullFileName))
				{
					File.SetCreationTime(newFullFileName, File.GetCreationTime(fullFilePath));
					File.SetLastWriteTime(newFullFileName, File.GetLastWriteTime(fullFilePath));
					File.SetLastAccessTime(newFullFileName, File.GetLastAccessTime(fullFilePath));
				}

			}
			catch(Exception ex)
			{
				errMsg = ex.Message;
			}

			return errMsg;
		}

		//-------------------------------------------------------------------------
		public static void EventLogMsg(string msg, MesaMsgErrorLevel msgSeverity)
		{
            // Empty messages are ignored, and every exception is swallowed so logging can never
            // break the caller. The event source is registered on first use, which needs
            // administrative rights. Without them the write is silently skipped.
            if (msg.Length < 1) return;
			try
			{
				string catSource = "MesaCRM";
				EventLog appLog = new EventLog();

				if(! EventLog.SourceExists(catSource))
					EventLog.CreateEventSource(catSource, "MesaCRMLog");

				// Error is also the fallback for any MesaMsgErrorLevel value not listed in the
				// switch.
				EventLogEntryType severity = EventLogEntryType.Error;

				switch(msgSeverity)
				{
					case MesaMsgErrorLevel.Error:
						severity = EventLogEntryType.Error;
						break;
					case MesaMsgErrorLevel.Warning:
						severity = EventLogEntryType.Warning;
						break;
					case MesaMsgErrorLevel.Information:
						severity = EventLogEntryType.Information;
						break;
				}

				appLog.Source = catSource;
				appLog.WriteEntry(msg, severity);
			}
			catch
			{
			}
		}

		
		#region PackageUpload functions

		public static string PackageUpload(ref MesaFile mesaFile)
		{
			// Default overload: always loads the file contents in addition to the metadata.
			return PackageUpload(ref mesaFile, true);
		}

		//-------------------------------------------------------------------------
		public static string PackageUpload(ref MesaFile mesaFile, bool LoadFile)
		{
			// Only a file that exists and is non-empty passes this check. FileSize is filled as a
			// side effect of the same check.
			long fileSize = 0;
			if(! MesaUtils.FileExistsWithSize(mesaFile.FilePathAndName, ref fileSize))
			{
				return "ERROR:  Missing or zero length file.  Unable to package the file to upload to the Mesa server.";
			}

			mesaFile.FileSize = fileSize;
			string retError = string.Empty;
			// The timestamps are reset to MinValue first, so they stay MinValue whenever loading
			// fails or throws.
			mesaFile.Created = System.DateTime.MinValue;
			mesaFile.Modified = System.DateTime.MinValue;
			mesaFile.Accessed = System.DateTime.MinValue;

			try
			{
				if(LoadFile)
				{
					// rawFileData is false here, so the file's Base64Format flag decides the
					// encoding inside GetFileContents.
					retError = GetFileContents(ref mesaFile, false);
				}

				// The GetFileContents() will return with =>
				// Unable to find the specified file, 'c:\journals\notes\test123.txt'.
				if(retError.Length == 0)
				{
					// Metadata is read only after the contents loaded without error. When LoadFile
					// is false, retError stays empty and the metadata is still filled.
					mesaFile.Created = File.GetCreationTime(mesaFile.FilePathAndName);
					mesaFile.Modified = File.GetLastWriteTime(mesaFile.FilePathAndName);
					mesaFile.Accessed = File.GetLastAccessTime(mesaFile.FilePathAndName);

					// This is an enumeration of flags
					FileAttributes faFileAttributes = File.GetAttributes(mesaFile.FilePathAndName);

					// FileAttributes is a flags enum, stored as its integer value, so combinations
					// such as ReadOnly | Archive survive the cast.
					mesaFile.FileAttributes = (int)faFileAttributes;
				}
			}
			catch (Exception ex)
			{
				retError = ex.Message;
			}
	
			return retError;
		}

		/// <param name="rawFileData">Makes no base64 encoding to contents.</param>
		/// <returns>error msg string</returns>
		public static string GetFileContents(ref MesaFile mesaFile, bool rawFileData)
		{
			// Returns an empty string on success or a user-facing error. The whole file is read
			// into memory in one array, and the int casts limit it to 2 GB.
			string retError = string.Empty;

			if(mesaFile.FilePathAndName.Length == 0)
			{
				retError = "ERROR:  The specified file is missing.\n\nPlease enter a valid filename to continue.";
			}
			else if(!MesaUtils.FileExistsWithSize(mesaFile.FilePathAndName))
			{
				retError = "ERROR:  Missing or zero length file.  Unable to package the file to upload to the Mesa server.";
			}
			else
			{
				try
				{
					FileStream loadStream = new FileStream(mesaFile.FilePathAndName, FileMode.Open, FileAccess.Read);
					byte[] data = new byte[(int)loadStream.Length];
					loadStream.Read(data, 0, (int)loadStream.Length);
					loadStream.Close();
					// Objects whose MesaObjType is 16 are always stored as UTF-8 text, overriding
					// both rawFileData and Base64Format.
					if(16 == mesaFile.MesaObjType)
						rawFileData = true;

                    // Base64 is used only when raw data was not requested and the file is marked
                    // Base64Format. Every other case decodes the bytes as UTF-8 text.
                    if (!rawFileData && mesaFile.Base64Format)
                        mesaFile.FileContentsUTF = Convert.ToBase64String(data);
                    else
                        mesaFile.FileContentsUTF = Encoding.UTF8.GetString(data);
				}
				catch (Exception ex)
				{
					retError = string.Format("ERROR: Unable to open the specified file, '{0}'.\n\nReason: {1}", mesaFile.FilePathAndName, ex.Message);
				}
			}

			return retError;
		}

		#endregion

		#region GetSafeColor

		/// <summary>
		/// Tries three ways in order and stops at the first that works. Any exception leaves
		/// Color.Empty as the result.
		/// </summary>
		public static Color GetSafeColor(int colorVal)
		{
			Color color = Color.Empty;
			bool gotColor = false;

			try
			{
				if(!gotColor)
				{
					// A color built by FromArgb is not flagged as known, so in practice the enum
					// search below decides whether a named color is returned.
					color = Color.FromArgb(colorVal);
					gotColor = color.IsKnownColor;
				}

				if(!gotColor)
				{
					Color colTest;
					int colIntTest = 0;
					Array colVals = Enum.GetValues(typeof(KnownColor));

					// Returns the first KnownColor, in enum order, whose current ARGB equals
					// colorVal. That can be a system color such as ControlText, whose value
					// follows the active theme.
					foreach(KnownColor kc in colVals)
					{
						colTest = Color.FromKnownColor(kc);
						colIntTest = colTest.ToArgb();

						if(colorVal == colIntTest)
						{
							color = colTest;
							gotColor = true;
							break;
						}
					}
				}

				if(!gotColor)
				{
					int colorInt = colorVal;

                    // The fallback drops the alpha byte and builds an opaque color from the RGB
                    // bytes. For example, 0x00FF8000 gives red 255, green 128 and blue 0, an
                    // opaque orange, even though its alpha was 0.
                    int red = (colorInt & 0xFF0000) >> 16;
					int green = (colorInt & 0xFF00) >> 8;
					int blue = (colorInt & 0xFF);

					color = System.Drawing.Color.FromArgb(red, green, blue);
					gotColor = true;
				}
			}
			catch
			{
			}

			return color;
		}
		#endregion

		#region HandleExceptionReturnMsg

		public static string HandleExceptionReturnMsg(string functionName, Exception ex) 
		{
			string error = string.Empty;

			// A null exception still yields text, so callers always get something to show.
			if (ex == null)
				return "Unexpected exception occurred.";

			// A cancelled-request message yields an empty string, and ShowErrMsg shows nothing for
			// empty text. Any other message becomes "ERROR:  Unable to execute <functionName>."
			// followed by a blank line and "Reason: ...".
			if (ex.Message.IndexOf("request was canceled") > -1) 
			{
				// Call back complete error message that gets fired unnecessarily in Browse.
			} 
			else 
			{
				error = FormatErrorMsg(string.Format("Unable to execute {0}.", functionName), ex.Message);
			}
          
			return error;
		}
		#endregion

		#region FormatErrorMsg

		/// <summary>
		/// Backwards compatible with old way of showing error msgs.
		/// </summary>
		public static string FormatErrorMsg(Exception ex)
		{
			string formattedMsg = string.Empty;

			// A null exception gives an empty string. Only the first InnerException level is
			// included, after a blank line.
			if (ex != null)
			{
                if (ex.InnerException == null)
                {
                    formattedMsg = string.Format("ERROR:  {0}", ex.Message);
                }
                else
                {
                    formattedMsg = string.Format("ERROR:  {0}{1}{1}Reason: {2}", ex.Message, System.Environment.NewLine, ex.InnerException.Message);
                }
			}

			return formattedMsg;
		}

		public static string FormatErrorMsg(string error, string reason)
		{
			// An empty error returns empty even when a reason is given. For example, ("Save
			// failed", "Disk full") gives "ERROR:  Save failed", two line breaks, then "Reason:
			// Disk full".
			if (error.Length == 0)
			{
				return string.Empty;
			}

			return string.Format("ERROR:  {0}{1}{1}Reason: {2}", error, System.Environment.NewLine, reason);
		}

		public static string FormatErrorMsg(string error)
		{
			if (error.Length == 0)
			{
				return string.Empty;
			}

			return string.Format("ERROR:  {0}", error);
		}

		public static void ShowErrMsg(string msg)
		{
            // The dialog title depends on which host executable loaded this code, matched by the
            // end of its lower-cased path. Any other host keeps the default title.
            string title = StandardHeaderInfoMsg + " Error"; // Default.

            string appName = Application.ExecutablePath.ToLower().Trim(); 
      
            if (appName.EndsWith("outlook.exe"))
                title = StandardHeaderInfoMsg + " Outlook Add-In Error";
            else if (appName.EndsWith("torlaro.exe"))
                title = StandardHeaderInfoMsg + " Client Error";
            else if (appName.EndsWith("serverconfigurator.exe"))
                title = StandardHeaderInfoMsg + " Server Configurator Error";
            else if (appName.EndsWith("aspnet_wp.exe"))
                title = StandardHeaderInfoMsg + " Server Error";
			
			// An empty message shows no dialog. This is what lets the empty results from the
			// FormatErrorMsg and HandleExceptionReturnMsg helpers pass through silently.
			if (msg.Length > 0)
				MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);			
		}

		#endregion

		#region ShowFormatedErrMsg

		/// <summary>
		/// Error and reason.
		/// </summary>
		public static void ShowFormatedErrMsg(string msg)
		{
			// Will return an empty string if the msg is empty.
			ShowErrMsg(FormatErrorMsg(msg));
		}

		public static void ShowFormatedErrMsg(string error, string reason)
		{
			// Shows nothing when error is empty, whatever the reason text is.
			ShowErrMsg(FormatErrorMsg(error, reason));
		}

		#endregion

		#region ShowMsgBoxQuestionYesNo
		public static DialogResult ShowMsgBoxQuestionYesNo(string msg)
		{
			return MessageBox.Show(msg, StandardHeaderQuestionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

        public static DialogResult ShowMsgBoxQuestionYesNo(string msg, IWin32Window parent)
        {
            // Passing an owner window keeps the dialog modal to that window instead of to the
            // active one.
            return MessageBox.Show(parent, msg, StandardHeaderQuestionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
		#endregion

		#region ShowMsgBoxQuestionYesNoCancel
		public static DialogResult ShowMsgBoxQuestionYesNoCancel(string msg)
		{
			return MessageBox.Show(msg, StandardHeaderQuestionMsg, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}
		#endregion

		#region ShowMsgBoxQuestionOKCancel
		public static DialogResult ShowMsgBoxQuestionOKCancel(string msg)
		{
			return MessageBox.Show(msg, StandardHeaderQuestionMsg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
		}
		#endregion

		#region ShowInfoMsg

		public static void ShowInfoMsg(string msg)
		{
			MessageBox.Show(msg, StandardHeaderInfoMsg, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#endregion ShowInfoMsg

		public static bool PlaySoundFile(string fileName)
		{
			bool success = false; // default to unsuccessful.

			try
			{
				// Nothing is played for a path that does not exist. Success is reported only when
				// the native call returns 0, and any exception from the call also gives false.
				if(File.Exists(fileName))
				{
					// Play Windows sound from file.
					int retVal = PlaySound(fileName, 0, 3);
					success = (retVal == 0);
				}
			}
			catch
			{}

			return success;
		}

		public static bool PlaySoundForApplication(string applictionSoundName)
		{
			bool success = false; // default to unsuccessful.

			try
			{
				// Play the user's special Torlaro sound.
				int retVal = PlaySound(applictionSoundName, 0, 131);
				success = (retVal == 0);
			}
			catch
			{}

			return success;
		}
    
        public static string GetDateTimeFormatted(DateTime dt)
        {
            // Uses the current culture's short date and short time patterns, joined by one space.
            return dt.ToShortDateString() + " " + dt.ToShortTimeString();
        }

        public static string GetRelatedObjectTableName(Guid mesaObjId)
        {
            // A Guid formats as 36 lowercase characters with hyphens, so every object gets its own
            // table name with the same fixed prefix.
            return string.Format("parentrelatedobjects_{0}", mesaObjId);
        }

        public static int RetrieveToolId(string toolKey)
        {
            // Returns -1 when there is no underscore, or when the underscore is the last
            // character: "tool_" gives -1, and "tool_12" parses "12" to 12.
            int id = -1;

            int firstUnderscore = toolKey.IndexOf("_", 0);
            if (firstUnderscore >= 0 && firstUnderscore < toolKey.Length - 1)
            {
                id = ParseInteger(toolKey.Substring(firstUnderscore + 1), 0);
            }

            return id;
        }

        public static void RetrieveToolId(string toolKey, ref int id, ref int subId)
        {
            // Trace for "menu_5_2": the first underscore is at 4 and the second at 6, so id parses
            // "5" and subId parses "2". "menu_5" gives id 5 and subId 0. With no usable
            // underscore, id and subId keep the values passed in.
            int firstUnderscore = toolKey.IndexOf("_", 0);
            if (firstUnderscore >= 0 && firstUnderscore < toolKey.Length - 1)
            {
                int secondUnderscore = toolKey.IndexOf("_", firstUnderscore + 1);
                if (secondUnderscore >= 0 && secondUnderscore < toolKey.Length - 1)
                {
                    id = ParseInteger(toolKey.Substring(firstUnderscore + 1, secondUnderscore - firstUnderscore - 1), 0);
                    subId = ParseInteger(toolKey.Substring(secondUnderscore + 1), 0);
                }
                else
                {
                    id = ParseInteger(toolKey.Substring(firstUnderscore + 1), 0);
                    subId = 0; // Normally this would be the case when specifying the actual type, etc.
                }
            }
        }

        /// <summary>
        /// Verify that the parameter is valid and has changes.
        /// </summary>
        public static bool ValidNameTypeChange(NameGuidTypeChange nameTypeChange, NameGuidTypeChanges change1, params NameGuidTypeChanges[] changes)
        {
            // The change counts as valid only when the object is non-null, its NameType has a
            // non-empty GuidId, Changes is positive, and every listed change flag is set. The loop
            // stops at the first flag HasChanged rejects.
            bool validChange1 = false;

            if (nameTypeChange != null)
            {
                if (nameTypeChange.NameType != null && 
                    nameTypeChange.NameType.GuidId != Guid.Empty &&
                    nameTypeChange.Changes > 0)
                {
                    validChange1 = true;
                }

                if (validChange1)
                {
                    validChange1 = nameTypeChange.HasChanged(change1);

                    for (int i = 0; changes != null && i < changes.Length && validChange1; i++)
                        validChange1 = nameTypeChange.HasChanged(changes[i]);
                }
            }

            return validChange1;
        }

        public static bool IsNumber(string test)
        {
            // Char.IsNumber accepts any Unicode numeric character, not only 0-9. A sign or decimal
            // point makes the result false, and an empty string returns true.
            for (int i = 0; i < test.Length; i++)
            {
                if (!Char.IsNumber(test[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsNumber(object value)
        {
            // Only boxed numeric primitives count. Numeric strings, chars and booleans all give
            // false.
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        public static bool IsNumber(string test, out int number)
        {
            bool isNumber = false;
            number = 0;

            isNumber = IsNumber(test);
            // number is parsed only when every character passed IsNumber; otherwise it stays 0.
            if (isNumber)
                number = ParseInteger(test, 0);
            
            return isNumber;
        }

        public static void ConvertDateObject(ref object dateObject, bool local)
        {
            // DateTime.MinValue from ParseDate means the value could not be read, and the object
            // is then left unchanged. ToLocalTime treats an Unspecified kind as UTC, and
            // ToUniversalTime treats it as local time.
            DateTime dateTime = ParseDate(dateObject);

            if (!dateTime.Equals(DateTime.MinValue))
            {
                if (local)
                    dateObject = dateTime.ToLocalTime();
                else
                    dateObject = dateTime.ToUniversalTime();
            }
        }

        public static void ConvertDateObject(ref string dateString, bool local)
        {
            object dateObject = dateString;
            ConvertDateObject(ref dateObject, local);
            // After a successful conversion the string is re-rendered by DateTime.ToString in the
            // current culture. An unparseable string comes back as it was.
            dateString = dateObject.ToString();
        }

        public static int FindNextId(int minimunId, DataTable dataTable, string colName)
        {
            int nextID = minimunId; // We will start with at least one;
            DataRow[] drs = null;
            bool breakOutOfLoop = false;
            string filter = string.Empty;

            do
            {
                // Probes one candidate per Select call until one is missing. For ids 1, 2 and 4
                // with minimum 1, it tries 1 (found), 2 (found), then 3 (absent) and returns 3.
                // Brackets let colName contain spaces.
                filter = string.Format("[{0}] = '{1}'", colName, nextID);
                drs = dataTable.Select(filter);

                if (drs.Length != 0)
                {
                    nextID++;
                }
                else
                {
                    breakOutOfLoop = true;
                }
            } while (!breakOutOfLoop);

            return nextID;
        }

        public static int FindNextId(int minimunId, DataRow[] drs, string colName)
        {
            bool nextSequenceFound = false;
            int nextID = minimunId; // We will start with at least one.
            do
            {
                nextSequenceFound = false;
                for (int i = 0; i < drs.Length; i++)
                {
                    if (nextID == ParseInteger(drs[i][colName], -1))
                    {
                        nextID++;
                        nextSequenceFound = true;
                        break;
                    }
                }
            } while (nextSequenceFound);

            return nextID;
        }
        
        #region XML Functions

        public static XmlElement GetChildNode(XmlElement node, string name)
        {
            // Returns the first direct child element with this name, ignoring any name attribute.
            return GetChildNode(node, name, string.Empty);
        }

        public static XmlElement GetChildNode(XmlElement node, string name, string nameValue)
        {
            XmlElement childNode = null;
            XmlElement currentChild = null;

            try
            {
                // Searches only direct children, not descendants. It matches the element's
                // qualified Name, prefix included, and when nameValue is given, also an exact,
                // case-sensitive "name" attribute. A null node throws inside the try and yields
                // null.
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    currentChild = node.ChildNodes[i] as XmlElement;

                    if (currentChild != null)
                    {
                        if (currentChild.Name == name)
                        {
                            if (nameValue.Length == 0)
                            {
                                childNode = currentChild;
                            }
                            else
                            {
                                XmlAttribute existingName = currentChild.Attributes["name"];
                                if (existingName != null && existingName.Value == nameValue)
                                {
                                    childNode = currentChild;
                                }
                            }
                        }
                    }

                    if (childNode != null)
                    {
                        break;
                    }
                }
            }
            catch
            {
                childNode = null;
            }

            return childNode;
        }

	    #endregion

        public static void FixCommasForCsv(ref string val)
        {
            // Quotes any non-empty value, whether or not it contains a comma, and doubles embedded
            // quotes. For example, He said "hi", ok becomes "He said ""hi"", ok". An empty value
            // stays empty and unquoted.
            if (val.Length > 0)
            {
                val = val.Replace("\"", "\"\"");
                val = string.Format("\"{0}\"", val);
            }
        }

        public static void CopyDataRow(DataRow copyFrom, DataRow copyTo)
        {
            // The default overload skips read-only target columns.
            CopyDataRow(copyFrom, copyTo, true);
        }

        public static void CopyDataRow(DataRow copyFrom, DataRow copyTo, bool checkReadOnly)
        {
            if (copyFrom != null && copyTo != null)
            {
                string colName = string.Empty;

                // Columns are matched by name, and source columns the target table lacks are
                // skipped. When checkReadOnly is true, read-only target columns are skipped too. A
                // null row on either side makes the call do nothing.
                for (int i = 0; i < copyFrom.Table.Columns.Count; i++)
                {
                    colName = copyFrom.Table.Columns[i].ColumnName;
                    if (copyTo.Table.Columns.Contains(colName) && (!checkReadOnly || !copyTo.Table.Columns[colName].ReadOnly))
                    {
                        copyTo[colName] = copyFrom[colName];
                    }
                }
            }
        }

        public static void ApplyChanges(DataTable changes, DataTable original, params string[] idColumnNames)
        {
            int i = 0;
            try
            {
                // Merges rows from changes into original, matching rows on the listed id columns.
                // Nothing happens unless both tables exist, changes has rows and at least one id
                // column is named.
                if (changes != null && changes.Rows.Count > 0 && original != null && idColumnNames != null && idColumnNames.Length != 0)
                {
                    StringBuilder filter = new StringBuilder();
                    DataRow[] rows = null;
                    DataRowState rowState = DataRowState.Unchanged;
                    DataRow change = null;
                    DataRow destinationRow = null;
                    bool deletedColumnExists = !changes.Columns.Contains("deleted"); // If the deleted column does not exist, then the records in the changes table are the current data, so use the row state, else the records are the original data and the deleted flag is to say if the record was deleted or not.

                    for (i = 0; i < changes.Rows.Count; i++)
                    {
                        destinationRow = null;
                        rowState = DataRowState.Unchanged;
                        change = changes.Rows[i];

                        // In row-state mode the DataRow's own RowState decides. Otherwise a true
                        // "deleted" cell marks the row deleted, and every other row starts as
                        // Unchanged and is resolved by the lookup below.
                        if (deletedColumnExists)
                        {
                            rowState = change.RowState;
                        }
                        else
                        {
                            if (ParseBoolean(change["deleted"], false))
                                rowState = DataRowState.Deleted;
                        }

                        string colName = string.Empty;
                        object id = DBNull.Value;
                        // Builds a filter such as "Id = 5 AND SubId = 2" from the id columns
                        // present in both tables. Values are inserted unquoted.
                        for (int j = 0; j < idColumnNames.Length; j++)
                        {
                            colName = idColumnNames[j];
                            if (changes.Columns.Contains(colName) && original.Columns.Contains(colName))
                            {
                                if (filter.Length > 0)
                                    filter.Append(" AND ");
                                // A row deleted in the changes table exposes only its Original
                                // version, and reading its current value would throw, so the key
                                // is taken from the original data.
                                if (deletedColumnExists && rowState == DataRowState.Deleted)
                                {
                                    id = change[colName, DataRowVersion.Original];
                                }
                                else
                                {
                                    id = change[colName];
                                }
                                // "1 = 2" never matches, so a row with a null key finds no
                                // original row and, if otherwise unchanged, is treated as an add.
                                if (id == DBNull.Value)
                                    filter.AppendFormat("1 = 2");
                                else
                                    filter.AppendFormat("{0} = {1}", colName, id);
                            }
                        }


                        if (filter.Length > 0)
                        {
                            // Only the first matching original row is used. Rows with no explicit
                            // state become Modified when a match exists and Added when none does.
                            rows = original.Select(filter.ToString());

                            if (rows != null && rows.Length != 0)
                            {
                                destinationRow = rows[0];

                                if (rowState == DataRowState.Unchanged)
                                    rowState = DataRowState.Modified;
                            }
                            else
                            {
                                if (rowState == DataRowState.Unchanged)
                                    rowState = DataRowState.Added;
                            }

                            // The builder is reused, so it is cleared after each lookup so the
                            // next row's filter starts empty.
                            filter.Length = 0;
                        }

                        switch (rowState)
                        {
                            case DataRowState.Deleted:
                                if (destinationRow != null)
                                    original.Rows.Remove(destinationRow);
                                break;
                            case DataRowState.Modified:
                                // A row marked Modified with no matching original is left out,
                                // because CopyDataRow ignores a null destination.
                                CopyDataRow(change, destinationRow);
                                break;
                            case DataRowState.Added:
                                // An added row whose key already exists overwrites that row
                                // instead of creating a duplicate. New rows copy with
                                // checkReadOnly false, so read-only columns are filled as well.
                                if (destinationRow == null)
                                {
                                    destinationRow = original.NewRow();
                                    CopyDataRow(change, destinationRow, false);
                                    original.Rows.Add(destinationRow);
                                }
                                else
                                {
                                    CopyDataRow(change, destinationRow);
                                }
                                break;
                        }
                    }
                }
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Insert html into another html.
        /// </summary>
        /// <param name="html">Scenario html.</param>
        /// <param name="insertString">Html to insert.</param>
        /// <param name="insertAtEnd">True, add at very end of html.  False, add immediately after body tag.</param>
        public static string InsertIntoHtml(string html, string insertString, bool insertAtEnd)
        {
            string retHtml = string.Empty;

            // If either argument is null or empty, the other is returned unchanged; if both are,
            // the result is empty.
            if (string.IsNullOrEmpty(html) && string.IsNullOrEmpty(insertString))
            {
                return retHtml;
            }
            else if (string.IsNullOrEmpty(html))
            {
                return insertString;
            }
            else if (string.IsNullOrEmpty(insertString))
            {
                return html;
            }
            else
            {
                // Find the end of the body.
                if (insertAtEnd)
                {
                    // Tags are searched without regard to case. Insertion goes before "</body",
                    // else before "</html", else the text is appended at the very end.
                    int insertPos = html.ToLower().IndexOf("</body");
                    if (insertPos == -1)
                        insertPos = html.ToLower().IndexOf("</html");

                    if (insertPos >= 0)
                        retHtml = html.Insert(insertPos, insertString);
                    else
                        retHtml = html + insertString;
                }
                else
                {
                    // Insertion goes just after the '>' that closes "<body" or, failing that,
                    // "<html". For "<html><body class='x'>Hi" the body tag starts at 6, its '>' is
                    // at 21, and the text goes in at 22. With neither tag it goes at position 0.
                    int insertPos = html.ToLower().IndexOf("<body");
                    if (insertPos == -1)
                        insertPos = html.ToLower().IndexOf("<html");
                    if (insertPos >= 0)
                        insertPos = html.IndexOf('>', insertPos);
                    if (insertPos == -1)
                        insertPos = 0;
                    else
                        insertPos++;

                    retHtml = html.Insert(insertPos, insertString);
                }
            }

            return retHtml;
        }

        public static void CreateFullPathImageTagsInHtml(string directory, ref string htmlBody)
        {
            string lowerHtmlBody = htmlBody.ToLower();
            int findImgTagStart = lowerHtmlBody.IndexOf("<img", 0);
            int findImgTagEnd = 0;
            int findImgTagEnding = 0;
            string tempImgPath = string.Empty;
            string decodedImgPath = string.Empty;
            string fixedImgPath = string.Empty;
            
            while(findImgTagStart > 0)
            {
                findImgTagEnding = lowerHtmlBody.IndexOf(">", findImgTagStart);
                // src= counts only if it appears before the '>' that ends this img tag. Otherwise
                // scanning resumes from that tag end.
                findImgTagStart = lowerHtmlBody.IndexOf("src=", findImgTagStart);

                // Are we still within the same tag.
                if (findImgTagStart < findImgTagEnding)
                {
                    // Are we starting with a quote
                    if (lowerHtmlBody[findImgTagStart + 4] == '\"')
                    {
                        // A quoted value runs between the quotes. An unquoted value runs up to the
                        // next space or, failing that, the tag's closing '>'.
                        findImgTagEnd = lowerHtmlBody.IndexOf('\"', findImgTagStart + 5);
                        if(findImgTagEnd >= 0 && findImgTagEnd < findImgTagEnding)
                            tempImgPath = htmlBody.Substring(findImgTagStart + 5, findImgTagEnd - findImgTagStart - 5);
                    }
                    else
                    {
                        findImgTagEnd = lowerHtmlBody.IndexOf(' ', findImgTagStart + 5);
                        if (findImgTagEnd >= 0 && findImgTagEnd < findImgTagEnding)
                            tempImgPath = htmlBody.Substring(findImgTagStart + 4, findImgTagEnd - findImgTagStart - 4);
                        else
                            tempImgPath = htmlBody.Substring(findImgTagStart + 4, findImgTagEnding - findImgTagStart - 4);
                    }

                    // Web images are left alone, and the search continues from the end of this
                    // src.
                    if (tempImgPath.ToLower().IndexOf("http:") >= 0 || tempImgPath.ToLower().IndexOf("https:") >= 0)
                    {
                        findImgTagStart = lowerHtmlBody.IndexOf("<img", findImgTagEnd);
                        continue;
                    }

                    if (tempImgPath.ToLower().StartsWith(URLFILEPREFIX))
                        decodedImgPath = HttpUtility.UrlDecode(tempImgPath.Remove(0, 8)).Replace("/", "\\");
                    else
                        decodedImgPath = HttpUtility.UrlDecode(tempImgPath).Replace("/", "\\");

                    // An existing rooted path is kept as is. Otherwise the path is tried relative
                    // to directory, then resolved through GetAssemblyDirectory. For example,
                    // "logo.png" with directory "C:\mail" becomes "C:\mail\logo.png" if that file
                    // exists.
                    if (!Path.IsPathRooted(decodedImgPath) || !File.Exists(decodedImgPath))
                    {
                        fixedImgPath = string.Empty;
                        if (!string.IsNullOrEmpty(directory))
                            fixedImgPath = Path.Combine(directory, decodedImgPath);

                        if (!File.Exists(fixedImgPath))
                            fixedImgPath = GetAssemblyDirectory(decodedImgPath);
                    }
                    else
                    {
                        fixedImgPath = decodedImgPath;
                    }

                    
                    fixedImgPath = URLFILEPREFIX + HttpUtility.UrlPathEncode(fixedImgPath.Replace("\\", "/"));
                    // Every occurrence of the old src text anywhere in the body is replaced, not
                    // just the one in this tag.
                    htmlBody = htmlBody.Replace(tempImgPath, fixedImgPath);
                    lowerHtmlBody = htmlBody.ToLower();

                    // A correction if the file path string gets shorter so that
                    // the next string index still within proper range.
                    if (tempImgPath.Length > fixedImgPath.Length)
                        findImgTagEnd -= (tempImgPath.Length - fixedImgPath.Length);
                }
                else
                {
                    findImgTagEnd = findImgTagEnding;
                }

                findImgTagStart = lowerHtmlBody.IndexOf("<img", findImgTagEnd);
            }
        }

        public static string GetReminderSoundPath()
        {
            string sound = string.Empty;
            // Reads the default value of the per-user sound-scheme key for the reminder event.
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(string.Format("AppEvents\\Schemes\\Apps\\Torlaro\\CBReminder\\.Current"));

            if (rkey != null)
            {
                sound = rkey.GetValue(string.Empty) as string;
                // A configured but empty value is returned as is, which leaves no sound set. A
                // configured path is used only if the file exists.
                if (string.IsNullOrEmpty(sound) || File.Exists(sound))
                {
                    return sound;
                }
            }

            // Otherwise the default reminder wav beside the assembly is used, or an empty string
            // if that file is also absent.
            sound = GetAssemblyDirectory(DefaultTorlaroReminderSound);

            if (!File.Exists(sound))
                sound = string.Empty;

            return sound;
        }

        public static DateTime AddToDate(DateTime curDate, int dateInterval, DateUnits dateUnit)
        {
            DateTime retDate = DateTime.MinValue;

            // Returns DateTime.MinValue when curDate is MinValue, the interval is 0, the unit is
            // None, or the unit is not handled below. Negative intervals move backwards; for
            // example, -2 quarters becomes AddMonths(-6). AddMonths clamps the day to the last day
            // of a shorter month.
            if (curDate != DateTime.MinValue && dateInterval != 0 && dateUnit != DateUnits.None)
            {
                switch (dateUnit)
                {
                    case DateUnits.Years:
                        retDate = curDate.AddYears(dateInterval);
                        break;
                    case DateUnits.Quarters:
                        retDate = curDate.AddMonths(dateInterval * 3);
                        break;
                    case DateUnits.Months:
                        retDate = curDate.AddMonths(dateInterval);
                        break;
                    case DateUnits.Weeks:
                        retDate = curDate.AddDays(dateInterval * 7);
                        break;
                    case DateUnits.Days:
                        retDate = curDate.AddDays(dateInterval);
                        break;
                    case DateUnits.Hours:
                        retDate = curDate.AddHours(dateInterval);
                        break;
                    case DateUnits.Minutes:
                        retDate = curDate.AddMinutes(dateInterval);
                        break;
                }
            }

            return retDate;
        }

        public static bool GetXmlValue(string xml, string path, out string val)
        {
            bool retVal = false;
            val = string.Empty;

            if (!string.IsNullOrEmpty(xml) && !string.IsNullOrEmpty(path))
            {
                // Reads the XML as a stream until the first node matching the path, and returns
                // that node's text content. No match gives false with val empty. Malformed XML
                // throws out of this method.
                XPathReader xpr = new XPathReader(new StringReader(xml), path);
                if (xpr.ReadUntilMatch())
                {
                    retVal = true;
                    val = xpr.ReadString();
                }
            }

            return retVal;
        }

        public static string GetXmlValue(string xml, string path)
        {
            string val = string.Empty;
            GetXmlValue(xml, path, out val);
            return val;
        }

        public static bool GetXmlValueBool(string xml, string path, bool defaultValue)
        {
            string val = string.Empty;
            bool retVal = defaultValue;

            // The default is kept both when the path is not found and when ParseBoolean cannot
            // read the text.
            if (GetXmlValue(xml, path, out val))
                retVal = ParseBoolean(val, defaultValue);

            return retVal;
        }

        public static int GetXmlValueInt(string xml, string path, int defaultValue)
        {
            string val = string.Empty;
            int retVal = defaultValue;

            // The default is kept when the path is not found or the text is not an integer.
            if (GetXmlValue(xml, path, out val))
                retVal = ParseInteger(val, defaultValue);

            return retVal;
        }

        public static DateTime GetXmlValueDateTime(string xml, string path)
        {
            string val = string.Empty;
            DateTime retVal = DateTime.MinValue;

            // DateTime.MinValue stands for a missing or unparseable date, as elsewhere in this
            // class.
            if (GetXmlValue(xml, path, out val))
                retVal = ParseDate(val);

            return retVal;
        }

        public static void CopyProperties(object sourceObject, ref object destinationObject)
        {
            // Only public instance properties of the source are copied.
            BindingFlags propertyFlags = BindingFlags.Public | BindingFlags.Instance;
            PropertyInfo[] srcProps = sourceObject.GetType().GetProperties(propertyFlags);
            Type destinationType = destinationObject.GetType();
            
            if (srcProps != null && destinationType.GetProperties() != null)
            {
                PropertyInfo srcProp = null;
                PropertyInfo destProp = null;
                for (int i = 0; i < srcProps.Length; i++)
                {
                    srcProp = srcProps[i];
                    // Destination properties are matched by name and set only when the source can
                    // be read, the destination can be written, and the source's type fits the
                    // destination's property type. Unmatched properties on either side are
                    // skipped.
                    destProp = destinationType.GetProperty(srcProp.Name);
                    if (destProp != null && srcProp.CanRead && destProp.CanWrite && destProp.PropertyType.IsAssignableFrom(srcProp.PropertyType))
                    {
                        destProp.SetValue(destinationObject, srcProp.GetValue(sourceObject, null), null);
                    }
                }
            }
        }

        public static void OpenFolder(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Starts Explorer from the Windows directory with path as its argument. An empty
                // path does nothing.
                string winDir = Environment.GetEnvironmentVariable("WINDIR");
                Process p = new Process();
                p.StartInfo.FileName = winDir + @"\explorer.exe";
                p.StartInfo.Arguments = path;
                p.Start();
            }
        }

        public static bool GetRegistryValueBool(string key, string subKey, bool defaultValue)
        {
            // Returns defaultValue when the key is missing. Use the overload below to tell a
            // missing key from a stored value.
            bool val = defaultValue;
            GetRegistryValueBool(key, subKey, out val, defaultValue);
            return val;
        }

        public static bool GetRegistryValueBool(string key, string subKey, out bool value, bool defaultValue)
        {
            // Reads the key's default value under HKCU\Software, in the application's subtree, at
            // key\subKey. The return value reports whether the key exists, not whether it holds a
            // value; an unreadable value falls back to defaultValue.
            bool exists = false; value = defaultValue;
            string path = string.Format("Software\\Torlaro\\{0}\\{1}", key, subKey);
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(path);
            exists = (rkey != null);
            if (exists)
                value = ParseBoolean(rkey.GetValue(string.Empty), defaultValue);
            return exists;
        }

        public static string GetRegistryValue(string key, string subKey)
        {
            string value = string.Empty; GetRegistryValue(key, subKey, out value);
            return value;
        }

        public static bool GetRegistryValue(string key, string subKey, out string value)
        {
            // Same key layout as GetRegistryValueBool. A missing key gives false and an empty
            // string.
            bool exists = false; value = string.Empty;
            string path = string.Format("Software\\Torlaro\\{0}\\{1}", key, subKey);
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(path);
            exists = (rkey != null);
            if (exists)
                value = ParseString(rkey.GetValue(string.Empty));
            return exists;
        }

        public static void SetRegistryValue(string key, string subKey, object value)
        {
            // Registry.SetValue creates the key if it does not exist. The registry value kind
            // follows the .NET type of value; for example, an int is stored as a DWORD and a
            // string as a string.
            string fullKeyPath = string.Format(@"HKEY_CURRENT_USER\Software\Torlaro\{0}\{1}", key, subKey);
            // This writes the default value of the key under HKCU\Software\Torlaro\key\subKey,
            // the same place the getters read from.
            Registry.SetValue(fullKeyPath, string.Empty, value);
        }

        public static void SetTableNamesFromMarkers(ref DataSet dsWithTables)
        {
            try
            {
                StringBuilder tableName = new StringBuilder(64);
                // Names the tables of a multi-result DataSet from marker tables, meaning tables
                // that contain an M1_MARKER column. Each marker names the data table that follows
                // it, and fewer than two tables leaves the DataSet untouched.
                if (dsWithTables.Tables.Count > 1)
                {
                    DataTable currentTable = null;
                    DataTable markerNextTable = null;

                    List<string> tablesDeleted = new List<string>(dsWithTables.Tables.Count / 2);
                    DataRow currentRow = null;
                    string currentTableName = string.Empty;

                    for (int i = 0; i < dsWithTables.Tables.Count; i++)
                    {
                        tableName.Length = 0;
                        currentTableName = string.Empty;

                        if (i < dsWithTables.Tables.Count - 1)
                        {
                            currentTable = dsWithTables.Tables[i];
                            markerNextTable = dsWithTables.Tables[i + 1];

                            // Marker tables are always queued for removal. Removal is deferred to
                            // the loop below because removing tables here would shift the indexes
                            // being walked.
                            if (currentTable.Columns.Contains("M1_MARKER"))
                            {
                                tablesDeleted.Add(currentTable.TableName);
                                if (!markerNextTable.Columns.Contains("M1_MARKER"))
                                {
                                    if (currentTable.Rows.Count > 0)
                                    {
                                        currentRow = currentTable.Rows[0];

                                        // A one-column marker uses its single cell as the name.
                                        // Otherwise the first row's cells are joined with "_",
                                        // stopping at the M1_STOPCOLUMN column. For example, cells
                                        // "contact" and "A" followed by M1_STOPCOLUMN give
                                        // "contact_A".
                                        if (currentTable.Columns.Count == 1)
                                        {
                                            currentTableName = currentRow[0].ToString();
                                        }
                                        else
                                        {
                                            for (int c = 0; c < currentTable.Columns.Count; c++)
                                            {

                                                if (currentTable.Columns[c].ColumnName == "M1_STOPCOLUMN")
                                                    break;

                                                if (c > 0)
                                                {
                                                    tableName.Append("_");
                                                }
                                                tableName.Append(currentRow[c].ToString());
                                            }

                                            if (tableName.Length > 0)
                                                currentTableName = tableName.ToString();
                                        }

                                        // A new name renames the data table. A name already in use
                                        // merges the data table's rows into the existing table and
                                        // queues the data table for removal, so repeated markers
                                        // with the same name end up as one table.
                                        if (!dsWithTables.Tables.Contains(currentTableName))
                                            markerNextTable.TableName = currentTableName;
                                        else
                                        {
                                            dsWithTables.Tables[currentTableName].Merge(markerNextTable);
                                            tablesDeleted.Add(markerNextTable.TableName);
                                        }
                                        
                                        
                                    }
                                }
                            }
                        }

                        
                    }

                    for (int i = 0; i < tablesDeleted.Count; i++)
                    {
                        currentTableName = tablesDeleted[i].ToString();
                        if (currentTableName.Length > 0)
                        {
                            if (dsWithTables.Tables.Contains(currentTableName))
                                dsWithTables.Tables.Remove(currentTableName);
                        }
                    }

                    // Clears row states, so merged rows are reported as Unchanged afterwards.
                    dsWithTables.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                // The exception is reported through the shared handler and then rethrown unchanged
                // to the caller.
                Mesa.CustomExceptionHandler.HandleException(ex);
                throw;
            }
        }

        public static void FileRemove_Safe(string path)
        {
            // File.Exists is false for a directory, so passing a directory path deletes nothing.
            if (File.Exists(path))
                File.Delete(path);
        }

        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            Bitmap destImage = null;

            int srcWidth = image.Width;
            int srcHeight = image.Height;
            int srcX = 0;
            int srcY = 0;
            int destX = 0;
            int destY = 0;
            float factor = 0;

            // Scales by the smaller of the two ratios so the whole image fits, and centres it on
            // the other axis. For 400x200 into 100x100, the ratios are 0.25 and 0.5, so the factor
            // is 0.25; that gives a 100x50 image drawn at y = (100 - 50) / 2 = 25.
            float srcXFactor = (float)width / (float)srcWidth;
            float srcYFactor = (float)height / (float)srcHeight;
            if (srcYFactor < srcXFactor)
            {
                factor = srcYFactor;
                // Center image
                destX = Convert.ToInt16((width - (srcWidth * factor)) / 2);
            }
            else
            {
                factor = srcXFactor;
                destY = Convert.ToInt16((height - (srcHeight * factor)) / 2);
            }

            int destWidth = (int)(srcWidth * factor);
            int destHeight = (int)(srcHeight * factor);

            // Always a 24-bit RGB bitmap of exactly width by height, so alpha is lost. The bands
            // not covered by the image are white because of the Clear call.
            destImage = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics g = Graphics.FromImage(destImage))
            {
                g.Clear(Color.White);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(image,
                new Rectangle(destX, destY, destWidth, destHeight),
                new Rectangle(srcX, srcY, srcWidth, srcHeight),
                GraphicsUnit.Pixel);
            }

            return destImage;
        }

        public static void Insert(System.Collections.IList list, object val)
        {
            if (list != null && val != null)
            {
                string strVal = val.ToString();
                // Keeps a list that is already sorted by each item's ToString(), using
                // culture-sensitive comparison. A value greater than the last item is appended.
                // Otherwise it goes before the first item it does not exceed, so equal values land
                // ahead of existing ones. For example, "banana" into ["apple", "cherry"] goes in
                // at index 1.
                if (list.Count == 0 || strVal.CompareTo(list[list.Count - 1].ToString()) > 0)
                {
                    list.Add(val);
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (strVal.CompareTo(list[i].ToString()) < 1)
                        {
                            list.Insert(i, val);
                            break;
                        }
                    }
                }
            }
        }

        public static bool ListContains(List<string> list, string value)
        {
            // Comparison ignores case under the current culture. A null list or an empty value
            // gives false.
            if (list != null && !string.IsNullOrEmpty(value))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (value.Equals(list[i], StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }
            }
            return false;
        }
        
        public static string SplitCamelCase(string value)
        {
            StringBuilder retVal = new StringBuilder();

            if (!string.IsNullOrEmpty(value))
            {
                // Splits before every A-Z capital except the first character. "CustomerIDValue"
                // becomes "Customer", "I", "D" and "Value", giving "Customer I D Value". Non-ASCII
                // capitals do not split, and null or empty input gives an empty string.
                string[] camelCases = Regex.Split(value, "(?<!^)(?=[A-Z])");
                if (camelCases != null)
                {
                    for (int i = 0; i < camelCases.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(camelCases[i]))
                        {
                            if (retVal.Length > 0)
                                retVal.Append(" ");

                            retVal.Append(camelCases[i]);
                        }
                    }
                }
            }

            return retVal.ToString();
        }

        public static int GetCustomActionItemType(CustomActions action)
        {
            // Case actions share one item type, lead actions another and opportunity actions a
            // third. Any other action gives 0.
            switch (action)
            {
                case CustomActions.AcceptCase:
                case CustomActions.CloseCase:
                    return 34;
                case CustomActions.AcceptLead:
                case CustomActions.CloseLead:
                    return 43;
                case CustomActions.AcceptOpportunity:
                case CustomActions.CloseOpportunity:
                    return 6;
                default:
                    return 0;
            }
        }

        public static bool IsBase64(string filePath)
        {
            // Checks only that the file is non-empty, that its length is a multiple of 4, and that
            // its first block decodes as base64. 100000 is itself a multiple of 4, so a file cut
            // to that block still has a valid length. Any exception, including a decode failure,
            // gives false.
            try
            {
                if (!File.Exists(filePath))
                    return false;

                using (FileStream stream = File.Open(filePath, FileMode.Open))
                {
                    // Quick initial sanity checks:
                    if (stream.Length <= 0)
                        return false;

                    // Make sure our data length is a multiple of 4, as required by Base64:
                    if (stream.Length % 4 != 0)
                        return false;

                    // Look for a reasonable amount of data (first 100K should suffice):
                    int needed = (int)Math.Min(stream.Length, 100000);

                    // Read the first needed chars into a string:
                    stream.Position = 0;
                    byte[] data = new byte[needed];
                    int read = stream.Read(data, 0, needed);
                    string b64string = System.Text.Encoding.ASCII.GetString(data);

                    // Does this string parse correctly as Base64?
                    byte[] dump = Convert.FromBase64String(b64string);
                    return true;
                }
            }
            catch 
            { 
                return false;
            }
        }

        public static SqlDbType SqlTypeFromOleType(string oledbtype)
        {
            if (!string.IsNullOrEmpty(oledbtype))
            {
                // Names must match exactly, including case. All floating-point, currency, decimal
                // and numeric types map to Float. Null, empty and unrecognized names fall back to
                // NVarChar.
                switch (oledbtype)
                { 
                    case "DBTYPE_I1":
                    case "DBTYPE_UI1":
                        return SqlDbType.TinyInt;
                    case "DBTYPE_I2":
                    case "DBTYPE_UI2":
                        return SqlDbType.SmallInt;
                    case "DBTYPE_I4": // Integer
                    case "DBTYPE_UI4":// Auto id
                        return SqlDbType.Int;
                    case "DBTYPE_I8":
                    case "DBTYPE_UI8":
                        return SqlDbType.BigInt;
                    case "DBTYPE_R4": // Single
                    case "DBTYPE_R8": // Double
                    case "DBTYPE_CY": // Cash
                    case "DBTYPE_DECIMAL":
                    case "DBTYPE_NUMERIC":
                        return SqlDbType.Float;
                    case "DBTYPE_DATE":// Date/Time
                    case "DBTYPE_FILETIME":
                    case "DBTYPE_DBDATE":
                        return SqlDbType.DateTime;
                    case "DBTYPE_BOOL": // Boolean
                        return SqlDbType.Bit;
                    case "DBTYPE_GUID":// Guid
                        return SqlDbType.UniqueIdentifier;
                    case "DBTYPE_WLONGVARCHAR":// Memo
                        return SqlDbType.NText;
                }
            }

            return SqlDbType.NVarChar;// default;
        }

        public static string ColorToHex(Color color, bool includePound)
        {
            StringBuilder colorHex;
            colorHex = new StringBuilder();
            
            if (includePound)
                colorHex.Append("#");
            
            // Alpha is dropped and each channel is written as two uppercase hex digits. For
            // example, R 255, G 128, B 0 gives "#FF8000" with the pound sign and "FF8000" without
            // it.
            colorHex.Append(color.R.ToString("X2"));
            colorHex.Append(color.G.ToString("X2"));
            colorHex.Append(color.B.ToString("X2"));

            return colorHex.ToString();
        }
        #endregion
    }
}
