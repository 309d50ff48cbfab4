/*
 * Code-behind for a guide panel with four Android-version buttons. Each button swaps the data
 * template shown in GuideContentControl by looking it up by resource key. A next-step button asks
 * the shared DeviceManager instance to refresh the device.
 */
using Android_Data_Recovery.Managers;
using Peldabex.UI.Navigation;
using Peldabex.Util.Helper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// DeveloperGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class DeveloperGuideView : UserControl
    {
        public DeveloperGuideView()
        {
            InitializeComponent();

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btn_next_step_Click(object sender, RoutedEventArgs e)
        {
            // The call goes through the instance returned by GetInstance, the same one
            // FailedToConnectView uses to install the APK.
            DeviceManager.GetInstance().RefreshtDevice();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
            });
        }

        private void btn_andriod2_3_or_ealier_Click(object sender, RoutedEventArgs e)
        {
            // TryFindResource returns null when the key is not found, and the as cast gives null
            // for a resource that is not a DataTemplate, so a missing template clears the content
            // template instead of throwing.
            this.GuideContentControl.ContentTemplate = TryFindResource("Andriod23OrEalierTemplate") as DataTemplate;
        }

        private void btn_andriod3_0_to_4_0_Click(object sender, RoutedEventArgs e)
        {
            this.GuideContentControl.ContentTemplate = TryFindResource("Andriod30To40Template") as DataTemplate;
        }

        private void btn_andriod4_2_to_5_2_Click(object sender, RoutedEventArgs e)
        {
            this.GuideContentControl.ContentTemplate = TryFindResource("Andriod42To52Template") as DataTemplate;
        }

        private void btn_andriod6_0_or_newer_Click(object sender, RoutedEventArgs e)
        {
            this.GuideContentControl.ContentTemplate = TryFindResource("Andriod60OrNewerTemplate") as DataTemplate;
        }
    }
}
