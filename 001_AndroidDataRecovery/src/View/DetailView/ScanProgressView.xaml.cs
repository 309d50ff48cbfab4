/*
 * Code-behind for the scan progress panel: its stop button asks the user to confirm, and only on
 * OK it logs an analytics event and then stops the scan, first through the scan-type view model
 * and then through the data recovery engine.
 */
using Android_Data_Recovery.Dialogs;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.ViewModel;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// ScanProgressView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanProgressView : UserControl
    {
        public ScanProgressView()
        {
            InitializeComponent();
        }

        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            MessageDialogResult result =
               MessageDialog.Show(Application.Current.MainWindow,
                                       MessageDialogType.QuestionWithOKCancelTemplate,
                                       LanguageHelper.GetInstance().GetString("data_display_device_stop_msg"), null, null);
            // Any result other than OK leaves the scan running.
            if (result == MessageDialogResult.OK)
            {
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickStop, "");
                // The view model is stopped before the engine.
                ViewModelLocator.GetInstance().ScanTypeSelect.StopScan();
                DataRecoverFunction.DataRecover.GetInstance().StopScan();
            }
        }
    }
}
