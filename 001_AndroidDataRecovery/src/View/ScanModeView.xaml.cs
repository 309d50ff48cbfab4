/*
 * Code-behind for a WPF user control, whose constructor builds the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Interaction logic for ScanModeView.xaml
    /// </summary>
    public partial class ScanModeView : UserControl
    {
        public ScanModeView()
        {
            // Must run before any named XAML element of this control is used, because this call
            // creates those elements.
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
