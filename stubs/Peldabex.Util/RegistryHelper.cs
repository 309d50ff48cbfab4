// Stand-in for the maker's utility library: reads and writes one registry value.
// Where the registry is unavailable or access is refused, reads give null and writes do nothing.
using System;
using Microsoft.Win32;

namespace Peldabex.Util
{
    public static class RegistryHelper
    {
        public static void SetRegistryData(RegistryKey root, string subKey, string name, string value)
        {
            try
            {
                using (RegistryKey key = root.CreateSubKey(subKey))
                {
                    key.SetValue(name, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static string GetRegistryData(RegistryKey root, string subKey, string name)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(subKey))
                {
                    object value = key == null ? null : key.GetValue(name);
                    return value == null ? null : value.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
