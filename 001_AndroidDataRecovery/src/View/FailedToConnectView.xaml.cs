/*
 * Code-behind for a view whose hyperlink handler sends navigation to the device analysis view and
 * then has the shared DeviceManager install the APK.
 */
using Peldabex.UI.Navigation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Android_Data_Recovery.Managers;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// FailedToConnectView.xaml 的交互逻辑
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

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The command takes one string that holds the page path and two more fields separated
            // by '|'. Navigation is requested before the install call is made.
            LinkCommands.NavigateLink.Execute("View/AnalysisDeviceView.xaml|NavigationViewFrame|RightReplace", null);
            DeviceManager.GetInstance().InstallApk();
        }
    }
}
