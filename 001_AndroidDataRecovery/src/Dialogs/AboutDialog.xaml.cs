using Android_Data_Recovery.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Peldabex.UI.Controls;
using System.Diagnostics;
using Android_Data_Recovery.Managers;

namespace Android_Data_Recovery.Dialogs
{
    public partial class AboutDialog : MetroWindow
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        private void dlg_about_Loaded(object sender, RoutedEventArgs e)
        {
            Product_name.Text = "UltData for Android";
            Product_Logo.Source = new BitmapImage(new Uri(@"\Themes\Icons\logo.png", UriKind.Relative));
            // The shown link and the page opened by Hyperlink_Click both read the HomeURL key, so
            // they always match.
            link_home.Text = LanguageHelper.GetInstance().GetUrl("HomeURL");
            tb_versionText.Text = ConfigManager.GetInstance().AppConfig.Version;
            tb_copyRight.Text = LanguageHelper.GetInstance().GetString("dialog_about_copyright");
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(LanguageHelper.GetInstance().GetUrl("HomeURL"));
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
