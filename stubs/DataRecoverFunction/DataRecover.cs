// Stand-in for the recovery engine (the maker's engine that reads the phone through its helper
// app). Contacts, call log, SMS and WhatsApp chats are read from the databases pulled to
// %TEMP%\DataBase by the analysers of androidDataAnalysis; photos, videos, music, documents and
// WhatsApp attachments are the files of the simulated phone (layout in DeviceService's
// SimulatedPhone.cs), deleted ones being those under its deleted/ folder. Every Scan* call
// blocks until its step is done and hands each item to the callback as param[0]. The engine
// keeps every item it handed out for the recovery (DataRecover.Export.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using androidDataAnalysis;
using DeviceService;

namespace DataRecoverFunction
{
    public partial class DataRecover
    {
        private static readonly object instanceLock = new object();
        private static DataRecover instance;

        private static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".heic" };
        private static readonly string[] VideoExtensions = { ".mp4", ".3gp", ".mkv", ".avi", ".mov", ".wmv", ".flv", ".webm" };
        private static readonly string[] MusicExtensions = { ".mp3", ".wav", ".aac", ".flac", ".ogg", ".m4a", ".amr", ".wma", ".opus" };
        private static readonly string[] DocumentExtensions = { ".txt", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".rtf", ".csv", ".odt", ".ods", ".odp" };

        /// <summary>Guards items, counts and pendingDocuments.</summary>
        private readonly object dataLock = new object();

        /// <summary>Every item handed out since ClearDatas, with its type, in order.</summary>
        private readonly List<KeyValuePair<ScanType, BaseInfoWrapper>> items = new List<KeyValuePair<ScanType, BaseInfoWrapper>>();
        private readonly Dictionary<ScanType, int> counts = new Dictionary<ScanType, int>();

        /// <summary>Documents found by ScanDocuments; FindElectronicsFiles hands them out.</summary>
        private readonly List<DocumentInfoWrapper> pendingDocuments = new List<DocumentInfoWrapper>();

        /// <summary>Open while the scan may go on; PauseScan closes it.</summary>
        private readonly ManualResetEventSlim running = new ManualResetEventSlim(true);

        /// <summary>Set by StopScan: the running step ends and later ones return at once, until ClearDatas.</summary>
        private volatile bool scanStopped;
        private volatile bool completed;
        private volatile SCAN_STEP step = SCAN_STEP.SCAN_NONE;

        /// <summary>Files looked at, and to look at, by the deleted-file search.</summary>
        private long deepFinished;
        private long deepTotal = 1;

        public event ScanProgressChangeEventHandle ScanProgressChangeEvent;
        public event ScanItemCountChangeEventHandle ScanItemCountChangeEvent;
        public event ScanCompletedEventHandle ScanCompletedChangeEvent;
        public event ScanRemainedTimeChangeEventHandle ScanRemainedTimeChangeEvent;
        public event RecoverTypeChangeEventHandle RecoverTypeChangeEvent;
        public event RecoverProgressChangeEventHandle RecoverProgressChangeEvent;

