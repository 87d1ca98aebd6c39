using System;
using Torlaro.FileSystem.Data.Models;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// The signed-in user of the file system and the connection string that user's calls use.
    /// Implemented by <see cref="FileSystemUserService"/>.
    /// </summary>
    public interface IFileSystemUserService
    {
        UserSession CurrentSession { get; }

        string GetUserConnectionString();

        UserSession GetUserSession(Guid sessionId, Guid userId);
    }
}
