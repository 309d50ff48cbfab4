namespace Android_Data_Recovery.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConnectServerView.xaml
    /// </summary>
    public partial class ConnectServerView : UserControl
    {
        /// <summary>
        /// This view is markup only and has no code-behind logic.
        /// </summary>
        public ConnectServerView()
        {
            InitializeComponent();
        }
    }
}
