using System.Windows;
using Peldabex.UI.Controls;
using Android_Data_Recovery.ViewModel;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for UpgradeDialog.xaml
    /// </summary>
    public partial class UpgradeDialog : MetroWindow
    {
        /// <summary>
        /// Bindings target the Upgrade view model held by the locator. The callers start the
        /// version check themselves, so the dialog opens on whatever mode the check has reached.
        /// </summary>
        public UpgradeDialog()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.GetInstance().Upgrade;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
