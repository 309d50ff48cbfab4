/*
 * Shows the waiting-for-device screen. Of its handlers, only the unrecognized-device link acts,
 * opening a modal dialog centered on the main window; the others have empty bodies.
 */
using Android_Data_Recovery.Managers;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for WaitForConnectView.xaml
    /// </summary>
    public partial class WaitForConnectView : UserControl
    {
        private string currentView = string.Empty;

        public WaitForConnectView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
       } 

        private void SetView()
        {
        }

        private void Hyperlink_Click_SDCard_Recovery(object sender, RoutedEventArgs e)
        {
        }

        private void Hyperlink_Click_Device_Unrecognized(object sender, RoutedEventArgs e)
        {
            //show dialog
            Dialogs.UnrecognizedDialog unrecognizedDialog = new Dialogs.UnrecognizedDialog();
            Window mainWindow = Application.Current.MainWindow;
            // The main window is set as owner so the dialog can center on it and stay above it;
            // ShowDialog blocks until the dialog closes.
            unrecognizedDialog.Owner = mainWindow;
            unrecognizedDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            unrecognizedDialog.ShowDialog();
        }

        private void Hyperlink_Click_SDCard_Scan_Device(object sender, RoutedEventArgs e)
        {
        }
    }
}
