using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Addin.Tests
{
    /// <summary>
    /// A test of the add-in against the server stand-in: each test starts it as a child process on
    /// a free loopback port, keeps its settings in a folder of its own, and ends both afterwards.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        private readonly Process _server;
        private readonly string _settingsFolder;
        protected readonly string _serverName;

        protected StandInTest()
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
        }

        public virtual void Dispose()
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
