/*
 * Hosts a navigation frame and changes the page shown in it as the current device's state changes.
 * On load it shows the wait-for-connect page and subscribes to device-mode changes. Each change is
 * passed to the UI thread and handed to SetView, which picks a page by device state and asks the
 * user before leaving a running scan. Two flags kept across calls stop the disconnect prompt and
 * the unrecognized-device report from repeating.
 */
using Android_Data_Recovery.Dialogs;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Peldabex.UI.Controls;
using Peldabex.UI.Navigation;
using Peldabex.Util.Helper;
using System.Windows.Threading;
using DataRecoverFunction;
using WebLogWrapper;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// NavigationView.xaml 的交互逻辑
    /// </summary>
    public partial class NavigationView : UserControl
    {
        /// <summary>
        /// Cleared once the disconnect prompt has been shown during a scan, so later disconnect
        /// events skip it; set back to true on each Connected event.
        /// </summary>
        private bool isNeedShow = true;
        /// <summary>
        /// Set once and never cleared here, so the unrecognized-device event is reported at most
        /// once per instance of this view.
        /// </summary>
        private bool isUnRecognizeDeviceReported = false;
        /// <summary>
        /// Holds the path of the page SetView last navigated to.
        /// </summary>
        private string currentView = string.Empty;
        public NavigationView()
        {
            InitializeComponent();
        }

        private void NavigationViewFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // The navigation argument is one string with the page path, the target frame name and
            // a transition direction, separated by '|'.
            LinkCommands.NavigateLink.Execute("View/WaitForConnectView.xaml|NavigationViewFrame|Down", NavigationViewFrame);
            // From here on, every device-mode change drives SetView.
            DeviceManager.GetInstance().DeviceModePropertyChanged += NavigationView_DeviceModePropertyChanged;
        }

        private void NavigationView_DeviceModePropertyChanged(object sender, DeviceModeEventArg e)
        {
            // SetView shows dialogs and navigates the frame, so it runs through the dispatcher
            // helper rather than on the thread that raised the event.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                SetView();
            });
        }

        private void NavigationViewFrame_Navigated(object sender, NavigationEventArgs e)
        {

        }

        private void SetView()
        {
            // Each branch reads the state again, and only the first matching state acts.
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected)
            {
                isNeedShow = true;
                // A reconnect during either scan step asks before resetting it. Cancel leaves the
                // current page alone. OK resets the scan, navigates, and then falls through to the
                // reports and a second navigation below.
                if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_REACT || DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_DEEP)
                {
                    MessageDialogResult result = MessageDialog.OnceShow(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("data_display_device_reconnet_msg"), null, null);
                    if (result == MessageDialogResult.OK)
                    {
                        DataRecover.GetInstance().InitScanStep();
                        LinkCommands.NavigateLink.Execute("View/NormalConnectView.xaml|NavigationViewFrame|LeftReplace", null);
                    }
                    else
                    {
                        return;
                    }
                }
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.PCRecognizeDevice, "");
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataTypePage, "");
                WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_CONNECT_SUCCESS);
                currentView = "View/NormalConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Up", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Disconnected)
            {
                // Only SCAN_REACT is stopped here. SCAN_DEEP is not stopped, but it still leads to
                // the prompt.
                if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_REACT || DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_DEEP)
                {
                    if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_REACT)
                    {
                        DataRecover.GetInstance().StopScan();
                    }
                    // A repeated disconnect during the same scan returns without a prompt or
                    // navigation.
                    if (isNeedShow == false)
                    {
                        return;
                    }
                    isNeedShow = false;
                    MessageDialogResult result = MessageDialog.OnceShow(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("data_display_device_disconnect_msg"), null, null);
                    if (result == MessageDialogResult.OK)
                    {
                        DataRecover.GetInstance().InitScanStep();
                        currentView = "View/WaitForConnectView.xaml";
                        LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
                    }
                    else
                    {
                        // On Cancel the reports and navigation below are skipped.
                        return;
                    }
                }
                // Also reached after the OK path above, which then navigates to the wait page a
                // second time.
                if (isUnRecognizeDeviceReported == false)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.UnRecognizeDevice, "");
                    isUnRecognizeDeviceReported = true;
                }
                currentView = "View/WaitForConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Running)
            {
                // Running needs no page change.
                return;
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.UnAuthorized)
            {
                // A device that turns unauthorized during a scan leaves the user on the current
                // page instead of opening the developer guide.
                if (DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_REACT || DataRecover.GetInstance().ScanStep() == SCAN_STEP.SCAN_DEEP)
                {
                    return;
                }
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickEnterUSBPage, "");
                currentView = "View/DeveloperGuideView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Unknown)
            {
                // An unknown state shows the failed-to-connect page with no prompt, even during a
                // scan.
                currentView = "View/FailedToConnectView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
            else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Authorization)
            {
                currentView = "View/AuthorizationView.xaml";
                LinkCommands.NavigateLink.Execute(currentView + "|NavigationViewFrame|Down", NavigationViewFrame);
            }
        }
    }
}
