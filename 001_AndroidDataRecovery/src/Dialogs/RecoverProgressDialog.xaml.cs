/*
 * Shows progress while a recovery runs. Loading the window starts the local recover, and progress
 * events from the shared DataRecover instance update the bar and the percentage text on the UI
 * thread. Once the value passes 99, the dialog closes itself and reports completion in a message
 * dialog. Cancel and every other way of closing remove the progress handler and stop the recover.
 */
using DataRecoverFunction;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for RecoverProgressDialog.xaml
    /// </summary>
    public partial class RecoverProgressDialog : Peldabex.UI.Controls.MetroWindow
    {
        public RecoverProgressDialog()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            // Subscribing here, before Loaded starts the recover, means the handler is already
            // attached when the first progress event comes.
            DataRecover.GetInstance().RecoverProgressChangeEvent += RecoverProgressDialog_RecoverProgressChangeEvent;
        }

        private void RecoverProgressDialog_RecoverProgressChangeEvent(object sender, RecoverProgressChangeArgs args)
        {
            // The helper runs the update on the UI thread, as the progress bar and text block
            // require.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                progressbar.Value = args.ProgressValue;
                // The P1 format multiplies by 100, so the value is divided by 100 first to show it
                // as a percentage with one decimal place.
                tb_Progress.Text = string.Format("{0:P1}", args.ProgressValue / 100);
                // A value above 99 counts as finished; Close also raises the Closed handler, which
                // stops the recover as well.
                if (progressbar.Value > 99)
                {
                    this.Close();
                    DataRecover.GetInstance().RecoverProgressChangeEvent -= RecoverProgressDialog_RecoverProgressChangeEvent;
                    Dialogs.MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, Helper.LanguageHelper.GetInstance().GetString("dialog_recover_done"));
                }
            });
            Console.WriteLine(args.ProgressValue);
        }
        private void recover_progress_dialog_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ViewModelLocator.GetInstance().ScanTypeSelect.StartLocalRecover();
        }

       
        private void recover_progress_dialog_UnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            DataRecover.GetInstance().RecoverProgressChangeEvent -= RecoverProgressDialog_RecoverProgressChangeEvent;
            DataRecover.GetInstance().StopRecover();
            this.Close();
        }

        /// <summary>
        /// Runs on every close path, including completion, cancel and the title bar, so the
        /// progress handler is removed and StopRecover can be called more than once.
        /// </summary>
        private void recover_progress_dialog_Closed(object sender, EventArgs e)
        {
            DataRecover.GetInstance().RecoverProgressChangeEvent -= RecoverProgressDialog_RecoverProgressChangeEvent;
            DataRecover.GetInstance().StopRecover();
        }
    }
}
