using System;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// One enum for every registration outcome. VerifyCode reports the licence states (Unknown to
    /// ScanTimesLimit); Register reports Success or one of the RegistrationState_ failures, both to
    /// its callback and through RegistrationStateChangeEvent.
    /// </summary>
    public enum RegistrationState
    {
        Unknown,
        Invalid,
        Trial,
        Registered,
        TrialTimeOut,
        DeviceNumberLimit,
        RecoveryTimesLimit,
        ScanTimesLimit,
        Success,
        RegistrationState_ReachTotalLimit,
        RegistrationState_NetWorkError,
        RegistrationState_RegisterFail
    }

    public delegate void RegistrationStateChangeEventHandle(object sender, RegistrationStateChangeEventArgs args);

    /// <summary>
    /// Event data carrying a RegistrationState, which the constructor sets.
    /// </summary>
    public class RegistrationStateChangeEventArgs : EventArgs
    {
        public RegistrationState State
        {
            get;
            private set;
        }

        public RegistrationStateChangeEventArgs(RegistrationState state)
        {
            State = state;
        }
    }
}
