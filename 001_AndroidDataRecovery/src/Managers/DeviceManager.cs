/*
 * Wraps one device service, created by a factory from a type name, behind a lazily created,
 * process-wide instance. The constructor subscribes to the service's mode-change and APK-progress
 * events and re-raises them as this class's own events, storing the latest mode and info in
 * CurrentDevice. If the service's init result is nonzero the service is dropped, and every
 * operation then does nothing or returns false.
 */
using System;
using DeviceService;



namespace Android_Data_Recovery.Managers
{
    class DeviceManager
    {

        #region Fields

        /// <summary>
        /// Guards first creation in GetInstance, so concurrent callers construct at most one
        /// instance.
        /// </summary>
        private static readonly Object _lock = new Object();
        private IDeviceService service;

        private static DeviceManager Instance;
        #endregion

        public event ModeChangeEventHandler DeviceModePropertyChanged;
        public event InstallApkProgressChangeEventHandle InstallApkProgressChanged;

        public DeviceInfo CurrentDevice { get => currentDevice; }

        public static DeviceManager GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance between the outer check and acquiring the lock.
                    if (Instance == null)
                        Instance = new DeviceManager();
                }
            }
            return Instance;
        }

        DeviceInfo currentDevice = new DeviceInfo();

        private DeviceManager()
        {
            var factory = new DeviceServiceFactory();
            service =
                factory.GetInstance("DeviceService.DeviceServiceAndroid");
            // Zero is treated as successful initialisation, and only then are the event handlers
            // attached.
            if (service.GetInitResult() == 0)
            {
                service.DeviceModeChangedEvent += Service_DeviceModeChangedEvent;
                service.InstallApkProgressChangeEvent += Service_InstallApkProgressChangeEvent;
            }
            else
            {
                // A null service turns every public operation below into a no-op.
                service = null;
            }
        }
        private void Service_InstallApkProgressChangeEvent(object sender, DeviceService.InstallApkProgressChangeArgs args)
        {
            if (args != null)
            {
                RaiseIstallApkProgressChangeEvent(args.ProgressValue);
            }
        }
        /// <summary>
        /// This static handler works through GetInstance and replaces CurrentDevice with a new
        /// object rather than changing the old one, so a reference taken earlier keeps the previous
        /// state.
        /// </summary>
        private static void Service_DeviceModeChangedEvent(object sender, DeviceModeChangedEventArg arg)
        {
            GetInstance().currentDevice = new DeviceInfo();
            GetInstance().currentDevice.State = arg.DeviceMode;
            GetInstance().currentDevice.Info = arg.DeviceInfo;
            GetInstance().RaiseModeChangeEvent(GetInstance().CurrentDevice);
        }
        void RaiseModeChangeEvent(DeviceInfo info)
        {
            // Blocks the service's calling thread, polling every 50 ms, until a handler
            // subscribes, so a mode change raised before anyone listens is held back rather than
            // lost.
            while (DeviceModePropertyChanged == null)
            {
                System.Threading.Thread.Sleep(50);
            }
            DeviceModePropertyChanged(info, new DeviceModeEventArg(info.State));

        }
        private void RaiseIstallApkProgressChangeEvent(double progress)
        {
            // With no subscriber, the progress value is discarded.
            if (InstallApkProgressChanged != null)
            {
                var args = new InstallApkProgressChangeArgs();
                args.ProgressValue = progress;
                InstallApkProgressChanged(this, args);
            }
        }
        public void ConnectDevice()
        {
            if (service != null)
            {
                service.ConnectDevice();
            }
        }
        //重新探测设备
        public void RefreshtDevice()
        {
            // These calls go through dynamic rather than the interface, so a method missing on the
            // service fails only at runtime, with a RuntimeBinderException.
            if (service != null)
            {
                ((dynamic)service).RefreshDevice();
            }
        }
        public void InstallApk()
        {
            if (service != null)
            {
                ((dynamic)service).InstallApk();
            }
        }

        public void DetectAuthorization()
        {
            if (service != null)
            {
                ((dynamic)service).DetectAuthorization();
            }
        }

        public void GetDataBase()
        {
            if (service != null)
            {
                ((dynamic)service).PushDataBaseToLocal();
            }
        }
        /// <summary>
        /// Returns false both when the service failed to initialise and when the device reports no
        /// root, so callers cannot tell these cases apart.
        /// </summary>
        public bool DeviceIsRoot()
        {
            if (service != null)
            {
                return ((dynamic)service).DeviceIsRoot();

            }
            return false;
        }

        public bool IsInstallApk()
        {
            if (service != null)
            {
                return ((dynamic)service).IsInstallApk();

            }
            return false;
        }

    }
}
