/*
 * A modal limit notice that can only be opened through its two static methods. Each method sets
 * the shared LimitType before showing the dialog and returns true only when the user chose
 * Register. LimitType 1 marks the no-root case, which also swaps both feature images, and 2 marks
 * the normal case. The Register and Buy Now handlers read LimitType to choose which usage action
 * to report, and Buy Now opens the product page but leaves the dialog open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for RegisterLimitDialog.xaml
    /// </summary>
    public partial class RegisterLimitDialog : Peldabex.UI.Controls.MetroWindow
    {
        /// <summary>
        /// Static, so the shown dialog's click handlers read the value its opening method set; the
        /// most recent opening method decides the value.
        /// </summary>
        public static int LimitType = 0;
        /* type
         * 1. not root limit    only limit scan data
         * 2. normal limit      limit scan data and preview data
         */
        bool result = false;

        /// <summary>
        /// Private, so the dialog can only be created by the static methods below.
        /// </summary>
        private RegisterLimitDialog()
        {
            InitializeComponent();
            DataContext = this;
        }

        public static bool ShowStaticDialog()
        {
            RegisterLimitDialog dlg = new RegisterLimitDialog();
            LimitType = 2;
            dlg.Owner = Application.Current.MainWindow;
            dlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dlg.ShowDialog();
            // Stays false unless Register was clicked; Evaluate and the title bar close both leave
            // it false.
            return dlg.result;
        }

        /// <summary>
        /// 显示比较特殊的无Root权限限制情况
        /// </summary>
        /// <returns></returns>
        public static bool ShowNoRootLimitDialog()
        {
            RegisterLimitDialog dlg = new RegisterLimitDialog();
            LimitType = 1;
            dlg.SetNotRootLimit();
            dlg.Owner = Application.Current.MainWindow;
            dlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dlg.ShowDialog();
            return dlg.result;
        }

        private void SetNotRootLimit()
        {
            // A single bitmap instance is used for both the scan and the preview image.
            System.Windows.Media.Imaging.BitmapImage NoLimit = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Android Data Recovery;component/Themes/Register/limit_no.png", UriKind.Relative));
            image_scan_data.Source = NoLimit;
            image_preview_data.Source = NoLimit;
        }

        private void btn_Register_Click(object sender, RoutedEventArgs e)
        {
            // Type 1 reports the Limit1 action, and any other value reports the Limit2 action.
            if (1 == LimitType)
            {
                Managers.WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.Limit1_Register, "");
            }
            else
            {
                Managers.WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.Limit2_Register, "");
            }
            result = true;
            this.Close();
        }

        private void btn_Evaluate_Click(object sender, RoutedEventArgs e)
        {
            result = false;
            this.Close();
        }

        private void btn_Buy_Now_Click(object sender, RoutedEventArgs e)
        {
            if (1 == LimitType)
            {
                Managers.WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.Limit1_Buy, "");
            }
            else
            {
                Managers.WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.Limit2_Buy, "");
            }
            System.Diagnostics.Process.Start(Helper.LanguageHelper.GetInstance().GetUrl("ProductURL"));
        }

        private void register_limit_dialog_loaded(object sender, RoutedEventArgs e)
        {
            this.Title = "UltData for Android";
            this.Product_Name.Text = "UltData for Android";
            this.Product_Logo.Source = new BitmapImage(new Uri(@"\Themes\Icons\logo.png", UriKind.Relative));
        }

    }
}
