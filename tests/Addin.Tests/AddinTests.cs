using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Addin.Tests
{
    /// <summary>
    /// The Outlook add-in joined to its host stand-in, against the server stand-in started on a
    /// free loopback port: start-up with login and shut-down (B1), filing mail (B2) and the rules
    /// that decide which mail is filed. Each test keeps its settings in a folder of its own.
    /// </summary>
    public class AddinTests : IDisposable
    {
        private readonly Process _server;
        private readonly string _serverName;
        private readonly string _settingsFolder;
        private readonly OutlookSession _outlook;

        public AddinTests()
        {
            _settingsFolder = Path.Combine(Path.GetTempPath(), "Addin.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_settingsFolder);
            // Mono's application data folder (where the add-in and the client keep their settings).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _settingsFolder);

            int port = FreePort();
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/MesaServer/bin/Debug/net48/MesaServer.exe"));
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1}", exe, port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            _server.StandardOutput.ReadLine();
            _serverName = string.Format("127.0.0.1:{0}/Torlaro", port);
            _outlook = OutlookSession.Create();
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            try
            {
                Directory.Delete(_settingsFolder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AddinLogsInAtStartUpAndOutAtShutDown()
        {
            Assert.True(_outlook.Start(_serverName, "admin", "admin"));
            Assert.False(_outlook.Stop());
        }

        [Fact]
        public void ReceivedAndSentMailIsFiledAndLinkedToTheKnownContact()
        {
            _outlook.Start(_serverName, "admin", "admin");

            Dictionary<string, string> received = _outlook.Deliver("user@localhost", "Question");
            Dictionary<string, string> sent = _outlook.Send("Demo User <user@localhost>", "Answer");

            Assert.Equal("Demo User", received["Torlaro Location"]);
            Assert.Equal("1", received["Torlaro ServerID"]);
            Assert.NotEqual(string.Empty, received["Torlaro Flag"]);
            Assert.Equal("Demo User", sent["Torlaro Location"]);
            Assert.Equal("1", sent["Torlaro ServerID"]);
            _outlook.Stop();
        }

        [Fact]
        public void MailFromAnUnknownOrExcludedSenderIsNotFiled()
        {
            _outlook.Start(_serverName, "admin", "admin");
            _outlook.Exclude("user@localhost");

            Dictionary<string, string> unknown = _outlook.Deliver("stranger@example.com", "Offer");
            Dictionary<string, string> excluded = _outlook.Deliver("user@localhost", "Lunch");

            Assert.Equal("(not found)", unknown["Torlaro Location"]);
            Assert.Equal("0", unknown["Torlaro ServerID"]);
            Assert.Equal("(excluded)", excluded["Torlaro Location"]);
            Assert.Equal("0", excluded["Torlaro ServerID"]);
            _outlook.Stop();
        }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
