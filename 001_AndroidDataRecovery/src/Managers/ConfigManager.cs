/*
 * Loads application settings from an XML file into a ConfigInfo and can write them back out.
 * ConfigInfo maps the root element "Config" and one child element per property. ConfigManager is a
 * lazily created, process-wide singleton that holds one ConfigInfo. ReadConfig must run before
 * AppConfig is used or WritePCConfig is called, because appConfig stays null until a file has been
 * deserialized.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Android_Data_Recovery.Managers
{
    [XmlRoot("Config")]
    public class ConfigInfo
    {
        [XmlElement("VersionName")]
        public string VersionName
        {
            get;
            set;
        }

        [XmlElement("Version")]
        public string Version
        {
            get;
            set;
        }

        [XmlElement("ProductID")]
        public int ProductID
        {
            get;
            set;
        }

        [XmlElement("SiteID")]
        public int SiteID
        {
            get;
            set;
        }

        [XmlElement("ActivityID")]
        public int ActivityID
        {
            get;
            set;
        }
        [XmlElement("VersionID")]
        public int VersionID
        {
            get;
            set;
        }
        [XmlElement("PCInfo")]
        public int PCInfo
        {
            get;
            set;
        }
        
    }

    public class ConfigManager
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Created on the first GetInstance call and shared by all callers from then on.
        /// </summary>
        private static ConfigManager Instance = null;
        private ConfigInfo appConfig;
        public ConfigInfo AppConfig
        {
            get {
                return appConfig;
            }
        }

        private ConfigManager()
        {
        }

        public static ConfigManager GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance between the outer check and taking the lock. Without this, two
                    // instances could be built.
                    if (Instance == null)
                    {
                        Instance = new ConfigManager();
                    }
                }
            }
            return Instance;
        }

        public void ReadConfig(string configName)
        {
            // FileMode.Open throws if the file does not exist. The stream asks for write access
            // even though it is only read.
            using (FileStream fs = new FileStream(configName, FileMode.Open, FileAccess.ReadWrite))
            {
                XmlSerializer xs = new XmlSerializer(typeof(ConfigInfo));
                // Prohibiting DTDs and clearing the resolver stops the reader from processing
                // document type declarations or fetching external resources.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(fs, settings))
                {
                    // Replaces any previously loaded config. The "as" cast yields null rather than
                    // throwing if the result is not a ConfigInfo.
                    appConfig = xs.Deserialize(reader) as ConfigInfo;
                }
            }
        }

        public void WritePCConfig(string configName)
        {
            // FileMode.Create truncates an existing file or creates a new one, so the file ends up
            // holding only what is serialized below.
            using (FileStream fs = new FileStream(configName,FileMode.Create,FileAccess.ReadWrite,FileShare.ReadWrite))
            {
                // Sets the flag on the shared in-memory object, so AppConfig shows PCInfo as 1
                // from here on, not only the file.
                appConfig.PCInfo = 1;
                XmlSerializer xs = new XmlSerializer(typeof(ConfigInfo));
                xs.Serialize(fs, appConfig);
            }
        }
    }
}
