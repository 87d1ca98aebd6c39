using System;
using System.IO;

namespace Torlaro.FileSystem.Data;

public class ServerConfigService : IServerConfigService
{
    private readonly MesaUtilities.ServerConfigOptions _serverConfigOptions;
    private readonly MesaUtilities.ServerConfig _serverConfig;

    public ServerConfigService(MesaUtilities.ServerConfig serverConfig,
        MesaUtilities.ServerConfigOptions serverConfigOptions)
    {
        // ServerConfig is stored as given and may be null; only GetFileLocation guards against
        // that, while the connection string methods dereference it.
        _serverConfig = serverConfig;
        // Null options are replaced with defaults so the getters below can read option members
        // without null checks.
        _serverConfigOptions = serverConfigOptions ?? new MesaUtilities.ServerConfigOptions();
    }

    public string AppKey => _serverConfigOptions.AppKey;

    public string AppName => _serverConfigOptions.AppName;

    /// <summary>
    /// Returns the database connection string from the database configuration. 
    /// </summary>
    public string GetConnectionString()
    {
        return _serverConfig.GetConnectionString();
    }

    /// <summary>
    /// Returns the connection string from the database configuration but utulizes the passed in username and password for sql authentication.
    /// </summary>
    public string GetConnectionString(string username, string password)
    {
        return _serverConfig.GetConnectionString(username, password);
    }

    /// <summary>
    /// Determines if fixed license has been configured. Please note license for components
    /// can still exist even when fixed license has been configured. Please see documentation
    /// for more details. 
    /// </summary>
    public bool IsFixedLicense()
    {
        return true;
    }

    /// <summary>
    /// Returns the FileSystemScheme based on the configuration setting. 
    /// </summary>
    public FileSystemScheme GetFileSystemScheme()
    {
        // Enum.IsDefined is checked first so an unknown or mis-cased name falls through to the
        // default instead of making Enum.Parse throw. Matching is case-sensitive, so "objectfirst"
        // is not accepted.
        if (!string.IsNullOrEmpty(_serverConfigOptions.FileSystemScheme) &&
            Enum.IsDefined(typeof(FileSystemScheme), _serverConfigOptions.FileSystemScheme))
        {
            var scheme = (FileSystemScheme)Enum.Parse(typeof(FileSystemScheme), _serverConfigOptions.FileSystemScheme);
            return scheme;
        }

        // Empty, null or unrecognised scheme settings all resolve to ObjectFirst.
        return FileSystemScheme.ObjectFirst;
    }

    /// <summary>
    /// Returns the file directory path from server configuration.
    /// </summary>
    public string GetFileDirectory()
    {
        var fileLocation = GetFileLocation();
        var folderName = string.IsNullOrEmpty(_serverConfigOptions.FileFolderName)
            ? "Attachments"
            : _serverConfigOptions.FileFolderName; // Default if not set
        // Path.Combine returns the folder name alone if it is rooted, e.g. "D:\Files" with
        // "E:\Att" gives "E:\Att".
        return Path.Combine(fileLocation, folderName);
    }

    /// <summary>
    /// Returns the log file directory path from server configuration.
    /// </summary>
    public string GetLogDirectory()
    {
        var fileLocation = GetFileLocation();
        var folderName = string.IsNullOrEmpty(_serverConfigOptions.LogFolderName) ? "Logs" : _serverConfigOptions.LogFolderName; // Default if not set
        
        return Path.Combine(fileLocation, folderName);
    }

    private string GetFileLocation()
    {
        // The options value wins whenever it is non-null, even if it is an empty string; in that
        // case the ServerConfig value is not consulted and the check below throws.
        var fileLocation = _serverConfigOptions.TorlaroFileLocation ?? _serverConfig?.TorlaroFileLocation;

        if (string.IsNullOrEmpty(fileLocation))
        {
            throw new Exception("Configuration file location value is invalid.");
        }
        return fileLocation;
    }
}
