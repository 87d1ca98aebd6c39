/*
 * Carries file explorer data. FileExplorerRequest brings an action, source and target paths and an
 * optional uploaded file. FileExplorerResponse returns the listed items, the current folder and a
 * status. FileExplorerDownload describes a file to stream back, and FileExplorerItem describes one
 * file or folder, including its lock details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace Models
{
	/// <summary>
	/// Model class for an item in the File Explorer
	/// </summary>
	public class FileExplorerItem
	{
		/// <summary>
		/// The numeric ids, the Guid ids and both parent ids are all nullable, so any of them may
		/// be absent on a given item.
		/// </summary>
		public long? ItemId { get; set; }
		public long? ParentItemId { get; set; }
		public Guid? ObjectId { get; set; }
		public Guid? ParentObjectId { get; set; }

		public string VirtualPath { get; set; }
		public string FileName { get; set; }
		public string FileType { get; set; }
		public string Creator { get; set; }
		public long Size { get; set; }

		public DateTime DateCreated { get; set; }
		public DateTime DateModified { get; set; }
		public DateTime DateLastAccessed { get; set; }

		public bool IsCollection { get; set; }
		public bool IsEmail { get; set; }
		public bool IsRestricted { get; set; }

		public bool HasChildren { get; set; }
		public int? ObjectType { get; set; }

		public Guid? LockToken { get; set; }
		public Guid? LockedById { get; set; }
		public string LockedByName { get; set; }
		public DateTime? LockExpirationDate { get; set; }

		public bool? IsClientPortalCopy { get; set; }
		public long? RelatedItemId { get; set; }
        public decimal? Version { get; set; }
    }
	public class FileExplorerDownload
	{
		public string DiskPath { get; set; }
		public string ContentType { get; set; }
		public string FriendlyFileName { get; set; }
		public Stream OutputStream { get; set; }
	}
	public class FileExplorerRequest
	{
		public string action { get; set; }
		public string source { get; set; }
		public string target { get; set; }
		public HttpPostedFileBase uploadFile { get; set; }
	}
	public class FileExplorerResponse
	{
		public FileExplorerResponse()
		{
			// Items starts as an empty list, so callers can add to it at once and the serializer
			// writes [] instead of null.
			Items = new List<FileExplorerItem>();
		}

		public List<FileExplorerItem> Items { get; set; }
		public string CurrentFolderPath { get; set; }
		public int StatusCode { get; set; }
		public string ErrorMessage { get; set; }
		public bool Success
		{
			get
			{
				// Success depends only on ErrorMessage: a null or empty message means success
				// whatever StatusCode holds, so setting a message is what marks a failure.
				return string.IsNullOrEmpty(this.ErrorMessage);
			}
		}
	}
}
