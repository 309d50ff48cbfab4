/*
 * A WPF user control whose display combo box and search box send filter requests to one of several
 * view models reached through ViewModelLocator.GetInstance(). SetViewType stores which data
 * category the control serves. Both event handlers switch on that stored value to pick the target
 * view model, so SetViewType should be called before the user interacts. The combo box chooses
 * whether to show all, only deleted or only existing items. Text changes request a text filter
 * that is queued through a background task instead of being applied inside the event.
 */
using Android_Data_Recovery.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// Interaction logic for DataFilterView.xaml
    /// </summary>
    public partial class DataFilterView : UserControl
    {
        /// <summary>
        /// Read again each time a handler runs, so changing it later redirects only the filter
        /// calls that follow.
        /// </summary>
        private ViewType viewType;

        public DataFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the type; it does not reapply the current combo box choice or search text to
        /// the newly chosen view model.
        /// </summary>
        public void SetViewType(ViewType type)
        {
            viewType = type;
        }

        /// <summary>
        /// Index 0 maps to SHOW_ALL and 1 to SHOW_ONLY_DELETED; any other index, including -1 when
        /// nothing is selected, maps to SHOW_ONLY_EXSITED.
        /// </summary>
        private void DisplayComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This initial value is always replaced by one of the branches below.
            DataShowMode showMode = DataShowMode.SHOW_ALL;
            if (DisplayComboBox.SelectedIndex == 0)
            {
                showMode = DataShowMode.SHOW_ALL;
            }
            else if (DisplayComboBox.SelectedIndex == 1)
            {
                showMode = DataShowMode.SHOW_ONLY_DELETED;
            }
            else
            {
                showMode = DataShowMode.SHOW_ONLY_EXSITED;
            }

            // The mode goes only to the view model for the current type; other categories keep
            // whatever filter they had.
            switch (viewType)
            {
                case ViewType.CONTACTS:
                    ViewModelLocator.GetInstance().Contacts.FilterDeletedData(showMode);
                    break;
                case ViewType.CALLHISTORY:
                    ViewModelLocator.GetInstance().CallHistory.FilterDeletedData(showMode);
                    break;
                case ViewType.MESSAGE:
                    ViewModelLocator.GetInstance().Messages.FilterDeletedData(showMode);
                    break;
                case ViewType.WHATSAPP:
                    ViewModelLocator.GetInstance().Whatsapp.FilterDeletedData(showMode);
                    break;
                case ViewType.PHOTOS:
                    ViewModelLocator.GetInstance().Photos.FilterDeletedData(showMode);
                    break;
                case ViewType.VIDEO:
                    ViewModelLocator.GetInstance().Videos.FilterDeletedData(showMode);
                    break;
                case ViewType.WHATSAPPATC:
                    ViewModelLocator.GetInstance().WhatsappAttachment.FilterDeletedData(showMode);
                    break;
                case ViewType.MUSIC:
                    ViewModelLocator.GetInstance().Music.FilterDeletedData(showMode);
                    break;
                case ViewType.DOCUMENT:
                    ViewModelLocator.GetInstance().Document.FilterDeletedData(showMode);
                    break;
                // A type not listed here leaves every filter unchanged.
                default:
                    break;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is read here and again when the queued filter runs, so the filter applied
            // last uses the box's current text. An empty box still passes through and filters with
            // an empty string.
            String searchStr = searchBox.Text;
            if (searchStr != null)
            {
                // The task only hands the lambda to CheckBeginInvokeOnUI, so the filtering runs
                // later rather than within the TextChanged event itself.
                Task.Factory.StartNew(() =>
                {
                    Peldabex.Util.Helper.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        searchStr = searchBox.Text;
                        // Each keystroke queues its own call, so fast typing can run several
                        // filters in a row on the same view model.
                        switch (viewType)
                        {
                            case ViewType.CONTACTS:
                                ViewModelLocator.GetInstance().Contacts.FilterItemContainText(searchStr);
                                break;
                            case ViewType.CALLHISTORY:
                                ViewModelLocator.GetInstance().CallHistory.FilterItemContainText(searchStr);
                                break;
                            case ViewType.MESSAGE:
                                ViewModelLocator.GetInstance().Messages.FilterItemContainText(searchStr);
                                break;
                            case ViewType.WHATSAPP:
                                ViewModelLocator.GetInstance().Whatsapp.FilterItemContainText(searchStr);
                                break;
                            case ViewType.PHOTOS:
                                ViewModelLocator.GetInstance().Photos.FilterItemContainText(searchStr);
                                break;
                            case ViewType.VIDEO:
                                ViewModelLocator.GetInstance().Videos.FilterItemContainText(searchStr);
                                break;
                            case ViewType.WHATSAPPATC:
                                ViewModelLocator.GetInstance().WhatsappAttachment.FilterItemContainText(searchStr);
                                break;
                            case ViewType.MUSIC:
                                ViewModelLocator.GetInstance().Music.FilterItemContainText(searchStr);
                                break;
                            case ViewType.DOCUMENT:
                                ViewModelLocator.GetInstance().Document.FilterItemContainText(searchStr);
                                break;
                            // A type not listed here drops the search text without filtering
                            // anything.
                            default:
                                break;
                        }
                    });
                });
            }

        }


    }
}
