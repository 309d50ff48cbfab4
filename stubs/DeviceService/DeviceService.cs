// Stand-in for the device library's service interface: IDeviceService, the factory that creates
// a service by type name, the device states and the two events' data. The only service is the
// simulated phone in DeviceServiceAndroid.cs.
using System;

namespace DeviceService
{
    /// <summary>
    /// One name per state; the comment gives the page NavigationView shows for it.
    /// </summary>
    public enum DeviceState
    {
        /// <summary>No phone (WaitForConnectView). The default, before any report.</summary>
        Disconnected,
        /// <summary>Phone ready (NormalConnectView).</summary>
        Connected,
        /// <summary>USB debugging is off (DeveloperGuideView).</summary>
        UnAuthorized,
        /// <summary>The phone has not yet accepted this computer (AuthorizationView).</summary>
        Authorization,
        /// <summary>Phone not recognised, or the helper app failed to install (FailedToConnectView).</summary>
        Unknown,
        /// <summary>Helper app installed and running; the page stays as it is.</summary>
        Running,
        /// <summary>Helper app being installed (AnalysisDeviceView follows the install progress).</summary>
        Recovery,
    }

    public class DeviceInfoWrapper
    {
        public string ProductModel { get; set; }
        public string Manufacture { get; set; }
        public string SysVersion { get; set; }
        public string SerialNumber { get; set; }
    }

    public class DeviceModeChangedEventArg : EventArgs
    {
        public DeviceState DeviceMode { get; set; }
        public DeviceInfoWrapper DeviceInfo { get; set; }
    }

    public class InstallApkProgressChangeArgs : EventArgs
    {
        /// <summary>0 to 100.</summary>
        public double ProgressValue { get; set; }
    }

    public delegate void DeviceModeChangedEventHandler(object sender, DeviceModeChangedEventArg arg);

    public delegate void InstallApkProgressChangeEventHandler(object sender, InstallApkProgressChangeArgs args);

    public interface IDeviceService
    {
        /// <summary>0 when the service can be used.</summary>
        int GetInitResult();

        /// <summary>Starts watching for the phone; every change of state is raised as DeviceModeChangedEvent.</summary>
        void ConnectDevice();

        event DeviceModeChangedEventHandler DeviceModeChangedEvent;

        event InstallApkProgressChangeEventHandler InstallApkProgressChangeEvent;
    }

    public class DeviceServiceFactory
    {
        /// <summary>
        /// Creates the service whose full type name is given (e.g. "DeviceService.DeviceServiceAndroid").
        /// </summary>
        public IDeviceService GetInstance(string typeName)
        {
            Type type = typeof(DeviceServiceFactory).Assembly.GetType(typeName);
            if (type == null || !typeof(IDeviceService).IsAssignableFrom(type))
            {
                throw new ArgumentException("No device service named " + typeName, "typeName");
            }
            return (IDeviceService)Activator.CreateInstance(type);
        }
    }
}
