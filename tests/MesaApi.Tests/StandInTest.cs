using System;
using System.Diagnostics;
using System.IO;

namespace MesaApi.Tests
{
    /// <summary>
    /// A test of a job against the server stand-in: each test starts it as a child process on a free
    /// loopback port, adds it to the client's server list, and ends it afterwards.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        private readonly Process _server;
        protected readonly string _serverName;

        protected StandInTest()
        {
            int port = LoginTests.FreePort();
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/MesaServer/bin/Debug/net48/MesaServer.exe"));
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1}", exe, port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            _server.StandardOutput.ReadLine();
            _serverName = LoginTests.AddServer(port);
        }

        public virtual void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }
}
