/*
 * Loads, saves and edits the server's XML configuration: database connection details, licensing
 * dates and serial numbers, mail settings and a file location. Load deserializes
 * ServerConfiguration.config with a shared XmlSerializer. When that fails it falls back to reading
 * older flat files element by element, and with no file it returns defaults. It records the
 * directory that the parameterless Save writes back to. The static log-path and machine-name
 * methods load another XML file under an install directory, change one attribute found by XPath
 * and save it. On denied access they retry the save once after SetNormalFileAccess.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// FromLegacy tells this format apart from older files by the root element named ServerConfig.
    /// </summary>
    [XmlRoot(Namespace = "ServerConfig")]
    public class ServerConfig
    {
        public const string FILENAME = "ServerConfiguration.config";
        public const string EXCEPTIONLOGFILENAME = "Exception.log";
        public const string EXCEPTIONLOGCONFIGFILE = "loggingDistributorConfiguration.config";
        public const string SERVICELOGFILENAME = "Traces.svclog";
        /// <summary>
        /// These backslash paths are relative to the install directory passed to the update
        /// methods.
        /// </summary>
        public const string SERVICELOGCONFIGFILE = @"Mobile\CBWindowsServiceHost.exe.config";
        public const string SERVICELOGWEBCONFIGFILE = @"Mobile\Web.config";
        /// <summary>
        /// Climbs one level above the install directory into the Web folder.
        /// </summary>
        public const string WEB_WEBCONFIGFILE = @"..\Web\Web.config";
        public const string CRMEXCEPTIONLOGFILENAME = "CrmException.log";
        public const string CRMEXCEPTIONLOGCONFIGFILE = @"Mobile\loggingDistributorConfiguration.config";

        #region Public Fields

        /// <summary>
        /// A public bool named for a member plus Specified tells XmlSerializer whether to write
        /// that member, and is set by it when the member is read. A file without MailPort leaves
        /// MailPortSpecified false.
        /// </summary>
        public bool MailPortSpecified;
        private bool _mailAuthorizationRequired;
        public bool MailAuthorizationRequiredSpecified;
        private bool _mailInitialized;
        public bool MailInitializedSpecified;
        /// <summary>
        /// A public field, so XmlSerializer reads and writes it like a property. It has no
        /// Specified flag and starts false.
        /// </summary>
        public bool UseTLS;
        private bool _notificationServiceInitialized;
        public bool NotificationServiceInitializedSpecified;
        /// <summary>
        /// Initial port; GetMailSettings copies the port only when MailPortSpecified is true.
        /// </summary>
        private int _mailPort = 25;

        #endregion

        #region Public Properties

        /// <summary>
        /// Not serialized and set only by Load. On any other instance it is null, and the
        /// parameterless Save fails in Path.Combine.
        /// </summary>
        [XmlIgnore]
        public string ConfigurationDirectory { get; private set; }

        public string TorlaroFileLocation { get; set; }

        public DateTime InitialActivationDate { get; set; }

        public DateTime LastLicensingUpdateDate { get; set; }

        public string InitialSerialNumber { get; set; }

        public string LatestSerialNumber { get; set; }

        public string DatabaseServerName { get; set; }

        public string DatabaseName { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }

        public string MailServerName { get; set; }

        public int MailPort
        {
            get { return _mailPort; }
            set
            {
                // Any assignment, including the deserializer's, marks the port as present.
                _mailPort = value;
                MailPortSpecified = true;
            }
        }

        public bool MailAuthorizationRequired
        {
            get { return _mailAuthorizationRequired; }
            set
            {
                _mailAuthorizationRequired = value;
                MailAuthorizationRequiredSpecified = true;
            }
        }

        public string MailUserId { get; set; }

        public string MailPassword { get; set; }

        public string MailTorlaroMailAdministrator { get; set; }

        public string MailTorlaroMailAdministratorEMail { get; set; }

        /// <summary>
        /// When a file never sets this, Load derives it from MailServerName.
        /// </summary>
        public bool MailInitialized
        {
            get { return _mailInitialized; }
            set
            {
                _mailInitialized = value;
                MailInitializedSpecified = true;
            }
        }

        public bool NotificationServiceInitialized
        {
            get { return _notificationServiceInitialized; }
            set
            {
                _notificationServiceInitialized = value;
                NotificationServiceInitializedSpecified = true;
            }
        }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor for ServerConfig class.
        /// </summary>
        public ServerConfig()
        {
            // These defaults stand when Load finds no file, and for any element a legacy file
            // leaves out.
            InitialActivationDate = DateTime.Now;
            LastLicensingUpdateDate = DateTime.Now;
            DatabaseServerName = "(local)\\Torlaro";
            DatabaseName = "Torlaro";
            UserId = "Torlaro";
            Password = "<db-password>";
        }

        #endregion

        #region Save Methods

        /// <summary>
        /// Save the server configuration.
        /// </summary>
        public void Save()
        {
            Save(ConfigurationDirectory);
        }

        /// <summary>
        /// Save the server configuration to a specified directory.
        /// </summary>
        /// <param name="configDirectory">Directory to save the server configuration file</param>
        public void Save(String configDirectory)
        {
            var configFilePath = Path.Combine(configDirectory, FILENAME);
            // On UnauthorizedAccessException it calls SetNormalFileAccess and, if that returns
            // true, runs Save again. If it returns false, the original exception is rethrown.
            try
            {
                MesaUtilsBase.SerializeToFile(_cbSettingsSerializer, configFilePath, this, typeof(CandidateFields));
            }
            catch (UnauthorizedAccessException)
            {
                if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                {
                    Save(configDirectory);
                }
                else
                    throw;
            }
        }

        #endregion

        #region Load Methods

        /// <summary>
        /// Returns whether the server configuration file exists.
        /// </summary>
        public static bool ConfigExists(bool isLocal)
        {
            // Checks only the resolved directory, unlike Load, which also looks one level up.
            return ConfigExists(GetConfigDirectory(isLocal));
        }

        /// <summary>
        /// Returns whether the server configuration file exists.
        /// </summary>
        /// <param name="configDirectory">Directory of the server configuration file</param>
        public static bool ConfigExists(string configDirectory)
        {
            var configFilePath = Path.Combine(configDirectory, FILENAME);
            return File.Exists(configFilePath);
        }

        /// <summary>
        /// Returns an instance of server configuration.
        /// </summary>
        public static ServerConfig Load(bool isLocal)
        {
            return Load(GetConfigDirectory(isLocal));
        }

        /// <summary>
        /// Returns an instance of server configuration.
        /// </summary>
        /// <param name="configDirectory">Directory of the server configuration file</param>
        public static ServerConfig Load(string configDirectory)
        {
            ServerConfig settings = null;
            var configFilePath = Path.Combine(configDirectory, FILENAME);

            // If the config file is not in this directory, check the parent directory
            if (File.Exists(configFilePath) == false && File.Exists(Path.Combine(configDirectory, "..", FILENAME)))
                configFilePath = Path.Combine(configDirectory, "..", FILENAME);

            // settings stays null only when no file exists in either place, because FromLegacy
            // either returns an instance or throws.
            if (File.Exists(configFilePath))
            {
                try
                {
                    using (System.IO.Stream stream = new System.IO.FileStream(configFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        settings = _cbSettingsSerializer.Deserialize(stream) as ServerConfig;
                    }
                }
                catch (Exception ex)
                {
                    // Any deserialization failure goes to FromLegacy, which throws a wrapped error
                    // if the file is in the current format.
                    settings = FromLegacy(configFilePath, ex);
                }

                // Only files that never wrote MailInitialized get it derived: a non-empty
                // MailServerName counts as set up. The assignment also sets
                // MailInitializedSpecified, so the next Save writes the value.
                if (settings != null && !settings.MailInitializedSpecified)
                {
                    settings.MailInitialized = !String.IsNullOrEmpty(settings.MailServerName);
                }
            }

            if (settings == null)
            {
                settings = new ServerConfig();
            }

            // Always the requested directory, even when the file was read from its parent, so a
            // later Save() writes into configDirectory.
            settings.ConfigurationDirectory = configDirectory;
            
            return settings;
        }

        /// <summary>
        /// Walks every element of an older flat file and copies the text of known names into a
        /// fresh default instance. Unknown elements are ignored, and absent ones keep the
        /// constructor defaults.
        /// </summary>
        private static ServerConfig FromLegacy(string filePath, Exception originalException)
        {
            var settings = new ServerConfig();
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new XmlTextReader(stream))
                {
                    var firstNode = true;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // A first element named ServerConfig means the current format, so the
                            // original exception is wrapped and thrown instead of reading the file
                            // as legacy.
                            if (firstNode)
                            {
                                if (reader.Name == "ServerConfig")
                                {
                                    throw new Exception("Error loading Server Configuration", originalException);
                                }
                                firstNode = false;
                            }

                            // Every element, the root included, is matched against these names,
                            // and ReadString takes its text content.
                            switch (reader.Name)
                            {
                                case "DatabaseServerName":
                                    settings.DatabaseServerName = reader.ReadString();
                                    break;
                                case "DatabaseName":
                                    settings.DatabaseName = reader.ReadString();
                                    break;
                                case "UserId":
                                    settings.UserId = reader.ReadString();
                                    break;
                                case "Password":
                                    settings.Password = reader.ReadString();
                                    break;
                                case "InitialSerialNumber":
                                    settings.InitialSerialNumber = reader.ReadString();
                                    break;
                                case "LatestSerialNumber":
                                    settings.LatestSerialNumber = reader.ReadString();
                                    break;
                                case "InitialActivationDate":
                                    settings.InitialActivationDate = reader.ReadString().ParseDate();
                                    break;
                                case "LastLicensingUpdateDate":
                                    settings.LastLicensingUpdateDate = reader.ReadString().ParseDate();
                                    break;
                                case "MailServerName":
                                    settings.MailServerName = reader.ReadString();
                                    break;
                                case "MailPort":
                                    // The 25 passed here equals _mailPort's initial value.
                                    settings.MailPort = reader.ReadString().ParseInteger(25);
                                    break;
                                case "MailAuthorizationRequired":
                                    settings.MailAuthorizationRequired = reader.ReadString().ParseBoolean();
                                    break;
                                case "MailUserId":
                                    settings.MailUserId = reader.ReadString();
                                    break;
                                case "MailPassword":
                                    settings.MailPassword = reader.ReadString();
                                    break;
                                case "MailTorlaroMailAdministrator":
                                    settings.MailTorlaroMailAdministrator = reader.ReadString();
                                    break;
                                case "MailTorlaroMailAdministratorEMail":
                                    settings.MailTorlaroMailAdministratorEMail = reader.ReadString();
                                    break;
                                case "MailInitialized":
                                    // Setting through the property marks MailInitializedSpecified,
                                    // so Load skips its derivation for legacy files that carry
                                    // this element.
                                    settings.MailInitialized = reader.ReadString().ParseBoolean();
                                    break;
                                case "TorlaroFileLocation":
                                    settings.TorlaroFileLocation = reader.ReadString();
                                    break;                                    
                                case "NotificationServiceInitialized":
                                    settings.NotificationServiceInitialized = reader.ReadString().ParseBoolean();
                                    break;
                            }
                        }
                    }
                }
            }
            
            return settings;
        }

        #endregion        

        #region Protected Methods

        /// <summary>
        /// Gets the path of the server config file.
        /// </summary>
        private static String GetConfigDirectory(bool isLocal)
        {
            if (isLocal)
            {
                // Get the current location of this executable
                return MesaUtilsBase.GetAssemblyDirectory();
            }

            // Otherwise the config file is one directory up
            return MesaUtilsBase.GetAssemblyDirectory("..");
        }

        #endregion

        #region Connection Methods

        /// <summary>
        /// Retrieve the connection string based on the server settings.
        /// </summary>
        /// <returns>A connection string based on the server settings</returns>
        public string GetConnectionString()
        {
            // Uses the stored UserId and Password. The two-argument overload lets a caller connect
            // under other credentials against the same server and database.
            return GetConnectionString(UserId, Password);
        }

        /// <summary>
        /// Retrieve the connection string based on the server settings and specified user name and password.
        /// </summary>
        /// <param name="userName">User name with rights to access the database.</param>
        /// <param name="password">Password for user to access the database.</param>
        /// <returns>A connection string based on the server settings</returns>
        public string GetConnectionString(string userName, string password)
        {
            // SqlConnectionStringBuilder quotes values where needed. With constructor defaults the
            // result begins Data Source=(local)\Torlaro;Initial Catalog=Torlaro;User ID=Torlaro.
            return new SqlConnectionStringBuilder() { DataSource = DatabaseServerName, InitialCatalog = DatabaseName, UserID = userName, Password = password }.ToString();
        }

        #endregion

        #region Public Mail Properties and Methods

        public long MaxEmailSize { get; set; }

        /// <summary>
        /// Returns null when MailInitialized is false. Otherwise the port is copied only when it
        /// was specified, leaving CBMail's Port as a new instance has it, and the credentials only
        /// when MailAuthorizationRequired is true.
        /// </summary>
        public CBMail GetMailSettings()
        {
            CBMail cbMail = null;
            if (MailInitialized)
            {
                cbMail = new CBMail();
                cbMail.Host = MailServerName;
                cbMail.UseTLS = UseTLS;
                if (MailPortSpecified)
                {
                    cbMail.Port = MailPort;
                }
                if (MailAuthorizationRequired)
                {
                    cbMail.UserName = MailUserId;
                    cbMail.Password = MailPassword;
                }
            }

            return cbMail;
        }

        /// <summary>
        /// Applies the same mapping onto the caller's object and returns it. When mail is not
        /// initialized nothing changes, and fields whose condition fails keep their existing values
        /// rather than being cleared.
        /// </summary>
        public CBMail GetMailSettings(CBMail mail)
        {
            if (MailInitialized)
            {
                mail.Host = MailServerName;
                mail.UseTLS = UseTLS;
                if (MailPortSpecified)
                {
                    mail.Port = MailPort;
                }
                if (MailAuthorizationRequired)
                {
                    mail.UserName = MailUserId;
                    mail.Password = MailPassword;
                }
            }
            return mail;
        }

        #endregion

        #region Public LogFile Path Methods

        /// <summary>
        /// Points the exception log sink, the WCF trace file in two configs and the CRM exception
        /// log sink at filesDirectory.
        /// </summary>
        public static void UpdateServerLogFilePaths(string installDirectory, string filesDirectory)
        {
            UpdateExceptionLogPath(installDirectory, filesDirectory);
            UpdateServiceLogPath(installDirectory, filesDirectory);
            UpdateServiceExceptionLogPath(installDirectory, filesDirectory);
        }

        public static void UpdateExceptionLogPath(string installDirectory, string filesDirectory)
        {
            var logFilePath = String.Empty;
            // A value with no extension is treated as a folder and gets Exception.log appended.
            // One with an extension is used as the log file path itself, so a folder named like
            // Logs.old is taken as a file.
            if (String.IsNullOrEmpty(Path.GetExtension(filesDirectory)))
            {
                logFilePath = Path.Combine(filesDirectory, EXCEPTIONLOGFILENAME);
            }
            else
            {
                logFilePath = filesDirectory;
            }

            var configFilePath = Path.Combine(installDirectory, EXCEPTIONLOGCONFIGFILE);
            SetExceptionLog(logFilePath, configFilePath);
        }

        /// <summary>
        /// Returns an empty string when the config file, the Flat File Sink or its fileName
        /// attribute is absent.
        /// </summary>
        public static string GetExceptionLogPath(string installDirectory)
        {
            var configFilePath = Path.Combine(installDirectory, EXCEPTIONLOGCONFIGFILE);
            var attribute = GetExceptionLogAttribute(configFilePath);
            if (attribute != null)
            {
                return attribute.Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// The attribute stays tied to its loaded XmlDocument, so saving OwnerDocument writes the
        /// change. If access is denied while loading, attribute is still null and nothing is saved.
        /// If it is denied while saving, the new value is saved again after SetNormalFileAccess.
        /// </summary>
        private static void SetExceptionLog(string logFilePath, string configFilePath)
        {
            XmlAttribute attribute = null;
            try
            {
                attribute = GetExceptionLogAttribute(configFilePath);
                if (attribute != null)
                {
                    attribute.Value = logFilePath;
                    attribute.OwnerDocument.Save(configFilePath);
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                {
                    if (attribute != null)
                        attribute.OwnerDocument.Save(configFilePath);
                }
            }
        }

        private static XmlAttribute GetExceptionLogAttribute(string configFilePath)
        {
            var doc = new XmlDocument();
            if (File.Exists(configFilePath))
            {
                doc.Load(configFilePath);
                var nsManager = new XmlNamespaceManager(doc.NameTable);
                // The sink elements sit in the namespace bound to prefix e, so every step below
                // xmlSerializerSection needs the prefix for the XPath to match.
                nsManager.AddNamespace("e", "http://www.microsoft.com/practices/enterpriselibrary/08-31-2004/loggingdistributor");
                var nodePath = "//loggingDistributorConfiguration/xmlSerializerSection/e:enterpriseLibrary.loggingDistributorSettings/e:sinks/e:sink[@name='Flat File Sink']";
                var node = doc.SelectSingleNode(nodePath, nsManager);
                if (node != null)
                {
                    // Null when the sink has no fileName attribute.
                    return node.Attributes["fileName"];
                }
            }
            return null;
        }

        public static void UpdateServiceLogPath(string installDirectory, string filesDirectory)
        {
            // Unlike UpdateExceptionLogPath, filesDirectory is always taken as a folder here.
            var logFilePath = Path.Combine(filesDirectory, SERVICELOGFILENAME);

            var configFilePath1 = Path.Combine(installDirectory, SERVICELOGCONFIGFILE);
            var configFilePath2 = Path.Combine(installDirectory, SERVICELOGWEBCONFIGFILE);

            // Applied to the service host config and to the Mobile web config; a config file not
            // present on disk is skipped.
            UpdateServiceLogPathConfig(configFilePath1, logFilePath);
            UpdateServiceLogPathConfig(configFilePath2, logFilePath);
        }

        public static void UpdateServiceLogPathConfig(string configFilePath, string logFilePath)
        {
            var doc = new XmlDocument();
            try
            {
                if (File.Exists(configFilePath))
                {
                    doc.Load(configFilePath);
                    var nodePath = "//configuration/system.diagnostics/sources/source[@name='System.ServiceModel']/listeners/add[@name='traceListener']";
                    var node = doc.SelectSingleNode(nodePath);
                    // Falls back to a shared listener when the System.ServiceModel trace listener
                    // is not found. Only the first match is changed, and only if it has
                    // initializeData.
                    if (node == null)
                    {
                        nodePath = "//configuration/system.diagnostics/sharedListeners/add[@name='ServiceModelListener']";
                        node = doc.SelectSingleNode(nodePath);
                    }
                    if (node != null)
                    {
                        var attribute = node.Attributes["initializeData"];
                        if (attribute != null)
                        {
                            attribute.Value = logFilePath;
                            doc.Save(configFilePath);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                {
                    doc.Save(configFilePath);
                }
            }
        }

        /// <summary>
        /// Like UpdateExceptionLogPath, but always appends CrmException.log and edits the logging
        /// config under Mobile.
        /// </summary>
        private static void UpdateServiceExceptionLogPath(string installDirectory, string filesDirectory)
        {
            var logFilePath = Path.Combine(filesDirectory, CRMEXCEPTIONLOGFILENAME);
            var configFilePath = Path.Combine(installDirectory, CRMEXCEPTIONLOGCONFIGFILE);
            SetExceptionLog(logFilePath, configFilePath);
        }

        #endregion

        #region Machine Name Methods

        /// <summary>
        /// Writes the machine name into three files: the remoting channel in the install's
        /// web.config, the WCF base address prefix in Mobile\Web.config, and the client endpoint in
        /// the Web site's Web.config one level up.
        /// </summary>
        public static void UpdateMachineName(string installDirectory, string machineName)
        {
            var webConfig = Path.Combine(installDirectory, "web.config");
            var serviceConfigInstall = Path.Combine(installDirectory, SERVICELOGWEBCONFIGFILE);
            var webClientConfig = Path.Combine(installDirectory, WEB_WEBCONFIGFILE);
            SetMachineName(webConfig, machineName);
            SetWcfPrefix(serviceConfigInstall, machineName);
            SetWebClientEndpoint(webClientConfig, machineName);
        }

        public static string GetMachineName(string installDirectory)
        {
            var webConfig = Path.Combine(installDirectory, "web.config");
            var element = GetMachineNameElement(webConfig);
            if (element != null)
            {
                // GetAttribute also gives an empty string when the channel has no machineName
                // attribute.
                return element.GetAttribute("machineName");
            }
            return String.Empty;
        }

        private static void SetMachineName(string configFilePath, string value)
        {
            var element = GetMachineNameElement(configFilePath);

            try
            {
                if (element != null)
                {
                    // A null or empty value removes the attribute instead of writing an empty one.
                    if (!String.IsNullOrEmpty(value))
                    {
                        element.SetAttribute("machineName", value);
                    }
                    else
                    {
                        element.RemoveAttribute("machineName");
                    }

                    element.OwnerDocument.Save(configFilePath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                {
                    if (element != null)
                        element.OwnerDocument.Save(configFilePath);
                }
            }
        }

        private static XmlElement GetMachineNameElement(string configFilePath)
        {
            var doc = new XmlDocument();
            if (File.Exists(configFilePath))
            {
                doc.Load(configFilePath);
                var nodePath = "//configuration/system.runtime.remoting/application/channels/channel";
                // Takes the first channel element only; null when it is absent or not an element.
                return doc.SelectSingleNode(nodePath) as XmlElement;
            }
            return null;
        }

        private static void SetWcfPrefix(string configFilePath, string value)
        {
            var doc = new XmlDocument();
            if (File.Exists(configFilePath))
            {
                try
                {
                    doc.Load(configFilePath);
                    var nodePath = "//configuration/system.serviceModel/serviceHostingEnvironment/baseAddressPrefixFilters/add";
                    var element = doc.SelectSingleNode(nodePath) as XmlElement;
                    if (element != null)
                    {
                        // Puts the name into an http prefix on port 80.
                        var prefix = String.Format("http://{0}:80", value);
                        element.SetAttribute("prefix", prefix);
                        doc.Save(configFilePath);
                    }
                }
                catch (System.UnauthorizedAccessException)
                {
                    if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                    {
                        if (doc != null)
                            doc.Save(configFilePath);
                    }
                }
            }
        }

        private static void SetWebClientEndpoint(string configFilePath, string value)
        {
            if (File.Exists(configFilePath))
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(configFilePath);
                    var nodePath = "//configuration/system.serviceModel/client/endpoint";
                    var element = doc.SelectSingleNode(nodePath) as XmlElement;
                    if (element != null)
                    {
                        // Points the first client endpoint at the Mobile crm api path on that
                        // host.
                        var prefix = String.Format("http://{0}/Mobile/crm/api", value);
                        element.SetAttribute("address", prefix);
                        doc.Save(configFilePath);
                    }
                }
                catch (System.UnauthorizedAccessException)
                {
                    if (MesaUtilsBase.SetNormalFileAccess(configFilePath))
                    {
                        if (doc != null)
                            doc.Save(configFilePath);
                    }
                }
            }
        }

        #endregion

        #region Protected Fields

        // http://stackoverflow.com/questions/5745665/why-does-xmlserializer-work-in-a-unit-test-but-not-a-windows-service
        private static XmlSerializer _cbSettingsSerializer = new XmlSerializer(typeof(ServerConfig)); 
        
        #endregion
    }

    /// <summary>
    /// A property bag with no behaviour of its own; every member is a plain auto-property.
    /// </summary>
    public class ServerConfigOptions
    {
        public string AppKey { get; set; }
        public string AppName { get; set; }
        public string FileFolderName { get; set; }
        public string LogFolderName { get; set; }
        public string TorlaroFileLocation { get; set; }
        public string ServerConfigDirectory { get; set; }
        public string FileSystemScheme { get; set; }
        public bool WordDocPropCreationEnabled { get; set; }
    }
}
