// Stand-in for the phone itself (reached over USB by the device library): a folder on this
// machine plays the phone's storage. Its path is the environment variable ANDROID_DEVICE_DIR;
// no variable, or no such folder, means no phone is connected.
//
// Layout of the folder:
//   device.txt   key=value lines (keys ignore case; blank lines and lines starting with # are skipped)
//                  model=...          product model          manufacturer=...  maker
//                  version=9.0        Android version        serial=...        serial number
//                  debugging=false    USB debugging off        -> state UnAuthorized
//                  authorized=false   computer not accepted yet -> state Authorization
//                  root=false         phone not rooted
//                flags not given count as true; no device.txt -> state Unknown (unrecognised phone)
//   databases/   contacts2.db, calllog.db, mmssms.db, msgstore.db (WhatsApp): those present are
//                pulled to %TEMP%\DataBase
//   sdcard/      photos, videos, music and documents, in any sub-folder, told apart by extension;
//                files below a folder named WhatsApp are WhatsApp attachments
//   deleted/     deleted files, laid out as sdcard/
using System;
using System.Collections.Generic;
using System.IO;

namespace DeviceService
{
    public static class SimulatedPhone
    {
        public const string FolderVariable = "ANDROID_DEVICE_DIR";

        /// <summary>
        /// The databases PushDataBaseToLocal pulls, by their Android file names.
        /// </summary>
        public static readonly string[] DatabaseNames = { "contacts2.db", "calllog.db", "mmssms.db", "msgstore.db" };

        /// <summary>
        /// The connected phone's folder, or null when there is none.
        /// </summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return null;
                }
                return Path.GetFullPath(folder);
            }
        }

        /// <summary>
        /// Where the pulled databases are kept (%TEMP%\DataBase, the folder the program reads).
        /// </summary>
        public static string LocalDatabaseFolder
        {
            get { return Path.Combine(Path.GetTempPath(), "DataBase"); }
        }

        /// <summary>
        /// The key=value pairs of device.txt (keys in lower case), or null when the folder has none.
        /// </summary>
        public static Dictionary<string, string> ReadProperties(string folder)
        {
            string file = Path.Combine(folder, "device.txt");
            if (!File.Exists(file))
            {
                return null;
            }

            var properties = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                string text = line.Trim();
                int equal = text.IndexOf('=');
                if (text.Length == 0 || text.StartsWith("#") || equal <= 0)
                {
                    continue;
                }
                properties[text.Substring(0, equal).Trim().ToLowerInvariant()] = text.Substring(equal + 1).Trim();
            }
            return properties;
        }

        public static string GetValue(Dictionary<string, string> properties, string key)
        {
            string value;
            return properties != null && properties.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// A flag of device.txt: true unless it is given as false.
        /// </summary>
        public static bool GetFlag(Dictionary<string, string> properties, string key)
        {
            return !string.Equals(GetValue(properties, key), "false", StringComparison.OrdinalIgnoreCase);
        }
    }
}
