/*
 * Shown when an unrooted device belongs to a user who passes the user check. It binds to the
 * shared scan-type view model, reports a click and opens an external root tool web page in the
 * default browser, or navigates back to the data type selection view.
 */
using Android_Data_Recovery.ViewModel;
using Android_Data_Recovery.Managers;
using System;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Navigation;
using static Peldabex.UI.Navigation.LinkCommands;
using System.Diagnostics;
using Peldabex.Util.Helper;
namespace Android_Data_Recovery.View
{
    /// <summary>
    /// RootLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class RootLimitView : UserControl
    {
        public RootLimitView()
        {            
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().ScanTypeSelect;
        }

        private void btn_root_Click(object sender, RoutedEventArgs e)
        {
            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickAdvancedRoot, "");
            Process.Start("http://www.kingoapp.com/");
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            LinkCommands.NavigateLink.Execute("View/NormalConnectView.xaml|NavigationViewFrame|RightReplace", null);
        }
    }
}
