/*
 * Defines the handler signature and argument type for reporting APK install progress as a single
 * double value.
 */
using System;
using System.Data.SQLite;
using Android_Data_Recovery.ViewModel;
using DeviceService;

namespace Android_Data_Recovery.Managers
{
    public delegate void InstallApkProgressChangeEventHandle(object sender, InstallApkProgressChangeArgs args);

    public class InstallApkProgressChangeArgs : EventArgs
    {
        public double ProgressValue
        {
            get;
            set;
        }
    }
}
