/*
 * Checks three process-wide managers and one helper against real files and processes:
 * ConfigManager's config XML, the child process that CommonHelper.CallCmd starts, and the register
 * and version databases beside the test binary. A test that needs a manager as at a first start
 * builds one through its non-public constructor with Activator, apart from the GetInstance
 * singleton. Tests that change a shared file put it back in finally.
 */
using System.Data.SQLite;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Xunit;

// The program's managers are process-wide singletons over files next to the executable, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidDataRecovery.Tests
{
    public class ManagersTests
    {
        [Fact]
        public void WritePCConfig_KeepsTheOtherValuesAndSetsPCInfo()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // PCInfo starts at 0; the other values are there to show that writing PCInfo leaves
            // them as they were.
            File.WriteAllText(path, "<Config><VersionName>ADR</VersionName><Version>2.1.0.3</Version><ProductID>7</ProductID>"
                + "<SiteID>8</SiteID><ActivityID>9</ActivityID><VersionID>10</VersionID><PCInfo>0</PCInfo></Config>");
            try
            {
                ConfigManager.GetInstance().ReadConfig(path);
                Assert.Equal(0, ConfigManager.GetInstance().AppConfig.PCInfo);

                ConfigManager.GetInstance().WritePCConfig(path);
                // Reading the file again checks what WritePCConfig wrote to disk, not what it
                // changed in memory.
                ConfigManager.GetInstance().ReadConfig(path);

                ConfigInfo config = ConfigManager.GetInstance().AppConfig;
                // PCInfo went from 0 to 1, and the version and the four IDs stayed the same.
                Assert.Equal(1, config.PCInfo);
                Assert.Equal("2.1.0.3", config.Version);
                Assert.Equal(new[] { 7, 8, 9, 10 }, new[] { config.ProductID, config.SiteID, config.ActivityID, config.VersionID });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CallCmd_ReturnsBothStreams_AlsoWhenTheErrorsFillThePipe()
        {
            // The cmd.exe that CallCmd runs is found on PATH: here a script that writes more to
            // standard error than a pipe holds before it writes its output.
            string dir = Directory.CreateTempSubdirectory().FullName;
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                string cmd = Path.Combine(dir, "cmd.exe");
                // The script writes 200000 'e' characters to standard error (zero bytes from head,
                // turned into 'e' by tr) before it prints "done". If CallCmd read standard output
                // to its end before reading standard error, the child would block on the full
                // error pipe and neither side would finish.
                File.WriteAllText(cmd, "#!/bin/sh\nhead -c 200000 /dev/zero | tr '\\0' e >&2\necho done\n");
                // Running the script as cmd.exe needs its shebang line and the execute bit, so
                // this test depends on a Unix platform.
                File.SetUnixFileMode(cmd, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                // The temp folder goes first on PATH, so its cmd.exe is found before any other.
                Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
                string output = null;
                string error = null;

                // Task.Run turns a hang into a failed Wait after 10 s instead of a test that never
                // ends; the command text is ignored by the script.
                Task call = Task.Run(() => CommonHelper.CallCmd("TASKKILL /F /IM adb.exe /T", out output, out error));

                Assert.True(call.Wait(10000), "CallCmd did not return");
                Assert.Equal("done\n", output);
                // Every character written to standard error was captured.
                Assert.Equal(200000, error.Length);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UserManager_CreatesTheRegisterDatabaseWithNoEffectiveUser()
        {
            // The register database sits beside the test binary; an existing one is moved aside so
            // the constructor sees a first start.
            string db = Path.Combine(AppContext.BaseDirectory, "AndroidDataRecoveryReg.db");
            string saved = db + ".saved";
            if (File.Exists(db))
            {
                File.Move(db, saved, true);
            }
            try
            {
                // A fresh manager, as at the program's first start.
                var manager = (UserManager)Activator.CreateInstance(typeof(UserManager), true);

                // The constructor itself created the database file.
                Assert.True(File.Exists(db));
                Assert.False(manager.IsCurrentUserEffective());
                using (var connection = new SQLiteConnection("Data Source = " + db))
                {
                    connection.Open();
                    using (var command = new SQLiteCommand("SELECT name, code, level, registerTime, effective, limitTime, result, limitCount FROM User", connection))
                    using (var reader = command.ExecuteReader())
                    {
                        // The query succeeds, so the User table exists with these columns, but it
                        // holds no rows.
                        Assert.False(reader.Read());
                    }
                }
            }
            finally
            {
                // Pooled connections are released first so the database file can be deleted and
                // the saved one moved back.
                SQLiteConnection.ClearAllPools();
                File.Delete(db);
                if (File.Exists(saved))
                {
                    File.Move(saved, db);
                }
            }
        }

        [Fact]
        public void VersionManager_ReadsEveryFieldOfTheShippedDatabaseAndKeepsASkippedVersion()
        {
            // Expected values from the database shipped with the program.
            VersionInfo version = VersionManager.GetInstance().CurrentVersion;
            Assert.Equal(new[] { "Android Data Recovery", "1.0.0.0", "1.0.0", "2026-12-14", "" },
                new[] { version.SoftName, version.Version, version.VersionName, version.BuildTime, version.SkipVersion });
            Assert.NotNull(version.RegisterMasks);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { version.ProductID, version.SiteID, version.ActivityID, version.VersionID });
            Assert.True(version.Links.ContainsKey("RegisterURL"));

            try
            {
                // A fresh VersionManager reads the database again, which shows that SkipVersion
                // stored the value and did not only keep it in memory.
                VersionManager.GetInstance().SkipVersion("1.0.0.10");
                var reread = (VersionManager)Activator.CreateInstance(typeof(VersionManager), true);
                Assert.Equal("1.0.0.10", reread.CurrentVersion.SkipVersion);
            }
            finally
            {
                // An empty skip version puts the shared database back as it was shipped.
                VersionManager.GetInstance().SkipVersion("");
            }
        }
    }
}
