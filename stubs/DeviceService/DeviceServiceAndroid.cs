// Stand-in for the device library's Android service: instead of adb it watches the simulated
// phone folder (layout in SimulatedPhone.cs), reports its state, simulates the helper-app install
// and pulls the phone's databases to %TEMP%\DataBase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DeviceService
{
    public class DeviceServiceAndroid : IDeviceService
    {
        /// <summary>How often the phone folder is looked at, in milliseconds.</summary>
        private const int WatchInterval = 500;

        /// <summary>The simulated install reports 5 % per step.</summary>
        private const int InstallSteps = 20;
        private const int InstallStepTime = 100;

        private readonly object watcherLock = new object();
        private readonly AutoResetEvent wakeWatcher = new AutoResetEvent(false);
        private Thread watcher;

        /// <summary>Set by RefreshDevice: the watcher reports the state even if it has not changed.</summary>
        private volatile bool reportAgain;

        /// <summary>The state the watcher reported last; null before the first report.</summary>
        private DeviceState? lastState;

        /// <summary>The helper app counts as installed from a finished install to the end of the session.</summary>
        private volatile bool apkInstalled;

        public event DeviceModeChangedEventHandler DeviceModeChangedEvent;

        public event InstallApkProgressChangeEventHandler InstallApkProgressChangeEvent;

        public int GetInitResult()
        {
            return 0;
        }

        /// <summary>
        /// Starts the watcher thread (once). It reports the phone's state at once and then at each
        /// change; the first report waits, in DeviceManager, for a page to listen.
        /// </summary>
        public void ConnectDevice()
        {
            lock (watcherLock)
            {
                if (watcher == null)
                {
                    watcher = new Thread(Watch);
                    watcher.IsBackground = true;
                    watcher.Start();
                }
            }
            wakeWatcher.Set();
        }

        /// <summary>
        /// Reads the phone again and reports its state, changed or not.
        /// </summary>
        public void RefreshDevice()
        {
            reportAgain = true;
            ConnectDevice();
        }

        /// <summary>
        /// The user says the phone has accepted this computer: the phone is read again
        /// (authorized=true in device.txt gives Connected).
        /// </summary>
        public void DetectAuthorization()
        {
            RefreshDevice();
        }

        public bool DeviceIsRoot()
        {
            string folder = SimulatedPhone.Folder;
            if (folder == null)
            {
                return false;
            }
            Dictionary<string, string> properties = SimulatedPhone.ReadProperties(folder);
            return properties != null && SimulatedPhone.GetFlag(properties, "root");
        }

        public bool IsInstallApk()
        {
            return apkInstalled;
        }

        /// <summary>
        /// Reports Recovery at once, then install progress in steps on a worker thread up to 100;
        /// at the end the state is Running. A phone that is not (or no longer) ready fails the
        /// install with Unknown.
        /// </summary>
        public void InstallApk()
        {
            DeviceInfoWrapper info;
            if (ReadState(out info) != DeviceState.Connected)
            {
                RaiseDeviceMode(DeviceState.Unknown, info);
                return;
            }
            RaiseDeviceMode(DeviceState.Recovery, info);

            Thread installer = new Thread(() =>
            {
                for (int step = 1; step <= InstallSteps; step++)
                {
                    Thread.Sleep(InstallStepTime);
                    if (ReadState(out info) != DeviceState.Connected)
                    {
                        RaiseDeviceMode(DeviceState.Unknown, info);
                        return;
                    }
                    if (step == InstallSteps)
                    {
                        apkInstalled = true;
                        RaiseDeviceMode(DeviceState.Running, info);
                    }
                    RaiseInstallProgress(100.0 * step / InstallSteps);
                }
            });
            installer.IsBackground = true;
            installer.Start();
        }

        /// <summary>
        /// Copies the phone's databases to %TEMP%\DataBase; a database the phone lacks is removed
        /// there, so nothing is left from an earlier phone.
        /// </summary>
        public void PushDataBaseToLocal()
        {
            string folder = SimulatedPhone.Folder;
            string local = SimulatedPhone.LocalDatabaseFolder;
            Directory.CreateDirectory(local);

            foreach (string name in SimulatedPhone.DatabaseNames)
            {
                string source = folder == null ? null : Path.Combine(folder, "databases", name);
                string target = Path.Combine(local, name);
                if (source != null && File.Exists(source))
                {
                    File.Copy(source, target, true);
                }
                else if (File.Exists(target))
                {
                    File.Delete(target);
                }
            }
        }

        private void Watch()
        {
            while (true)
            {
                try
                {
                    DeviceInfoWrapper info;
                    DeviceState state = ReadState(out info);
                    bool report = reportAgain;
                    reportAgain = false;
                    if (report || state != lastState)
                    {
                        lastState = state;
                        RaiseDeviceMode(state, info);
                    }
                }
                catch (IOException)
                {
                    // device.txt is being written: read it on the next round.
                }
                wakeWatcher.WaitOne(WatchInterval);
            }
        }

        /// <summary>
        /// The state the phone folder gives; info holds what device.txt says (empty without a phone).
        /// </summary>
        private static DeviceState ReadState(out DeviceInfoWrapper info)
        {
            info = new DeviceInfoWrapper();
            string folder = SimulatedPhone.Folder;
            if (folder == null)
            {
                return DeviceState.Disconnected;
            }

            Dictionary<string, string> properties = SimulatedPhone.ReadProperties(folder);
            if (properties == null)
            {
                return DeviceState.Unknown;
            }
            info.ProductModel = SimulatedPhone.GetValue(properties, "model");
            info.Manufacture = SimulatedPhone.GetValue(properties, "manufacturer");
            info.SysVersion = SimulatedPhone.GetValue(properties, "version");
            info.SerialNumber = SimulatedPhone.GetValue(properties, "serial");

            if (!SimulatedPhone.GetFlag(properties, "debugging"))
            {
                return DeviceState.UnAuthorized;
            }
            if (!SimulatedPhone.GetFlag(properties, "authorized"))
            {
                return DeviceState.Authorization;
            }
            return DeviceState.Connected;
        }

        private void RaiseDeviceMode(DeviceState state, DeviceInfoWrapper info)
        {
            DeviceModeChangedEvent?.Invoke(this, new DeviceModeChangedEventArg { DeviceMode = state, DeviceInfo = info });
        }

        private void RaiseInstallProgress(double progress)
        {
            InstallApkProgressChangeEvent?.Invoke(this, new InstallApkProgressChangeArgs { ProgressValue = progress });
        }
    }
}
