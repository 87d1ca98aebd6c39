namespace Mesa.Config
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Security.AccessControl;
	using System.Security.Cryptography;
	using System.Text.RegularExpressions;
	using System.Xml;
	using MesaSecurity;
	using MesaUtilities;

	public class ClientConfig
	{
		private static volatile ClientConfig _instance;

		private const string FILENAME = "ClientConfiguration.config";
		private const string ALWAYSUSELOCALFILEKEY = "UseLocalFile";

		/// <summary>
		/// The single clientconfig instance, cached in a static field.
		/// </summary>
		/// <remarks>The clientconfig class serializes the entire object to xml
		/// and we don't want to do this for every request, hence the manual
		/// caching with a static property on the class.</remarks>
		public static ClientConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (syncRoot)
					{
						if (_instance == null)
						{
							_instance = Load();
						}
					}
				}
				return _instance;
			}
		}

		private static string LEGACYFILEPATH => MesaUtilsBase.GetAssemblyDirectory(FILENAME);

		/// <summary>
		/// Get the path of the configuration file for the current executable.
		/// </summary>
		/// <returns>The file path</returns>
		private static string GetFilePath(bool checkExists)
		{
			if (!MesaUtilsBase.ParseBoolean(MesaUtilsBase.GetSafeAppSetting(ALWAYSUSELOCALFILEKEY), false))
			{
				// %APPDATA%\Torlaro\<hash of the assembly directory>
				var result = Path.Combine(GetAppDataDirectory(), FILENAME);
				if (!string.IsNullOrEmpty(result))
				{
					if (!checkExists || File.Exists(result))
						return result;
				}

				// <assembly directory>\Users\<user name>
				result = Path.Combine(GetLegacyTerminalServicesDirectory(), FILENAME);
				if (!string.IsNullOrEmpty(result))
				{
					if (!checkExists || File.Exists(result))
						return result;
				}
			}

			// Older ClientConfiguration file on file system (in same dir as exe)
			return LEGACYFILEPATH;
		}

		/// <summary>
		/// App data directory, named after a hash of the install directory.
		/// </summary>
		private static string GetAppDataDirectory()
		{
			var upperPath = VerifyDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Torlaro");
			var hash = MesaUtilsBase.EncryptSHA1(MesaUtilsBase.GetAssemblyDirectory().ToLower());
			// Build a regex out of the invalid chars
			var regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

			var r = new Regex(string.Format("[{0}]", Regex.Escape(regexSearch)));
			hash = r.Replace(hash, "_");

			return VerifyDirectory(upperPath, hash);
		}

		private static string GetLegacyTerminalServicesDirectory()
		{
			var applicationDataPath = MesaUtilsBase.GetAssemblyDirectory("Users");
			var userName = Environment.UserName;
			var result = Path.Combine(applicationDataPath, userName);
			return result;
		}

		private static string VerifyDirectory(string path, string directory)
		{
			var result = Path.Combine(path, directory);
			if (!Directory.Exists(result))
				Directory.CreateDirectory(result);

			return result;
		}

		private string _lastServerConnected = string.Empty;
		private string _lastOutlookServer = string.Empty;
		private bool _logging;
		private bool _connectAutomatically;
		private bool _savePassword;
		private bool _allowMultipleInstance = true;
		private bool _connectLocal;
		private bool _developerTools;
		private List<CbServerInfo> _serverList = new List<CbServerInfo>();

		public ClientConfig()
		{
			this.AlwaysGetFullSchema = false;
		}

		[DefaultValue("")]
		public string LastServerConnected
		{
			get => this._lastServerConnected;
			set => this._lastServerConnected = value;
		}

		[DefaultValue("")]
		public string LastOutlookServer
		{
			get => this._lastOutlookServer;
			set => this._lastOutlookServer = value;
		}

		[DefaultValue(false)]
		public bool Logging
		{
			get => this._logging;
			set => this._logging = value;
		}

		[DefaultValue(false)]
		public bool ConnectAutomatically
		{
			get => this._connectAutomatically;
			set => this._connectAutomatically = value;
		}

		[DefaultValue(false)]
		public bool SavePassword
		{
			get => this._savePassword;
			set => this._savePassword = value;
		}

		[DefaultValue(true)]
		public bool AllowMultipleInstances
		{
			get => this._allowMultipleInstance;
			set => this._allowMultipleInstance = value;
		}

		[DefaultValue(false)]
		public bool ConnectLocal
		{
			get => this._connectLocal;
			set => this._connectLocal = value;
		}

		[DefaultValue(false)]
		public bool DeveloperTools
		{
			get => this._developerTools;
			set => this._developerTools = value;
		}

		[DefaultValue(false)]
		public bool AlwaysGetFullSchema { get; set; }

		/// <summary>
		/// Gets and sets the list of available servers.  The list can be empty if no 
		/// servers are defined but will never be null.
		/// </summary>
		public List<CbServerInfo> ServerList
		{
			get => _serverList;
			set
			{
				if (value == null)
				{
					_serverList = new List<CbServerInfo>();
				}
				else
				{
					_serverList = value;
				}
			}
		}

		public CbServerInfo GetServerByName(string friendlyName)
		{
			CbServerInfo result = null;
			for (int i = 0; i < this.ServerList.Count; ++i)
			{
				result = this.ServerList[i];
				if (MesaUtilsBase.StringsAreEqual(result.FriendlyName, friendlyName))
					return result;
			}
			return null;
		}

		public string GetServerUrl(string friendlyName)
		{
			var server = GetServerByName(friendlyName);
			return GetServerUrl(server);
		}
		public static string GetServerUrl(CbServerInfo server)
		{
			string result = string.Empty;

			if (server != null)
			{
				string builder = string.Empty;
				string machine = string.Empty;
				if (!string.IsNullOrEmpty(server.MachineName))
					machine = server.MachineName.Trim();

				if (string.IsNullOrEmpty(machine))
					machine = "localhost";

				string instance = string.Empty;
				if (!string.IsNullOrEmpty(server.InstanceName))
					instance = server.InstanceName.Trim();

				if (server.Port != 80 && !string.IsNullOrEmpty(instance))
					builder = "{3}://{0}:{2}/{1}/";
				else if (server.Port != 80)
					builder = "{3}://{0}:{2}/";
				else if (!string.IsNullOrEmpty(instance))
					builder = "{3}://{0}/{1}/";
				else
					builder = "{3}://{0}/";

				result = string.Format(builder, machine, instance, server.Port, UsesSsl(server) ? "https" : "http");
			}

			return result;
		}

		/// <summary>
		/// True for a server the user gave as an https:// address (its friendly name keeps the scheme).
		/// </summary>
		public static bool UsesSsl(CbServerInfo server)
		{
			return server.FriendlyName != null && server.FriendlyName.StartsWith("https://");
		}

		/// <summary>
		/// Static methods to create a server info.
		/// </summary>
		/// <param name="url">The url of the server to connect to.</param>
		public static CbServerInfo CreateServerInfo(string url)
		{
			return CreateServerInfo(url, "", "");
		}
		public static CbServerInfo CreateServerInfo(string url, string username)
		{
			return CreateServerInfo(url, username, "");
		}
		public static CbServerInfo CreateServerInfo(string url, string username, string password)
		{
			if (username == null)
				username = "";

			if (password == null)
				password = "";

			if (!url.StartsWith("https://") && !url.StartsWith("http://"))
			{
				url = "http://" + url;
			}

			// A secure address keeps its scheme in the friendly name, so it stays https
			// (see UsesSsl) and is never taken for the plain address of the same server.
			string friendlyName = url.StartsWith("http://") ? url.Substring("http://".Length) : url;

			Uri uri = new Uri(url);

			CbServerInfo result = new CbServerInfo
			{
				FriendlyName = friendlyName,
				MachineName = uri.Host,
				Port = uri.Port,
				UserName = username,
				Password = password
			};

			string instanceName = uri.AbsolutePath.Trim(new char[] { '/' });
			if (!string.IsNullOrEmpty(instanceName))
			{
				result.InstanceName = instanceName;
			}

			return result;
		}

		public static CbServerInfo UpdateConfiguration(string availableServer)
		{
			return UpdateConfiguration(availableServer, "", "");
		}

		public static CbServerInfo UpdateConfiguration(string availableServer, string username)
		{
			return UpdateConfiguration(availableServer, username, "");
		}

		public static CbServerInfo UpdateConfiguration(string availableServer, string username, string password)
		{
			return UpdateConfiguration(availableServer, username, password, null);
		}

		/// <summary>
		/// Update the configuration with username and password from the user.
		/// </summary>
		public static CbServerInfo UpdateConfiguration(string availableServer, string username, string password, bool? savePassword)
		{
			CbServerInfo info = null;

			if (savePassword.HasValue)
				Instance.SavePassword = savePassword.Value;

			if (!Instance.SavePassword)
			{
				// Don't save this if the user didn't want to.
				password = "";
			}

			// Don't use the availableServers lookup because we have info about
			// the CbServerInfo that we don't want to clone from the source
			CbServerInfo server = Instance.GetServerByName(availableServer);
			if (server == null)
			{
				info = CreateServerInfo(availableServer, username, password);
				server = Instance.GetServerByName(info.FriendlyName);
			}
			if (server != null)
			{
				//null it out because no new server was added
				info = null;
				availableServer = server.FriendlyName;
				server.UserName = username;
				server.Password = password;
			}
			else
			{
				availableServer = info.FriendlyName;
				Instance.ServerList.Add(info);
			}

			Instance.LastOutlookServer = availableServer;
			return info;
		}

		public static void RemoveServerFromConfiguration(CbServerInfo serverInfo)
		{
			if (!Instance.ServerList.Remove(serverInfo))
			{
				int index = Instance.ServerList.FindIndex(a => a.FriendlyName == serverInfo.FriendlyName);
				if (index >= 0)
					Instance.ServerList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Quality test to determine if there are valid servers defined.
		/// </summary>
		/// <remarks>Call this method before connecting to see if there are valid 
		/// servers defined.</remarks>
		public bool HasValidServers()
		{
			this.RemoveBlankServers();
			return this.ServerList.Count > 0;
		}

		public void SortServers()
		{
			this.ServerList.Sort();
		}

		/// <summary>
		/// Saves the current config object to an XML file on disk.
		/// </summary>
		public void Save()
		{
			Save(true);
		}

		private void Save(bool encrypt)
		{
			var filePath = GetFilePath(false);
			try
			{
				if (encrypt)
				{
					this.EncryptPasswords();
					this.RemoveBlankServers();
				}

				MesaUtilsBase.SerializeToFile(filePath, this, Array.Empty<Type>());
			}
			catch (UnauthorizedAccessException ex)
			{
				if (MesaUtilsBase.SetNormalFileAccess(filePath))
					Save(false);
				else
					throw ex;
			}
		}

		private void EncryptPasswords()
		{
			CbServerInfo server = null;
			var password = string.Empty;
			for (int i = 0; i < this._serverList.Count; ++i)
			{
				server = this._serverList[i];
				password = server.Password;
				if (!string.IsNullOrEmpty(password))
				{
					server.EncryptedPassword = EncryptionHelper.GetEncryptedDPAPIString(password, "MesaCRM");
				}
				else
					server.EncryptedPassword = string.Empty;
			}
		}

		public void RemoveBlankServers()
		{
			// targeting the exact server in the list (no clone)
			for (int i = this.ServerList.Count - 1; i >= 0; --i)
			{
				var server = this.ServerList[i];
				if (server == null)
				{
					this.ServerList.RemoveAt(i);
				}
				else if (string.IsNullOrEmpty(server.FriendlyName) || string.IsNullOrEmpty(server.MachineName))
				{
					this.ServerList.RemoveAt(i);
				}
				else
				{
					if (server.Port == 0)
						server.Port = 80;

					if (server.MachineName.EndsWith(":" + server.Port))
					{
						int index = server.MachineName.Length - server.Port.ToString().Length - 1;
						server.MachineName = server.MachineName.Remove(index, server.Port.ToString().Length + 1);
					}
				}
			}
		}

		/// <summary>
		/// A static method to load the configuration file from disk.
		/// </summary>
		public static ClientConfig Load()
		{
			ClientConfig result = null;
			var isLegacyFile = false;
			var filePath = GetFilePath(true); // returns legacy path if no file found
			if (File.Exists(filePath))
			{
				try
				{
					result = MesaUtilsBase.DeSerializeFromFile<ClientConfig>(filePath, Array.Empty<Type>());

				}
				catch
				{
					isLegacyFile = true;
					result = FromLegacy(filePath);
				}
			}
			if (result == null)
			{
				result = new ClientConfig();
				isLegacyFile = true;
			}

			// Read encrypted passwords from the loaded config, decrypt, and set for in-memory use
			if (result != null)
			{
				result.DecryptPasswords();
				result.RemoveBlankServers();
				if (isLegacyFile)
				{
					result.Save();
				}
			}
			return result;
		}

		/// <summary>
		/// Creates a ClientConfig instance from an older style xml file
		/// </summary>
		private static ClientConfig FromLegacy(string filePath)
		{
			var config = new ClientConfig();

			using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				using (XmlTextReader xmlReader = new XmlTextReader(fs))
				{
					xmlReader.XmlResolver = null;
					CbServerInfo current = null;
					while (xmlReader.Read())
					{
						if (xmlReader.NodeType == XmlNodeType.Element)
						{
							switch (xmlReader.Name)
							{
								case ("ServerInfo"):
									current = new CbServerInfo();
									config.ServerList.Add(current);
									break;
								case ("FriendlyName"):
									current.FriendlyName = xmlReader.ReadString();
									break;
								case ("MachineName"):
									current.MachineName = xmlReader.ReadString();
									break;
								case ("InstanceName"):
									current.InstanceName = xmlReader.ReadString();
									break;
								case ("LoginId"):
									current.UserName = xmlReader.ReadString();
									break;
								case ("EncryptedPassword"):
									current.EncryptedPassword = xmlReader.ReadString();
									break;
								case ("Port"):
									current.Port = MesaUtilsBase.ParseInteger(xmlReader.ReadString(), current.Port);
									break;
								case ("LastServerConnected"):
									config.LastServerConnected = xmlReader.ReadString();
									break;
								case ("LastOutlookServer"):
									config.LastOutlookServer = xmlReader.ReadString();
									break;
								case ("ConnectAutomaticallyToLastServer"):
									config.ConnectAutomatically = MesaUtilsBase.ParseBoolean(xmlReader.ReadString(), config.ConnectAutomatically);
									break;
								case ("SavePassword"):
									config.SavePassword = MesaUtilsBase.ParseBoolean(xmlReader.ReadString(), config.SavePassword);
									break;
								case ("AllowMultipleInstance"):
									config.AllowMultipleInstances = MesaUtilsBase.ParseBoolean(xmlReader.ReadString(), config.AllowMultipleInstances);
									break;
								case ("ConnectLocal"):
									config.ConnectLocal = MesaUtilsBase.ParseBoolean(xmlReader.ReadString(), config.ConnectLocal);
									break;
								case ("DeveloperTools"):
									config.DeveloperTools = MesaUtilsBase.ParseBoolean(xmlReader.ReadString(), config.DeveloperTools);
									break;
							}
						}
					}
				}
			}


			return config;
		}

		private void DecryptPasswords()
		{
			CbServerInfo server = null;
			var currentEncryptedPassword = string.Empty;
			for (int i = 0; i < this._serverList.Count; ++i)
			{
				server = this._serverList[i];
				currentEncryptedPassword = server.EncryptedPassword;
				try
				{
					if (!string.IsNullOrEmpty(currentEncryptedPassword))
					{
						server.Password = EncryptionHelper.GetDecryptedDPAPIString("MesaCRM", currentEncryptedPassword);
					}
					else
						server.Password = string.Empty;
				}
				catch
				{
					server.Password = string.Empty;
				}
			}
		}

		#region Properties
		static object syncRoot = new object();
		#endregion
	} // end of ClientConfig class
} // end of namespace
