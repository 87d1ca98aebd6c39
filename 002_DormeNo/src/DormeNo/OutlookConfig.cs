/*
 * Stores the add-in's on/off settings as a file under the user's roaming application data folder.
 * Load checks the current path first and then a file beside the assembly, and tries to deserialize
 * what it finds. If deserialization throws, it falls back to an element-by-element reader, and if
 * nothing usable is found it uses defaults. Whenever the result did not come straight from the
 * current-path file, Load calls Save at once, so the settings are moved to the current path.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using MesaUtilities;
using Mesa;

namespace DormeNo
{
    public class OutlookConfig
    {
        /// <summary>
        /// These field initializers are the defaults: login and the add-in start enabled, and every
        /// auto-attach option and offline mode start off. A freshly built config keeps these
        /// values, as does any setting missing from a file read by FromLegacy.
        /// </summary>
        private bool _autoLogin = true;
        private bool _enableAddIn = true;
        private bool _autoAttachIncoming = false;
        private bool _autoAttachIncomingCC = false;
        private bool _autoAttachOutgoing = false;
        private bool _autoAttachOutgoingCC = false;
        private bool _autoAttachOutgoingBCC = false;
        private bool _workOffline = false;
        private const string FILENAME = "OutlookAddin.config";
        /// <summary>
        /// The public property names are also the element names that FromLegacy matches, so
        /// renaming a property needs the matching case changed there too.
        /// </summary>
        public bool AutoAttachIncoming
        {
            get
            {
                return _autoAttachIncoming;
            }
            set
            {
                _autoAttachIncoming = value;
            }
        }
        public bool AutoAttachIncomingCC
        {
            get
            {
                return _autoAttachIncomingCC;
            }
            set
            {
                _autoAttachIncomingCC = value;
            }
        }
        public bool AutoAttachOutgoing
        {
            get
            {
                return _autoAttachOutgoing;
            }
            set
            {
                _autoAttachOutgoing = value;
            }
        }
        public bool AutoAttachOutgoingCC
        {
            get
            {
                return _autoAttachOutgoingCC;
            }
            set
            {
                _autoAttachOutgoingCC = value;
            }
        }
        public bool AutoAttachOutgoingBCC
        {
            get
            {
                return _autoAttachOutgoingBCC;
            }
            set
            {
                _autoAttachOutgoingBCC = value;
            }
        }
        public bool AutoLogin
        {
            get { return _autoLogin; }
            set { _autoLogin = value; }
        }
        public bool EnabledAddIn
        {
            get { return _enableAddIn; }
            set { _enableAddIn = value; }
        }
        public bool WorkOffline
        {
            get { return _workOffline; }
            set { _workOffline = value; }
        }

        /// <summary>
        /// Resolves to the roaming ApplicationData folder, then a fixed subfolder, then FILENAME.
        /// Every read creates the subfolder if it is missing, so Save never has to prepare
        /// directories, and Load creates the folder even when no config exists yet.
        /// </summary>
        private static string FILEPATH
        {
            get
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                appData = Path.Combine(appData, "Torlaro");
                if (!Directory.Exists(appData))
                    Directory.CreateDirectory(appData);
                return Path.Combine(appData, FILENAME);
            }
        }
        /// <summary>
        /// Points to the folder next to the assembly. Load reads from here only when the file at
        /// FILEPATH is absent, and nothing in this class writes here.
        /// </summary>
        private static string LEGACYFILEPATH
        {
            get
            {
                return MesaUtilsBase.GetAssemblyDirectory(FILENAME);
            }
        }

        /// <summary>
        /// When access is denied, the file attributes are reset and the save retried once after a
        /// successful reset; if the reset fails the original exception is rethrown. A reset that
        /// succeeds but leaves access denied lets the retry's exception propagate.
        /// </summary>
        public void Save()
        {
            // The path is read once, so the first attempt, the attribute reset and the retry all
            // target the same file.
            string fPath = FILEPATH;
            try
            {
                MesaUtilsBase.SerializeToFile(fPath, this);
            }
            catch (UnauthorizedAccessException uax)
            {
                if (MesaUtilsBase.SetNormalFileAccess(fPath))
                {
                    MesaUtilsBase.SerializeToFile(fPath, this);
                }
                else
                {
                    throw uax;
                }

            }
        }
        /// <summary>
        /// Worked cases: if the current file exists and deserializes, nothing is saved. If only the
        /// legacy file exists, it is loaded and saved to the current path. If either file throws
        /// during deserialization, it goes through FromLegacy and is saved. If there is no file, or
        /// FromLegacy returns null, defaults are built and saved. Exceptions from Save propagate to
        /// the caller.
        /// </summary>
        public static OutlookConfig Load()
        {
            OutlookConfig cfg = null;
            bool wasLegacy = false;
            string filePath = FILEPATH;
            if (!File.Exists(filePath))
            {
                filePath = LEGACYFILEPATH;
                wasLegacy = true;
            }
            if (File.Exists(filePath))
            {
                // Any exception, not only malformed XML, sends the same file through the tolerant
                // reader, and the result is then saved to the current path.
                try
                {
                    cfg = MesaUtilsBase.DeSerializeFromFile<OutlookConfig>(filePath);
                }
                catch
                {
                    wasLegacy = true;
                    cfg = FromLegacy(filePath);
                }
            }
            // Covers three cases: no file at either path, a null from DeSerializeFromFile, and a
            // FromLegacy failure. The defaults are written out so the next Load finds a file.
            if (cfg == null)
            {
                cfg = new OutlookConfig();
                wasLegacy = true;
            }
            if(cfg != null & wasLegacy)
            {
                cfg.Save();
            }
            return cfg;
        }
        /// <summary>
        /// Scans every element at any depth. For each recognised name it sets the matching property
        /// from the element's text through MesaUtilsBase.ParseBoolean, skips unknown names, and
        /// lets a repeated name overwrite the earlier value. On any exception it reports to
        /// CustomExceptionHandler and returns null, so values read before the failure are
        /// discarded.
        /// </summary>
        private static OutlookConfig FromLegacy(string filePath)
        {
            OutlookConfig cfg = new OutlookConfig();
            try
            {
                using (FileStream fileReader = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (XmlTextReader reader = new XmlTextReader(fileReader))
                    {
                        // External references such as DTDs are not resolved, so reading depends
                        // only on the file's own content.
                        reader.XmlResolver = null;
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.Name)
                                {
                                    case "AutoAttachIncoming":
                                        cfg.AutoAttachIncoming = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "AutoAttachIncomingCC":
                                        cfg.AutoAttachIncomingCC = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "AutoAttachOutgoing":
                                        cfg.AutoAttachOutgoing = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "AutoAttachOutgoingCC":
                                        cfg.AutoAttachOutgoingCC = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "AutoAttachOutgoingBCC":
                                        cfg.AutoAttachOutgoingBCC = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "AutoLogin":
                                        cfg.AutoLogin = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "EnabledAddIn":
                                        cfg.EnabledAddIn = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    case "WorkOffline":
                                        cfg.WorkOffline = MesaUtilsBase.ParseBoolean(reader.ReadString());
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                cfg = null;
            }
            return cfg;
        }
    }
}
