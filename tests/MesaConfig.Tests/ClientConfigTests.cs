/*
 * Checks the client's server settings. It covers how a server URL is built from partial input, and
 * that a saved password comes back after a save and load while its stored form differs from the
 * plain text.
 */
using System.IO;
using Mesa.Config;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MesaConfig.Tests
{
    public class ClientConfigTests
    {
        [Fact]
        public void ServerUrlIsBuiltFromWhatTheUserTyped()
        {
            CbServerInfo server = ClientConfig.CreateServerInfo("https://127.0.0.1:8085/Torlaro", "admin");
            Assert.Equal("https://127.0.0.1:8085/Torlaro/", ClientConfig.GetServerUrl(server));
            // A bare host name gets the http scheme and the /Torlaro/ path added. A URL that
            // already has a scheme and port only gets the path.
            Assert.Equal("http://crm/Torlaro/", ClientConfig.GetServerUrl(ClientConfig.CreateServerInfo("crm")));
            Assert.Equal("http://crm:8085/Torlaro/", ClientConfig.GetServerUrl(ClientConfig.CreateServerInfo("http://crm:8085")));
        }

        [Fact]
        public void SavedPasswordsAreEncryptedAndComeBackOnLoad()
        {
            var config = new ClientConfig();
            config.ServerList.Add(ClientConfig.CreateServerInfo("127.0.0.1:8085/Torlaro", "admin", "s3cret-pw"));
            // An empty server entry sits next to the real one, and Assert.Single on the reloaded
            // list shows it is not written out.
            config.ServerList.Add(new CbServerInfo());
            config.Save();

            ClientConfig loaded = ClientConfig.Load();
            CbServerInfo server = Assert.Single(loaded.ServerList);
            Assert.Equal("s3cret-pw", server.Password);
            Assert.NotEqual("s3cret-pw", server.EncryptedPassword);
        }
    }
}
