/*
 * Shows device details by binding data_info_grid to the shared locator's DeviceInfo view model
 * once the XAML is built.
 */
using Android_Data_Recovery.ViewModel;
using System.Windows.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public partial class DeviceInfoView : UserControl
    {
        public DeviceInfoView()
        {
            InitializeComponent();
            data_info_grid.DataContext = ViewModelLocator.GetInstance().DeviceInfo;
        }
    }
}
