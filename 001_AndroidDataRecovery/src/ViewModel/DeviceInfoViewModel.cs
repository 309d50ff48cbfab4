/*
 * Keeps four bindable strings about the connected phone in step with DeviceManager. The
 * constructor fills them once if a phone is already connected, and then a handler on
 * DeviceModePropertyChanged fills them again on each later connection. The handler posts its work
 * to the UI thread, so bound controls get their change notifications on the thread that owns them.
 * Both paths go through SetDeviceInfo.
 */
using Android_Data_Recovery.Managers;
using DeviceService;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Model, maker, system version and serial number of the connected phone, taken from
    /// DeviceManager's current device and refreshed each time the phone reports Connected.
    /// </summary>
    public class DeviceInfoViewModel : ViewModelBase
    {
        private string deviceName;
        private string deviceType;
        private string deviceVersion;
        private string deviceNumber;

        public DeviceInfoViewModel()
        {
            // Without this check, a view model created after the phone connected would show empty
            // fields until the next Connected event.
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Connected)
            {
                SetDeviceInfo(DeviceManager.GetInstance().CurrentDevice.Info);
            }

            // The sender is the new DeviceInfo; other states leave the last values shown.
            DeviceManager.GetInstance().DeviceModePropertyChanged += (object p, DeviceModeEventArg q) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (p != null && q.State == DeviceState.Connected)
                    {
                        SetDeviceInfo((p as Android_Data_Recovery.Managers.DeviceInfo).Info);
                    }
                });
            };
        }

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is the same.
        /// The string passed must match the property name, or bound controls will not update.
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

        public string DeviceType
        {
            get { return deviceType; }
            set
            {
                deviceType = value;
                RaisePropertyChanged("DeviceType");
            }
        }

        public string DeviceVersion
        {
            get { return deviceVersion; }
            set
            {
                deviceVersion = value;
                RaisePropertyChanged("DeviceVersion");
            }
        }

        public string DeviceNumber
        {
            get { return deviceNumber; }
            set
            {
                deviceNumber = value;
                RaisePropertyChanged("DeviceNumber");
            }
        }

        private void SetDeviceInfo(DeviceInfoWrapper info)
        {
            // A null wrapper leaves all four properties at their previous values rather than
            // clearing them.
            if (info == null)
            {
                return;
            }
            // DeviceName takes the product model and DeviceType takes the manufacturer, so the
            // property names do not match their sources.
            DeviceName = info.ProductModel;
            DeviceType = info.Manufacture;
            DeviceVersion = info.SysVersion;
            DeviceNumber = info.SerialNumber;
        }
    }
}
