using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// This selector controls which view to load for the DeveloperGuideView for the passed in model
    /// </summary>
    public class DeveloperGuideViewTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Picks the guide for the connected phone's Android version (DeviceManager's current
        /// device), looked up by key from the container's resources. A version button sets
        /// ContentTemplate, which takes precedence over this selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            if (element != null && device != null && device.Info != null)
            {
                string key = GetTemplateKey(device.Info.SysVersion);
                if (key != null)
                {
                    return element.TryFindResource(key) as DataTemplate;
                }
            }
            // Unknown version: the base selector picks no guide, and the area stays empty until a
            // version button is clicked.
            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// "2.3.6" → 2.3 or earlier; 3.0 to 4.1 (developer options still visible) → 3.0 to 4.0;
        /// 4.2 to 5.x → 4.2 to 5.2; 6 and later → 6.0 or newer. Null for text that is not a
        /// version.
        /// </summary>
        private static string GetTemplateKey(string sysVersion)
        {
            if (string.IsNullOrEmpty(sysVersion))
            {
                return null;
            }
            string[] parts = sysVersion.Trim().Split('.');
            int major;
            int minor = 0;
            if (!int.TryParse(parts[0], out major) || (parts.Length > 1 && !int.TryParse(parts[1], out minor)))
            {
                return null;
            }
            if (major < 3)
            {
                return "Andriod23OrEalierTemplate";
            }
            if (major == 3 || (major == 4 && minor < 2))
            {
                return "Andriod30To40Template";
            }
            if (major < 6)
            {
                return "Andriod42To52Template";
            }
            return "Andriod60OrNewerTemplate";
        }
    }
}
