/*
 * Pairs a device's DeviceState with its DeviceInfoWrapper details in one mutable holder.
 */
using DeviceService;


namespace Android_Data_Recovery.Managers
{
    public class DeviceInfo
    {
        public DeviceState State
        {
            get;
            set;
        }

        public DeviceInfoWrapper Info
        {
            get;
            set;
        }
    }
}
