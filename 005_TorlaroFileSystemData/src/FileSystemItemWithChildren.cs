/*
 * Extends the file system item with a flag for having children and an optional version; NotMapped
 * keeps Entity Framework from mapping the class to a table of its own.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Torlaro.FileSystem.Data
{
    [NotMapped]
    public class FileSystemItemWithChildren : FileSystemItem
    {
        public bool HasChildren { get; set; }

        /// <summary>
        /// An optional version identifier that is not NULL only when this instance was created as the result of a search query that specified a specific version number
        /// </summary>
        public decimal? Version { get; set; }
    }
}
