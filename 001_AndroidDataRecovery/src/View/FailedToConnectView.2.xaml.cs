using Android_Data_Recovery.Managers;
using Peldabex.UI.Navigation;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for FailedToConnectView.xaml
    /// </summary>
    public partial class FailedToConnectView : UserControl
    {
        public FailedToConnectView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Hyperlink_Click_scan_the_device(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Moves to the analysis screen first, then asks DeviceManager to install the APK. This is
        /// the same order the rooted path in NormalConnectView uses.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            //安装
            LinkCommands.NavigateLink.Execute("View/AnalysisDeviceView.xaml|NavigationViewFrame|RightReplace", null);
            DeviceManager.GetInstance().InstallApk();
        }
    }
}
