/*
 * Process-wide access point for the application's view models. One lazily created locator holds a
 * single instance of each view model, created on the first read of its property and reused
 * afterwards, so every caller that goes through it shares the same state. FolderBrowser is the
 * exception and returns a new view model on every read. IsRegisted gates features on the current
 * user's registration and offers a register dialog when that check fails.
 */
using System;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.Dialogs;
using System.Windows;

namespace Android_Data_Recovery.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Created on demand by GetInstance; the private constructor stops other code from creating
        /// instances.
        /// </summary>
        private static ViewModelLocator Instance;
        private static readonly object _lock = new object();

        private MainWindowViewModel mainWindowModel;
        private RegisterViewModel register;
        private UpgradeViewModel upgrade;
        private ScanTypeSelectViewModel scanTypeSelect;
        private PhotosViewModel photos;
        private VideosViewModel videos;
        private MusicViewModel music;
        private DocumentViewModel document;
        private ContactsViewModel contacts;
        private CallHistoryViewModel callHistory;
        private MessagesViewModel messages;
        private WhatsappViewModel whatsapp;
        private WhatsappAttachmentViewModel whatsappAttachment;

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops a thread that waited on the lock from creating a second instance.
        /// </summary>
        public static ViewModelLocator GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)  //加锁防止模式被重复实例化
                {
                    if (Instance == null)
                    {
                        Instance = new ViewModelLocator();
                    }
                }
            }
            return Instance;
        }

        private DeviceInfoViewModel deviceInfo = null;

        private ViewModelLocator()
        {
        }


        /// <summary>
        /// Each property below creates its view model on first read, without locking, and then
        /// returns that same object; VideosViewModel, for example, reads ScanTypeSelect here and so
        /// updates the instance that every other caller receives.
        /// </summary>
        public MainWindowViewModel MainWindowModel
        {
            get
            {
                if (mainWindowModel == null)
                {
                    mainWindowModel = new MainWindowViewModel();
                }
                return mainWindowModel;
            }
        }
        public RegisterViewModel Register
        {
            get
            {
                if(register==null)
                {
                    register = new RegisterViewModel();
                }
                return register;
            }
        }
        public UpgradeViewModel Upgrade
        {
            get
            {
                if (upgrade == null)
                {
                    upgrade = new UpgradeViewModel();
                }
                return upgrade;
            }
        }
        public ScanTypeSelectViewModel ScanTypeSelect
        {
            get
            {
                if (scanTypeSelect == null)
                {
                    scanTypeSelect = new ScanTypeSelectViewModel();
                }
                return scanTypeSelect;
            }
        }

        public DeviceInfoViewModel DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                {
                    deviceInfo = new DeviceInfoViewModel();
                }
                return deviceInfo;
            }
        }

        public PhotosViewModel Photos
        {
            get
            {
                if (photos == null)
                {
                    photos = new PhotosViewModel();
                }
                return photos;
            }
        }

        public VideosViewModel Videos
        {
            get
            {
                if (videos == null)
                {
                    videos = new VideosViewModel();
                }
                return videos;
            }
        }

        public MusicViewModel Music
        {
            get
            {
                if (music == null)
                {
                    music = new MusicViewModel();
                }
                return music;
            }
        }

        public DocumentViewModel Document
        {
            get
            {
                if (document == null)
                {
                    document = new DocumentViewModel();
                }
                return document;
            }
        }


        public ContactsViewModel Contacts
        {
            get
            {
                if (contacts == null)
                {
                    contacts = new ContactsViewModel();
                }
                return contacts;
            }
        }

        public CallHistoryViewModel CallHistory
        {
            get
            {
                if (callHistory == null)
                {
                    callHistory = new CallHistoryViewModel();
                }
                return callHistory;
            }
        }

        public MessagesViewModel Messages
        {
            get
            {
                if (messages == null)
                {
                    messages = new MessagesViewModel();
                }
                return messages;
            }
        }

        public WhatsappViewModel Whatsapp
        {
            get
            {
                if (whatsapp == null)
                {
                    whatsapp = new WhatsappViewModel();
                }
                return whatsapp;
            }
        }
        public WhatsappAttachmentViewModel WhatsappAttachment
        {
            get
            {
                if (whatsappAttachment == null)
                {
                    whatsappAttachment = new WhatsappAttachmentViewModel();
                }
                return whatsappAttachment;
            }
        }

        /// <summary>
        /// Returns a new view model on each read, so folder-browser state is not kept from one read
        /// to the next.
        /// </summary>
        public FolderBrowserControlViewModel FolderBrowser{
            get
            {
                return new FolderBrowserControlViewModel();
            }
        }

        /// <summary>
        /// Returns true when the current user is effective. Otherwise it logs a report through
        /// WebLogService, shows the limit dialog and, if that dialog returns true, opens the
        /// register dialog modally over the main window. It returns false in that case even when
        /// registration succeeds in the dialog, so a caller has to check again to see the new
        /// state.
        /// </summary>
        public static bool IsRegisted()
        {
            if (!UserManager.GetInstance().IsCurrentUserEffective())
            {
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.FreeTriaLimit2, "");
                if (RegisterLimitDialog.ShowStaticDialog())
                {
                    RegisterDialog registerDialog = new RegisterDialog();
                    // CenterOwner needs the main window set as Owner, and ShowDialog blocks until
                    // the register dialog closes.
                    Window mainWindow = Application.Current.MainWindow;
                    registerDialog.Owner = mainWindow;
                    registerDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    registerDialog.ShowDialog();
                }
                return false;
            }
            return true;
        }
    }
}
