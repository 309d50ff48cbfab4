/*
 * Checks that usage events, usage records and reported files end up as tab-separated lines in text
 * files in the program's folder. Each test tags its record with a value unique to it, such as a
 * GUID, a file ID or a random product ID. RecordLines then polls the file for lines carrying that
 * tag. Records from other tests or earlier runs are ignored, and records written a little later
 * are still seen.
 */
using Android_Data_Recovery;
using Android_Data_Recovery.Managers;
using WebLogWrapper;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    // Part 003 (usage reports). The web-log stand-in writes its records beside the program:
    // weblog.txt (usage events), usagelog.txt (usage records), reportfile.txt (reported files).
    public class WebLogTests
    {
        /// <summary>
        /// Returns the lines of fileName that contain mark, rereading up to 50 times with 100 ms
        /// pauses (about 5 seconds) until at least count lines are found. After that it returns
        /// whatever it has, possibly fewer, so the caller's assertion reports the shortfall.
        /// </summary>
        private static string[] RecordLines(string fileName, string mark, int count)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            string[] lines = new string[0];
            for (int i = 0; i < 50 && lines.Length < count; i++)
            {
                if (File.Exists(path))
                {
                    // FileShare.ReadWrite lets the file be opened while another handle still has
                    // it open for writing.
                    using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        lines = reader.ReadToEnd().Split('\n').Where(l => l.Contains(mark)).ToArray();
                    }
                }
                if (lines.Length < count)
                {
                    Thread.Sleep(100);
                }
            }
            return lines;
        }

        [Fact]
        public void GAReport_ReportsQueuedTogether_AreAllRecordedInOrder()
        {
            // A fresh GUID without dashes makes these three labels unique to this run.
            string mark = Guid.NewGuid().ToString("N");
            WebLogService service = WebLogService.GetInstance();
            service.GAReport(GA.Category.PC, GA.Action.SysLanguage, mark + "-1");
            service.GAReport(GA.Category.PC, GA.Action.SysOS, mark + "-2");
            service.GAReport(GA.Category.CrashRate, GA.Action.Start, mark + "-3");

            string[] lines = RecordLines("weblog.txt", mark, 3);

            // The three reports were queued one after another and must be recorded in that same
            // order.
            Assert.Equal(3, lines.Length);
            Assert.Contains("category=PC\taction=SysLanguage\tlabel=" + mark + "-1", lines[0]);
            Assert.Contains("category=PC\taction=SysOS\tlabel=" + mark + "-2", lines[1]);
            Assert.Contains("category=CrashRate\taction=Start\tlabel=" + mark + "-3", lines[2]);
            // Sent with the user's GUID, which the wrapper then hands out.
            Assert.False(string.IsNullOrEmpty(service.GetUserGUID()));
            Assert.Contains("user=" + service.GetUserGUID() + "\t", lines[0]);
        }

        [Fact]
        public void ReportFile_MissingFile_ReturnsMinusOne()
        {
            string fileID = "unchanged";
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");

            // The path names a file that was never created.
            int result = CWebLogWrapper.GetInstance().ReportFile("missing.log", path, ref fileID);

            // On failure the call returns -1 and leaves the ref argument as it was.
            Assert.Equal(-1, result);
            Assert.Equal("unchanged", fileID);
        }

        [Fact]
        public void ReportFile_ExistingFile_IsRecordedWithItsID()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string path = Path.Combine(dir, "Exception.log");
                // "boom" is 4 bytes, which the record must show as size=4.
                File.WriteAllText(path, "boom");
                string fileID = null;

                int result = CWebLogWrapper.GetInstance().ReportFile("user_Exception.log", path, ref fileID);

                Assert.Equal(0, result);
                Assert.False(string.IsNullOrEmpty(fileID));
                string line = Assert.Single(RecordLines("reportfile.txt", "id=" + fileID + "\t", 1));
                Assert.Contains("type=102\tname=user_Exception.log\tpath=" + path + "\tsize=4", line);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WriteWebLog_RecordsOperationCodeWithConfigIDs()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // A random product ID lets this record be told apart from earlier ones in
                // usagelog.txt.
                int productID = new Random().Next(100000, 999999);
                string config = Path.Combine(dir, "config.xml");
                File.WriteAllText(config, "<Config><Version>2.1.0</Version><ProductID>" + productID
                    + "</ProductID><SiteID>7</SiteID><ActivityID>8</ActivityID><VersionID>9</VersionID><PCInfo>1</PCInfo></Config>");
                // The values read from this config (product, site, version, activity and version
                // id) are the ones the record below must carry.
                ConfigManager.GetInstance().ReadConfig(config);

                WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_STARTUP);

                string line = Assert.Single(RecordLines("usagelog.txt", "product=" + productID + "\t", 1));
                Assert.Contains("op=10201\tproduct=" + productID + "\tlanguage=0\tsite=7\tversion=2.1.0\tactivity=8\tversionid=9\t", line);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
