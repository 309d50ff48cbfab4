/*
 * Code-behind for the connect-server view, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// ConnectServerView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectServerView : UserControl
    {
        public ConnectServerView()
        {
            InitializeComponent();
        }
    }
}
