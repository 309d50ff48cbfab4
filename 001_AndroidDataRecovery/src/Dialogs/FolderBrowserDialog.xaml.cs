/*
 * A folder picker window whose tree is bound to the FolderBrowser view model. A static accessor
 * can hand out one shared window. When the user confirms a folder, its path is stored in a static
 * field and a recovery progress dialog opens modally. With no folder selected, a message is shown
 * and the window stays open. Cancel closes the window with a false result.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Peldabex.UI.Controls;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.ViewModel;
using Android_Data_Recovery.Managers;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// FolderBrowserDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FolderBrowserDialog : MetroWindow
    {
        /// <summary>
        /// The shared window for GetInstance. It is reset to null when that window closes.
        /// </summary>
        private static FolderBrowserDialog Instance;
        /// <summary>
        /// Being static, this keeps the last confirmed folder after the window closes and can be
        /// read without an instance.
        /// </summary>
        public static string OnlySelectedPath;
        private static readonly object _lock = new object();

        /// <summary>
        /// Returns one shared window until it closes. The public constructor still allows separate
        /// instances.
        /// </summary>
        public static FolderBrowserDialog GetInstance()
        {
            if (Instance == null) //第一重检查
            {
                lock (_lock) //加锁
                {
                    if (Instance == null) //第二重检查
                    {
                        Instance = new FolderBrowserDialog();//实例化
                        // A closed window cannot be shown again, so the next call makes a new one.
                        Instance.Closed += (sender, e) => Instance = null;
                    }
                }
            }

            return Instance;
        }

        /// <summary>
        /// Returns null unless the selected tree item is a FolderBrowserControlModel; otherwise it
        /// returns that item's FullName.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                FolderBrowserControlModel fb_model = treeview.SelectedValue as FolderBrowserControlModel;
                if (fb_model != null)
                {
                    return fb_model.FullName; //选中的路径名
                }
                return null;
            }
        }

        public FolderBrowserDialog()
        {
            InitializeComponent();

            // The window and the OK button use different view models, so bindings on btn_ok
            // resolve against ScanTypeSelect, not FolderBrowser.
            DataContext = ViewModelLocator.GetInstance().FolderBrowser;
            
            btn_ok.DataContext = ViewModelLocator.GetInstance().ScanTypeSelect;
        }

        private void dlg_folder_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPath == null)
            {
                MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, LanguageHelper.GetInstance().GetString("dialog_folder_select"), null, null);
            }
            else
            {
                OnlySelectedPath = SelectedPath;

                DialogResult = true;
                if (DialogResult == true)
                {
                    // The progress dialog is owned by the main window and blocks until it closes.
                    RecoverProgressDialog dlg = new RecoverProgressDialog();
                    dlg.Owner = Application.Current.MainWindow; //Owner属性就是主窗口的引用了
                    dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    dlg.ShowDialog();
                }
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult tells a modal caller the choice was cancelled.
            DialogResult = false;
            Close();
        }
    }
}
