using Android_Data_Recovery.Managers;
using Peldabex.UI.Navigation;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for RootLimitView.xaml
    /// </summary>
    public partial class RootLimitView : UserControl
    {
        public RootLimitView()
        {
            InitializeComponent();
            // Shares the scan-type view model instance with NormalConnectView.
            this.DataContext = ViewModel.ViewModelLocator.GetInstance().ScanTypeSelect;
        }

        private void btn_root_Click(object sender, RoutedEventArgs e)
        {
            // Opens the address through the shell, which uses the default browser.
            Process.Start("http://www.kingoapp.com/");
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // Returns to category selection, which builds a new NormalConnectView.
            LinkCommands.NavigateLink.Execute("View/NormalConnectView.xaml|NavigationViewFrame|RightReplace", null);
        }
    }
}
