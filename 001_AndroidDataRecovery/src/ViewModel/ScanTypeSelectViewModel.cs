/*
 * Tracks a data-recovery scan on a connected Android device, from choosing which data types to
 * scan to starting recovery into a local folder. StartScan runs one background task. That task
 * first resets counters, checks and result lists through InitScan on the UI thread. It then calls
 * one DataRecover scan per selected type in a fixed order, and each found item goes under a shared
 * lock to the matching list view model taken from ViewModelLocator. Engine events subscribed in
 * the constructor feed back into the screen: item-count events update the totals, a remaining-time
 * event swaps the fixed countdown for a measured estimate, and the completed event enables
 * recovery. Item-check commands pass check changes on to subscribers through per-type events.
 */
using Android_Data_Recovery.Managers;
using androidDataAnalysis;
using DataRecoverFunction;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Peldabex.UI.Command;
using Peldabex.Util.Helper;
using System.Windows.Controls;
using Android_Data_Recovery.Helper;
using System.Timers;
using Android_Data_Recovery.Dialogs;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Every property setter raises its change notification even when the value is unchanged, so
    /// bound controls refresh on each assignment. The IDataErrorInfo members report no validation
    /// errors.
    /// </summary>
    public class ScanTypeSelectViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Variables

        /// <summary>
        /// Per-type deleted counters. Recover_ScanItemCountChangeEvent adds one for each item event
        /// flagged as deleted, and InitScan sets them back to zero.
        /// </summary>
        int deletedMessagingCount = 0;

        int deletedCallHistoryCount = 0;

        int deletedContactsCount = 0;

        int deletedWhatsappCount = 0;

        int deletedWhatsappAtcCount = 0;

        int deletedGalleryCount = 0;

        int deletedMusicCount = 0;

        int deletedVideoCount = 0;

        int deletedDocumentCount = 0;


        /// <summary>
        /// Per-type totals. Each is overwritten with the latest ItemCount reported for its type
        /// rather than summed.
        /// </summary>
        int messagingCount = 0;

        int callHistoryCount = 0;

        int contactsCount = 0;

        int whatsappCount = 0;

        int whatsappAtcCount = 0;

        int galleryCount = 0;

        int musicCount = 0;

        int videoCount = 0;

        int documentCount = 0;

        /// <summary>
        /// AllDataCount, DeletedDataCount and ExistedDataCount are set in this class only by
        /// InitScan, which zeroes them.
        /// </summary>
        int allDataCount = 0;

        int deletedDataCount = 0;

        int existedDataCount = 0;

        /// <summary>
        /// Button states. The completed event enables recovery, and InitScan turns pause and back
        /// off until the deleted-file pass in StartScan turns them on again.
        /// </summary>
        bool enableRecover = false;

        bool enableStop = true;

        bool enablePause = true;

        bool enableBack = false;

        /// <summary>
        /// Set by StopScan and cleared by InitScan. StartScan tests it only before each step, so a
        /// step that is already running finishes.
        /// </summary>
        bool isStop = false;

        bool isPaused = false;

        int selectedSettingIndex = 0;

        /// <summary>
        /// Text shown until the first countdown tick; InitScan restores the same text.
        /// </summary>
        string remainedTime = "caculating";

        /// <summary>
        /// Seconds left. Both the ready countdown and the measured estimate take one off per tick,
        /// and RemainedTime holds its formatted form.
        /// </summary>
        long remainedSeconds;

        /// <summary>
        /// Bound progress value. The per-type scan callbacks set fixed steps from 0.5 to 5, and
        /// Scan_Timer_Out then sets values from 5 up to just under 99.5.
        /// </summary>
        double scanProgress = 0;

        /// <summary>
        /// Nullable so that a check box can show an indeterminate state. These checks belong to the
        /// result lists, are separate from the bool scan-type selections below, and are what the
        /// item-check commands pass on.
        /// </summary>
        System.Nullable<bool> contactItemCheck = false;
        System.Nullable<bool> msgItemCheck = false;
        System.Nullable<bool> chItemCheck = false;
        System.Nullable<bool> waItemCheck = false;
        System.Nullable<bool> waAthItemCheck = false;
        System.Nullable<bool> galItemCheck = false;
        System.Nullable<bool> audioItemCheck = false;
        System.Nullable<bool> videoItemCheck = false;
        System.Nullable<bool> docItemCheck = false;
        /// <summary>
        /// Header check for all lists; RaiseAllItemCheckStatus flips true and false and leaves null
        /// unchanged.
        /// </summary>
        System.Nullable<bool> itemCheckAll = false;

        /// <summary>
        /// Filled by CheckItemsStatus from the eight scan-type selections and handed to
        /// FindElectronicsFiles. It has no WhatsApp attachment entry.
        /// </summary>
        public Dictionary<DeviceService.ScanType, bool> ScanTypeStatusMap = new Dictionary<DeviceService.ScanType, bool>();

        /// <summary>
        /// One-second timers, created on first use and afterwards only stopped and restarted.
        /// readyScanTimer runs the fixed countdown; scanTimer polls the engine for real progress.
        /// </summary>
        private System.Timers.Timer scanTimer = null;
        private System.Timers.Timer readyScanTimer = null;

        /// <summary>
        /// StartScan and StartLocalRecover each make a new source. Their tasks test it before
        /// running and pass its token to StartNew.
        /// </summary>
        private CancellationTokenSource scanThreadTookenSource = null;
        private CancellationTokenSource recoverThreadTookenSource = null;

        /// <summary>
        /// Progress value and tick count at the last estimate; EmitScanTimer resets them to 5 and 0
        /// each time it runs.
        /// </summary>
        double lastProgress = 0;
        long spanSeconds = 0;

        /// <summary>
        /// Scan-type selections, all on by default. StartScan reads them to decide which scan steps
        /// run, and CheckItemsStatus copies them into ScanTypeStatusMap.
        /// </summary>
        bool messagingCheck = true;

        bool callHistoryCheck = true;

        bool whatsappCheck = true;

        bool galleryCheck = true;

        bool audioCheck = true;

        bool videosCheck = true;

        bool documentsCheck = true;

        bool isCheckAll = true;

        bool contactsCheck = true;

        string deviceName;

        /// <summary>
        /// Static, so ReceiverData calls from the scan callbacks of all instances of this class are
        /// serialized against each other.
        /// </summary>
        private static object _lock = new object();

        #endregion

        #region Constructor

        public ScanTypeSelectViewModel()
        {
            // Device details and analytics are read only when a device is connected at
            // construction time. Otherwise DeviceName stays null until the device-change handler
            // below sets it.
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Connected)
            {
                // The adb executable is expected in an adb folder under the application's base
                // directory.
                string adb = AppDomain.CurrentDomain.BaseDirectory + "adb\\adb.exe";
                ProcessStartInfo pi = null;
                // Runs getprop on the device through adb shell and keeps only the lines containing
                // 'model'. Output is redirected so it can be read, and no console window appears.
                pi = new ProcessStartInfo(adb, "shell \"getprop | grep 'model' \"");
                pi.RedirectStandardOutput = true;
                pi.RedirectStandardError = true;
                pi.WindowStyle = ProcessWindowStyle.Hidden;
                pi.UseShellExecute = false;
                pi.CreateNoWindow = true;

                string phoneModel = "";
                // Standard output is read only after the process has exited, and HasExited is true
                // once WaitForExit returns. phoneModel therefore holds the whole filtered text,
                // which may span several lines. Standard error is redirected but not read.
                using (Process proc = Process.Start(pi))
                {
                    var reader = proc.StandardOutput;
                    proc.WaitForExit();

                    if (proc.HasExited == true)
                    {
                        phoneModel = reader.ReadToEnd();
                    }
                }

                // Set through the property setter so bindings update. The model is then reported
                // to analytics along with the OS version, the manufacturer and the raw getprop
                // text.
                DeviceName = DeviceManager.GetInstance().CurrentDevice.Info.ProductModel;
                string sysVersion = DeviceManager.GetInstance().CurrentDevice.Info.SysVersion;
                string manufacture = DeviceManager.GetInstance().CurrentDevice.Info.Manufacture;

                WebLogService.GetInstance().GAReport(GA.Category.Device, GA.Action.DeviceVersion, sysVersion);
                WebLogService.GetInstance().GAReport(GA.Category.Device, GA.Action.DeviceBrand, manufacture);
                WebLogService.GetInstance().GAReport(GA.Category.Device, GA.Action.DeviceModel, DeviceName);
                WebLogService.GetInstance().GAReport(GA.Category.Device, GA.Action.DeviceModel001, phoneModel);
            }

            // Keeps DeviceName in step with later device changes. The sender is cast to
            // DeviceInfo, and the name updates only for Connected state.
            DeviceManager.GetInstance().DeviceModePropertyChanged += (object p, DeviceModeEventArg q) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (p != null && q.State == DeviceState.Connected)
                    {
                        DeviceName = (p as Android_Data_Recovery.Managers.DeviceInfo).Info.ProductModel;
                    }

                });
            };

            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Connected)
            {
                // Removing before adding keeps at most one subscription of this instance per
                // event. Handlers are attached only when the device is in Connected state at
                // construction; otherwise this instance receives no scan events.
                DataRecover.GetInstance().ScanProgressChangeEvent -= new ScanProgressChangeEventHandle(Recover_ScanProgressChangeEvent);
                DataRecover.GetInstance().ScanProgressChangeEvent += new ScanProgressChangeEventHandle(Recover_ScanProgressChangeEvent);

                DataRecover.GetInstance().ScanItemCountChangeEvent -= new ScanItemCountChangeEventHandle(Recover_ScanItemCountChangeEvent);
                DataRecover.GetInstance().ScanItemCountChangeEvent += new ScanItemCountChangeEventHandle(Recover_ScanItemCountChangeEvent);

                DataRecover.GetInstance().ScanCompletedChangeEvent -= new ScanCompletedEventHandle(Recover_ScanCompletedChangeEvent);
                DataRecover.GetInstance().ScanCompletedChangeEvent += new ScanCompletedEventHandle(Recover_ScanCompletedChangeEvent);

                DataRecover.GetInstance().ScanRemainedTimeChangeEvent -= new ScanRemainedTimeChangeEventHandle(Recover_ScanRemainedTimeChangeEvent);
                DataRecover.GetInstance().ScanRemainedTimeChangeEvent += new ScanRemainedTimeChangeEventHandle(Recover_ScanRemainedTimeChangeEvent);

                DataRecover.GetInstance().RecoverTypeChangeEvent -= new RecoverTypeChangeEventHandle(ScanTypeSelectViewModel_RecoverTypeChangeEvent);
                DataRecover.GetInstance().RecoverTypeChangeEvent += new RecoverTypeChangeEventHandle(ScanTypeSelectViewModel_RecoverTypeChangeEvent);
            }
        }

        #endregion

        #region MemberProperties

        /// <summary>
        /// Raised by the matching item-check commands, on the UI thread, with the new checked
        /// value. Each command skips raising its event when no handler is attached.
        /// </summary>
        public event AllCheckedChangedEventHandle allCheckedChangedEvent;

        public event ContactCheckedChangedEventHandle contactCheckedChangedEvent;

        public event CallCheckedChangedEventHandle callCheckedChangedEvent;

        public event MsgCheckedChangedEventHandle msgCheckedChangedEvent;

        public event PhotoCheckedChangedEventHandle photoCheckedChangedEvent;

        public event WhatCheckedChangedEventHandle whatCheckedChangedEvent;

        public event MusicCheckedChangedEventHandle musicCheckedChangedEvent;

        public event DocumentCheckedChangedEventHandle documentCheckedChangedEvent;

        public event VideoCheckedChangedEventHandle videoCheckedChangedEvent;

        public event WhatAtcCheckedChangedEventHandle whatatcCheckedChangedEvent;

        /// <summary>
        /// Set by the constructor and by the device-change handler; the handler updates it only
        /// when the new state is Connected.
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set 
            {
                deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public Nullable<bool> ContactItemCheck
        {
            get { return contactItemCheck; }
            set
            {
                contactItemCheck = value;
                RaisePropertyChanged("ContactItemCheck");
            }
        }

        public Nullable<bool> MsgItemCheck
        {
            get { return msgItemCheck; }
            set
            {
                msgItemCheck = value;
                RaisePropertyChanged("MsgItemCheck");
            }
        }

        public Nullable<bool> ChItemCheck
        {
            get { return chItemCheck; }
            set
            {
                chItemCheck = value;
                RaisePropertyChanged("ChItemCheck");
            }
        }

        public Nullable<bool> WaItemCheck
        {
            get { return waItemCheck; }
            set
            {
                waItemCheck = value;
                RaisePropertyChanged("WaItemCheck");
            }
        }

        public Nullable<bool> WaAthItemCheck
        {
            get { return waAthItemCheck; }
            set
            {
                waAthItemCheck = value;
                RaisePropertyChanged("WaAthItemCheck");
            }
        }

        public Nullable<bool> GalItemCheck
        {
            get { return galItemCheck; }
            set
            {
                galItemCheck = value;
                RaisePropertyChanged("GalItemCheck");
            }
        }

        public Nullable<bool> AudioItemCheck
        {
            get { return audioItemCheck; }
            set
            {
                audioItemCheck = value;
                RaisePropertyChanged("AudioItemCheck");
            }
        }

        public Nullable<bool> VideoItemCheck
        {
            get { return videoItemCheck; }
            set
            {
                videoItemCheck = value;
                RaisePropertyChanged("VideoItemCheck");
            }
        }

        public Nullable<bool> DocItemCheck
        {
            get { return docItemCheck; }
            set
            {
                docItemCheck = value;
                RaisePropertyChanged("DocItemCheck");
            }
        }

        public Nullable<bool> ItemCheckAll
        {
            get { return itemCheckAll; }
            set
            {
                itemCheckAll = value;
                RaisePropertyChanged("ItemCheckAll");
            }
        }

        public bool MessagingCheck
        {
            get { return messagingCheck; }
            set
            {
                messagingCheck = value;
                RaisePropertyChanged("MessagingCheck");
            }
        }

        public bool CallHistoryCheck
        {
            get { return callHistoryCheck; }
            set
            {
                callHistoryCheck = value;
                RaisePropertyChanged("CallHistoryCheck");
            }
        }

        public bool WhatsappCheck
        {
            get { return whatsappCheck; }
            set
            {
                whatsappCheck = value;
                RaisePropertyChanged("WhatsappCheck");
            }
        }

        public bool GalleryCheck
        {
            get { return galleryCheck; }
            set
            {
                galleryCheck = value;
                RaisePropertyChanged("GalleryCheck");
            }
        }

        public bool AudioCheck
        {
            get { return audioCheck; }
            set
            {
                audioCheck = value;
                RaisePropertyChanged("AudioCheck");
            }
        }

        public bool VideosCheck
        {
            get { return videosCheck; }
            set
            {
                videosCheck = value;
                RaisePropertyChanged("VideosCheck");
            }
        }

        public bool DocumentsCheck
        {
            get { return documentsCheck; }
            set
            {
                documentsCheck = value;
                RaisePropertyChanged("DocumentsCheck");
            }
        }

        public bool IsCheckAll
        {
            get { return isCheckAll; }
            set
            {
                isCheckAll = value;
                RaisePropertyChanged("IsCheckAll");
            }
        }

        public bool ContactsCheck
        {
            get { return contactsCheck; }
            set
            {
                contactsCheck = value;
                RaisePropertyChanged("ContactsCheck");
            }
        }

        public int DeletedMessagingCount
        {
            get { return deletedMessagingCount; }
            set
            {
                deletedMessagingCount = value;
                RaisePropertyChanged("DeletedMessagingCount");
            }
        }

        public int DeletedCallHistoryCount
        {
            get { return deletedCallHistoryCount; }
            set
            {
                deletedCallHistoryCount = value;
                RaisePropertyChanged("DeletedCallHistoryCount");
            }
        }

        public int DeletedContactsCount
        {
            get { return deletedContactsCount; }
            set
            {
                deletedContactsCount = value;
                RaisePropertyChanged("DeletedContactsCount");
            }
        }

        public int DeletedWhatsappCount
        {
            get { return deletedWhatsappCount; }
            set
            {
                deletedWhatsappCount = value;
                RaisePropertyChanged("DeletedWhatsappCount");
            }
        }

        public int DeletedWhatsappAtcCount
        {
            get { return deletedWhatsappAtcCount; }
            set
            {
                deletedWhatsappAtcCount = value;
                RaisePropertyChanged("DeletedWhatsappAtcCount");
            }
        }

        public int DeletedGalleryCount
        {
            get { return deletedGalleryCount; }
            set
            {
                deletedGalleryCount = value;
                RaisePropertyChanged("DeletedGalleryCount");
            }
        }

        public int DeletedMusicCount
        {
            get { return deletedMusicCount; }
            set
            {
                deletedMusicCount = value;
                RaisePropertyChanged("DeletedMusicCount");
            }
        }

        public int DeletedVideoCount
        {
            get { return deletedVideoCount; }
            set
            {
                deletedVideoCount = value;
                RaisePropertyChanged("DeletedVideoCount");
            }
        }

        public int DeletedDocumentCount
        {
            get { return deletedDocumentCount; }
            set
            {
                deletedDocumentCount = value;
                RaisePropertyChanged("DeletedDocumentCount");
            }
        }

        public int MessagingCount
        {
            get { return messagingCount; }
            set
            {
                messagingCount = value;
                RaisePropertyChanged("MessagingCount");
            }
        }

        public int CallHistoryCount
        {
            get { return callHistoryCount; }
            set
            {
                callHistoryCount = value;
                RaisePropertyChanged("CallHistoryCount");
            }
        }

        public int ContactsCount
        {
            get { return contactsCount; }
            set
            {
                contactsCount = value;
                RaisePropertyChanged("ContactsCount");
            }
        }

        public int WhatsappCount
        {
            get { return whatsappCount; }
            set
            {
                whatsappCount = value;
                RaisePropertyChanged("WhatsappCount");
            }
        }

        public int WhatsappAtcCount
        {
            get { return whatsappAtcCount; }
            set
            {
                whatsappAtcCount = value;
                RaisePropertyChanged("WhatsappAtcCount");
            }
        }

        public int GalleryCount
        {
            get { return galleryCount; }
            set
            {
                galleryCount = value;
                RaisePropertyChanged("GalleryCount");
            }
        }

        public int MusicCount
        {
            get { return musicCount; }
            set
            {
                musicCount = value;
                RaisePropertyChanged("MusicCount");
            }
        }

        public int VideoCount
        {
            get { return videoCount; }
            set
            {
                videoCount = value;
                RaisePropertyChanged("VideoCount");
            }
        }

        public int DocumentCount
        {
            get { return documentCount; }
            set
            {
                documentCount = value;
                RaisePropertyChanged("DocumentCount");
            }
        }

        public int AllDataCount
        {
            get { return allDataCount; }
            set
            {
                allDataCount = value;
                RaisePropertyChanged("AllDataCount");
            }
        }

        public int DeletedDataCount
        {
            get { return deletedDataCount; }
            set
            {
                deletedDataCount = value;
                RaisePropertyChanged("DeletedDataCount");
            }
        }

        public int ExistedDataCount
        {
            get { return existedDataCount; }
            set
            {
                existedDataCount = value;
                RaisePropertyChanged("ExistedDataCount");
            }
        }

        public bool EnableRecover
        {
            get { return enableRecover; }
            set
            {
                enableRecover = value;
                RaisePropertyChanged("EnableRecover");
            }
        }

        public bool EnableStop
        {
            get { return enableStop; }
            set
            {
                enableStop = value;
                RaisePropertyChanged("EnableStop");
            }
        }

        public bool EnablePause
        {
            get { return enablePause; }
            set
            {
                enablePause = value;
                RaisePropertyChanged("EnablePause");
            }
        }

        public bool EnableBack
        {
            get { return enableBack; }
            set
            {
                enableBack = value;
                RaisePropertyChanged("EnableBack");
            }
        }

        public bool IsPaused
        {
            get { return isPaused; }
            set
            {
                isPaused = value;
                RaisePropertyChanged("IsPaused");
            }
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns an empty Error string, and the indexer returns null for every property, so bound
        /// controls never show a validation error.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Recover_ScanCompletedChangeEvent sets this to 1 when a scan finishes.
        /// </summary>
        public int SelectedSettingIndex
        {
            get { return selectedSettingIndex; }
            set
            {
                selectedSettingIndex = value;
                RaisePropertyChanged("SelectedSettingIndex");
            }
        }


        #endregion

        /// <summary>
        /// Updated once per second by either timer handler; each writes the TimeSpan text of
        /// RemainedSeconds.
        /// </summary>
        public string RemainedTime
        {
            get { return remainedTime; }
            set
            {
                remainedTime = value;
                RaisePropertyChanged("RemainedTime");
            }
        }

        public long RemainedSeconds
        {
            get { return remainedSeconds; }
            set
            {
                remainedSeconds = value;
                RaisePropertyChanged("RemainedSeconds");
            }
        }

        public double ScanProgress
        {
            get { return scanProgress; }
            set
            {
                scanProgress = value;
                RaisePropertyChanged("ScanProgress");
            }
        }

        #endregion

        #region CheckItemsStatus

        /// <summary>
        /// Rebuilds ScanTypeStatusMap from the eight scan-type selections and sends one analytics
        /// event per selected type. It returns true only when all eight are selected; with only
        /// Audio unchecked, for example, it returns false. Clearing the map first keeps Add from
        /// throwing on a key left from the previous call.
        /// </summary>
        private bool CheckItemsStatus()
        {
            ScanTypeStatusMap.Clear();

            ScanTypeStatusMap.Add(DeviceService.ScanType.Contact, ContactsCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Message, MessagingCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.CallHistory, CallHistoryCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Whatsapp, WhatsappCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Photo, GalleryCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Music, AudioCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Video, VideosCheck);

            ScanTypeStatusMap.Add(DeviceService.ScanType.Document, DocumentsCheck);

            ReportSelectDataType();

            // Returns at the first unselected type; a map with every value true falls through to
            // return true.
            foreach (var isChecked in ScanTypeStatusMap.Values)
            {
                if (!isChecked)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region ReportSelectDataType
        /// <summary>
        /// Sends one analytics event per selected type, in the fixed order of the checks below, so
        /// three selected types produce three events. WhatsApp attachments get no event of their
        /// own.
        /// </summary>
        public void ReportSelectDataType()
        {
            if (ContactsCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Contacts");

            if (MessagingCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Messaging");

            if (CallHistoryCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Call History");

            if (WhatsappCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "WhatsApp Message");

            if (GalleryCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Gallery");

            if (AudioCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Audio");

            if (VideosCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Video");

            if (DocumentsCheck) WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.SelectDataType, "Documents");
        }
        #endregion

        #region StartScan
        /// <summary>
        /// Starts a scan. The fixed countdown and the analysis setup run first on the calling
        /// thread, then a single background task runs the steps below in order. A step runs only if
        /// the token is not cancelled, its type is selected and isStop is false. The DataRecover
        /// scan calls run one after another on that task, and each progress callback sets a fixed
        /// ScanProgress step.
        /// </summary>
        public void StartScan()
        {
            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.BegainScan, "");

            // Starts the fixed countdown, which runs until the engine's remaining-time event hands
            // over to scanTimer.
            EmitScanReadyTimer();

            // Called on the calling thread before the background task is created.
            AnalysisFactory.InitAnalysisInMainThread();

            // Created before the task starts, because both the StartNew call and the task body
            // read this field.
            scanThreadTookenSource = new CancellationTokenSource();

            // If the token is cancelled before the task is scheduled, StartNew does not run the
            // body at all. After that, only the checks inside the body stop later steps.
            Task.Factory.StartNew(() =>
            {
                if (!scanThreadTookenSource.IsCancellationRequested)
                {
                    // InitScan runs its resets on the UI thread and returns once they have run, so
                    // no result of this scan is cleared by them.
                    InitScan();

                    // Fetches the device databases before any per-type scan runs; InitDB then
                    // opens the contacts copy.
                    DeviceManager.GetInstance().GetDataBase();

                    InitDB();

                    LogHelper.WriteLog("get database done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && ContactsCheck && !isStop)
                {
                    // The callback's first element is the found item. Items of any other type are
                    // dropped. The lock keeps two callbacks from passing items to the list view
                    // models at the same time.
                    DataRecover.GetInstance().ScanContancts((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is ContactsInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Contacts.ReceiverData(param[0]);
                            }
                        }

                        // Posted through the dispatcher helper so that the bound progress property
                        // is set on the UI thread.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 0.5;
                        });
                    });

                    LogHelper.WriteLog("scan contacts done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && CallHistoryCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanCallHistory((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is CallHistoryInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().CallHistory.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 0.5;
                        });
                    });

                    LogHelper.WriteLog("scan call history done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && MessagingCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanMessage((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is MessagesInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Messages.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 1;
                        });
                    });

                    LogHelper.WriteLog("scan messages done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && WhatsappCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanWhatsapp((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is MessagesInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Whatsapp.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 1;
                        });
                    });

                    LogHelper.WriteLog("scan whatsapp done...");
                }

                // Attachment scanning depends on WhatsappCheck, because there is no separate
                // attachment selection; its results go to the WhatsappAttachment list.
                if (!scanThreadTookenSource.IsCancellationRequested && WhatsappCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanWhatsappAttachment((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is PhotoInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().WhatsappAttachment.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 2;
                        });
                    });

                    LogHelper.WriteLog("scan whatsapp attachment done...");
                }

                // Photos from this step and photo files from the later deleted-file pass both go
                // to the same Photos list.
                if (!scanThreadTookenSource.IsCancellationRequested && GalleryCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanPhotos((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is PhotoInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Photos.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 2;
                        });
                    });

                    LogHelper.WriteLog("scan photos done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && VideosCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanVideos((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is VideoInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Videos.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 3;
                        });
                    });

                    LogHelper.WriteLog("scan videos done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && AudioCheck && !isStop)
                {
                    DataRecover.GetInstance().ScanMusic((dynamic param) =>
                    {
                        lock (_lock)
                        {
                            if (param[0] is MusicInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Music.ReceiverData(param[0]);
                            }
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 4;
                        });
                    });

                    LogHelper.WriteLog("scan music done...");
                }

                if (!scanThreadTookenSource.IsCancellationRequested && DocumentsCheck && !isStop)
                {
                    // This callback only advances progress and passes no items on; documents reach
                    // the Document list only through FindElectronicsFiles below.
                    DataRecover.GetInstance().ScanDocuments((object param) =>
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ScanProgress = 5;
                        });
                    });

                    LogHelper.WriteLog("scan document done...");
                }

                // The deleted-file pass runs after all per-type steps whenever the scan was not
                // stopped or cancelled, even if no type is selected. It receives the selection map
                // that CheckItemsStatus built during InitScan.
                if (!scanThreadTookenSource.IsCancellationRequested && !isStop)
                {
                    LogHelper.WriteLog("begin to scan the deleted files...");

                    // Pause and back become available only for this last pass. These setters run
                    // on the task thread, not through the dispatcher helper.
                    EnablePause = true;
                    EnableBack = true;

                    DataRecover.GetInstance().FindElectronicsFiles(ScanTypeStatusMap, (dynamic param) =>
                    {
                        // Routes each found file to the photo, video, music or document list by
                        // its wrapper type; files of any other type are dropped.
                        lock (_lock)
                        {
                            if (param[0] is PhotoInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Photos.ReceiverData(param[0]);
                            }
                            else if(param[0] is VideoInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Videos.ReceiverData(param[0]);
                            }
                            else if(param[0] is MusicInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Music.ReceiverData(param[0]);
                            }
                            else if(param[0] is DocumentInfoWrapper)
                            {
                                ViewModelLocator.GetInstance().Document.ReceiverData(param[0]);
                            }
                        }
                    });

                    LogHelper.WriteLog("scan the deleted files done.");
                }
            }, scanThreadTookenSource.Token);
        }
        #endregion

        /// <summary>
        /// Check if any data item has been checked and selected
        /// </summary>
        /// <returns>true:selected, false:none of items selected</returns>
        #region IsItemSelected
        public bool IsItemSelected()
        {
            // Returns false only when all nine list view models report zero selected items; a
            // single selection in any list makes it true.
            if (ViewModelLocator.GetInstance().Contacts.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Messages.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().WhatsappAttachment.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Photos.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Videos.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Music.SelectedItemCount() == 0
                        && ViewModelLocator.GetInstance().Document.SelectedItemCount() == 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region InitItemCheck

        public void InitItemCheck()
        {
            // Calls SelectedItemCount on all nine lists and discards each return value.
            // StartLocalRecover runs this before creating its task.
            ViewModelLocator.GetInstance().Contacts.SelectedItemCount();
            ViewModelLocator.GetInstance().CallHistory.SelectedItemCount();
            ViewModelLocator.GetInstance().Messages.SelectedItemCount();
            ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount();
            ViewModelLocator.GetInstance().WhatsappAttachment.SelectedItemCount();
            ViewModelLocator.GetInstance().Photos.SelectedItemCount();
            ViewModelLocator.GetInstance().Videos.SelectedItemCount();
            ViewModelLocator.GetInstance().Music.SelectedItemCount();
            ViewModelLocator.GetInstance().Document.SelectedItemCount();
        }
        #endregion

        /// <summary>
        /// Check if all data items has been checked and selected
        /// </summary>
        /// <returns>true:all the items selected, false:none of item selected</returns>
        #region IsAllItemSelected
        public Nullable<bool> IsAllItemSelected()
        {
            // Gives three results for a tri-state box: false when nothing in any list is selected,
            // true when every list's selected count equals its source list count, and null
            // otherwise. An empty list with nothing selected counts as fully selected. So with 3
            // of 3 contacts selected and every other list empty, the result is true, while 2 of 3
            // gives null.
            if (ViewModelLocator.GetInstance().Contacts.SelectedCount() == 0
                && ViewModelLocator.GetInstance().CallHistory.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Messages.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Whatsapp.SelectedCount() == 0
                && ViewModelLocator.GetInstance().WhatsappAttachment.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Photos.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Videos.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Music.SelectedCount() == 0
                && ViewModelLocator.GetInstance().Document.SelectedCount() == 0)
            {
                return false;
            }
            else
            {
                if (ViewModelLocator.GetInstance().Contacts.SelectedCount()
                        == ViewModelLocator.GetInstance().Contacts.SourceContactsInfoList.Count
                        && ViewModelLocator.GetInstance().CallHistory.SelectedCount()
                        == ViewModelLocator.GetInstance().CallHistory.SourceCallHistoryInfoList.Count
                        && ViewModelLocator.GetInstance().Messages.SelectedCount()
                        == ViewModelLocator.GetInstance().Messages.SourceMessagesInfoList.Count
                        && ViewModelLocator.GetInstance().Whatsapp.SelectedCount()
                        == ViewModelLocator.GetInstance().Whatsapp.SourceWhatsappInfoList.Count
                        && ViewModelLocator.GetInstance().WhatsappAttachment.SelectedCount()
                        == ViewModelLocator.GetInstance().WhatsappAttachment.SourceWhatsappAtcInfoList.Count
                        && ViewModelLocator.GetInstance().Photos.SelectedCount()
                        == ViewModelLocator.GetInstance().Photos.SourcePhotoInfoList.Count
                        && ViewModelLocator.GetInstance().Videos.SelectedCount()
                        == ViewModelLocator.GetInstance().Videos.SourceVideoInfoList.Count
                        && ViewModelLocator.GetInstance().Music.SelectedCount()
                        == ViewModelLocator.GetInstance().Music.SourceMusicInfoList.Count
                        && ViewModelLocator.GetInstance().Document.SelectedCount()
                        == ViewModelLocator.GetInstance().Document.SourceDocumentInfoList.Count)
                {
                    return true;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region StartLocalRecover
        /// <summary>
        /// Prepares the lists, then on a background task creates a time-stamped folder inside the
        /// folder chosen in the folder dialog and passes its path to the engine's local recovery.
        /// </summary>
        public void StartLocalRecover()
        {
            InitItemCheck();

            recoverThreadTookenSource = new CancellationTokenSource();

            Task.Factory.StartNew(() =>
            {
                if (!recoverThreadTookenSource.IsCancellationRequested)
                {
                    // Read from a static member of the dialog class, so the folder must already
                    // have been chosen when this task runs.
                    string savePath = FolderBrowserDialog.OnlySelectedPath;

                    DateTime currentTime = System.DateTime.Now;
                    // The folder is named from local time as year-month-day-hour-minute-second
                    // joined by hyphens, which is valid in Windows paths. Two runs started within
                    // the same second share one folder.
                    string curentTimeStr = currentTime.ToString("yyyy-MM-dd-HH-mm-ss");
                    string resultSavePath = savePath + "\\" + curentTimeStr;

                    // The existence check avoids recreating a folder that is already there;
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(resultSavePath))
                    {
                        Directory.CreateDirectory(resultSavePath);
                    }

                    DataRecover.GetInstance().StartLocalRecover(resultSavePath);
                }
            }, recoverThreadTookenSource.Token);
        }
        #endregion

        #region StopScan
        /// <summary>
        /// Only sets the flag that StartScan tests between steps. It does not call the engine, so a
        /// step that is running continues.
        /// </summary>
        public void StopScan()
        {
            isStop = true;
        }
        #endregion

        #region Commands

        #region StopScanCommand
        /// <summary>
        /// Each read of this property builds a new command. The command asks the engine to stop,
        /// through the UI thread, and leaves isStop unchanged.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        DataRecover.GetInstance().StopScan();
                    });
                });
            }
        }
        #endregion

        #region PauseScanCommand
        /// <summary>
        /// Toggles pause and resume based on IsPaused. Pausing also stops scanTimer, which freezes
        /// the measured countdown; readyScanTimer keeps ticking. Only the pause is reported to
        /// analytics.
        /// </summary>
        public RelayCommand PauseScanCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (!IsPaused)
                        {
                            DataRecover.GetInstance().PauseScan();

                            // scanTimer is null until the first remaining-time event, so pausing
                            // during the fixed countdown only pauses the engine.
                            if (scanTimer != null)
                            {
                                scanTimer.Stop();
                            }

                            IsPaused = true;

                            WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ClickSuspended, "");
                        }
                        else
                        {
                            DataRecover.GetInstance().ResumeScan();

                            if (scanTimer != null)
                            {
                                scanTimer.Start();
                            }
                            
                            IsPaused = false;
                        }
                    });
                });
            }
        }

        #endregion

        #region AllItemCheckCommand
        /// <summary>
        /// Passes the header check value to subscribers and leaves Type at its default. The cast to
        /// bool throws InvalidOperationException when ItemCheckAll is null, so it must be true or
        /// false when this command runs.
        /// </summary>
        public RelayCommand AllItemCheckCommand
        {
            get {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (allCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)ItemCheckAll;

                            allCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region ContactItemCheckCommand
        /// <summary>
        /// The commands below all follow this pattern: read the list's item check, cast it to bool
        /// (which throws if it is null), tag it with the list's scan type, and raise the list's
        /// event if a handler is attached.
        /// </summary>
        public RelayCommand ContactItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (contactCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)ContactItemCheck;
                            arg.Type = DeviceService.ScanType.Contact;

                            contactCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region CallItemCheckCommand
        public RelayCommand CallItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (callCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)ChItemCheck;
                            arg.Type = DeviceService.ScanType.CallHistory;

                            callCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region MessagesItemCheckCommand
        public RelayCommand MessagesItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (msgCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)MsgItemCheck;
                            arg.Type = DeviceService.ScanType.Message;

                            msgCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region PhotoItemCheckCommand
        public RelayCommand PhotoItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (photoCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)GalItemCheck;
                            arg.Type = DeviceService.ScanType.Photo;

                            photoCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region WhatsappItemCheckCommand
        public RelayCommand WhatsappItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (whatCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)WaItemCheck;
                            arg.Type = DeviceService.ScanType.Whatsapp;

                            whatCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region MusicItemCheckCommand
        public RelayCommand MusicItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (musicCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)AudioItemCheck;
                            arg.Type = DeviceService.ScanType.Music;

                            musicCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region DocumentItemCheckCommand
        public RelayCommand DocumentItemCheckCommand
        {
            get {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (documentCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)DocItemCheck;
                            arg.Type = DeviceService.ScanType.Document;

                            documentCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region VideoItemCheckCommand
        public RelayCommand VideoItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (videoCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)VideoItemCheck;
                            arg.Type = DeviceService.ScanType.Video;

                            videoCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion

        #region WhatAtcItemCheckCommand
        public RelayCommand WhatAtcItemCheckCommand
        {
            get
            {
                return new RelayCommand((object p) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (whatatcCheckedChangedEvent != null)
                        {
                            ItemCheckedStateArg arg = new ItemCheckedStateArg();
                            arg.IsChecked = (bool)WaAthItemCheck;
                            // Tagged Whatsapp_Attachment, a scan type that ScanTypeStatusMap does
                            // not contain.
                            arg.Type = DeviceService.ScanType.Whatsapp_Attachment;

                            whatatcCheckedChangedEvent(this, arg);
                        }
                    });
                });
            }
        }
        #endregion
        #endregion

        #region InitScan

        /// <summary>
        /// Resets the counters, buttons, item checks, selection map, every list and the engine's
        /// stored data in a single block run through the UI thread. The caller waits on the event
        /// until that block has finished, so the scan steps that follow in StartScan start from the
        /// reset state.
        /// </summary>
        public void InitScan()
        {
            var reset = new ManualResetEventSlim();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // statistic variables init
                DeletedDataCount = 0;
                AllDataCount = 0;
                ExistedDataCount = 0;

                ContactsCount = 0;
                CallHistoryCount = 0;
                MessagingCount = 0;
                WhatsappCount = 0;
                WhatsappAtcCount = 0;
                GalleryCount = 0;
                MusicCount = 0;
                VideoCount = 0;
                DocumentCount = 0;

                DeletedContactsCount = 0;
                DeletedCallHistoryCount = 0;
                DeletedMessagingCount = 0;
                DeletedWhatsappCount = 0;
                DeletedWhatsappAtcCount = 0;
                DeletedGalleryCount = 0;
                DeletedMusicCount = 0;
                DeletedVideoCount = 0;
                DeletedDocumentCount = 0;

                // UI button variables init
                EnableRecover = false;

                // Stop stays available from the start, while pause and back wait for the
                // deleted-file pass.
                EnableStop = true;

                EnablePause = false;
                IsPaused = false;

                EnableBack = false;

                // Because the flag is cleared here, a StopScan that comes before this reset has no
                // effect on the steps after it.
                isStop = false;

                // check item variables init
                ContactItemCheck = false;
                ChItemCheck = false;
                MsgItemCheck = false;
                WaItemCheck = false;
                WaAthItemCheck = false;
                GalItemCheck = false;
                AudioItemCheck = false;
                VideoItemCheck = false;
                DocItemCheck = false;
                ItemCheckAll = false;

                // Rebuilds ScanTypeStatusMap and sends the selection analytics on the UI thread;
                // its boolean result is discarded.
                CheckItemsStatus();

                ViewModelLocator.GetInstance().Contacts.InitScanContacts();
                ViewModelLocator.GetInstance().CallHistory.InitScanCallHistory();
                ViewModelLocator.GetInstance().Messages.InitScanMessage();
                ViewModelLocator.GetInstance().Whatsapp.InitScanWhatsapp();
                ViewModelLocator.GetInstance().WhatsappAttachment.InitScanWhatsappAtc();
                ViewModelLocator.GetInstance().Photos.InitScanPhotos();
                ViewModelLocator.GetInstance().Music.InitScanMusic();
                ViewModelLocator.GetInstance().Videos.InitScanVideos();
                ViewModelLocator.GetInstance().Document.InitScanDocument();

                // Clears the engine's stored results from a previous scan after the lists have
                // been reset.
                DataRecover.GetInstance().ClearDatas();

                ScanProgress = 0;
                RemainedTime = "caculating";
                // Stops a scanTimer left over from an earlier scan. readyScanTimer is not stopped
                // here.
                if (scanTimer != null)
                {
                    scanTimer.Stop();
                }
                // Set only after every reset above, so that the waiting caller is released last.
                reset.Set();
            });
            reset.Wait();

            LogHelper.WriteLog("Init scan finish...");
        }
        #endregion

        #region InitDB

        /// <summary>
        /// If the temporary contacts database exists, opens a connection to it and closes it again
        /// without running a query. GetTempPath already ends with a separator, so the built path
        /// contains a doubled backslash, which Windows path handling accepts.
        /// </summary>
        public void InitDB()
        {
            string contactsDbPath = System.IO.Path.GetTempPath() + "\\DataBase\\contacts2.db";
            if (File.Exists(contactsDbPath))
            {
                using(SQLiteConnection conn = new SQLiteConnection("Data Source = " + contactsDbPath))
                {
                    using(SQLiteCommand cmd = new SQLiteCommand())
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        conn.Close();
                    }
                }
            }
        }
        #endregion

        #region RaiseAllItemCheckStatus
        public void RaiseAllItemCheckStatus()
        {
            // True becomes false and false becomes true. A null value stays null, because new
            // Nullable<bool>() has no value.
            ItemCheckAll = ItemCheckAll == null ? new Nullable<bool>() : !ItemCheckAll;
        }
        #endregion

        #region events

        /// <summary>
        /// Runs when the engine reports that the scan has finished. It switches the view to index
        /// 1, resets the bar, enables recovery and back, and stops both timers.
        /// </summary>
        private void Recover_ScanCompletedChangeEvent(object sender, EventArgs args)
        {
            SelectedSettingIndex = 1;

            ScanProgress = 0;

            // InitScan clears EnableRecover, so the two completion events are reported once per
            // scan even if this event arrives more than once.
            if (!EnableRecover)
            {
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.BackupComplete, "");
                WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ShowDataComplete, "");
            }

            EnableRecover = true;
            EnableBack = true;

            // Both timers may still be null if the scan ends before either was first created.
            if (readyScanTimer != null)
            {
                readyScanTimer.Stop();
            }

            if (scanTimer != null)
            {
                scanTimer.Stop();
            }
        }

        private void Recover_ScanProgressChangeEvent(object sender, ScanProgressChangeArgs args)
        {

        }

        /// <summary>
        /// Each remaining-time notice from the engine restarts the measured countdown from progress
        /// 5 with a zero tick count.
        /// </summary>
        private void Recover_ScanRemainedTimeChangeEvent(object sender, ScanRemainedTimeChangeArgs args)
        {
            EmitScanTimer();
        }

        /// <summary>
        /// Starts a fixed countdown from 35*60+10 = 2110 seconds, so the first tick shows 00:35:09.
        /// An existing timer is stopped and started again instead of being replaced, which keeps a
        /// single Elapsed handler attached.
        /// </summary>
        private void EmitScanReadyTimer()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                RemainedSeconds = 35 * 60 + 10;

                if (readyScanTimer != null)
                {
                    readyScanTimer.Stop();
                }
                else
                {
                    readyScanTimer = new System.Timers.Timer(1000);
                    readyScanTimer.Elapsed += new ElapsedEventHandler(Ready_Scan_Timer_Out);
                }

                readyScanTimer.Start();
            });
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the update is posted to
        /// the UI thread. Each tick takes one second off and formats the rest as
        /// hours:minutes:seconds, for example 2109 becomes 00:35:09. At zero the count restarts
        /// from 60, and the text does not change on that tick.
        /// </summary>
        private void Ready_Scan_Timer_Out(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (RemainedSeconds > 0)
                {
                    RemainedSeconds--;

                    TimeSpan span = new TimeSpan(0, 0, Convert.ToInt32(RemainedSeconds));

                    RemainedTime = span.ToString();
                }
                else
                {
                    RemainedSeconds = 60;
                }
            });
        }

        /// <summary>
        /// Hands the display over from the fixed countdown to the measured estimate. It resets the
        /// baseline, stops readyScanTimer, and stops and restarts scanTimer, creating the timer and
        /// its handler only on first use.
        /// </summary>
        private void EmitScanTimer()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lastProgress = 5;
                spanSeconds = 0;

                if (readyScanTimer != null)
                {
                    readyScanTimer.Stop();
                }

                if (scanTimer != null)
                {
                    scanTimer.Stop();
                }
                else
                {
                    scanTimer = new System.Timers.Timer(1000);

                    scanTimer.Elapsed += new ElapsedEventHandler(Scan_Timer_Out);
                }

                scanTimer.Start();
            });
        }

        /// <summary>
        /// Asks the engine for progress on every tick. The callback's first two elements are the
        /// finished amount and the total. Progress maps the engine's share into the range 5 to 100;
        /// for example, 38 finished of 100 gives 38*95/100+5 = 41.1.
        /// </summary>
        private void Scan_Timer_Out(object sender, EventArgs e)
        {
            DataRecover.GetInstance().ScanProgress((dynamic arg) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    long finished = arg[0];
                    long totalSeconds = arg[1];

                    // The 95d makes this a double division, so a zero total gives infinity or NaN
                    // instead of throwing.
                    double progress = (finished * 95d) / totalSeconds + 5;
                    // At 99.5 or above the timing counts as done: completion is reported, the
                    // countdown is zeroed and polling stops. ScanProgress keeps its last value
                    // below 99.5.
                    if (progress >= 99.5)
                    {
                        WebLogService.GetInstance().GAReport(GA.Category.OperationProcess, GA.Action.ScanDeletedDataComplete, "");

                        RemainedSeconds = 0;

                        // Stopped from the UI thread; later ticks already queued may still run
                        // this callback.
                        scanTimer.Stop();
                    }
                    else
                    {
                        ScanProgress = progress;

                        // A new estimate is made only after at least 2 points of progress, so the
                        // integer divisor is never below 2. Example: 10 ticks since the baseline,
                        // lastProgress 5 and progress 9.5 give an interval of 4.5, a divisor of 4
                        // and 10*(100-9)/4 = 227 seconds by long division.
                        double interval = progress - lastProgress;
                        if (interval >= 2)
                        {
                            RemainedSeconds = spanSeconds * (100 - (int)progress) / (int)interval;

                            // Moving the baseline means the next estimate covers only the progress
                            // and ticks since this one.
                            lastProgress = progress;
                            spanSeconds = 0;
                        }

                        // A non-positive value falls back to 60 and the tick is not counted.
                        // Otherwise the tick counts toward the next estimate and one second comes
                        // off, so 227 shows as 00:03:46.
                        if (RemainedSeconds <= 0)
                        {
                            RemainedSeconds = 60;
                        }
                        else
                        {
                            spanSeconds++;

                            RemainedSeconds -= 1;
                            TimeSpan span = new TimeSpan(0, 0, Convert.ToInt32(RemainedSeconds));

                            RemainedTime = span.ToString();
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Totals take the count the engine reports as given, while deleted counts grow by one per
        /// event flagged as deleted. Three contact events with counts 1, 2 and 3, one of them
        /// flagged deleted, leave ContactsCount at 3 and DeletedContactsCount at 1. Types not
        /// listed here are ignored.
        /// </summary>
        private void Recover_ScanItemCountChangeEvent(object sender, ScanItemCountChangeArgs args)
        {
            switch(args.ItemType)
            {
                case ScanType.Contact:
                    ContactsCount = args.ItemCount;
                    if(args.IsDeleted)
                    {
                        DeletedContactsCount++;
                    }
                    break;
                    
                case ScanType.CallHistory:
                    CallHistoryCount = args.ItemCount;
                    if(args.IsDeleted)
                    {
                        DeletedCallHistoryCount++;
                    }
                    break;
                    
                case ScanType.Message:
                    MessagingCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedMessagingCount++;
                    }
                    break;
                    
                case ScanType.Photo:
                    GalleryCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedGalleryCount++;
                    }
                    break;
                    
                case ScanType.Music:
                    MusicCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedMusicCount++;
                    }
                    break;
                    
                case ScanType.Video:
                    VideoCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedVideoCount++;
                    }
                    break;
                    
                case ScanType.Document:
                    DocumentCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedDocumentCount++;
                    }
                    break;
                    
                case ScanType.Whatsapp:
                    WhatsappCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedWhatsappCount++;
                    }
                    break;

                // Attachments have their own counters, even though their scan step depends on the
                // WhatsApp selection.
                case ScanType.Whatsapp_Attachment:
                    WhatsappAtcCount = args.ItemCount;
                    if (args.IsDeleted)
                    {
                        DeletedWhatsappAtcCount++;
                    }
                    break;
            }
        }

        private void ScanTypeSelectViewModel_RecoverTypeChangeEvent(object sender, RecoverTypeChangeArgs args)
        {
            switch (args.ItemType)
            {
            }
        }
        #endregion

        #region delegate & enent

        /// <summary>
        /// Signatures for the item-check events; all of them take the sender and an
        /// ItemCheckedStateArg.
        /// </summary>
        public delegate void AllCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void ContactCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void CallCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void MsgCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void PhotoCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void WhatCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void MusicCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void DocumentCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void VideoCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        public delegate void WhatAtcCheckedChangedEventHandle(object sender, ItemCheckedStateArg arg);

        #endregion

        /// <summary>
        /// Carries the checked state and scan type of a changed item check. The all-items command
        /// sets only IsChecked, so Type keeps its default there.
        /// </summary>
        public class ItemCheckedStateArg : EventArgs
        {
            bool isChecked;
            ScanType type;

            public bool IsChecked
            {
                get { return isChecked; }
                set { isChecked = value; }
            }

            public ScanType Type
            {
                get { return type; }
                set { type = value; }
            }
        }
    }
}
