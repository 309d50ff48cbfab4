/*
 * Checks DeviceManager's detection against a simulated phone. TestPhone makes a temp folder, with
 * or without a device.txt of key=value lines, and points ANDROID_DEVICE_DIR at that folder. Each
 * test then changes the folder or calls DeviceManager, and WaitForState blocks until the singleton
 * reports the expected DeviceState through DeviceModePropertyChanged. DeviceManager is
 * process-wide, so Dispose clears the variable, and the tests share one collection so they never
 * run side by side.
 */
using Android_Data_Recovery.Managers;
using DeviceService;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// A simulated phone: a temp folder named by ANDROID_DEVICE_DIR while the test runs, removed on
    /// Dispose (with the databases GetDataBase pulled).
    /// </summary>
    internal sealed class TestPhone : IDisposable
    {
        /// <summary>
        /// GetRandomFileName gives every TestPhone a fresh folder, so state left by an earlier
        /// phone is never seen.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "phone-" + Path.GetRandomFileName());

        static TestPhone()
        {
            // DeviceManager holds each report until someone listens (NavigationView, in the
            // program): a listener that stays keeps the reports of one test from waiting for the next.
            DeviceManager.GetInstance().DeviceModePropertyChanged += (sender, e) => { };
        }

        public TestPhone(string deviceText)
        {
            Directory.CreateDirectory(Folder);
            // With null the folder has no device.txt, which is the unrecognised phone the second
            // test starts with.
            if (deviceText != null)
            {
                File.WriteAllText(Path.Combine(Folder, "device.txt"), deviceText);
            }
            // The variable is set after the folder and file are written, so a detection never
            // finds it pointing at a folder that is only half made.
            Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", Folder);
        }

        public string AddFile(string path, string text)
        {
            // The path is relative to the phone folder and any existing file is replaced; the
            // tests use this to rewrite device.txt between states.
            string file = Path.Combine(Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        public void Dispose()
        {
            // The variable is cleared before the folder is removed, so a detection from here on
            // finds no phone rather than a folder being deleted.
            Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", null);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
            if (Directory.Exists(SimulatedPhone.LocalDatabaseFolder))
            {
                Directory.Delete(SimulatedPhone.LocalDatabaseFolder, true);
            }
        }

        /// <summary>
        /// Runs action and waits until DeviceManager reports state; returns what it reported.
        /// </summary>
        public static DeviceInfo WaitForState(DeviceState state, Action action)
        {
            // TrySetResult runs on the thread that raises the event;
            // RunContinuationsAsynchronously keeps continuations from running inline on that
            // thread.
            var reported = new TaskCompletionSource<DeviceInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
            ModeChangeEventHandler handler = (sender, e) =>
            {
                if (e.State == state)
                {
                    // The same state can be reported more than once; TrySetResult keeps the first
                    // report and ignores the rest.
                    reported.TrySetResult((DeviceInfo)sender);
                }
            };
            // The handler is subscribed before action runs, so a report raised during action is
            // not missed.
            DeviceManager.GetInstance().DeviceModePropertyChanged += handler;
            try
            {
                action();
                Assert.True(reported.Task.Wait(10000), "DeviceManager did not report " + state);
                return reported.Task.Result;
            }
            finally
            {
                DeviceManager.GetInstance().DeviceModePropertyChanged -= handler;
            }
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection run one after another, never in parallel.
    /// </summary>
    [Collection("Phone")]
    public class DeviceTests
    {
        [Fact]
        public void APhoneFolderIsConnectedWithItsModelMakerAndVersion_NoFolderIsNoPhone()
        {
            // The model, manufacturer and version keys come back as ProductModel, Manufacture and
            // SysVersion; serial is not checked.
            using (var phone = new TestPhone("model=Pixel 3\nmanufacturer=Google\nversion=9.0\nserial=8A7X\n"))
            {
                // RefreshtDevice: the state is reported even if an earlier test left the same one.
                DeviceInfo device = TestPhone.WaitForState(DeviceState.Connected, () =>
                {
                    DeviceManager.GetInstance().ConnectDevice();
                    DeviceManager.GetInstance().RefreshtDevice();
                });

                Assert.Equal("Pixel 3", device.Info.ProductModel);
                Assert.Equal("Google", device.Info.Manufacture);
                Assert.Equal("9.0", device.Info.SysVersion);
                // The object that was reported is the same instance DeviceManager keeps as
                // CurrentDevice.
                Assert.Same(device, DeviceManager.GetInstance().CurrentDevice);

                // The watcher sees the phone go without being asked.
                Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", null);
                // The action is empty: the change that is waited for comes from clearing the
                // variable above.
                TestPhone.WaitForState(DeviceState.Disconnected, () => { });
                Assert.Equal(DeviceState.Disconnected, DeviceManager.GetInstance().CurrentDevice.State);
            }
        }

        [Fact]
        public void ThePhoneLeadsThroughDebuggingAndAuthorizationToConnected()
        {
            using (var phone = new TestPhone(null))
            {
                // A folder without device.txt is a phone that is not recognised.
                TestPhone.WaitForState(DeviceState.Unknown, () => DeviceManager.GetInstance().RefreshtDevice());

                // debugging=false together with authorized=false is reported as UnAuthorized.
                phone.AddFile("device.txt", "model=A5\ndebugging=false\nauthorized=false\n");
                TestPhone.WaitForState(DeviceState.UnAuthorized, () => DeviceManager.GetInstance().RefreshtDevice());

                // Without the debugging key, authorized=false is reported as Authorization.
                phone.AddFile("device.txt", "model=A5\nauthorized=false\n");
                TestPhone.WaitForState(DeviceState.Authorization, () => DeviceManager.GetInstance().RefreshtDevice());

                phone.AddFile("device.txt", "model=A5\nauthorized=true\n");
                // Once authorized=true is written, DetectAuthorization, rather than a refresh,
                // reports Connected.
                DeviceInfo device = TestPhone.WaitForState(DeviceState.Connected, () => DeviceManager.GetInstance().DetectAuthorization());
                Assert.Equal("A5", device.Info.ProductModel);
            }
        }

        [Fact]
        public void InstallApk_ReportsRecoveryThenProgressUpTo100_AndTheAppCountsAsInstalled()
        {
            // root=true is what DeviceIsRoot reads below.
            using (var phone = new TestPhone("model=A5\nroot=true\n"))
            {
                TestPhone.WaitForState(DeviceState.Connected, () => DeviceManager.GetInstance().RefreshtDevice());
                Assert.True(DeviceManager.GetInstance().DeviceIsRoot());
                Assert.False(DeviceManager.GetInstance().IsInstallApk());

                var progress = new List<double>();
                var done = new ManualResetEventSlim();
                InstallApkProgressChangeEventHandle handler = (sender, args) =>
                {
                    // Progress events may arrive on another thread than the test's, so the list is
                    // locked while it is filled.
                    lock (progress)
                    {
                        progress.Add(args.ProgressValue);
                    }
                    // The first value at or above 100 releases the wait at the end of the install.
                    if (args.ProgressValue >= 100)
                    {
                        done.Set();
                    }
                };
                DeviceManager.GetInstance().InstallApkProgressChanged += handler;
                try
                {
                    // InstallApk first reports the Recovery state; the progress events follow, and
                    // done waits for the last of them.
                    TestPhone.WaitForState(DeviceState.Recovery, () => DeviceManager.GetInstance().InstallApk());
                    Assert.True(done.Wait(10000));
                }
                finally
                {
                    DeviceManager.GetInstance().InstallApkProgressChanged -= handler;
                }

                // The list equals its own sorted copy, so the progress values never went down.
                Assert.Equal(progress.OrderBy(value => value), progress);
                Assert.Equal(100, progress.Last());
                Assert.True(DeviceManager.GetInstance().IsInstallApk());
            }
        }
    }
}
