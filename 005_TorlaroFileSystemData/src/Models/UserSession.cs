using System;

namespace Torlaro.FileSystem.Data.Models
{
    /// <summary>
    /// One row of cb_FileSystem_GetUserId / cb_FileSystem_GetLoggedInUser: the user, the session and
    /// the SQL login the user's connections run under.
    /// </summary>
    public class UserSession
    {
        public Guid? UserId { get; set; }
        public Guid? SessionId { get; set; }
        public string SqlUser { get; set; }
        public string SqlPassword { get; set; }
        public bool? IsAdmin { get; set; }
    }
}