        public static DataRecover GetInstance()
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new DataRecover();
                    }
                }
            }
            return instance;
        }

        private DataRecover()
        {
        }

        public SCAN_STEP ScanStep()
        {
            return step;
        }

        public void InitScanStep()
        {
            step = SCAN_STEP.SCAN_NONE;
        }

        /// <summary>
        /// Drops the items of the last scan; the next scan starts from here.
        /// </summary>
        public void ClearDatas()
        {
            lock (dataLock)
            {
                items.Clear();
                counts.Clear();
                pendingDocuments.Clear();
            }
            scanStopped = false;
            completed = false;
            Interlocked.Exchange(ref deepFinished, 0);
            Interlocked.Exchange(ref deepTotal, 1);
            running.Set();
        }

        /// <summary>
        /// Ends the running step; the steps called after it return at once, until ClearDatas. A
        /// scan stopped before its end counts as completed with what it found (raised once per scan).
        /// </summary>
        public void StopScan()
        {
            scanStopped = true;
            running.Set();
            RaiseCompleted();
        }

        public void PauseScan()
        {
            running.Reset();
        }

        public void ResumeScan()
        {
            running.Set();
        }

        /// <summary>
        /// Gives arg[0] the files the deleted-file search has looked at and arg[1] how many it has
        /// to (never 0), both as long.
        /// </summary>
        public void ScanProgress(Action<object> callback)
        {
            callback(new object[] { Interlocked.Read(ref deepFinished), Interlocked.Read(ref deepTotal) });
        }

        public void ScanContancts(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            foreach (ContactChunk chunk in Analyse(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CONTACT, "contacts2.db", null))
            {
                var contact = new ContactsInfoWrapper();
                contact.Name = chunk.Name ?? string.Empty;
                contact.IsDeleted = chunk.IsDeleted;
                foreach (Dictionary<string, object> address in chunk.AddressInfo)
                {
                    string value = (string)address["key_contactd_address"];
                    if ((tagContactAddressType)address["key_contactd_type"] == tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_EMAIL)
                    {
                        contact.EmailList.Add(value);
                    }
                    else
                    {
                        contact.PhoneNumberList.Add(value);
                    }
                }
                contact.MainNumber = contact.PhoneNumberList.FirstOrDefault() ?? string.Empty;
                if (!HandOver(ScanType.Contact, contact, callback))
                {
                    return;
                }
            }
        }

        public void ScanCallHistory(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            // Android 7 and later keep the call log in calllog.db, earlier ones in contacts2.db.
            string database = File.Exists(LocalDatabase("calllog.db")) ? "calllog.db" : "contacts2.db";
            foreach (CallChunk chunk in Analyse(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL, database, null))
            {
                var call = new CallHistoryInfoWrapper();
                call.PhoneName = chunk.Name ?? string.Empty;
                call.PhoneNumber = chunk.Number ?? string.Empty;
                call.Duration = TimeSpan.FromSeconds(chunk.Duration).ToString();
                call.Time = DateTimeOffset.FromUnixTimeSeconds(chunk.DateTime).LocalDateTime;
                call.CallType = chunk.Type == 1 ? "Incoming" : chunk.Type == 2 ? "Outgoing" : chunk.Type == 3 ? "Missed" : chunk.Type.ToString(CultureInfo.InvariantCulture);
                call.IsDeleted = chunk.IsDeleted;
                if (!HandOver(ScanType.CallHistory, call, callback))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// One item per SMS thread, its messages oldest first; the newest thread comes first.
        /// </summary>
        public void ScanMessage(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            var threads = Analyse(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_MESSAGE, "mmssms.db", "contacts2.db")
                .Cast<MessageChunk>()
                .GroupBy(chunk => chunk.ThreadID)
                .OrderByDescending(thread => thread.Max(chunk => chunk.DateTime));
            foreach (var thread in threads)
            {
                MessageChunk first = thread.First();
                var conversation = new MessagesInfoWrapper();
                conversation.PhoneNumber = first.Address ?? string.Empty;
                conversation.Name = string.IsNullOrEmpty(first.ContactName) ? conversation.PhoneNumber : first.ContactName;
                conversation.IsDeleted = thread.All(chunk => chunk.IsDeleted);
                foreach (MessageChunk chunk in thread.OrderBy(chunk => chunk.DateTime))
                {
                    // sms.type 1 is a received message; the others (sent, draft, outbox, failed,
                    // queued) were written on the phone.
                    conversation.ContentList.Add(new MessageContentWrapper
                    {
                        Port = chunk.Flags == 1 ? MessagePort.FROM : MessagePort.TO,
                        Content = chunk.Text ?? string.Empty,
                        Time = DateTimeOffset.FromUnixTimeSeconds(chunk.DateTime).LocalDateTime,
                    });
                }
                conversation.ChatContent = string.Join(Environment.NewLine, conversation.ContentList.Select(content => content.Content));
                if (!HandOver(ScanType.Message, conversation, callback))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// One item per WhatsApp chat, its messages oldest first; the newest chat comes first.
        /// </summary>
        public void ScanWhatsapp(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            var chats = Analyse(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_WHATSAPP, "msgstore.db", null)
                .Cast<WhatsappChunk>()
                .GroupBy(chunk => chunk.KeyRemoteJid)
                .OrderByDescending(chat => chat.Max(chunk => chunk.Timestamp));
            foreach (var chat in chats)
            {
                var conversation = new MessagesInfoWrapper();
                conversation.PhoneNumber = chat.First().Number ?? string.Empty;
                conversation.Name = conversation.PhoneNumber;
                conversation.IsDeleted = chat.All(chunk => chunk.IsDeleted);
                foreach (WhatsappChunk chunk in chat.OrderBy(chunk => chunk.Timestamp))
                {
                    conversation.ContentList.Add(new MessageContentWrapper
                    {
                        Port = chunk.FromMe ? MessagePort.SEND : MessagePort.RECEIVE,
                        Content = chunk.Text ?? string.Empty,
                        Time = DateTimeOffset.FromUnixTimeMilliseconds(chunk.Timestamp).LocalDateTime,
                    });
                }
                conversation.ChatContent = string.Join(Environment.NewLine, conversation.ContentList.Select(content => content.Content));
                if (!HandOver(ScanType.Whatsapp, conversation, callback))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Photos and videos below a WhatsApp folder, present and deleted ones.
        /// </summary>
        public void ScanWhatsappAttachment(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            foreach (string file in PhoneFiles("sdcard").Concat(PhoneFiles("deleted")))
            {
                if (!IsAttachment(file))
                {
                    continue;
                }
                if (!HandOver(ScanType.Whatsapp_Attachment, NewFileItem(ScanType.Photo, file), callback))
                {
                    return;
                }
            }
        }

        public void ScanPhotos(Action<object> callback)
        {
            ScanFiles(ScanType.Photo, callback);
        }

        public void ScanVideos(Action<object> callback)
        {
            ScanFiles(ScanType.Video, callback);
        }

        public void ScanMusic(Action<object> callback)
        {
            ScanFiles(ScanType.Music, callback);
        }

        /// <summary>
        /// Finds the phone's documents and calls back once for each; they are handed to the view
        /// models by FindElectronicsFiles.
        /// </summary>
        public void ScanDocuments(Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            foreach (string file in PhoneFiles("sdcard"))
            {
                if (scanStopped)
                {
                    return;
                }
                if (FileType(file) != ScanType.Document)
                {
                    continue;
                }
                DocumentInfoWrapper document = NewFileItem(ScanType.Document, file) as DocumentInfoWrapper;
                lock (dataLock)
                {
                    pendingDocuments.Add(document);
                }
                callback(new object[] { document });
            }
        }

        /// <summary>
        /// The deep scan: hands out the documents ScanDocuments found and the deleted photos,
        /// videos, music and documents, of the types map enables; then the scan is completed.
        /// </summary>
        public void FindElectronicsFiles(Dictionary<ScanType, bool> map, Action<object> callback)
        {
            if (BeginStep(SCAN_STEP.SCAN_DEEP))
            {
                var found = new List<BaseInfoWrapper>();
                bool enabled;
                if (map.TryGetValue(ScanType.Document, out enabled) && enabled)
                {
                    lock (dataLock)
                    {
                        found.AddRange(pendingDocuments);
                        pendingDocuments.Clear();
                    }
                }
                var deleted = PhoneFiles("deleted").Where(file => !IsAttachment(file)).ToList();

                Interlocked.Exchange(ref deepFinished, 0);
                Interlocked.Exchange(ref deepTotal, Math.Max(1, found.Count + deleted.Count));
                ScanRemainedTimeChangeEvent?.Invoke(this, new ScanRemainedTimeChangeArgs());

                foreach (BaseInfoWrapper document in found)
                {
                    if (!HandOver(ScanType.Document, document, callback))
                    {
                        break;
                    }
                    DeepFileDone();
                }
                foreach (string file in deleted)
                {
                    if (scanStopped)
                    {
                        break;
                    }
                    ScanType? type = FileType(file);
                    if (type != null && map.TryGetValue(type.Value, out enabled) && enabled)
                    {
                        if (!HandOver(type.Value, NewFileItem(type.Value, file), callback))
                        {
                            break;
                        }
                    }
                    DeepFileDone();
                }
                Interlocked.Exchange(ref deepFinished, Interlocked.Read(ref deepTotal));
            }
            RaiseCompleted();
        }

        private bool BeginStep(SCAN_STEP scanStep)
        {
            if (scanStopped)
            {
                return false;
            }
            step = scanStep;
            return true;
        }

        /// <summary>
        /// Keeps the item, gives it to the callback and raises the running count of its type.
        /// False when the scan has been stopped.
        /// </summary>
        private bool HandOver(ScanType type, BaseInfoWrapper item, Action<object> callback)
        {
            running.Wait();
            if (scanStopped)
            {
                return false;
            }
            int count;
            lock (dataLock)
            {
                items.Add(new KeyValuePair<ScanType, BaseInfoWrapper>(type, item));
                counts.TryGetValue(type, out count);
                counts[type] = ++count;
            }
            callback(new object[] { item });
            ScanItemCountChangeEvent?.Invoke(this, new ScanItemCountChangeArgs { ItemType = type, ItemCount = count, IsDeleted = item.IsDeleted });
            return true;
        }

        private void DeepFileDone()
        {
            long finished = Interlocked.Increment(ref deepFinished);
            ScanProgressChangeEvent?.Invoke(this, new ScanProgressChangeArgs { ProgressValue = 100.0 * finished / Interlocked.Read(ref deepTotal) });
        }

        private void RaiseCompleted()
        {
            bool first;
            lock (dataLock)
            {
                first = !completed;
                completed = true;
            }
            if (first)
            {
                ScanCompletedChangeEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The present (sdcard/) photos, videos or music that are not WhatsApp attachments.
        /// </summary>
        private void ScanFiles(ScanType type, Action<object> callback)
        {
            if (!BeginStep(SCAN_STEP.SCAN_REACT))
            {
                return;
            }
            foreach (string file in PhoneFiles("sdcard"))
            {
                if (FileType(file) != type || IsAttachment(file))
                {
                    continue;
                }
                if (!HandOver(type, NewFileItem(type, file), callback))
                {
                    return;
                }
            }
        }

        private static BaseInfoWrapper NewFileItem(ScanType type, string file)
        {
            string name = Path.GetFileName(file);
            bool deleted = IsDeletedFile(file);
            switch (type)
            {
                case ScanType.Photo:
                    return new PhotoInfoWrapper { PhotoName = name, ThumbPath = file, FilePath = file, IsDeleted = deleted };
                case ScanType.Video:
                    return new VideoInfoWrapper { VideoName = name, ThumbPath = string.Empty, FilePath = file, IsDeleted = deleted };
                case ScanType.Music:
                    return new MusicInfoWrapper { MusicName = name, FilePath = file, IsDeleted = deleted };
                default:
                    return new DocumentInfoWrapper { Name = name, FilePath = file, IsDeleted = deleted };
            }
        }

        /// <summary>
        /// Runs the analyser of type over the pulled database (extDatabase: its helper database)
        /// and returns its records, none if the scan is stopped meanwhile.
        /// </summary>
        private List<object> Analyse(tagAnalysisDataType type, string database, string extDatabase)
        {
            using (IAnalysisBase analysis = AnalysisFactory.CreateAnalysisObj(type, tagAndroidRomType.TAG_ANDROID_ROM_TYPE_UNKNOWN, AndroidVersion()))
            {
                analysis.parse(new[] { LocalDatabase(database) }, extDatabase == null ? null : new[] { LocalDatabase(extDatabase) }, null);
                while (analysis.isAnalysing())
                {
                    if (scanStopped)
                    {
                        analysis.cancelAnalysis();
                    }
                    Thread.Sleep(20);
                }
                return scanStopped ? new List<object>() : analysis.getDatas();
            }
        }

        private static string LocalDatabase(string name)
        {
            return Path.Combine(SimulatedPhone.LocalDatabaseFolder, name);
        }

        /// <summary>
        /// The phone's Android version as major.minor ("4.4.2" gives 4.4), 0 when unknown.
        /// </summary>
        private static double AndroidVersion()
        {
            string folder = SimulatedPhone.Folder;
            if (folder == null)
            {
                return 0;
            }
            string version = SimulatedPhone.GetValue(SimulatedPhone.ReadProperties(folder), "version");
            double value;
            double.TryParse(Regex.Match(version, @"^\d+(\.\d+)?").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// The files below a folder of the phone (sdcard or deleted), in path order.
        /// </summary>
        private static IEnumerable<string> PhoneFiles(string area)
        {
            string folder = SimulatedPhone.Folder;
            if (folder == null || !Directory.Exists(Path.Combine(folder, area)))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetFiles(Path.Combine(folder, area), "*", SearchOption.AllDirectories).OrderBy(file => file, StringComparer.Ordinal);
        }

        private static bool IsDeletedFile(string file)
        {
            return PhonePathParts(file)[0] == "deleted";
        }

        /// <summary>
        /// A photo or video with a folder named WhatsApp in its path on the phone.
        /// </summary>
        private static bool IsAttachment(string file)
        {
            ScanType? type = FileType(file);
            if (type != ScanType.Photo && type != ScanType.Video)
            {
                return false;
            }
            string[] parts = PhonePathParts(file);
            return parts.Take(parts.Length - 1).Any(part => string.Equals(part, "WhatsApp", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The folders and name of a file of the phone, from its area (sdcard or deleted) on.
        /// </summary>
        private static string[] PhonePathParts(string file)
        {
            string folder = SimulatedPhone.Folder ?? string.Empty;
            string path = file.StartsWith(folder, StringComparison.Ordinal) ? file.Substring(folder.Length) : file;
            return path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static ScanType? FileType(string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (PhotoExtensions.Contains(extension))
            {
                return ScanType.Photo;
            }
            if (VideoExtensions.Contains(extension))
            {
                return ScanType.Video;
            }
            if (MusicExtensions.Contains(extension))
            {
                return ScanType.Music;
            }
            if (DocumentExtensions.Contains(extension))
            {
                return ScanType.Document;
            }
            return null;
        }
    }
}
