/*
 * Tests login outcomes and supplies helpers that other test classes share: Login for a logged-in
 * MesaApiUi, AddServer for registering a server entry in the global client configuration, and
 * FreePort for a loopback port that nothing listens on. The failure cases combine these helpers.
 * An entry pointing at a free port must make Login throw and leave the api logged out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Mesa;
using Mesa.Config;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// Logs in the way the programs do (AddinWorker.Login): the REST session first, then
    /// MesaApiUi.Login, against the server stand-in started on a free loopback port.
    /// </summary>
    public class LoginTests : StandInTest
    {
        [Fact]
        public void UserLogsInAndOut()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, Login(api, "admin", "admin", _serverName));
            Assert.True(api.LoggedIn);
            Assert.NotEqual(Guid.Empty, api.MyInformation.UserId);
            api.Logout();
            Assert.False(api.LoggedIn);
            Assert.Equal(Guid.Empty, api.MyInformation.UserId);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // Either login step may throw. Only the start of the message is checked, so any text
            // the server appends is tolerated.
            Exception refused = Assert.ThrowsAny<Exception>(() => Login(new MesaApiUi(), "admin", "wrong", _serverName));
            Assert.StartsWith("Invalid user name or password", refused.Message);
        }

        [Fact]
        public void ServerThatIsNotRunningIsReported()
        {
            MesaApiUi api = new MesaApiUi();
            // The entry points at a port found free just before, so nothing answers and the login
            // must fail before LoggedIn is set.
            Assert.ThrowsAny<Exception>(() => Login(api, "admin", "admin", AddServer(FreePort())));
            Assert.False(api.LoggedIn);
        }

        internal static string Login(MesaApiUi api, string user, string password, string server)
        {
            // The request manager is a process-wide singleton, so each call repoints it at the
            // server under test before its session is opened.
            global::MesaApi.OutlookRequestManager.Instance.ServerAddress =
                global::MesaApi.OutlookRequestManager.GetEndpointAddress(api.GetMachineName(server));
            Guid workspaceId;
            // The workspace id comes back through the out parameter but is not used.
            global::MesaApi.OutlookRequestManager.Instance.Login(user, password, "WinOutlook", "Tests", out workspaceId);
            bool shouldPrompt = false;
            // Returns the error text of MesaApiUi.Login, and callers treat an empty string as
            // success.
            return api.Login(ref user, password, ref server, "All", true, ref shouldPrompt);
        }

        internal static string AddServer(int port)
        {
            // Adds to the shared server list and never removes the entry. The friendly name
            // returned is what Login accepts as its server argument.
            CbServerInfo server = ClientConfig.CreateServerInfo(string.Format("127.0.0.1:{0}/Torlaro", port), "admin");
            ClientConfig.Instance.ServerList.Add(server);
            return server.FriendlyName;
        }

        internal static int FreePort()
        {
            // Port 0 makes the operating system pick an unused port. The listener is stopped right
            // after the port is read, so the port is free but not reserved.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
