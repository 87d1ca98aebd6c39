/*
 * Moves database backups into and out of zip archives with SharpZipLib. UnzipActBackupFile walks
 * the archive entries, extracts the first one IsActBackupFile accepts into a given directory, and
 * returns its path, or an empty string if none matches. ZipFile writes one file into a new
 * single-entry archive.
 */
using System;

using System.IO;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

using Mesa;
using MesaUtilities;

namespace Torlaro.Import
{
	public class ActExtractor
	{
        public ActExtractor()
		{
		}

		public static string UnzipActBackupFile(string actFilePath, string extractDirectory)
		{
			string filePath = string.Empty;

			if (File.Exists(actFilePath))
			{
				string fileName = string.Empty;
				ZipEntry entry = null;

				using (ZipInputStream s = new ZipInputStream(File.OpenRead(actFilePath)))
				{
					do
					{
						entry = s.GetNextEntry();
						// Only the first matching entry is extracted; its folder part is dropped,
						// so a file of the same name in extractDirectory is overwritten.
						if (entry != null && IsActBackupFile(entry.Name))
						{
							fileName = System.IO.Path.GetFileName(entry.Name);
							filePath = Path.Combine(extractDirectory, fileName);

							using (FileStream stream = File.Create(filePath))
							{
								int size = 0;
								byte[] data = new byte[2048];
								do
								{
									size = s.Read(data, 0, data.Length);
									if (size > 0)
										stream.Write(data, 0, size);
								} while (size > 0);
							}
							break;
						}
					} while (entry != null);
				}
			}

			return filePath;
		}

		private static bool IsActBackupFile(string filePath)
		{
			bool result = false;

			// Example: Database Files/Backup/data.bak passes. A name containing _master_ or
			// _model_, another extension, or a path lacking either "database files" or "/backup"
			// fails. Lowercasing makes the test case-insensitive, and the slash must be a forward
			// slash.
			string lowerpath = filePath.ToLower();

			string ext = Path.GetExtension(lowerpath);
			string fileName = Path.GetFileName(lowerpath);

			//Ignore backup file for model database and master database
			if (ext == ".bak"
					&& !fileName.Contains("_model_")
					&& !fileName.Contains("_master_")
					&& lowerpath.Contains("database files")
					&& lowerpath.Contains("/backup"))
			{
				result = true;
			}

			return result;
		}

		// Zip one file
		public static void ZipFile(string fileToZip, string zipFilePath)
		{
			// Nothing is written when fileToZip does not exist; otherwise File.Create replaces any
			// archive already at zipFilePath.
			if (File.Exists(fileToZip))
			{
				string fileName = Path.GetFileName(fileToZip);

				using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
				{
					ZipEntry entry = new ZipEntry(fileName);
					byte[] data = null;
					
					using (FileStream fsRead = File.OpenRead(fileToZip))
					{
						// The whole file is read into memory; a length above Int32.MaxValue makes
						// Convert.ToInt32 throw an OverflowException.
						data = new Byte[Convert.ToInt32(fsRead.Length)];
						fsRead.Read(data, 0, (int)(fsRead.Length));

						entry.DateTime = File.GetLastWriteTime(fileToZip);
						entry.Size = fsRead.Length;
					}

					s.PutNextEntry(entry);
					s.Write(data, 0, data.Length);
					s.Finish();
				}
			}
		}
	}
}
