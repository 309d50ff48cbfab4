namespace Android_Data_Recovery.View
{
    using Android_Data_Recovery.Managers;
    using Android_Data_Recovery.ViewModel;
    using DeviceService;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Peldabex.UI.Controls;
    using Peldabex.UI.Navigation;
    using Peldabex.Util.Helper;

    /// <summary>
    /// Interaction logic for AnalysisDeviceView.xaml
    /// </summary>
    public partial class AnalysisDeviceView : UserControl
    {
        public AnalysisDeviceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view subscribes only when the device is in Authorization state; in any other state
        /// it never receives install progress.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Authorization)
            {
                DeviceManager.GetInstance().InstallApkProgressChanged -= new InstallApkProgressChangeEventHandle(AnalysisDeviceView_InstallApkProgressChanged);
                DeviceManager.GetInstance().InstallApkProgressChanged += new InstallApkProgressChangeEventHandle(AnalysisDeviceView_InstallApkProgressChanged);
            }
        }

        private void AnalysisDeviceView_InstallApkProgressChanged(object sender, Android_Data_Recovery.Managers.InstallApkProgressChangeArgs args)
        {
            // The value is copied before dispatch, so the UI update uses this event's progress.
            Double progress = args.ProgressValue;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {      
                this.progressbar.Value = progress;
                this.tb_Progress.Text = String.Format("{0} %", progress);
                // Any report of 99.5 or more, such as 99.5 or 100, counts as finished. The view
                // then replaces itself with DataDisplayView in NavigationViewFrame and starts the
                // scan.
                if (progress >= 99.5)
                {
                    PeldabexFrame parentFrame = Peldabex.UI.Controls.VisualTreeHelperEx.GetParentObject<PeldabexFrame>(this);
                    LinkCommands.NavigateLink.Execute("View/DataDisplayView.xaml|NavigationViewFrame|LeftReplace", parentFrame);
                    ViewModelLocator.GetInstance().ScanTypeSelect.StartScan();
                }
            });
            Console.WriteLine(args.ProgressValue);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The bar and text are reset so the next load starts from 0%.
            this.progressbar.Value = 0;
            this.tb_Progress.Text = String.Format("{0}%", 0);
        }
    }
}
