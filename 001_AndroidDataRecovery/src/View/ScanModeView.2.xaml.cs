using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Navigation;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for ScanModeView.xaml
    /// </summary>
    public partial class ScanModeView : UserControl
    {
        /// <summary>
        /// A single next-step button. Neither loading this screen nor clicking the button changes
        /// state or navigates.
        /// </summary>
        public ScanModeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btn_next_step_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
