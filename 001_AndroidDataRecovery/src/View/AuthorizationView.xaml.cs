/*
 * Shows the authorization step; the next button starts the device manager's authorization check on
 * a worker task, so the UI thread is not blocked.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Navigation;

using Android_Data_Recovery.Managers;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.ViewModel;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// AuthorizationView.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizationView : UserControl
    {
        public AuthorizationView()
        {
            InitializeComponent();
        }
        private void btn_seclect_next_Click(object sender, RoutedEventArgs e)
        {
            if(DeviceManager.GetInstance()!= null)
            {
                // The click handler returns at once and does not wait for the check's result.
                Task.Factory.StartNew(() =>
                {
                    DeviceManager.GetInstance().DetectAuthorization();
                });
            }
            
        }
    }
}
