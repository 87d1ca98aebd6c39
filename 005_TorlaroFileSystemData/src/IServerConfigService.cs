namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// The server settings the file system reads. Implemented by <see cref="ServerConfigService"/>.
    /// </summary>
    public interface IServerConfigService
    {
        string GetConnectionString();

        string GetConnectionString(string username, string password);
    }
}
