/*
 * Static helpers for the file system data layer turn paths into forward-slash virtual paths and
 * derive parent directories and numbered duplicate names. They also carry out copy, delete and
 * move instructions under a physical root directory, creating missing folders first. Word files
 * are stamped with custom document properties: SetWordDocCustomProperties checks the item and
 * hands off to SetCustomDocumentProperties. That method edits a temp copy, through
 * docProps/custom.xml inside a .docx zip or through Syncfusion for a .doc, then swaps the copy in
 * for the original. GetFixedDirectoryName underlies most path helpers, and the static constructor
 * registers the Syncfusion license before any member runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Alphaleonis.Win32.Filesystem;
using MesaUtilities;
using OfficeUtilities = Torlaro.FileSystem.Data.Models.OfficeCustomProperties;
using OfficeProperty = Torlaro.FileSystem.Data.Models.OfficeCustomProperty;
using Path = Alphaleonis.Win32.Filesystem.Path;
using File = Alphaleonis.Win32.Filesystem.File;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Torlaro.FileSystem.Data
{
	public static class FileSystemUtilities
	{
		/// <summary>
		/// The values of <see cref="BitObject.ObjectType"/> which represent "collection" items, i.e. those whose <see cref="BitObject.ObjectType"/> is 0, 1, 3
		/// </summary>
		public static readonly int[] CollectionItemTypes = new[]
		{
			0,
			1,
			3,
		};

		/// <summary>
		/// Initializes an instance of the <see cref="FileSystemUtilities"/> class
		/// </summary>
		static FileSystemUtilities()
		{
			// A static constructor runs once before any member of the class is first used, so the
			// license is in place before SetCustomDocumentProperties creates a WordDocument.
			Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
		}

		/// <summary>
		/// Gets the parent directory path from <paramref name="path"/>
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetParentCollectionPath(string path)
		{
			// Delegating to GetFixedDirectoryName means the last segment is dropped whether or not
			// it carries an extension.
			string fileDirectoryPath = GetFixedDirectoryName(path);
			// A null or empty directory becomes "" and backslashes become forward slashes. So
			// "Col/Sub/Doc.docx" yields "Col/Sub", and "Doc.docx" yields "".
			return string.IsNullOrEmpty(fileDirectoryPath) ? "" : fileDirectoryPath.Replace('\\', '/');
		}

		/// <summary>
		/// Converts a comma separated list of integers to a <see cref="List{T}"/>
		/// </summary>
		/// <param name="typeListString">The comma separated string</param>
		/// <returns></returns>
		public static List<int> ConvertToIntList(string typeListString)
		{
			// Each comma-separated piece goes through int.Parse, so "0,1,3" gives [0, 1, 3] and
			// surrounding spaces are tolerated. An empty or non-numeric piece, as in "1,,3",
			// throws FormatException, while a null or empty string gives an empty list.
			return string.IsNullOrEmpty(typeListString) ? new List<int>() : new List<int>(Array.ConvertAll(typeListString.Split(','), int.Parse));
		}

		/// <summary>
		/// Gets the directory name without the last path segment if it is a file name
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		/// <remarks>
		/// THIS METHOD EXISTS BECAUSE OF A CHANGE BEGINNING WITH .NET 4.5. PRIOR TO .NET 4.5, GetDirectoryName WOULD REMOVE
		/// THE LAST SEGMENT OF A PATH ONLY IF THE LAST SEGMENT WAS A FILENAME.
		/// 
		/// AS A RESULT, CODE THAT DEPENDED ON GetDirectoryName REMOVING LAST SEGMENT IF FILENAME NEEDS TO USE THIS METHOD 
		/// WHICH NORMALIZES THE PATH TO BEHAVE AS PREVIOUS BEHAVIOR.
		/// 
		/// IT IS DESCRIBED HERE:  https://msdn.microsoft.com/en-us/library/system.io.path.getdirectoryname(v=vs.110).aspx .
		/// SCROLL DOWN TO "Remarks" and READ "BEHAVIOR CHANGE"
		///
		/// IF YOU OPEN THAT LINK IN INTERNET EXPLORER SCROLL DOWN TO "BEHAVIOR CHANGE" FOR ADDITIONAL DETAILS.
		/// 
		/// NOTE THIS METHOD SHOULD BE USED INSTEAD OF GetDirectoryName
		/// </remarks>
		public static string GetFixedDirectoryName(string path)
		{
			string directoryName = "";

			string fileName = Path.GetFileName(path);
			if (!string.IsNullOrEmpty(fileName))
			{
				// When the last segment has a dot after its first character, its extension is
				// stripped first, so "Col/Report.v2.docx" becomes "Col/Report.v2". A leading dot,
				// as in ".config", counts as no extension.
				if (fileName.LastIndexOf('.') > 0)
				{
					string extension = Path.GetExtension(path);
					if (!string.IsNullOrEmpty(extension))
					{
						path = path.Replace(extension, "");
					}
				}
			}

			bool fullStopExists = false;
			// Every remaining dot is swapped for a marker so GetDirectoryName only sees dot-free
			// segments; the marker is turned back into dots after the call.
			if (path.Contains("."))
			{
				fullStopExists = true;
				path = path.Replace(".", "[DOT]");
			}

			// Trailing separators are trimmed, so the last named segment is always the one
			// dropped, even a directory. For example, "Col/v1.2/" becomes "Col/v1[DOT]2/", then
			// "Col/v1[DOT]2", then "Col".
			directoryName = Path.GetDirectoryName(path.TrimEnd(new[] { '/', '\\' }));

			if (fullStopExists)
			{
				directoryName = directoryName.Replace("[DOT]", ".");
			}

			// Returns GetDirectoryName's result for the trimmed path, which is "" for a single
			// segment such as "Doc".
			return directoryName;
		}

		/// <summary>
		/// Combines the path segments into a virtual path using the appropriate path separator character
		/// </summary>
		/// <param name="pathSegments"></param>
		/// <returns></returns>
		public static string CombineVirtualPath(params string[] pathSegments)
		{
			// Backslashes from Path.Combine or from the segments become forward slashes, so
			// ("Col", "Sub\\Doc.docx") gives "Col/Sub/Doc.docx".
			return Path.Combine(pathSegments).Replace('\\', '/');
		}

		/// <summary>
		/// Executes the <see cref="PhysicalFileAction"/> instructions contained in <paramref name="fileSystemActionResult"/> using <paramref name="fileDirectory"/> as the root file directory
		/// </summary>
		/// <param name="fileSystemActionResult">The <see cref="FileSystemActionResult"/> containing the <see cref="PhysicalFileAction"/> instructions to be processed</param>
		/// <param name="fileDirectory">The file directory to use when processing the <see cref="PhysicalFileAction"/> instructions</param>
		public static void ProcessPhysicalFileActions(FileSystemActionResult fileSystemActionResult, string fileDirectory)
		{
			// The result's own action runs first, then those of its direct children in list order;
			// deeper descendants are not collected.
			List<PhysicalFileAction> fileActions = new List<PhysicalFileAction>();

			if (fileSystemActionResult.ResultFileAction != null)
			{
				fileActions.Add(fileSystemActionResult.ResultFileAction);
			}

			if (fileSystemActionResult.ChildFileSystemActionResults.Any())
			{
				fileActions.AddRange(fileSystemActionResult.ChildFileSystemActionResults
					.Where(r => r.ResultFileAction != null)
					.Select(r => r.ResultFileAction));
			}

			// Nothing is touched on disk when no result carries an action.
			if (fileActions.Any())
			{
				ProcessPhysicalFileActions(fileActions, fileDirectory);
			}
		}

		/// <summary>
		/// Executes the file actions specified by the <see cref="IEnumerable{T}"/> of <see cref="PhysicalFileAction"/>
		/// </summary>
		/// <param name="fileActions"></param>
		/// <param name="fileDirectory"></param>
		public static void ProcessPhysicalFileActions(IEnumerable<PhysicalFileAction> fileActions, string fileDirectory)
		{
			// Each action may carry a copy, a delete and a move, which run in that order with
			// every path resolved under fileDirectory. An IO exception ends the loop and leaves
			// later actions unprocessed.
			foreach (PhysicalFileAction fileAction in fileActions)
			{
				if (!string.IsNullOrEmpty(fileAction.CopySourceFilePath) && !string.IsNullOrEmpty(fileAction.CopyDestinationFilePath))
				{
					string copySourcePhysicalPath = Path.Combine(fileDirectory, fileAction.CopySourceFilePath);
					string copyDestinationPhysicalPath = Path.Combine(fileDirectory, fileAction.CopyDestinationFilePath);

					// Missing destination folders are created even when the copy below ends up
					// skipped.
					VerifyPathDirectories(copyDestinationPhysicalPath);

					// The copy never overwrites: when the source is missing or the destination
					// already exists, it is silently skipped.
					if (File.Exists(copySourcePhysicalPath) && !File.Exists(copyDestinationPhysicalPath))
						File.Copy(copySourcePhysicalPath, copyDestinationPhysicalPath);
				}

				if (!string.IsNullOrEmpty(fileAction.DeleteFilePath))
				{
					string physicalFilePath = Path.Combine(fileDirectory, fileAction.DeleteFilePath);
					// A missing file is not an error; the delete is simply skipped.
					if (File.Exists(physicalFilePath))
						File.Delete(physicalFilePath);
				}

				if (!string.IsNullOrEmpty(fileAction.MoveSourceFilePath) && !string.IsNullOrEmpty(fileAction.MoveDestinationFilePath))
				{
					string moveSourcePhysicalPath = Path.Combine(fileDirectory, fileAction.MoveSourceFilePath);
					string moveDestinationPhysicalPath = Path.Combine(fileDirectory, fileAction.MoveDestinationFilePath);

					VerifyPathDirectories(moveDestinationPhysicalPath);

					// As with the copy, the move happens only when the source exists and the
					// destination does not, so an existing destination file is kept and the source
					// stays in place.
					if (File.Exists(moveSourcePhysicalPath) && !File.Exists(moveDestinationPhysicalPath))
						File.Move(moveSourcePhysicalPath, moveDestinationPhysicalPath);
				}
			}
		}

		/// <summary>
		/// Verifies that the parent directories in <paramref name="path"/> exist, and creates any that do not
		/// </summary>
		/// <param name="path">The path containing parent directories to verify and create, if not existing</param>
		public static void VerifyPathDirectories(string path)
		{
			// The whole path is treated as a file path, so only the folders above its last segment
			// are ensured, never the last segment itself.
			if (string.IsNullOrEmpty(path))
				return;

			var virtualDirectory = GetFixedDirectoryName(path);
			if (virtualDirectory == null)
				return;

			// Recursion stops at the first ancestor that already exists.
			if (Directory.Exists(virtualDirectory))
				return;

			// Ancestors are created top-down. For "D:/root/a/b/file.txt" with only "D:/root"
			// present, the call for "D:/root/a/b" recurses to "D:/root/a", which finds "D:/root"
			// and returns; then "D:/root/a" and then "D:/root/a/b" are created.
			VerifyPathDirectories(virtualDirectory);

			Directory.CreateDirectory(virtualDirectory);
		}

		/// <summary>
		/// Gets the <see cref="FileSystemConfigs.ConfigsFilesFolder"/> directory path
		/// </summary>
		/// <param name="defaultPath">The default value for the directory path in the event the <see cref="FileSystemConfigs.ConfigsFilesFolder"/> setting is not configured</param>
		/// <returns></returns>
		public static string GetServerConfigDirectory(string defaultPath = "")
		{
			var serverConfigDir = defaultPath;
			// Both directory values are computed before the default is checked, but they are used
			// only when defaultPath is empty.
			var currentDir = Directory.GetCurrentDirectory();
			var currentDirParent = new DirectoryInfo(currentDir).Parent;

			if (!string.IsNullOrEmpty(serverConfigDir))
			{
				return serverConfigDir;
			}
			else
			{
				var currentPath = currentDirParent?.FullName ?? currentDir;
				// With "C:\Apps\Site" as the working directory, the result is
				// "C:\Apps\Torlaro\Mobile"; a working directory without a parent gets the folder
				// directly beneath it.
				serverConfigDir = Path.Combine(currentPath, "Torlaro", "Mobile");
			}

			return serverConfigDir;
		}
		
		/// <summary>
		///   <para>
		/// Increments the specified file path with an ordinal value
		/// In the following example: "/MyCollection/MyDocument (1).doc", "/MyCollection" is the "parent/directory path",  "MyDocument (1).doc" is the "file name"
		/// </para>
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns>
		/// <para>
		/// The filePath incremented with an ordinal value
		/// For example, if given "/MyCollection/MyDocument (1).doc" this method will return "/MyCollection/MyDocument (2).doc"
		/// </para>
		///
		/// </returns>
		public static string IncrementOrdinalFilePath(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				// A null or empty path yields just "(1)", with no name or extension.
				return "(1)";
			}

			string fileName = Path.GetFileNameWithoutExtension(filePath);
			string extension = Path.GetExtension(filePath);
			string directoryName = GetFixedDirectoryName(filePath) ?? "";

			// A name without a trailing ordinal gets (2), not (1), so "Col/Doc.doc" becomes
			// "Col/Doc (2).doc".
			int ordinal = 2;

			string baseFileName = string.Format("{0}", fileName);

			// Only a parenthesised number at the very end of the name, before the extension,
			// counts as an ordinal. "Doc (1) final" has none, so it becomes "Doc (1) final (2)".
			System.Text.RegularExpressions.MatchCollection ordinalMatches = System.Text.RegularExpressions.Regex.Matches(fileName, @"(\(\d+\))$");
			if (ordinalMatches.Count > 0)
			{
				string ordinalMatch = ordinalMatches[ordinalMatches.Count - 1]
					.Value;
				// This pattern finds every number between parentheses; the last match is the one
				// at the end, which the first pattern already proved is there.
				System.Text.RegularExpressions.MatchCollection numberMatches = System.Text.RegularExpressions.Regex.Matches(fileName, @"((?<=\()\d+(?=\)))");
				// If the digits overflow an int, TryParse leaves ordinal at 0 and the increment
				// makes it 1.
				int.TryParse(numberMatches[numberMatches.Count - 1].Value, out ordinal);
				ordinal++;
				// For "/Col/Doc (1).doc", the ordinal match is "(1)", ordinal goes from 1 to 2,
				// and "Doc (1)" is cut to "Doc " and trimmed to "Doc".
				baseFileName = fileName.Substring(0, fileName.Length - ordinalMatch.Length).TrimEnd();

			}

			var nextFileName = string.Format("{0} ({1}){2}", baseFileName, ordinal, extension);
			// The directory is "" for a bare file name, and backslashes from Combine are
			// normalized, so the example yields "/Col/Doc (2).doc".
			return Path.Combine(directoryName, nextFileName).Replace('\\', '/');
		}

		/// <summary>
		/// Applies the proper <see cref="CustomDocumentProperties"/> to the specified <see cref="FileSystemItem"/>
		/// </summary>
		/// <param name="fileDirectory">The target document's file directory</param>
		/// <param name="documentItem">The target document item</param>
		/// <param name="parentObjectItem">The target document's parent item</param>
		/// <returns>An instance of <see cref="FileSystemActionResult"/> containing the result of the document property operation</returns>
		public static FileSystemActionResult SetWordDocCustomProperties(string fileDirectory, FileSystemItem documentItem, FileSystemItem parentObjectItem = null)
		{
			var diskPath = documentItem != null ? documentItem.GetDiskPath() : null;
			// Ok is returned with no change when the item is null, its ObjectId is missing or
			// Guid.Empty, it is not a Word document, or it has no disk path.
			if (documentItem == null || documentItem.ObjectId.GetValueOrDefault() == Guid.Empty || !documentItem.IsWordDoc() || string.IsNullOrEmpty(diskPath))
			{
				return FileSystemActionResult.Ok(null, "");
			}
			// The disk path is resolved under fileDirectory while the virtual path decides the
			// file type. Without a parent item, the parent values stay null and no linked
			// properties are written.
			return SetCustomDocumentProperties(documentItem.ObjectId.GetValueOrDefault(), Path.Combine(fileDirectory, diskPath), documentItem.VirtualPath, parentObjectItem?.ObjectId, parentObjectItem?.ObjectType, parentObjectItem?.Name);
		}

		/// <summary>
		/// Applies the proper <see cref="CustomDocumentProperties"/> to the specified <paramref name="virtualFilePath"/> on disk
		/// </summary>
		/// <param name="objectId">The target file's <see cref="BitObject.ObjectId"/></param>
		/// <param name="diskFilePath">The target file's path on disk</param>
		/// <param name="virtualFilePath">The target file's path in the virtual file directory</param>
		/// <param name="parentObjectId">The <see cref="BitObject.ObjectId"/> of the target file's parent item</param>
		/// <param name="parentObjectType">The <see cref="BitObject.ObjectType"/> of the target file's parent item</param>
		/// <param name="parentObjectName">The <see cref="BitObject.Name"/> of the target file's parent item</param>
		/// <returns>An instance of <see cref="FileSystemActionResult"/> containing the result of the document property operation</returns>
		public static FileSystemActionResult SetCustomDocumentProperties(Guid objectId, string diskFilePath, string virtualFilePath, Guid? parentObjectId = null, int? parentObjectType = null, string parentObjectName = null)
		{
			// The virtual path, not the disk path, decides which branch runs, so the stored file's
			// own extension plays no part in that choice.
			var extension = Path.GetExtension(virtualFilePath);

			// Because && binds tighter than ||, this returns Ok with no session id when the
			// virtual file is neither .doc nor .docx, or when no disk path is given.
			if (!extension.Equals(".doc", StringComparison.OrdinalIgnoreCase) && !extension.Equals(".docx", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(diskFilePath))
				return FileSystemActionResult.Ok();

			WordDocument doc = null;

			//The WordDocument instance doesn't contain the "CBWordSessionId" for Microsoft Word wordDoc files
			//The Session control will populate the property in the diskFilePath after evaluating if a bookmark exists
			//The bookmark needs to be cleaned up additionally, so we need the "CBWordSessionId" value from the file
			Guid cbWordSessionId = Guid.Empty;

			// This flag is true only between deleting the original and finishing its replacement,
			// when the new content exists only in the temp file; the catch block uses it to decide
			// whether recovery is needed.
			var filePropertiesSaved = false;
			string tempDiskFilePath = null;
			try
			{
				//Save the CustomDocumentProperties to a temp file
				tempDiskFilePath = diskFilePath.Replace(Path.GetExtension(diskFilePath), extension);
				// All edits happen on a copy named like the disk file but carrying the virtual
				// extension, so the original stays untouched until the swap. For example,
				// "D:/files/123.dat" with virtual "Report.docx" gives "D:/files/123.docx".
				File.Copy(diskFilePath, tempDiskFilePath, true);

				if (extension.Equals(".docx", StringComparison.OrdinalIgnoreCase))
				{
					//* Syncfusion will not overwrite the custom.xml properties file that is inserted by Microsoft Word application
					//* Syncfusion will not be able to parse the custom.xml property file that is inserted into a document by Microsoft Word application

					//<!-- Word will UPDATE a docx file already containing these custom properties -->
					//1) Create an XDocument for "custom.xml" file, with entries from the WordDocument.CustomDocumentProperties
					//2) We do NOT want to *delete* the "CBWordSessionId" because we need to issue this value to clients using an OLE DB connection to the file if the file is checked out
					//4) Replace the original "custom.xml" in the docx file with the generated "custom.xml" file, if applicable
					//5) Verify "[Content_Types].xml" contains the "custom.xml" content type representation override
					using (ZipArchive docxZip = ZipFile.Open(tempDiskFilePath, ZipArchiveMode.Update))
					{
						// A .docx is a zip package, so an existing custom.xml is parsed into the
						// property model; otherwise an empty model is started.
						var customPropertiesFile = docxZip.Entries.FirstOrDefault(e => e.FullName == "docProps/custom.xml");
						OfficeUtilities customPropertiesDoc;
						if (customPropertiesFile == null)
						{
							customPropertiesDoc = new OfficeUtilities();
						}
						else
						{
							using (Stream customPropertiesStream = customPropertiesFile.Open())
							{
								customPropertiesDoc = OfficeUtilities.FromXElement(XElement.Load(customPropertiesStream));
							}
						}

						//Update the CBObjectId entry
						var objectIdEntry = customPropertiesDoc["CBObjectId"];
						// CBObjectId is always written, as an lpwstr string property, whether or
						// not the file already had it.
						objectIdEntry.SetValue(objectId.ToString(), "lpwstr");
						objectIdEntry.SaveChanges();
												
						// The linked properties are written only when the parent id, type and name
						// are all present.
						if (parentObjectId != null && parentObjectType != null && !string.IsNullOrEmpty(parentObjectName))
						{
							var propertiesToAdd = new Dictionary<string, string>();
							propertiesToAdd.Add("CBLinkedId", parentObjectId.ToString());
							propertiesToAdd.Add("CBLinkedType", parentObjectType.ToString());
							propertiesToAdd.Add("CBLinkedName", parentObjectName);

							foreach (var entryKeyValuePair in propertiesToAdd)
							{
								var entryName = entryKeyValuePair.Key;
								var entryValue = entryKeyValuePair.Value;

								var entryProperty = customPropertiesDoc[entryName];
								entryProperty.SetValue(entryValue, "lpwstr");
								entryProperty.SaveChanges();
							}
						}

						// The session id is read so its current value can be returned to the
						// caller; it stays in the file.
						var cbWordSessionIdEntryProperty = customPropertiesDoc.GetProperty("CBWordSessionId");
						if (cbWordSessionIdEntryProperty != null)
						{
							cbWordSessionId = cbWordSessionIdEntryProperty.Value.ParseGuid();
						}

						// A zip entry cannot be rewritten in place, so the old custom.xml is
						// deleted and a new entry is created holding the serialized model.
						if (customPropertiesFile != null)
						{
							customPropertiesFile.Delete(); //Delete the existing custom.xml entry
						}

						using (Stream outputStream = docxZip.CreateEntry("docProps/custom.xml").Open())
						{
							customPropertiesDoc.WriteToStream(outputStream);
						}

						//Adhere to office standards
						AddRelationshipAndContentTypeForCustomProperties(docxZip);
					}

					//Now copy the modified temp file from Torlaro to the original path
					if (File.Exists(diskFilePath))
					{
						// The using block has disposed the archive, so the temp file is complete
						// before the original is deleted. From here until the copy finishes, the
						// flag marks the temp file as the only good copy.
						File.Delete(diskFilePath);
						filePropertiesSaved = true;
					}
					File.Copy(tempDiskFilePath, diskFilePath);
					// The flag is cleared once the copy succeeds, so a later failure no longer
					// triggers recovery.
					filePropertiesSaved = false;
				}
				else
				{
					//Binary file types (.doc) are handled through the WordDocument class
					doc = new WordDocument(tempDiskFilePath);
					// A .doc is binary, so its properties are edited through a Syncfusion
					// WordDocument loaded from the temp copy.
					CustomDocumentProperties customDocumentProperties = doc.CustomDocumentProperties;

					//CBObjectId
					if (customDocumentProperties[@"CBObjectId"] != null)
						customDocumentProperties.Remove(@"CBObjectId");
					// Each property is removed before it is added, so the new value replaces any
					// earlier one.
					customDocumentProperties.Add(@"CBObjectId", objectId.ToString());

					//CBLinkedId, CBLinkedType, CBLinkedName
					if (parentObjectId != null && parentObjectType != null && !string.IsNullOrEmpty(parentObjectName))
					{
						if (customDocumentProperties[@"CBLinkedId"] != null)
							customDocumentProperties.Remove(@"CBLinkedId");
						if (customDocumentProperties[@"CBLinkedType"] != null)
							customDocumentProperties.Remove(@"CBLinkedType");
						if (customDocumentProperties[@"CBLinkedName"] != null)
							customDocumentProperties.Remove(@"CBLinkedName");

						customDocumentProperties.Add(@"CBLinkedId", parentObjectId.ToString());
						customDocumentProperties.Add(@"CBLinkedType", parentObjectType.ToString());
						customDocumentProperties.Add(@"CBLinkedName", parentObjectName);
					}

					if (customDocumentProperties[@"CBWordSessionId"] != null)
					{
						cbWordSessionId = customDocumentProperties[@"CBWordSessionId"].Value.ParseGuid();
					}

					if (File.Exists(diskFilePath))
					{
						File.Delete(diskFilePath);
						filePropertiesSaved = true;
					}

					// The edited document is saved as .doc straight to the original path; the flag
					// covers the gap between the delete and the save.
					doc.Save(diskFilePath, FormatType.Doc);
					filePropertiesSaved = false;
				}

				if (File.Exists(tempDiskFilePath))
				{
					// This is reached only after a successful swap, so the temp copy is no longer
					// needed.
					File.Delete(tempDiskFilePath);
				}
			}
			catch (Exception ex)
			{
				//If the file properties were not saved, there is nothing more to do
				if (!filePropertiesSaved)
					return FileSystemActionResult.InternalServerError(virtualFilePath, ex.Message);

				//Attempt to copy the file, but it's likely too late if the process encountered an error
				try
				{
					// The original was deleted but not replaced, so the method tries to restore it
					// from the temp copy, overwriting whatever the failed write left.
					File.Copy(tempDiskFilePath, diskFilePath, true);
					filePropertiesSaved = false;
					// If only this delete fails, the flag is already false, so the error carries
					// no recovery message.
					File.Delete(tempDiskFilePath);
				}
				catch (Exception)
				{
					var fileSystemActionResult = FileSystemActionResult.InternalServerError(virtualFilePath, ex.Message);
					if (filePropertiesSaved)
					{
						// This is reached when the restore copy itself failed and the content
						// exists only in the temp file, so the message names both paths for manual
						// recovery.
						fileSystemActionResult.DocumentPropertiesCriticalErrorMessage = string.Format("Data lost while saving document properties. Manually recover file by moving \"{0}\" to \"{1}\".", tempDiskFilePath, diskFilePath);
					}
					return fileSystemActionResult;
				}

				// The original was restored from the temp copy, but the call still reports failure
				// with the first exception's message.
				return FileSystemActionResult.InternalServerError(virtualFilePath, ex.Message);
			}
			finally
			{
				// This runs on every path, including the early returns in the catch block; doc
				// stays null for .docx files.
				doc?.Close();
			}

			// The session id keeps its initial value when the file had no CBWordSessionId
			// property.
			return FileSystemActionResult.Ok(sessionId: cbWordSessionId);
		}

		/// <summary>
		/// <para>
		/// Adds the [Content_Types].xml and _rels/.rels relationships and entries for the custom.xml properties file
		/// Unless the file already contains entries for the custom.xml relationship, these entries will be added
		/// </para>
		/// </summary>
		/// <param name="documentZipArchive">
		/// <para>
		/// The <see cref="System.IO.Compression.ZipArchive"/> document to update with the proper entries for the custom.xml document properties file
		/// </para>
		/// 
		/// </param>
		/// <remarks>
		/// Reference this StackOverflow question for more information: http://stackoverflow.com/questions/4001054/how-do-i-add-a-custom-document-property-to-an-open-xml-wordprocessingml-document
		/// </remarks>
		private static void AddRelationshipAndContentTypeForCustomProperties(ZipArchive documentZipArchive)
		{
			// Entries can only be deleted and created in Update mode; in any other mode the
			// archive is left as it is.
			if (documentZipArchive.Mode != ZipArchiveMode.Update)
				return;

			var relXmlEntry = documentZipArchive.Entries.FirstOrDefault(e => e.FullName == "_rels/.rels");
			var contentTypeXmlEntry = documentZipArchive.Entries.FirstOrDefault(e => e.FullName == "[Content_Types].xml");

			// A package lacking _rels/.rels or [Content_Types].xml is left without that part;
			// neither is created from scratch.
			if (relXmlEntry != null)
			{
				XDocument relationshipDocument;
				// The XML is read in full and its stream closed before the entry is deleted,
				// because an entry cannot be deleted while a stream on it is open.
				using (Stream relationshipXmlStream = relXmlEntry.Open())
				{
					relationshipDocument = XDocument.Load(relationshipXmlStream);
				}

				var customPropertiesRelationshipAdded = AddCustomPropertiesRelationship(relationshipDocument);
				// The entry is rewritten only when a relationship was actually added; an existing
				// custom.xml relationship leaves it untouched.
				if (customPropertiesRelationshipAdded)
				{
					//delete the rels/.rels entry because we know it is incorrect
					relXmlEntry.Delete();
					//recreate!
					using (Stream relXmlStream = documentZipArchive.CreateEntry("_rels/.rels").Open())
					{
						relationshipDocument.Save(relXmlStream);
					}
				}
			}

			if (contentTypeXmlEntry != null)
			{
				XDocument contentTypeDocument;
				using (Stream contentTypesStream = contentTypeXmlEntry.Open())
				{
					contentTypeDocument = XDocument.Load(contentTypesStream);
				}

				var customPropertiesContentTypeOverrideAdded = AddCustomPropertiesContentType(contentTypeDocument);
				// The same delete-and-recreate pattern is used, again only when the override was
				// missing.
				if (customPropertiesContentTypeOverrideAdded)
				{
					//delete the [Content_Types].xml entry because we know it is incorrect

					contentTypeXmlEntry.Delete();
					using (Stream contentTypesStream = documentZipArchive.CreateEntry("[Content_Types].xml").Open())
					{
						contentTypeDocument.Save(contentTypesStream);
					}
				}
			}
		}

		/// <summary>
		/// Adds the relationship entry tag to the _rels/.rels file contained in <see cref="ZipArchive"/>
		/// </summary>
		/// <param name="relationshipDocument">
		/// The _rels/.rels <see cref="XDocument"/> to add the relationship entry <see cref="XElement"/> to
		/// </param>
		/// <returns>
		/// <para>
		/// True if the relationship entry was appended to the document.
		/// False if the relationship entry exists already in the document
		/// </para>
		/// </returns>
		private static bool AddCustomPropertiesRelationship(XDocument relationshipDocument)
		{
			var relationshipDocRoot = relationshipDocument?.Root;
			if (relationshipDocRoot == null)
				return false;

			// Starting at 1 means the new id is at least rId2, even when no rId is found.
			var highestRelNumber = 1;
			foreach (var relationship in relationshipDocRoot.Elements(relationshipDocRoot.GetDefaultNamespace() + "Relationship"))
			{
				var relationshipTarget = relationship.Attribute("Target");
				var relationshipId = relationship.Attribute("Id");

				// An existing relationship to docProps/custom.xml ends the scan with no change.
				if (relationshipTarget?.Value == "docProps/custom.xml")
					return false; 

				if (relationshipId != null && relationshipId.Value.StartsWith("rId"))
				{
					// This tracks the largest number after "rId". With rId1 and rId3 present,
					// highestRelNumber ends at 3 and the new relationship gets rId4, so no
					// numbered id is reused.
					var rIdValue = relationshipId.Value.Substring(3).ParseInteger(highestRelNumber);
					if (rIdValue > highestRelNumber)
						highestRelNumber = rIdValue;
				}
			}

			// The new element is created in the root's default namespace so it matches the
			// existing Relationship elements.
			relationshipDocRoot.Add(new XElement(relationshipDocRoot.GetDefaultNamespace() + "Relationship",
				new XAttribute("Id", string.Format("rId{0}", highestRelNumber + 1)),
				new XAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties"),
				new XAttribute("Target", @"docProps/custom.xml")
				));

			return true;
		}

		/// <summary>
		/// Adds the Content Type override entry tag to the [Content_Types].xml file contained in <see cref="ZipArchive"/>
		/// </summary>
		/// <param name="contentTypeDocument">The [Content_Types].xml <see cref="XDocument"/> to add the relationship entry <see cref="XElement"/> to</param>
		/// <returns>
		/// <para>
		/// True if the content type override entry was appended to the document.
		/// False if the content type override entry exists already in the document
		/// </para>
		/// </returns>
		private static bool AddCustomPropertiesContentType(XDocument contentTypeDocument)
		{
			var contentTypesDocRoot = contentTypeDocument?.Root;
			if (contentTypesDocRoot == null)
				return false;

			var relationshipEntries = contentTypesDocRoot.Elements(contentTypesDocRoot.GetDefaultNamespace() + "Override");

			//check for existing custom properties override
			var existingEntry = relationshipEntries.FirstOrDefault(e => e.Attribute("PartName")?.Value == "/docProps/custom.xml");
			// The match is on the exact PartName "/docProps/custom.xml"; an override that is
			// already present means no change and a false result.
			if (existingEntry != null)
				return false;

			contentTypesDocRoot.Add(new XElement(contentTypesDocRoot.GetDefaultNamespace() + "Override",
				new XAttribute("PartName", "/docProps/custom.xml"),
				new XAttribute("ContentType", @"application/vnd.openxmlformats-officedocument.custom-properties+xml")
				));

			// True tells the caller to rewrite [Content_Types].xml.
			return true;
		}
	}
}
