using Android_Data_Recovery.Dialogs;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Peldabex.UI.Navigation;
using Peldabex.UI.Controls;
using Peldabex.Util.Helper;
using System.Windows;
using System.Windows.Controls;
using Android_Data_Recovery.ViewModel;
using Peldabex.Native;
using DeviceService;
using DataRecoverFunction;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for NavigationView.xaml
    /// </summary>
    public partial class NavigationView : System.Windows.Controls.UserControl
    {
        public NavigationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Makes sure the disconnect question is asked only once per lost connection during a scan
        /// or analysis. It is set again whenever the device comes back as Normal.
        /// </summary>
        bool isNeedShow = true;
        private string currentView = string.Empty;
        private void NavigationViewFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts on the waiting screen. Every later screen change comes from device mode
            // events.
            LinkCommands.NavigateLink.Execute("View/WaitForConnectView.xaml|NavigationViewFrame|Down", NavigationViewFrame);
            DeviceManager.GetInstance().DeviceModePropertyChanged += new ModeChangeEventHandler(NavigationView_DeviceModePropertyChanged);
        }

        private void NavigationView_DeviceModePropertyChanged(object sender, Android_Data_Recovery.Managers.DeviceModeEventArg e)
        {
            // Mode events may be raised off the UI thread, so navigation and dialogs are posted to
            // it.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                SetView();
            });
           
        }

        private void NavigationViewFrame_Navigated(object sender, NavigationEventArgs e)
        {

        }

 
        /// <summary>
        /// Maps the current device state to a screen. NeedReInstall and states without a branch
        /// leave the shown screen as it is.
        /// </summary>
        private void SetView()
        {
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Normal)
            {
                isNeedShow = true;
                //扫描过程重连
                if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_SCAN || DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_ANALYSIS)
                {
                    // Cancel returns with the scan step unchanged and nothing logged. OK resets
                    // the step, opens category selection, and then falls through to the log and
                    // the Up navigation below.
                    var res = MessageDialog.OnceShow(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("data_display_device_reconnet_msg"),null,null);
                    if (res == MessageDialogResult.OK)
                    {
                        DataRecover.GetInstance().InitScanStep();
                        LinkCommands.NavigateLink.Execute("View/NormalConnectView.xaml|NavigationViewFrame|LeftReplace", null);
                       
                    }else
                    {
                        return;
                    }
                }
               
                Managers.WebLogManger.WriteWebLog(WebLogWrapper.UserOperation.DevicePlugInSuccessed);
                currentView = "View/NormalConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Up", NavigationViewFrame);
                
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.CommectionLost)
            {
                if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_SCAN || DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_ANALYSIS)
                {
                    if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_SCAN)
                    {
                        // StopScan is called only in the scan step, not during analysis. It runs
                        // on every lost event, even when the question below is skipped.
                        DataRecover.GetInstance().StopScan();
                    }
                    if ( !isNeedShow)
                    {
                        return;
                    }
                    isNeedShow = false;
                    var res = MessageDialog.OnceShow(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("data_display_device_disconnect_msg"),null,null);
                    // Cancel keeps the current screen and scan step. OK resets the step,
                    // navigates, and falls through to navigate to the waiting screen once more.
                    if (res == MessageDialogResult.OK)
                    {
                        DataRecover.GetInstance().InitScanStep();
                        currentView = "View/WaitForConnectView.xaml";
                        LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
                    }else
                    {
                        return;
                    }
                   
                  
                }
                currentView = "View/WaitForConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.NeedReInstall)
            {
                
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.NoDebugFunc)
            {
                // A debug-off report during scan or analysis is ignored, so the scan screen stays
                // in place.
                if(DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_SCAN || DataRecover.GetInstance().ScanStep() == SCAN_STEP.STATE_ANALYSIS)
                {
                    return;
                }
                currentView = "View/DeveloperGuideView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.InstallApkFailed)
            {
                currentView = "View/FailedToConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.UnAuthorization)
            {
                currentView = "View/AuthorizationView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }

        }

    }
}
