using System;
using System.Linq;
using System.Threading.Tasks;
using Torlaro.FileSystem.Data.Models;

namespace Torlaro.FileSystem.Data;

public class FileSystemUserService : IFileSystemUserService
{
    private readonly IFileSystemDbContext _dbContext;
    private readonly IServerConfigService _serverConfigService;
    private const string _version = "1.0";

    public UserSession CurrentSession { get; private set; }

    public FileSystemUserService(IServerConfigService serverConfigService)
    {
        _serverConfigService = serverConfigService;
        var connectionString = serverConfigService.GetConnectionString();
        // The context is created once per service, so every call on this service shares it.
        _dbContext = new FileSystemDbContext(connectionString);
    }

    /// <summary>
    /// Returns the database connection string. 
    /// </summary>
    public string GetUserConnectionString()
    {
        var connectionString = _serverConfigService.GetConnectionString();
        // Once a session is set, connections use that session's SQL credentials instead of the
        // configured ones.
        if (CurrentSession != null)
        {
            connectionString = _serverConfigService.GetConnectionString(CurrentSession.SqlUser, CurrentSession.SqlPassword);
        }

        return connectionString;
    }

    /// <summary>
    /// Returns <seealso cref="UserSession"/> for the passed in username and password.
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    public async Task<UserSession> AuthenticateUserAsync(string username, string password)
    {
        var result = await _dbContext.GetUserIdAsync(username, password);
        // CurrentSession is overwritten even when authentication returns no row, so a failed login
        // clears any earlier session.
        CurrentSession = result.FirstOrDefault();
        return CurrentSession;
    }

    /// <summary>
    /// Returns <seealso cref="UserSession"/> for the passed in session id and user id.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="userId"></param>
    public UserSession GetUserSession(Guid sessionId, Guid userId)
    {
        // Only a session with a SessionId is stored; otherwise CurrentSession is cleared and the
        // method returns null.
        var session = _dbContext.GetLoggedInUser(sessionId, userId).FirstOrDefault();
        CurrentSession = session?.SessionId != null ? session : null;
        if (session?.SessionId != null)
        {
            return session;
        }

        return null;
    }
}
