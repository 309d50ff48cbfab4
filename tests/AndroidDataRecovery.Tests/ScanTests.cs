/*
 * Runs a full scan and recovery against a simulated phone and checks what reaches the view models.
 * MakePhone lays out SQLite databases and present or deleted files in the phone's folder. Scan
 * connects the phone and drives the shared scan view model until the engine raises its completion
 * event. Each test then reads or changes the lists that ViewModelLocator hands out, or reads the
 * files StartLocalRecover writes. The scan view model, DeviceManager, DataRecover and
 * ViewModelLocator are single shared instances, so all tests share their state.
 */
using System.Data.SQLite;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.ViewModel;
using DataRecoverFunction;
using DeviceService;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other, which matters
    /// because the scan, device and recovery objects used here are shared singletons.
    /// </summary>
    [Collection("Phone")]
    public class ScanTests
    {
        /// <summary>
        /// A phone with two contacts, two calls, two SMS threads (one with a contact), a WhatsApp
        /// chat, and files: a WhatsApp picture, a photo, a song and a document present, and one of
        /// each deleted, and a video.
        /// </summary>
        private static TestPhone MakePhone()
        {
            var phone = new TestPhone("model=A5\nmanufacturer=Samsung\nversion=8.0\n");
            // Contacts: five data rows spread over two raw contacts. Alice has three rows and Bob
            // two, and test one expects Alice's number and her single email to be picked out of
            // them.
            Database(phone, "contacts2.db",
                "CREATE TABLE raw_contacts (_id INTEGER PRIMARY KEY, display_name TEXT)",
                "CREATE TABLE data (_id INTEGER PRIMARY KEY, raw_contact_id INTEGER, mimetype_id INTEGER, data1 TEXT)",
                "INSERT INTO raw_contacts VALUES (1, 'Alice'), (2, 'Bob')",
                "INSERT INTO data (raw_contact_id, mimetype_id, data1) VALUES (1, 7, 'Alice'), (1, 5, '0151111'), (1, 1, 'alice@example.org'), (2, 7, 'Bob'), (2, 5, '0152222')");
            // Call log: the second row has an empty name, type 3 and zero duration, and recovery
            // writes it as "0153333,Missed". Alice's 65-second call is shown as 00:01:05.
            Database(phone, "calllog.db",
                "CREATE TABLE calls (_id INTEGER PRIMARY KEY, name TEXT, number TEXT, date INTEGER, type INTEGER, duration INTEGER)",
                "INSERT INTO calls (name, number, date, type, duration) VALUES ('Alice', '0151111', 1600000000000, 1, 65), ('', '0153333', 1600000100000, 3, 0)");
            // Three SMS rows in two thread_ids, so the scan reports two message threads. Thread 1
            // holds a type 1 row then a type 2 row, which come out as FROM then TO. Its number
            // matches Alice's contact, which gives the thread her name.
            Database(phone, "mmssms.db",
                "CREATE TABLE sms (_id INTEGER PRIMARY KEY, thread_id INTEGER, address TEXT, date INTEGER, type INTEGER, body TEXT)",
                "INSERT INTO sms (thread_id, address, date, type, body) VALUES (1, '0151111', 1600000000000, 1, 'Hi there'), (1, '0151111', 1600000060000, 2, 'Hello Alice'), (2, '0154444', 1600000120000, 1, 'Your code is 1234')");
            // Both WhatsApp rows share one key_remote_jid, and the scan keeps the part before '@'
            // (4915551) as the chat number. key_from_me 1 then 0 gives SEND then RECEIVE.
            Database(phone, "msgstore.db",
                "CREATE TABLE messages (_id INTEGER PRIMARY KEY, key_remote_jid TEXT, key_from_me INTEGER, data TEXT, timestamp INTEGER)",
                "INSERT INTO messages (key_remote_jid, key_from_me, data, timestamp) VALUES ('4915551@s.whatsapp.net', 1, 'Are you coming?', 1600000000000), ('4915551@s.whatsapp.net', 0, 'Yes', 1600000060000)");
            // Files under sdcard/ count as present and files under deleted/ as deleted. This gives
            // a deleted count of 1 each for WhatsApp attachments, gallery, music and documents,
            // and 0 for video.
            phone.AddFile("sdcard/WhatsApp/Media/IMG-1.jpg", "picture 1");
            phone.AddFile("deleted/WhatsApp/Media/IMG-2.jpg", "picture 2");
            phone.AddFile("sdcard/DCIM/photo.jpg", "photo");
            phone.AddFile("deleted/DCIM/lost.jpg", "lost photo");
            phone.AddFile("sdcard/Movies/clip.mp4", "clip");
            phone.AddFile("sdcard/Music/song.mp3", "song");
            phone.AddFile("deleted/Music/old.mp3", "old song");
            phone.AddFile("sdcard/Documents/report.pdf", "report");
            phone.AddFile("deleted/Documents/gone.txt", "gone");
            return phone;
        }

        /// <summary>
        /// Runs each SQL statement in order against a new SQLite file at &lt;phone
        /// folder&gt;/databases/&lt;name&gt;. The connection is disposed when the loop ends, so the
        /// file is closed before the scan reads it.
        /// </summary>
        private static void Database(TestPhone phone, string name, params string[] sql)
        {
            string file = Path.Combine(phone.Folder, "databases", name);
            // CreateDirectory does nothing when the folder already exists, so the four calls in
            // MakePhone can share it.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                foreach (string statement in sql)
                {
                    using (var command = new SQLiteCommand(statement, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Connects the phone, scans every type through the scan view model and waits for the
        /// engine's completion.
        /// </summary>
        private static ScanTypeSelectViewModel Scan()
        {
            // WaitForState is given the Connected state and a device-manager refresh, because the
            // scan below needs a connected phone.
            TestPhone.WaitForState(DeviceState.Connected, () => DeviceManager.GetInstance().RefreshtDevice());
            // Every test gets the same instance, made on first use.
            ScanTypeSelectViewModel scan = ScanViewModel.Value;
            var completed = new ManualResetEventSlim();
            // The handler is attached before StartScan so that a completion raised during or right
            // after that call is not missed.
            ScanCompletedEventHandle handler = (sender, args) => completed.Set();
            DataRecover.GetInstance().ScanCompletedChangeEvent += handler;
            try
            {
                scan.StartScan();
                // Fails the test if completion does not arrive within 30 seconds, instead of
                // waiting forever.
                Assert.True(completed.Wait(30000), "the scan did not complete");
            }
            finally
            {
                // Detached in finally so that handlers from earlier scans do not pile up on the
                // shared DataRecover instance.
                DataRecover.GetInstance().ScanCompletedChangeEvent -= handler;
            }
            return scan;
        }

        /// <summary>
        /// Lazy runs MakeScanViewModel at most once per test run, so the adb script is written only
        /// during the first Scan call.
        /// </summary>
        private static readonly Lazy<ScanTypeSelectViewModel> ScanViewModel = new Lazy<ScanTypeSelectViewModel>(MakeScanViewModel);

        /// <summary>
        /// Makes the scan view model once (ViewModelLocator keeps it) as the program does: with the
        /// phone connected, so it listens to the engine's scan events. Its constructor runs
        /// BaseDirectory + "adb\\adb.exe"; on Linux that string names a file in the test's own
        /// folder, so the test's stand-in for adb is a shell script of exactly that name.
        /// </summary>
        private static ScanTypeSelectViewModel MakeScanViewModel()
        {
            string adb = AppContext.BaseDirectory + "adb\\adb.exe";
            try
            {
                // The script only echoes a single model line.
                File.WriteAllText(adb, "#!/bin/sh\necho '[ro.product.model]: [A5]'\n");
                // OR-ing the execute bits onto the current mode keeps the read and write bits that
                // WriteAllText left.
                File.SetUnixFileMode(adb, File.GetUnixFileMode(adb) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
                return ViewModelLocator.GetInstance().ScanTypeSelect;
            }
            finally
            {
                // Deleted in finally whether or not construction throws, so the script exists only
                // while the view model is being made.
                File.Delete(adb);
            }
        }

        [Fact]
        public void AScanFillsEachViewModelWithThePhonesItems_DeletedOnesMarked()
        {
            using (var phone = MakePhone())
            {
                ScanTypeSelectViewModel scan = Scan();
                ViewModelLocator vm = ViewModelLocator.GetInstance();

                // The engine's count events reach the scan view model, each deleted item counted as deleted.
                Assert.Equal(new[] { 2, 2, 2, 1, 2, 2, 1, 2, 2 }, new[] { scan.ContactsCount, scan.CallHistoryCount, scan.MessagingCount, scan.WhatsappCount, scan.WhatsappAtcCount, scan.GalleryCount, scan.VideoCount, scan.MusicCount, scan.DocumentCount });
                // The databases give no deleted rows. Only the files under deleted/ add to these
                // counts.
                Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 0, 1, 1 }, new[] { scan.DeletedContactsCount, scan.DeletedCallHistoryCount, scan.DeletedMessagingCount, scan.DeletedWhatsappCount, scan.DeletedWhatsappAtcCount, scan.DeletedGalleryCount, scan.DeletedVideoCount, scan.DeletedMusicCount, scan.DeletedDocumentCount });
                Assert.True(scan.EnableRecover);
                // The pulled databases are no longer open, so the next scan can pull over them.
                string pulled = SimulatedPhone.LocalDatabaseFolder;
                // Each entry of /proc/self/fd is a symlink to a file this process has open, so a
                // link target under the pulled-database folder would mean a database handle left
                // open. Entries with null targets are skipped.
                Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd").Select(fd => new FileInfo(fd).LinkTarget), target => target != null && target.StartsWith(pulled));

                ContactsSelectedItem alice = vm.Contacts.SourceContactsInfoList.Single(item => item.Name == "Alice");
                // Two contacts, not one per data row: the five data rows collapse onto their
                // raw_contact_id.
                Assert.Equal(2, vm.Contacts.SourceContactsInfoList.Count);
                Assert.Equal("0151111", alice.MainNumber);
                Assert.Equal(new[] { "alice@example.org" }, alice.EmailList);

                Assert.Equal(new[] { "0151111", "0153333" }, vm.CallHistory.SourceCallHistoryInfoList.Select(item => item.Info.PhoneNumber).OrderBy(n => n));
                // 65 seconds is formatted as hours, minutes and seconds: 0 h, 1 min, 5 s gives
                // 00:01:05.
                Assert.Equal("00:01:05", vm.CallHistory.SourceCallHistoryInfoList.Single(item => item.Info.PhoneName == "Alice").Info.Duration);

                Assert.Equal(2, vm.Messages.SourceMessagesInfoList.Count);
                MessagesInfoWrapper thread = vm.Messages.SourceMessagesInfoList.Single(item => item.Info.PhoneNumber == "0151111").Info;
                Assert.Equal("Alice", thread.Name);
                Assert.Equal(new[] { MessagePort.FROM, MessagePort.TO }, thread.ContentList.Select(content => content.Port));
                Assert.Equal(new[] { "Hi there", "Hello Alice" }, thread.ContentList.Select(content => content.Content));

                MessagesInfoWrapper chat = vm.Whatsapp.SourceWhatsappInfoList.Single().Info;
                Assert.Equal("4915551", chat.PhoneNumber);
                Assert.Equal(new[] { MessagePort.SEND, MessagePort.RECEIVE }, chat.ContentList.Select(content => content.Port));

                // The gallery holds only photo.jpg and lost.jpg. The WhatsApp pictures appear only
                // in the attachment list.
                Assert.Equal(new[] { "lost.jpg", "photo.jpg" }, vm.Photos.SourcePhotoInfoList.Select(item => item.Info.PhotoName).OrderBy(n => n));
                Assert.True(vm.Photos.SourcePhotoInfoList.Single(item => item.Info.PhotoName == "lost.jpg").Info.IsDeleted);
                Assert.Equal("clip.mp4", vm.Videos.SourceVideoInfoList.Single().Info.VideoName);
                Assert.Equal(new[] { "IMG-2.jpg" }, vm.WhatsappAttachment.SourceWhatsappAtcInfoList.Where(item => item.Info.IsDeleted).Select(item => item.Info.PhotoName));
                Assert.Equal(2, vm.WhatsappAttachment.SourceWhatsappAtcInfoList.Count);
                Assert.Equal(new[] { "old.mp3" }, vm.Music.SourceMusicInfoList.Where(item => item.Info.IsDeleted).Select(item => item.Info.MusicName));
                Assert.Equal(2, vm.Music.SourceMusicInfoList.Count);
                Assert.Equal(new[] { "gone.txt" }, vm.Document.SourceDocumentInfoList.Where(item => item.Info.IsDeleted).Select(item => item.Info.Name));
                Assert.Equal(2, vm.Document.SourceDocumentInfoList.Count);
            }
        }

        [Fact]
        public void TheDeletedOnlyFilterAndATextSearchLeaveTheMatchingItems()
        {
            using (var phone = MakePhone())
            {
                Scan();
                ViewModelLocator vm = ViewModelLocator.GetInstance();

                // Of the two songs, SHOW_ONLY_DELETED leaves only old.mp3 in the shown list
                // MusicInfoList.
                vm.Music.FilterDeletedData(DataShowMode.SHOW_ONLY_DELETED);
                Assert.Equal(new[] { "old.mp3" }, vm.Music.MusicInfoList.Select(item => item.Info.MusicName));

                vm.Document.FilterDeletedData(DataShowMode.SHOW_ONLY_EXSITED);
                Assert.Equal(new[] { "report.pdf" }, vm.Document.DocumentInfoList.Select(item => item.Info.Name));

                // The text search matches message body text, so "code" finds only the thread from
                // 0154444.
                vm.Messages.FilterItemContainText("code");
                Assert.Equal(new[] { "0154444" }, vm.Messages.MessagesInfoList.Select(item => item.Info.PhoneNumber));

                // For contacts the search also matches numbers, and "0152" occurs only in Bob's
                // number.
                vm.Contacts.FilterItemContainText("0152");
                Assert.Equal(new[] { "Bob" }, vm.Contacts.ContactsInfoList.Select(item => item.Name));
            }
        }

        [Fact]
        public void AnItemArrivingWhileASearchShowsNothing_IsKeptAndShown()
        {
            using (var phone = MakePhone())
            {
                Scan();
                ViewModelLocator vm = ViewModelLocator.GetInstance();
                // Each list is first filtered down to nothing.
                vm.Contacts.FilterItemContainText("no match");
                vm.CallHistory.FilterItemContainText("no match");
                vm.Messages.FilterItemContainText("no match");
                vm.Whatsapp.FilterItemContainText("no match");
                vm.Music.FilterItemContainText("no match");
                vm.Document.FilterItemContainText("no match");

                // ReceiverData adds one item to each list. The asserts below expect that item in
                // the full list and also in the shown list, even though it does not contain "no
                // match".
                vm.Contacts.ReceiverData(new ContactsInfoWrapper { Name = "Carol" });
                vm.CallHistory.ReceiverData(new CallHistoryInfoWrapper { PhoneNumber = "0155555" });
                vm.Messages.ReceiverData(new MessagesInfoWrapper { PhoneNumber = "0155555" });
                vm.Whatsapp.ReceiverData(new MessagesInfoWrapper { PhoneNumber = "4915552" });
                vm.Music.ReceiverData(new MusicInfoWrapper { MusicName = "late.mp3" });
                vm.Document.ReceiverData(new DocumentInfoWrapper { Name = "late.txt" });

                // Each count is the scan's count plus one: 2+1 for most lists, 1+1 for WhatsApp.
                Assert.Equal(new[] { 3, 3, 3, 2, 3, 3 }, new[] { vm.Contacts.SourceContactsInfoList.Count, vm.CallHistory.SourceCallHistoryInfoList.Count, vm.Messages.SourceMessagesInfoList.Count, vm.Whatsapp.SourceWhatsappInfoList.Count, vm.Music.SourceMusicInfoList.Count, vm.Document.SourceDocumentInfoList.Count });
                Assert.Equal("Carol", vm.Contacts.ContactsInfoList.Single().Name);
                Assert.Equal("0155555", vm.CallHistory.CallHistoryInfoList.Single().Info.PhoneNumber);
                Assert.Equal("0155555", vm.Messages.MessagesInfoList.Single().Info.PhoneNumber);
                Assert.Equal("4915552", vm.Whatsapp.WhatsappInfoList.Single().Info.PhoneNumber);
                Assert.Equal("late.mp3", vm.Music.MusicInfoList.Single().Info.MusicName);
                Assert.Equal("late.txt", vm.Document.DocumentInfoList.Single().Info.Name);
            }
        }

        [Fact]
        public void GetValidFileName_ReplacesEveryCharacterAFileNameCannotHold()
        {
            // Slash, question mark, tab and colon each become one underscore, so a/b?c\td:e gives
            // a_b_c_d_e.
            Assert.Equal("a_b_c_d_e", new MusicViewModel().GetValidFileName("a/b?c\td:e"));
        }

        [Fact]
        public void SelectedCountsFollowTheSelection_AlsoForItemsAFilterHides()
        {
            using (var phone = MakePhone())
            {
                Scan();
                ViewModelLocator vm = ViewModelLocator.GetInstance();

                foreach (MusicSelectedItem song in vm.Music.SourceMusicInfoList)
                {
                    song.IsSelected = true;
                }
                // Both songs stay selected while the search hides them, so the selected count is
                // taken over the full list, not the shown one.
                vm.Music.FilterItemContainText("no such song");
                Assert.Empty(vm.Music.MusicInfoList);
                Assert.Equal(2, vm.Music.SelectedItemCount());

                vm.Contacts.SelectAll();
                vm.Contacts.FilterItemContainText("Alice");
                // Alice is deselected through the source list after the filter. Bob is hidden by
                // the filter but keeps the selection from SelectAll, and his Info.IsCheck stays
                // true.
                vm.Contacts.SourceContactsInfoList.Single(item => item.Name == "Alice").IsSelected = false;
                Assert.Equal(1, vm.Contacts.SelectedItemCount());
                Assert.True(vm.Contacts.SourceContactsInfoList.Single(item => item.Name == "Bob").Info.IsCheck);
                Assert.False(vm.Contacts.SourceContactsInfoList.Single(item => item.Name == "Alice").Info.IsCheck);
            }
        }

        [Fact]
        public void Recover_WritesOnlyTheCheckedItemsOfEachTypeReadably_AndEndsAt100()
        {
            using (var phone = MakePhone())
            {
                ScanTypeSelectViewModel scan = Scan();
                ViewModelLocator vm = ViewModelLocator.GetInstance();
                // One item of each type is picked, mixing present and deleted items, so the output
                // can be checked for exactly those.
                vm.Contacts.SourceContactsInfoList.Single(item => item.Name == "Bob").IsSelected = true;
                vm.CallHistory.SourceCallHistoryInfoList.Single(item => item.Info.PhoneNumber == "0153333").IsSelected = true;
                vm.Messages.SourceMessagesInfoList.Single(item => item.Info.PhoneNumber == "0151111").IsSelected = true;
                vm.Whatsapp.SourceWhatsappInfoList.Single().IsSelected = true;
                vm.WhatsappAttachment.SourceWhatsappAtcInfoList.Single(item => item.Info.IsDeleted).IsSelected = true;
                vm.Music.SourceMusicInfoList.Single(item => item.Info.IsDeleted).IsSelected = true;
                vm.Document.SourceDocumentInfoList.Single(item => !item.Info.IsDeleted).IsSelected = true;
                // InitItemCheck is called after all selections are made and before recovery
                // starts.
                scan.InitItemCheck();

                string dir = Path.Combine(phone.Folder, "recovered");
                var progress = new List<double>();
                RecoverProgressChangeEventHandle handler = (sender, args) => progress.Add(args.ProgressValue);
                DataRecover.GetInstance().RecoverProgressChangeEvent += handler;
                try
                {
                    // The output files are read right after this returns, so the test relies on
                    // StartLocalRecover finishing its writing before it returns.
                    DataRecover.GetInstance().StartLocalRecover(dir);
                }
                finally
                {
                    DataRecover.GetInstance().RecoverProgressChangeEvent -= handler;
                }

                // Each type gets its own subfolder of dir. Contacts are written as a vCard with an
                // FN line per contact.
                string contacts = File.ReadAllText(Path.Combine(dir, "Contacts", "contacts.vcf"));
                Assert.Contains("FN:Bob", contacts);
                Assert.DoesNotContain("Alice", contacts);
                string calls = File.ReadAllText(Path.Combine(dir, "CallHistory", "call_history.csv"));
                Assert.Contains("0153333,Missed", calls);
                Assert.DoesNotContain("0151111", calls);
                string messages = File.ReadAllText(Path.Combine(dir, "Messages", "messages.txt"));
                // The outgoing SMS (type 2) and the WhatsApp row with key_from_me 1 are written
                // with a "Me: " prefix.
                Assert.Contains("Me: Hello Alice", messages);
                Assert.DoesNotContain("Your code", messages);
                Assert.Contains("Me: Are you coming?", File.ReadAllText(Path.Combine(dir, "WhatsApp", "whatsapp.txt")));
                Assert.Equal(new[] { "IMG-2.jpg" }, Directory.GetFiles(Path.Combine(dir, "WhatsApp Attachments")).Select(Path.GetFileName));
                // Only the recovered song's content is compared, not its file name.
                Assert.Equal("old song", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "Music")).Single()));
                Assert.Equal(new[] { "report.pdf" }, Directory.GetFiles(Path.Combine(dir, "Documents")).Select(Path.GetFileName));
                // At most one progress value may be above 99, and it must be 100.0. The last
                // reported value must also be 100.
                Assert.Equal(new[] { 100.0 }, progress.Where(value => value > 99));
                Assert.Equal(100, progress.Last());
            }
        }
    }
}
