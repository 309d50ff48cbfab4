using System;
using System.Globalization;

namespace WebLogWrapper
{
    public class CGetSystemInfo
    {
        /// <summary>
        /// Name and version of the operating system, e.g. "Microsoft Windows NT 10.0.19045.0".
        /// </summary>
        public static string getSysVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// The language Windows was installed with, e.g. "en-US" (the one LanguageHelper starts
        /// from).
        /// </summary>
        public static string getSysLanguage()
        {
            return CultureInfo.InstalledUICulture.Name;
        }
    }
}
