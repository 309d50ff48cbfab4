/*
 * Defines the handler signature for device mode changes and its argument type. The argument
 * carries the device's DeviceState, which the constructor sets.
 */
using System;
using DeviceService;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// The sender is the device's DeviceInfo.
    /// </summary>
    public delegate void ModeChangeEventHandler(object sender, DeviceModeEventArg arg);

    public class DeviceModeEventArg : EventArgs
    {
        public DeviceState State
        {
            get;
            set;
        }
        public DeviceModeEventArg(DeviceState state)
        {
            State = state;
        }
    }
}
