namespace Android_Data_Recovery.View
{
    using Android_Data_Recovery.Managers;
    using DeviceService;
    using System.Windows;
    using System.Windows.Controls;
    using System.Threading.Tasks;

    /// <summary>
    /// Interaction logic for AuthorizationView.xaml
    /// </summary>
    public partial class AuthorizationView : UserControl
    {
        public AuthorizationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DetectAuthorization runs on a worker thread, so the UI stays responsive while the phone
        /// is checked for authorization.
        /// </summary>
        private void btn_seclect_next_Click(object sender, RoutedEventArgs e)
        {
            if (null != DeviceManager.GetInstance())
            {
                Task.Factory.StartNew(() =>
                {
                    DeviceManager.GetInstance().DetectAuthorization();
                });
            }
        }        
    }
}
