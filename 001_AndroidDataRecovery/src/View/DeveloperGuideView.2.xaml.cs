using Android_Data_Recovery.Managers;
using Peldabex.Util.Helper;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for DeveloperGuideView.xaml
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

     

        /// <summary>
        /// Only asks DeviceManager to look at the device again. This view never navigates itself;
        /// any screen change comes from the device state that follows.
        /// </summary>
        private void btn_next_step_Click(object sender, RoutedEventArgs e)
        {
            //无需判断是否安装完毕，直接重试
            DeviceManager.GetInstance().RefreshtDevice();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
            });
            
        }

        /// <summary>
        /// Each version button swaps only the guide area's template. TryFindResource returns null
        /// for a key it cannot find, so a wrong key leaves the guide area without a template
        /// instead of throwing.
        /// </summary>
        private void btn_andriod2_3_or_ealier_Click(object sender, RoutedEventArgs e)
        {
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
