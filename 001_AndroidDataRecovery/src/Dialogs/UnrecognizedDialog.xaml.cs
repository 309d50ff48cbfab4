using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for UnrecognizedDialog.xaml
    /// </summary>
    public partial class UnrecognizedDialog : Peldabex.UI.Controls.MetroWindow
    {
        public UnrecognizedDialog()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The link target comes from the language's URL dictionary and opens with the shell's
            // default handler.
            System.Diagnostics.Process.Start(Helper.LanguageHelper.GetInstance().GetUrl("HomeURL"));
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void dlg_unregnized_Loaded(object sender, RoutedEventArgs e)
        {
            // Set at load so the name is in place before the window first renders.
            this.Product_Name.Text = "UltData for Android";
        }
    }
}
