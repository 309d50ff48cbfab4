/*
 * Shows the data recovered by a phone scan, one category at a time, on a WPF page bound to the
 * shared ScanTypeSelect view model. The first Loaded builds one list view and one filter panel per
 * category, plus a device-info view and a progress panel. Every Loaded resets the page to the
 * device-info view, subscribes to scan completion and to select-all, and shows a left-menu button
 * only for the categories whose check flag is set. Checking a menu radio button puts that
 * category's view in ContentControl and copies its counts into AllDataCount, DeletedDataCount and
 * ExistedDataCount. Once recovery is enabled it also puts the category's filter panel in
 * UpContentControl, and the scan-completed handler redoes this for whatever view is showing. The
 * back button stops and resets the scan before navigating away; the recover button checks for a
 * selection before opening a folder picker.
 */
using Android_Data_Recovery.Dialogs;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.Properties;
using Android_Data_Recovery.View.DetailView;
using Android_Data_Recovery.ViewModel;
using DataRecoverFunction;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static Peldabex.UI.Navigation.LinkCommands;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// DataDisplayView.xaml 的交互逻辑
    /// </summary>
    public partial class DataDisplayView : UserControl
    {
        /// <summary>
        /// One filter panel per category, each given its category through SetViewType in the first
        /// Loaded. The menu handler and the scan-completed handler put a panel in UpContentControl
        /// next to the list view of the same category.
        /// </summary>
        private DataFilterView contactsFilterView = null;
        private DataFilterView callFilterView = null;
        private DataFilterView messageFilterView = null;
        private DataFilterView whatsappFilterView = null;
        private DataFilterView photosFilterView = null;
        private DataFilterView attachmentFilterView = null;
        private DataFilterView musicFilterView = null;
        private DataFilterView videoFilterView = null;
        private DataFilterView documentFilterView = null;
        /// <summary>
        /// Upper panel while EnableRecover is false; Loaded and the detail button choose between it
        /// and an empty upper panel.
        /// </summary>
        private ScanProgressView scanProgressView = null;
        /// <summary>
        /// List views swapped into ContentControl by the menu handler. The scan-completed handler
        /// finds the category on screen by comparing ContentControl.Content with these fields by
        /// reference, so each must stay the same instance from the first Loaded on.
        /// </summary>
        private CantactsView contactsView = null;
        private CallHistoryView callHistoryView = null;
        private MessagesView messageView = null;
        private WhatsappView whatsappView = null;
        private WhatsappAttachmentView whatsappAttachmentView = null;
        private PhotosView photosView = null;
        private VideosView videosView = null;
        private MusicView musicView = null;
        private DocumentView documentView = null;
        /// <summary>
        /// Default main content, shown on every Loaded and for the detail button. It has no filter
        /// panel of its own and no count properties, and it falls to the else branch of the
        /// scan-completed handler.
        /// </summary>
        private DeviceInfoView deviceInfoView = null;
        /// <summary>
        /// Set by the first Loaded, which builds the views; later Loaded events keep them.
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// The select-all subscription made here is live before the first Loaded, while every child
        /// view is still null, which is why the handler checks each view for null before using it.
        /// </summary>
        public DataDisplayView()
        {
            InitializeComponent();
            // The XAML bindings of this page resolve against the same ScanTypeSelect instance that
            // the handlers below read and write through ViewModelLocator.
            this.DataContext = ViewModelLocator.GetInstance().ScanTypeSelect;
            ViewModelLocator.GetInstance().ScanTypeSelect.allCheckedChangedEvent -= ScanTypeSelect_allCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.allCheckedChangedEvent += ScanTypeSelect_allCheckedChangedEvent;

        }

        /// <summary>
        /// Mirrors the all-checked flag onto every built child view. For each category that has a
        /// grid, the on-screen grid and the matching view-model list are changed together so the
        /// two selections stay in step. Views not yet built are skipped, so a change raised before
        /// the first Loaded selects nothing.
        /// </summary>
        private void ScanTypeSelect_allCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            if (arg.IsChecked)
            {
           
                if (contactsView!=null)
                {
                   contactsView.DG_Cantacts.SelectAll();
                   ViewModelLocator.GetInstance().Contacts.SelectAll();
                }
                if (callHistoryView!=null)
                {
                    callHistoryView.DG_CallHistory.SelectAll();
                    ViewModelLocator.GetInstance().CallHistory.SelectAll();
                    // Call history, music and documents also run their item-check command, with a
                    // null parameter, after both selections have changed; contacts, messages and
                    // WhatsApp do not.
                    ViewModelLocator.GetInstance().ScanTypeSelect.CallItemCheckCommand.Execute(null);
                }
                if (messageView != null)
                {
                    messageView.DG_Messages.SelectAll();
                    ViewModelLocator.GetInstance().Messages.SelectAll();
                }
                if (whatsappView != null)
                {
                    whatsappView.DG_Whatsapp.SelectAll();
                    ViewModelLocator.GetInstance().Whatsapp.SelectAll();
                }
                if (whatsappAttachmentView!=null)
                {
                    // Attachments, photos and videos have no grid here: their SelectAll is called
                    // on the view itself, with no separate view-model call.
                    whatsappAttachmentView.SelectAll();
                }
                if (photosView != null)
                {
                    photosView.SelectAll();
                }
                if (videosView != null)
                {
                    videosView.SelectAll();
                }
                if (musicView != null)
                {
                    musicView.DG_Music.SelectAll();
                    ViewModelLocator.GetInstance().Music.SelectAll();
                    ViewModelLocator.GetInstance().ScanTypeSelect.MusicItemCheckCommand.Execute(null);
                }
                if(documentView!=null)
                {
                    documentView.DG_Document.SelectAll();
                    ViewModelLocator.GetInstance().Document.SelectAll();
                    ViewModelLocator.GetInstance().ScanTypeSelect.DocumentItemCheckCommand.Execute(null);
                }
            }
            else
            {
                // Unchecked: the same views in the same order, with selections cleared, and the
                // call, music and document item-check commands run again afterwards.
                if (contactsView != null)
                {
                   contactsView.DG_Cantacts.UnselectAll();
                   ViewModelLocator.GetInstance().Contacts.UnSelectAll();
                }
                if (callHistoryView != null)
                {
                    callHistoryView.DG_CallHistory.UnselectAll();
                    ViewModelLocator.GetInstance().CallHistory.UnselectAll();
                    ViewModelLocator.GetInstance().ScanTypeSelect.CallItemCheckCommand.Execute(null);
                }
                if (messageView != null)
                {
                    messageView.DG_Messages.UnselectAll();
                    ViewModelLocator.GetInstance().Messages.UnSelectAll();
                }
                if (whatsappView != null)
                {
                    whatsappView.DG_Whatsapp.UnselectAll();
                    ViewModelLocator.GetInstance().Whatsapp.UnSelectAll();
                }
                if (whatsappAttachmentView != null)
                {
                    whatsappAttachmentView.UnselectAll();
                }
                if (photosView != null)
                {
                    photosView.UnselectAll();
                }
                if (videosView != null)
                {
                    videosView.UnselectAll();
                }
                if (musicView != null)
                {
                    musicView.DG_Music.UnselectAll();
                    ViewModelLocator.GetInstance().Music.UnSelectAll();
                    ViewModelLocator.GetInstance().ScanTypeSelect.MusicItemCheckCommand.Execute(null);
                }
                if (documentView != null)
                {
                    documentView.DG_Document.UnselectAll();
                    ViewModelLocator.GetInstance().Document.UnSelectAll();
                    ViewModelLocator.GetInstance().ScanTypeSelect.DocumentItemCheckCommand.Execute(null);
                }
            }
        }
    
        /// <summary>
        /// Runs on every Loaded, not just the first. It puts the page back on the device-info view,
        /// picks the upper panel, resubscribes both events and sets each category button's
        /// visibility from the check flags.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The child views and filter panels are built on the first load only and kept
            // afterwards; the select-all handler skips every view that is still null.
            if (!isLoaded)
            {
                isLoaded = true;
                // Each panel gets its category right after creation; for example
                // attachmentFilterView gets ViewType.WHATSAPPATC, the category whose WhatsappAtc
                // counts the attachment button shows.
                contactsFilterView = new DataFilterView();
                contactsFilterView.SetViewType(ViewType.CONTACTS);
                callFilterView = new DataFilterView();
                callFilterView.SetViewType(ViewType.CALLHISTORY);
                messageFilterView = new DataFilterView();
                messageFilterView.SetViewType(ViewType.MESSAGE);
                whatsappFilterView = new DataFilterView();
                whatsappFilterView.SetViewType(ViewType.WHATSAPP);
                photosFilterView = new DataFilterView();
                photosFilterView.SetViewType(ViewType.PHOTOS);
                attachmentFilterView = new DataFilterView();
                attachmentFilterView.SetViewType(ViewType.WHATSAPPATC);
                musicFilterView = new DataFilterView();
                musicFilterView.SetViewType(ViewType.MUSIC);
                videoFilterView = new DataFilterView();
                videoFilterView.SetViewType(ViewType.VIDEO);
                documentFilterView = new DataFilterView();
                documentFilterView.SetViewType(ViewType.DOCUMENT);
                scanProgressView = new ScanProgressView();
                contactsView = new CantactsView();
                callHistoryView = new CallHistoryView();
                messageView = new MessagesView();
                whatsappView = new WhatsappView();
                whatsappAttachmentView = new WhatsappAttachmentView();
                photosView = new PhotosView();
                videosView = new VideosView();
                musicView = new MusicView();
                documentView = new DocumentView();
                deviceInfoView = new DeviceInfoView();
            }
            // Setting IsChecked raises Checked only when the value changes. The next lines
            // therefore set both content controls directly, so the page is reset even when
            // detailButton was already checked from an earlier visit.
            detailButton.IsChecked = true;
            ContentControl.Content = deviceInfoView;
            // As in the detail branch of the menu handler, the progress panel shows only while the
            // scan runs: a scan that completed before this page loaded leaves no progress to show.
            UpContentControl.Content = ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover ? null : scanProgressView;
            // Loaded can fire more than once for the same instance, so the handlers are removed
            // before they are added again; this keeps one subscription per instance. Unloaded
            // removes them, so a page that has left the screen no longer handles them.
            DataRecover.GetInstance().ScanCompletedChangeEvent -= Recover_ScanCompletedChangeEvent;
            DataRecover.GetInstance().ScanCompletedChangeEvent += Recover_ScanCompletedChangeEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.allCheckedChangedEvent -= ScanTypeSelect_allCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.allCheckedChangedEvent += ScanTypeSelect_allCheckedChangedEvent;
            // Each category button is visible only when its flag is set, so the menu offers only
            // the categories chosen for the scan. With AudioCheck false, for example, audioButton
            // collapses and musicView cannot be reached from the menu.
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.ContactsCheck)
            {
                contactsButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                contactsButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.CallHistoryCheck)
            {
                callButton.Visibility = Visibility.Collapsed;
            }
            else
            {
               callButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.GalleryCheck)
            {
                galleryButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                galleryButton.Visibility = Visibility.Visible ;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.AudioCheck)
            {
                audioButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                audioButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.VideosCheck)
            {
                videosButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                videosButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.MessagingCheck)
            {
                messagesButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                messagesButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.DocumentsCheck)
            {
                documentsButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                documentsButton.Visibility = Visibility.Visible;
            }
            // WhatsappCheck governs both the attachment button here and the WhatsApp button below;
            // attachments have no flag of their own.
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.WhatsappCheck)
            {
                attachmentButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                attachmentButton.Visibility = Visibility.Visible;
            }
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.WhatsappCheck)
            {
                whatsappButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                whatsappButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared Checked handler for the left-menu radio buttons, which dispatches on the sender's
        /// Name. Checked is a bubbling routed event, so a CheckBox checked below the element this
        /// handler is attached to also arrives here; testing OriginalSource drops those.
        /// </summary>
        private void LeftMenuButton_Checked(object sender, RoutedEventArgs e)
        {
            if(e.OriginalSource is CheckBox)
            {
                return;
            }
            // vm is the same instance as every ViewModelLocator.GetInstance().ScanTypeSelect call
            // below.
            var vm = ViewModelLocator.GetInstance().ScanTypeSelect;
            // The cast result is used without a null check, so every sender routed to this handler
            // is expected to be a RadioButton.
            RadioButton rb = sender as RadioButton;
            
            if (rb.Name == "detailButton")
            {
                // The detail branch leaves the three count properties alone, so they keep the
                // values of the last category shown.
                ContentControl.Content = deviceInfoView;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = null;
                }
                else
                {
                    UpContentControl.Content = scanProgressView;
                }
            }
            if (rb.Name == "contactsButton")
            {
                ContentControl.Content = contactsView;
                // For example, with ContactsCount 120 and DeletedContactsCount 30, AllDataCount
                // becomes 120, DeletedDataCount 30 and ExistedDataCount 120 - 30 = 90.
                vm.AllDataCount = vm.ContactsCount;
                vm.DeletedDataCount = vm.DeletedContactsCount;
                vm.ExistedDataCount = vm.ContactsCount - vm.DeletedContactsCount;
                // While EnableRecover is false, the upper panel is left as it was, normally the
                // progress panel, so switching categories during a scan keeps the progress in
                // view.
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = contactsFilterView;
                }
            }
            if (rb.Name == "callButton")
            {
                ContentControl.Content = callHistoryView;
                vm.AllDataCount = vm.CallHistoryCount;
                vm.DeletedDataCount = vm.DeletedCallHistoryCount;
                vm.ExistedDataCount = vm.CallHistoryCount - vm.DeletedCallHistoryCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = callFilterView;
                }
            }
            if (rb.Name == "galleryButton")
            {
                ContentControl.Content = photosView;
                vm.AllDataCount = vm.GalleryCount;
                vm.DeletedDataCount = vm.DeletedGalleryCount;
                vm.ExistedDataCount = vm.GalleryCount - vm.DeletedGalleryCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = photosFilterView;
                }
            }
            if (rb.Name == "audioButton")
            {
                ContentControl.Content = musicView;
                vm.AllDataCount = vm.MusicCount;
                vm.DeletedDataCount = vm.DeletedMusicCount;
                vm.ExistedDataCount = vm.MusicCount - vm.DeletedMusicCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = musicFilterView;
                }
            }
            if (rb.Name == "videosButton")
            {
                ContentControl.Content = videosView;
                vm.AllDataCount = vm.VideoCount;
                vm.DeletedDataCount = vm.DeletedVideoCount;
                vm.ExistedDataCount = vm.VideoCount - vm.DeletedVideoCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = videoFilterView;
                }
            }
            if (rb.Name == "messagesButton")
            {
                ContentControl.Content = messageView;
                vm.AllDataCount = vm.MessagingCount;
                vm.DeletedDataCount = vm.DeletedMessagingCount;
                vm.ExistedDataCount = vm.MessagingCount - vm.DeletedMessagingCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = messageFilterView;
                }
            }
            if (rb.Name == "documentsButton")
            {
                ContentControl.Content = documentView;
                vm.AllDataCount = vm.DocumentCount;
                vm.DeletedDataCount = vm.DeletedDocumentCount;
                vm.ExistedDataCount = vm.DocumentCount - vm.DeletedDocumentCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = documentFilterView;
                }
            }
            if (rb.Name == "whatsappButton")
            {
                ContentControl.Content = whatsappView;
                vm.AllDataCount = vm.WhatsappCount;
                vm.DeletedDataCount = vm.DeletedWhatsappCount;
                vm.ExistedDataCount = vm.WhatsappCount - vm.DeletedWhatsappCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = whatsappFilterView;
                }
            }
            // Attachments use the WhatsappAtc counts, kept apart from the WhatsApp message counts
            // above.
            if (rb.Name == "attachmentButton")
            {
                ContentControl.Content = whatsappAttachmentView;
                vm.AllDataCount = vm.WhatsappAtcCount;
                vm.DeletedDataCount = vm.DeletedWhatsappAtcCount;
                vm.ExistedDataCount = vm.WhatsappAtcCount - vm.DeletedWhatsappAtcCount;
                if (ViewModelLocator.GetInstance().ScanTypeSelect.EnableRecover)
                {
                    UpContentControl.Content = attachmentFilterView;
                }
            }
        }

        /// <summary>
        /// Nothing changes unless the user confirms with OK.
        /// </summary>
        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("data_display_msg_back"));
            if (result == MessageDialogResult.OK)
            {
                // Stop, reset and navigate run in that order, so the scan is stopped and its steps
                // reset before the page is replaced.
                DataRecover.GetInstance().StopScan();
                DataRecover.GetInstance().InitScanStep();
                NavigateLink.Execute("View/NormalConnectView.xaml|NavigationViewFrame|LeftReplace", null);
            }
        }

        /// <summary>
        /// With nothing selected, a notice is shown and the handler ends. With a selection, the
        /// report and the folder dialog follow only when ViewModelLocator.IsRegisted() returns
        /// true; otherwise the click does nothing more.
        /// </summary>
        private void btn_Recover_Click(object sender, RoutedEventArgs e)
        {
            if (!ViewModelLocator.GetInstance().ScanTypeSelect.IsItemSelected())
            {
                MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, LanguageHelper.GetInstance().GetString("data_display_msg_select_file"));
            }
            else if (ViewModelLocator.IsRegisted())
            {
                // The click is reported before the dialog opens, so it is sent whatever the user
                // then chooses.
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickRecover, "");
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                Window mainWin = Application.Current.MainWindow;
                // Owning the dialog by the main window and centring it there keeps the modal
                // dialog over the app window.
                folderBrowserDialog.Owner = mainWin;
                folderBrowserDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                folderBrowserDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Refreshes the upper panel and counts for the category on screen once the scan completes.
        /// Unlike the menu handler, it sets the filter panel without checking EnableRecover.
        /// </summary>
        private void Recover_ScanCompletedChangeEvent(object sender, EventArgs args)
        {
            // The event may come from the scan side rather than the UI thread, so the work is
            // marshalled onto the UI dispatcher before any control or bound property is touched.
            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                var vm = ViewModelLocator.GetInstance().ScanTypeSelect;
                // The content is matched by reference against the stored views; the first match
                // picks the category, and its counts are computed as in the menu handler.
                if (ContentControl.Content == contactsView)
                {
                    UpContentControl.Content = contactsFilterView;
                    vm.AllDataCount = vm.ContactsCount;
                    vm.DeletedDataCount = vm.DeletedContactsCount;
                    vm.ExistedDataCount = vm.ContactsCount - vm.DeletedContactsCount;
                }
                else if (ContentControl.Content == callHistoryView)
                {
                    UpContentControl.Content = callFilterView;
                    vm.AllDataCount = vm.CallHistoryCount;
                    vm.DeletedDataCount = vm.DeletedCallHistoryCount;
                    vm.ExistedDataCount = vm.CallHistoryCount - vm.DeletedCallHistoryCount;
                }
                else if (ContentControl.Content == messageView)
                {
                    UpContentControl.Content = messageFilterView;
                    vm.AllDataCount = vm.MessagingCount;
                    vm.DeletedDataCount = vm.DeletedMessagingCount;
                    vm.ExistedDataCount = vm.MessagingCount - vm.DeletedMessagingCount;
                }
                else if (ContentControl.Content == whatsappView)
                {
                    UpContentControl.Content = whatsappFilterView;
                    vm.AllDataCount = vm.WhatsappCount;
                    vm.DeletedDataCount = vm.DeletedWhatsappCount;
                    vm.ExistedDataCount = vm.WhatsappCount - vm.DeletedWhatsappCount;
                }
                else if (ContentControl.Content == whatsappAttachmentView)
                {
                    UpContentControl.Content = attachmentFilterView;
                    vm.AllDataCount = vm.WhatsappAtcCount;
                    vm.DeletedDataCount = vm.DeletedWhatsappAtcCount;
                    vm.ExistedDataCount = vm.WhatsappAtcCount - vm.DeletedWhatsappAtcCount;
                }
                else if (ContentControl.Content == photosView)
                {
                    UpContentControl.Content = photosFilterView;
                    vm.AllDataCount = vm.GalleryCount;
                    vm.DeletedDataCount = vm.DeletedGalleryCount;
                    vm.ExistedDataCount = vm.GalleryCount - vm.DeletedGalleryCount;
                }
                else if (ContentControl.Content == videosView)
                {
                    UpContentControl.Content = videoFilterView;
                    vm.AllDataCount = vm.VideoCount;
                    vm.DeletedDataCount = vm.DeletedVideoCount;
                    vm.ExistedDataCount = vm.VideoCount - vm.DeletedVideoCount;
                }
                else if (ContentControl.Content == musicView)
                {
                    UpContentControl.Content = musicFilterView;
                    vm.AllDataCount = vm.MusicCount;
                    vm.DeletedDataCount = vm.DeletedMusicCount;
                    vm.ExistedDataCount = vm.MusicCount - vm.DeletedMusicCount;
                }
                else if (ContentControl.Content == documentView)
                {
                    UpContentControl.Content = documentFilterView;
                    vm.AllDataCount = vm.DocumentCount;
                    vm.DeletedDataCount = vm.DeletedDocumentCount;
                    vm.ExistedDataCount = vm.DocumentCount - vm.DeletedDocumentCount;
                }
                else
                {
                    // The device-info view, or any other content, ends here, so after completion
                    // the detail page keeps no progress panel.
                    UpContentControl.Content = null;
                }
            });
        }

        /// <summary>
        /// Detaches both handlers. DataRecover and the view model are reached through GetInstance
        /// and can outlive this control, so handlers left attached would keep this page referenced
        /// from them. Loaded subscribes again if the page returns.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DataRecover.GetInstance().ScanCompletedChangeEvent -= Recover_ScanCompletedChangeEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.allCheckedChangedEvent -= ScanTypeSelect_allCheckedChangedEvent;
        }
    }
}
