/*
 * A registration window bound to the Register view model. It enables its register button only when
 * the email and code boxes both hold text, and it reacts to the registration result that the
 * RegisterHelper singleton reports. On success it sends a usage report carrying the app version,
 * closes, and shows a success message. Each of the three failure states closes the window and
 * shows the same failure message. The state handler is attached on Loaded and detached on Unloaded
 * or at the first state change it receives.
 */
using Android_Data_Recovery.Managers;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Peldabex.UI.Controls;
using Peldabex.Util.Helper;
using WebLogWrapper;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for RegisterDialog.xaml
    /// </summary>
    public partial class RegisterDialog :MetroWindow
    {
        public RegisterDialog()
        {
            this.InitializeComponent();
            this.Product_name.Text = "UltData for Android";
            this.Product_Logo.Source = new BitmapImage(new Uri(@"\Themes\Icons\logo.png", UriKind.Relative));
            this.DataContext = ViewModel.ViewModelLocator.GetInstance().Register;
        }

        private void dlg_register_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding stops a repeated Loaded from attaching the handler twice;
            // removing a handler that is not attached does nothing.
            RegisterHelper.GetInstance().RegistrationStateChangeEvent -= RegisterDialog_RegistrationStateChangeEvent;
            RegisterHelper.GetInstance().RegistrationStateChangeEvent += RegisterDialog_RegistrationStateChangeEvent;
        }

        private void dlg_register_Unloaded(object sender, RoutedEventArgs e)
        {
            RegisterHelper.GetInstance().RegistrationStateChangeEvent -= RegisterDialog_RegistrationStateChangeEvent;
        }

        private void RegisterDialog_RegistrationStateChangeEvent(object sender, RegistrationStateChangeEventArgs args)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The handler detaches before the switch, so only the first state change reaches
                // this dialog, including a state that the default case ignores.
                RegisterHelper.GetInstance().RegistrationStateChangeEvent -= RegisterDialog_RegistrationStateChangeEvent;
                switch (args.State)
                {
                    case RegistrationState.Success:
                        #region Report Register Success To Google
                        string strAppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        string register = "1";
                        string param = string.Format("&cd1={0}&cd2={1}", strAppVersion.Substring(0, strAppVersion.LastIndexOf('.')), register);//APPVersion, Registered
                        Managers.WebLogService.GetInstance().SetWeblogPara("UA-000000000-0", "UltDate for Android", strAppVersion, param);
                        #endregion
                        // The window closes before the message opens, and the message is owned by
                        // the main window rather than by this one.
                        this.Close();
                        MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, Helper.LanguageHelper.GetInstance().GetString("regiser_dialog_msg_success"));
                        break;
                    case RegistrationState.RegistrationState_ReachTotalLimit:
                        this.Close();
                        MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, Helper.LanguageHelper.GetInstance().GetString("regiser_dialog_msg_failed"));
                        break;
                    case RegistrationState.RegistrationState_NetWorkError:
                        this.Close();
                        MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, Helper.LanguageHelper.GetInstance().GetString("regiser_dialog_msg_failed"));
                        break;
                    case RegistrationState.RegistrationState_RegisterFail:
                        this.Close();
                        MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, Helper.LanguageHelper.GetInstance().GetString("regiser_dialog_msg_failed"));
                        break;
                    default:
                        break;
                }
            });
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The boxes are found by name through the visual tree rather than through fields; if
            // either one is not found, the button stays disabled.
            TextBox email = VisualTreeHelperEx.GetChildObject<TextBox>(this, "TB_RegisterEmail");
            TextBox code = VisualTreeHelperEx.GetChildObject<TextBox>(this, "TB_RegisterCode");
            if (email == null || code == null)
            {
                this.btn_Register.IsEnabled = false;
            }
            else
            {
                if (email.Text == "" || code.Text == "")
                {
                    this.btn_Register.IsEnabled = false;
                }
                else
                {
                    this.btn_Register.IsEnabled = true;
                }
            }
        }

        private void click_supportCenter_Click(object sender, RoutedEventArgs e)
        {
            // Takes the support address from the current language's URL set and opens it with the
            // shell's default handler.
            System.Diagnostics.Process.Start(Helper.LanguageHelper.GetInstance().GetUrl("SupportURL"));
        }

        private void btn_buy_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Helper.LanguageHelper.GetInstance().GetUrl("ProductURL"));
        }
       
    }
}
