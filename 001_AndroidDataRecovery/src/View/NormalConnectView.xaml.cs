/*
 * Lets the user choose which kinds of data to scan for, keeps the all check box in step with the
 * eight item check boxes, and decides where to go when Next is clicked. The Next handler reports
 * each checked kind, then checks root status on a worker task and hands the rest back to the UI
 * thread. A rooted device has its model properties read through the bundled adb and reported, then
 * goes to the install page or straight to scanning, depending on whether the APK is found. An
 * unrooted device leads to a register prompt or to the root limit page, depending on the user
 * check.
 */
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Navigation;
using static Peldabex.UI.Navigation.LinkCommands;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for NormalConnectView.xaml
    /// </summary>
    public partial class NormalConnectView : UserControl
    {
        public NormalConnectView()
        {
            InitializeComponent();
            // The view binds to the shared scan-type view model, while the all check box alone
            // binds to the device info view model, so its bindings resolve against a different
            // source than the rest of the view.
            this.DataContext = ViewModelLocator.GetInstance().ScanTypeSelect;
            checkBox_all.DataContext = ViewModelLocator.GetInstance().DeviceInfo;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reports one event per checked data type and then a Next click event; the root check is
        /// started on a pool thread so it does not run on the UI thread.
        /// </summary>
        private void btn_seclect_next_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true skips both the unchecked and
            // the indeterminate state.
            if(checkBox_audio.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Audio");
            if(checkBox_call_history.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Call History");
            if(checkBox_contacts.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Contacts");
            if(checkBox_document.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Document");
            if(checkBox_gallery.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Gallery");
            if(checkBox_messaging.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Messaging");
            if(checkBox_videos.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "Video");
            if (checkBox_whatsapp.IsChecked == true)
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType01, "whatsapp");


            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickNext, "");
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                

                //获取是否已经root
                bool isRoot = DeviceManager.GetInstance().DeviceIsRoot();
                // Control goes back to the UI thread here because navigation, dialogs and the scan
                // start all touch UI-bound state.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (isRoot)//已经是root
                    {
                        //Root直接链接
                        string productModel = DeviceManager.GetInstance().CurrentDevice.Info.ProductModel;
                        string sysVersion = DeviceManager.GetInstance().CurrentDevice.Info.SysVersion;
                        // adb is resolved against the executable's folder, whatever the working
                        // directory.
                        string filename = AppDomain.CurrentDomain.BaseDirectory + "adb\\adb.exe";
                        ProcessStartInfo start = null;

                        // The inner quotes keep getprop, the pipe and grep as one shell argument,
                        // so the filtering runs on the device and keeps only property lines
                        // containing model.
                        start = new ProcessStartInfo(filename, "shell \"getprop | grep 'model' \"");

                        start.RedirectStandardOutput = true;
                        start.RedirectStandardError = true;
                        start.WindowStyle = ProcessWindowStyle.Hidden;
                        // Output redirection is only allowed when UseShellExecute is false.
                        start.UseShellExecute = false;
                        start.CreateNoWindow = true;
                        // Stays empty if nothing is read, and is then reported as an empty label.
                        string deviceInfo = "";
                        using (var process = Process.Start(start))
                        {
                            var textReader = process.StandardOutput;
                            process.WaitForExit();
                            //检查是否执行成功
                            if (process.HasExited)
                            {
                                // The whole output is read in one go after exit, so deviceInfo can
                                // hold several matching property lines rather than one model
                                // value.
                                deviceInfo = textReader.ReadToEnd();


                            }
                        }

                        // The model and system version come from the device manager's cached info,
                        // while the third event carries the raw getprop text read above.
                        WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.DeviceHasRootModel, productModel);//获取取消root限制的设备型号
                        WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.DeviceHasRootVersion, sysVersion);    //获取取消root限制的系统版本
                        WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.DeviceHasRootModel001, deviceInfo);     //获取取消root限制的设备型号

                        WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.DeviceHasRoot, "");

                        // Navigation strings are the view path, the target frame and the
                        // transition, joined by vertical bars. Without the APK, the install page
                        // is shown before InstallApk is called; with it, the results page is shown
                        // and StartScan runs on the same view model this view is bound to.
                        if (!DeviceManager.GetInstance().IsInstallApk())//不存在,说明 未安装
                        {
                            //跳转到安装页面
                            LinkCommands.NavigateLink.Execute("View/AnalysisDeviceView.xaml|NavigationViewFrame|RightReplace", null);
                            //安装apk
                            DeviceManager.GetInstance().InstallApk();
                        }
                        else
                        {
                            //跳转到扫描界面
                            LinkCommands.NavigateLink.Execute("View/DataDisplayView.xaml|NavigationViewFrame|LeftReplace", null);
                            //开始扫描
                            ViewModelLocator.GetInstance().ScanTypeSelect.StartScan();
                        }
                    }
                    else
                    {
                        // Without root, a user who fails this check is reported and shown the
                        // no-root limit dialog.
                        if (!UserManager.GetInstance().IsCurrentUserEffective())
                        {

                            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.FreeTriaLimit1, "");
                            // The register dialog opens only when the limit dialog returns true;
                            // otherwise the user stays on this view.
                            if (Dialogs.RegisterLimitDialog.ShowNoRootLimitDialog())
                            {
                                Dialogs.RegisterDialog registerDialog = new Dialogs.RegisterDialog();
                                Window mainWindow = Application.Current.MainWindow;
                                // The dialog is owned by the main window so it centers on it;
                                // ShowDialog is modal and its result is not used, so afterwards
                                // the user is still on this view and must click Next again.
                                registerDialog.Owner = mainWindow;
                                registerDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                registerDialog.ShowDialog();
                            }
                        }
                        else
                        {
                            // A user who passes the check is sent to the root limit page instead
                            // of scanning.
                            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.RootWarn, "");
                            LinkCommands.NavigateLink.Execute("View/RootLimitView.xaml|NavigationViewFrame|RightReplace", null);

                        }
                    }
                });
            });

        }

        /// <summary>
        /// The null checks cover Checked firing while InitializeComponent is still building the
        /// tree, before every field is assigned. Setting each item to true raises that item's own
        /// Checked handler, which then finds all eight checked and keeps the all box at true.
        /// </summary>
        private void checkBox_all_Checked(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null)
            {
                checkBox_contacts.IsChecked = true;
                checkBox_audio.IsChecked = true;
                checkBox_call_history.IsChecked = true;
                checkBox_document.IsChecked = true;
                checkBox_gallery.IsChecked = true;
                checkBox_messaging.IsChecked = true;
                checkBox_videos.IsChecked = true;
                checkBox_whatsapp.IsChecked = true;
                if(btn_select_next != null)
                    btn_select_next.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// Clearing all eight items also disables Next, since nothing is left to scan.
        /// </summary>
        private void checkBox_all_Unchecked(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null)
            {
                checkBox_contacts.IsChecked = false;
                checkBox_audio.IsChecked = false;
                checkBox_call_history.IsChecked = false;
                checkBox_document.IsChecked = false;
                checkBox_gallery.IsChecked = false;
                checkBox_messaging.IsChecked = false;
                checkBox_videos.IsChecked = false;
                checkBox_whatsapp.IsChecked = false;
                if (btn_select_next != null)
                    btn_select_next.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs when an item becomes checked: all eight checked makes the all box true, any mix
        /// makes it null. Next is enabled because at least one item is now checked.
        /// </summary>
        private void ItemCheckChanged(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null)
            {
                if (checkBox_contacts.IsChecked==true&& checkBox_audio.IsChecked==true&& checkBox_call_history.IsChecked==true
                    && checkBox_document.IsChecked==true&& checkBox_gallery.IsChecked==true && checkBox_messaging.IsChecked==true
                    && checkBox_videos.IsChecked==true && checkBox_whatsapp.IsChecked == true)
                {
                    checkBox_all.IsChecked = true;
                }
                else
                {
                    // Null shows the indeterminate state and raises neither Checked nor Unchecked
                    // on the all box, so the items are not reset. For example, checking Audio
                    // while Video is still clear lands here.
                    checkBox_all.IsChecked = null;
                }
                if (btn_select_next != null)
                    btn_select_next.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs when an item becomes unchecked; only when all eight are false does the all box go
        /// to false and Next become disabled.
        /// </summary>
        private void ItemUncheckChanged(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null)
            {
                if (checkBox_contacts.IsChecked == false && checkBox_audio.IsChecked == false && checkBox_call_history.IsChecked == false
                    && checkBox_document.IsChecked == false && checkBox_gallery.IsChecked == false && checkBox_messaging.IsChecked == false
                    && checkBox_videos.IsChecked == false && checkBox_whatsapp.IsChecked == false)
                {
                    // Moving the all box from null to false raises checkBox_all_Unchecked, which
                    // clears the already clear items again and disables Next as well.
                    checkBox_all.IsChecked = false;
                    if (btn_select_next != null)
                        btn_select_next.IsEnabled = false;
                }
                else
                {
                    // For example, unchecking Audio while the other seven stay checked sets the
                    // all box to null and leaves Next enabled.
                    checkBox_all.IsChecked = null;
                }
            }
        }
    }
}
