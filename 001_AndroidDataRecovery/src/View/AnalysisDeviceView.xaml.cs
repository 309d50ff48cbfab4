using System;
using System.Windows;
using System.Windows.Controls;
using Android_Data_Recovery.Managers;
using Peldabex.UI.Controls;
using Peldabex.UI.Navigation;
using Peldabex.Util;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// AnalysisDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisDeviceView : UserControl
    {
        /// <summary>
        /// Set when the finished install has navigated on; reports already queued to the UI
        /// thread behind that one are then ignored.
        /// </summary>
        private bool isInstallDone = false;

        public AnalysisDeviceView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Install progress is tracked while the page is shown, whatever the device state.
            // Removing the handler before adding it keeps a single subscription when Loaded fires
            // more than once.
            isInstallDone = false;
            DeviceManager.GetInstance().InstallApkProgressChanged -= AnalysisDeviceView_InstallApkProgressChanged;
            DeviceManager.GetInstance().InstallApkProgressChanged += AnalysisDeviceView_InstallApkProgressChanged;
        }

        private void AnalysisDeviceView_InstallApkProgressChanged(object sender, InstallApkProgressChangeArgs args)
        {
            double Progress = args.ProgressValue;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (isInstallDone)
                {
                    return;
                }
                progressbar.Value = Progress;
                tb_Progress.Text = String.Format("{0} %", Progress);
                // Any value of 99.5 or more counts as finished; for example, 99.6 navigates and
                // starts the scan.
                if (Progress >= 99.5)
                {
                    // Unsubscribed before navigating, so a later report (e.g. 100 after 99.6)
                    // cannot navigate and start the scan a second time.
                    isInstallDone = true;
                    DeviceManager.GetInstance().InstallApkProgressChanged -= AnalysisDeviceView_InstallApkProgressChanged;
                    // The frame is found among this control's visual ancestors, so the view must
                    // still be in the tree.
                    PeldabexFrame NavigationViewFrame = VisualTreeHelperEx.GetParentObject<PeldabexFrame>(this);
                    WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.InstallAndroidSucess, "");
                    LinkCommands.NavigateLink.Execute("View/DataDisplayView.xaml|NavigationViewFrame|LeftReplace", NavigationViewFrame);
                    Android_Data_Recovery.ViewModel.ViewModelLocator.GetInstance().ScanTypeSelect.StartScan();
                }
            });
            Console.WriteLine(args.ProgressValue);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DeviceManager.GetInstance().InstallApkProgressChanged -= AnalysisDeviceView_InstallApkProgressChanged;
            progressbar.Value = 0;
            tb_Progress.Text = String.Format("{0}%", 0);
        }
    }
}
