using Android_Data_Recovery.Managers;
using Peldabex.UI.Navigation;
using Peldabex.Util.Helper;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Android_Data_Recovery.ViewModel;
using Android_Data_Recovery.Dialogs;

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
            // The page binds to the scan-type view model, but the select-all box binds to the
            // device info view model.
            this.DataContext = ViewModel.ViewModelLocator.GetInstance().ScanTypeSelect;
            this.checkBox_all.DataContext = ViewModel.ViewModelLocator.GetInstance().DeviceInfo;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           
        }
        //start scan
        private void btn_seclect_next_Click(object sender, RoutedEventArgs e)
        {
         
            // The root check runs on a worker task so the UI does not wait on it. The result is
            // acted on back on the UI thread, because navigation and dialogs need it.
            Task.Factory.StartNew(() =>
            {
                bool isRoot = DeviceManager.GetInstance().DeviceIsRoot();

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (isRoot)
                    {
                        // Rooted device: if the APK is missing, it is installed first behind the
                        // analysis screen. Otherwise the app goes straight to results and starts
                        // the scan.
                        if (!DeviceManager.GetInstance().IsInstallApk()) //安卓应用没有安装
                        {

                            LinkCommands.NavigateLink.Execute("View/AnalysisDeviceView.xaml|NavigationViewFrame|RightReplace", null);
                            DeviceManager.GetInstance().InstallApk();
                        }
                        else
                        {
                            LinkCommands.NavigateLink.Execute("View/DataDisplayView.xaml|NavigationViewFrame|LeftReplace", null);
                            ViewModel.ViewModelLocator.GetInstance().ScanTypeSelect.StartScan();
                        }
                    }
                    else
                    {
                        // Without root, an unregistered user sees the limit dialog and reaches
                        // registration only if that dialog returns true. Otherwise nothing
                        // changes. A registered user is sent to the root help page instead.
                        if (!UserManager.GetInstance().IsCurrentUserEffective())
                        {
                            if (RegisterLimitDialog.ShowNoRootLimitDialog())
                            {
                                RegisterDialog Rts = new RegisterDialog();
                                Window currentMainWindow = Application.Current.MainWindow;
                                // Setting Owner lets CenterOwner place the dialog over the main
                                // window. ShowDialog blocks until it closes.
                                Rts.Owner = currentMainWindow;
                                Rts.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                Rts.ShowDialog();
                            }
                           
                        }
                        else
                            LinkCommands.NavigateLink.Execute("View/RootLimitView.xaml|NavigationViewFrame|RightReplace", null);
                    }
                });
            });

        }

        private void checkBox_all_Checked(object sender, RoutedEventArgs e)
        {
            // The null checks cover events raised during InitializeComponent, before the boxes
            // declared after select-all are assigned.
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null
                )
            {
                // Each tick raises ItemCheckChanged, which sets select-all to null until the
                // eighth box, then back to true.
                checkBox_contacts.IsChecked = true;
                checkBox_audio.IsChecked = true;
                checkBox_call_history.IsChecked = true;
                checkBox_document.IsChecked = true;
                checkBox_gallery.IsChecked = true;
                checkBox_messaging.IsChecked = true;
                checkBox_videos.IsChecked = true;
                checkBox_whatsapp.IsChecked = true;
            }
        }

        private void checkBox_all_Unchecked(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null
                )
            {
                // Setting select-all to null raises Indeterminate, not Unchecked, which has no
                // handler. So a partial state never clears the items.
                checkBox_contacts.IsChecked = false;
                checkBox_audio.IsChecked = false;
                checkBox_call_history.IsChecked = false;
                checkBox_document.IsChecked = false;
                checkBox_gallery.IsChecked = false;
                checkBox_messaging.IsChecked = false;
                checkBox_videos.IsChecked = false;
                checkBox_whatsapp.IsChecked = false;
            }
        }

        /// <summary>
        /// Select-all is true only when all eight are ticked, and any mix gives null. This handler
        /// can yield only true or null, and the unchecked one only false or null.
        /// </summary>
        private void ItemCheckChanged(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null
                )
            {
                if (checkBox_contacts.IsChecked == true && checkBox_audio.IsChecked == true && checkBox_call_history.IsChecked == true
                    && checkBox_document.IsChecked == true && checkBox_gallery.IsChecked == true && checkBox_messaging.IsChecked == true
                    && checkBox_videos.IsChecked == true && checkBox_whatsapp.IsChecked == true
                    )
                {
                    checkBox_all.IsChecked = true;
                }
                else
                {
                    checkBox_all.IsChecked = null;
                }
            }

        }

        private void ItemUncheckChanged(object sender, RoutedEventArgs e)
        {
            if (checkBox_contacts != null && checkBox_audio != null && checkBox_call_history != null
                && checkBox_document != null && checkBox_gallery != null && checkBox_messaging != null
                && checkBox_videos != null && checkBox_whatsapp != null
                )
            {
                // Example: with all eight ticked, unticking contacts gives select-all null.
                // Unticking the other seven as well gives false.
                if (checkBox_contacts.IsChecked == false && checkBox_audio.IsChecked == false && checkBox_call_history.IsChecked == false
                    && checkBox_document.IsChecked == false && checkBox_gallery.IsChecked == false && checkBox_messaging.IsChecked == false
                    && checkBox_videos.IsChecked == false && checkBox_whatsapp.IsChecked == false
                    )
                {
                    checkBox_all.IsChecked = false;
                }
                else
                {
                    checkBox_all.IsChecked = null;
                }
            }
        }
    }
}
