// Stand-in for the product's server (stubs/MesaServer): a console program that serves the client's
// two transports on one HTTP port bound to 127.0.0.1: .NET Remoting (binary formatter) at
// /{instance}/remote.rem and the JSON API at /crm/api/json/request.
// Usage: mono MesaServer.exe [--port N] [--instance NAME] [--data FILE]
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using MesaUtilities;

namespace MesaServer
{
    public static partial class Program
    {
        /// <summary>The client checks for this text (MesaApi.Login) to tell a refused login.</summary>
        public const string InvalidLoginMessage = "Invalid user name or password.";

        public static int Main(string[] args)
        {
            int port = MesaUtilsBase.ParseInteger(GetSetting(args, "port", "Port"), 8085);
            string instance = GetSetting(args, "instance", "Instance") ?? "Torlaro";
            string dataFile = GetSetting(args, "data", "DataFile") ?? "Data/schema.xml";
            if (!Path.IsPathRooted(dataFile))
                dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile);

            ServerHost host = ServerHost.Start(port, instance, ServerData.Load(dataFile));
            Console.WriteLine("MesaServer listening on {0} and {1}", host.RemotingUrl, host.JsonUrl);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Stop();
            return 0;
        }

        /// <summary>"--name value" on the command line, else the appSetting, else null.</summary>
        private static string GetSetting(string[] args, string argName, string appSetting)
        {
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (string.Equals(args[i], "--" + argName, StringComparison.OrdinalIgnoreCase))
                    return args[i + 1];
            }
            string value = ConfigurationManager.AppSettings[appSetting];
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>Supplied by RestService.cs, which needs the Domain DTOs.</summary>
        static partial void CreateJsonHandler(ServerData data, ref Func<byte[], byte[]> handler);

        internal static Func<byte[], byte[]> GetJsonHandler(ServerData data)
        {
            Func<byte[], byte[]> handler = null;
            CreateJsonHandler(data, ref handler);
            return handler;
        }
    }

    /// <summary>
    /// One HttpServerChannel on 127.0.0.1:port: the JSON sink first, then the binary formatter
    /// (full type filter) and the remoting dispatcher with the published TorlaroService.
    /// </summary>
    public class ServerHost
    {
        private HttpServerChannel _channel;
        private TorlaroService _service;

        public ServerData Data { get; private set; }
        public string RemotingUrl { get; private set; }
        public string JsonUrl { get; private set; }

        public static ServerHost Start(int port, string instance, ServerData data)
        {
            ServerHost host = new ServerHost { Data = data };

            BinaryServerFormatterSinkProvider binary = new BinaryServerFormatterSinkProvider();
            binary.TypeFilterLevel = TypeFilterLevel.Full;
            JsonServerSinkProvider json = new JsonServerSinkProvider(Program.GetJsonHandler(data));
            json.Next = binary;

            Hashtable properties = new Hashtable();
            properties["name"] = "MesaServer" + port;
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            properties["machineName"] = "127.0.0.1";
            host._channel = new HttpServerChannel(properties, json);
            ChannelServices.RegisterChannel(host._channel, false);

            string objectUri = string.IsNullOrEmpty(instance) ? "remote.rem" : instance.Trim('/') + "/remote.rem";
            host._service = new TorlaroService(data);
            RemotingServices.Marshal(host._service, objectUri, typeof(Torlaro.ICBRequestResponseSvc));

            host.RemotingUrl = string.Format("http://127.0.0.1:{0}/{1}", port, objectUri);
            host.JsonUrl = string.Format("http://127.0.0.1:{0}{1}", port, JsonServerSink.JsonRequestPath);
            return host;
        }

        public void Stop()
        {
            RemotingServices.Disconnect(_service);
            _channel.StopListening(null);
            ChannelServices.UnregisterChannel(_channel);
        }
    }
}
