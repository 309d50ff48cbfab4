/*
 * Sets up the application's main window: it sets the title, product name and logo, then loads the
 * navigation view into an inner frame. A main-menu button opens a context menu whose items open
 * modal dialogs, launch URLs from the language helper, or run view-model commands. On Loaded, the
 * window subscribes to registration-state and new-version events, verifies the registration code,
 * starts an upgrade check on a background task and connects the device. The event handlers move
 * their work to the UI thread, where they show or hide the purchase and register menu items or
 * open the upgrade dialog.
 */
namespace Android_Data_Recovery
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Imaging;
    using System.Threading.Tasks;
    using System.Threading;
    using Peldabex.UI.Navigation;
    using Android_Data_Recovery.ViewModel;
    using Android_Data_Recovery.Helper;
    using Peldabex.Util.Helper;
    using WebLogWrapper;
    using Android_Data_Recovery.Managers;
    using Android_Data_Recovery.Dialogs;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Peldabex.UI.Controls.MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Title = "Samsung Data Recovery";
            this.Product_Name.Text = "Samsung Data Recovery";
            this.Product_Logo.Source = new BitmapImage(new Uri("\\Themes\\Icons\\Samsung_logo.png", UriKind.Relative));
            // Only the languages item gets MainWindowModel as its DataContext; it lists the
            // languages.
            this.menu_languages.DataContext = ViewModelLocator.GetInstance().MainWindowModel;

            // Loads the navigation view into menu_frame by passing the frame as the target of the
            // shared NavigateLink command, rather than navigating the window itself.
            LinkCommands.NavigateLink.Execute("View/NavigationView.xaml", this.menu_frame);
        }

        private void Btn_MainMenu_Click(object sender, RoutedEventArgs e)
        {
            // Headers are reassigned from LanguageHelper on every click, so a language chosen from
            // the languages submenu appears in the headers the next time the menu opens.
            this.Btn_MainMenu.ContextMenu.IsOpen = true;
            this.menu_about.Header = LanguageHelper.GetInstance().GetString("view_main_window_menu_about");
            this.menu_feedback.Header = LanguageHelper.GetInstance().GetString("view_main_window_menu_feedback");
            this.menu_languages.Header = LanguageHelper.GetInstance().GetString("view_main_window_menu_languages");
            this.menu_upgrade.Header = LanguageHelper.GetInstance().GetString("view_main_window_menu_update");
            this.menu_upgrade_to_pro.Header = LanguageHelper.GetInstance().GetString("view_main_window_buy_now");
            this.menu_register_item.Header = LanguageHelper.GetInstance().GetString("view_main_window_register");
            this.menu_help.Header = LanguageHelper.GetInstance().GetString("view_main_window_menu_help");
        }

        private void menu_about_Click(object sender, RoutedEventArgs e)
        {
            // Owner together with CenterOwner centres the dialog over this window, and ShowDialog
            // blocks until it closes; the feedback, upgrade and register handlers follow the same
            // pattern.
            AboutDialog dialog = new AboutDialog();
            dialog.Owner = this;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void menu_feedback_Click(object sender, RoutedEventArgs e)
        {
            FeedbackDialog dialog = new FeedbackDialog();
            dialog.Owner = this;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void menu_upgrade_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same check command that Loaded starts on a background task, but here it is
            // called on the UI thread before the upgrade dialog opens.
            ViewModelLocator.GetInstance().Upgrade.CheckCommand.Execute(null);
            UpgradeDialog dialog = new UpgradeDialog();
            dialog.Owner = this;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        /// <summary>
        /// This does the same as the store button: it logs USER_OPERATION_CLICK_BUY and opens
        /// ProductURL from the language's URL dictionary, so the link can differ per language.
        /// </summary>
        private void menu_upgrade_to_pro_Click(object sender, RoutedEventArgs e)
        {
            WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_CLICK_BUY);
            Process.Start(LanguageHelper.GetInstance().GetUrl("ProductURL"));
        }

        private void menu_register_Click(object sender, RoutedEventArgs e)
        {
            RegisterDialog registerDialog = new RegisterDialog();
            if(null != registerDialog)
            {
                registerDialog.Owner = this;
                registerDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                registerDialog.ShowDialog();
            }
        }

        /// <summary>
        /// A language item's click bubbles up here; the languages item itself carries no language.
        /// </summary>
        private void menu_languages_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the item that was actually clicked. The cast chain yields null
            // when the source is not a MenuItem or its DataContext is not a LanguageInfo, and that
            // click is then ignored.
            var language = (e.OriginalSource as MenuItem)?.DataContext as LanguageInfo;
            if (language != null)
            {
                ViewModelLocator.GetInstance().MainWindowModel.ChangeLanguageCommand.Execute(language);
            }
        }

        /// <summary>
        /// Help, Facebook and product URLs all come from the language's URL dictionary;
        /// Process.Start opens them with the system's default handler.
        /// </summary>
        private void menu_help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(LanguageHelper.GetInstance().GetUrl("HelpURL"));
        }

        private void menu_faceBook_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(LanguageHelper.GetInstance().GetUrl("FaceBookURL"));
        }

        private void menu_store_Click(object sender, RoutedEventArgs e)
        {
            // The buy click is logged before Process.Start, so it is recorded even if opening the
            // URL then throws.
            WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_CLICK_BUY);
            Process.Start(LanguageHelper.GetInstance().GetUrl("ProductURL"));
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription if Loaded runs
            // more than once, so one state change does not run the handler twice.
            RegisterHelper.GetInstance().MainWindowRegistrationStateChangeEvent -= new RegistrationStateChangeEventHandle(MainWindow_RegistrationStateChangeEvent);
            RegisterHelper.GetInstance().MainWindowRegistrationStateChangeEvent += new RegistrationStateChangeEventHandle(MainWindow_RegistrationStateChangeEvent);
            // The handler is subscribed before verification starts, so a state raised while
            // VerifyCode runs is not missed.
            RegisterHelper.GetInstance().VerifyCode();

            // The same remove-then-add step applies here; MainWindow_NewVersionEvent removes
            // itself again after its first call.
            UpgradeHelper.GetInstance().NewVersionEvent -= new NewVersionEventHandle(MainWindow_NewVersionEvent);
            UpgradeHelper.GetInstance().NewVersionEvent += new NewVersionEventHandle(MainWindow_NewVersionEvent);
            // The upgrade check runs off the UI thread, so NewVersionEvent can be raised on a
            // worker thread; that is why its handler sleeps there and marshals the dialog to the
            // UI thread.
            Task.Factory.StartNew(() =>
            {
                ViewModelLocator.GetInstance().Upgrade.CheckCommand.Execute(null);
            });
            // The device connection starts after both subscriptions are in place and the check has
            // been queued; the log line is written once ConnectDevice returns.
            DeviceManager.GetInstance().ConnectDevice();
            LogHelper.WriteLog("---ConnectDevice()---");
        }

        private void MainWindow_RegistrationStateChangeEvent(object sender, RegistrationStateChangeEventArgs args)
        {
            // The registration event may arrive on a non-UI thread, and WPF elements may only be
            // changed on the dispatcher thread, so the visibility switch runs inside this call.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (args.State)
                {
                    // Unknown, Invalid and Trial all count as unpaid, so register, store,
                    // upgrade-to-pro and the register menu item are made visible.
                    case RegistrationState.Unknown:
                    case RegistrationState.Invalid:
                    case RegistrationState.Trial:
                        this.menu_register.Visibility = System.Windows.Visibility.Visible;
                        this.menu_store.Visibility = System.Windows.Visibility.Visible;
                        this.menu_upgrade_to_pro.Visibility = System.Windows.Visibility.Visible;
                        this.menu_register_item.Visibility = System.Windows.Visibility.Visible;

                        break;
                    case RegistrationState.Registered:
                        // Hidden, unlike Collapsed, keeps the items' layout space, so the
                        // surrounding controls do not shift after registration succeeds.
                        this.menu_register.Visibility = System.Windows.Visibility.Hidden;
                        this.menu_store.Visibility = System.Windows.Visibility.Hidden;
                        this.menu_upgrade_to_pro.Visibility = System.Windows.Visibility.Hidden;
                        this.menu_register_item.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    // The four limit states show the same four items as the unpaid group, so a
                    // user who reaches a limit can buy or register.
                    case RegistrationState.TrialTimeOut:
                    case RegistrationState.DeviceNumberLimit:
                    case RegistrationState.RecoveryTimesLimit:
                    case RegistrationState.ScanTimesLimit:
                        this.menu_register.Visibility = System.Windows.Visibility.Visible;
                        this.menu_store.Visibility = System.Windows.Visibility.Visible;
                        this.menu_upgrade_to_pro.Visibility = System.Windows.Visibility.Visible;
                        this.menu_register_item.Visibility = System.Windows.Visibility.Visible;
                        break;
                  
                    
                    // Any other state leaves the four items as they were.
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// The handler unsubscribes on its first call, so the dialog appears at most once until
        /// Loaded subscribes again. A null args means there is no new version, and no dialog is
        /// shown. The second before the dialog is waited on the thread that raised the event, so
        /// the window does not freeze.
        /// </summary>
        private void MainWindow_NewVersionEvent(object sender, Android_Data_Recovery.Helper.Version args)
        {
            if (null != args)
            {
                // Example: when args is non-null, the worker thread sleeps 1000 ms, and only then
                // is the dialog queued to the UI thread.
                Thread.Sleep(1000);
            }
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The handler is removed even when args is null, so a check that finds no new
                    // version still ends this subscription.
                    UpgradeHelper.GetInstance().NewVersionEvent -= new NewVersionEventHandle(MainWindow_NewVersionEvent);
                    if (null != args)
                    {                                   
                        UpgradeDialog dialog = new UpgradeDialog();
                        dialog.Owner = this;
                        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        dialog.ShowDialog();
                    }
                });
        }
        
    }
}
