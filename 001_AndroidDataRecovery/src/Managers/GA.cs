/*
 * Holds two nested enums with no other members: one lists the event categories and the other lists
 * the event actions.
 */
namespace Android_Data_Recovery
{
    /// <summary>
    /// Names of the usage events. WebLogService sends each member's name as text, so a renamed
    /// member (spelling included) changes what is reported.
    /// </summary>
    public static class GA
    {
        /// <summary>
        /// Each category is reported by its member name, so the four names here are the only
        /// category texts.
        /// </summary>
        public enum Category
        {
            CrashRate,
            PC,
            OperationProcess,
            Device
        }

        /// <summary>
        /// Similar members such as DeviceModel and DeviceModel001 are separate names, so each one
        /// reports under its own text.
        /// </summary>
        public enum Action
        {
            BackupComplete,
            BegainScan,
            ClickAdvancedRoot,
            ClickEnterUSBPage,
            ClickNext,
            ClickRecover,
            ClickStop,
            ClickSuspended,
            Close,
            DeviceBrand,
            DeviceHasRoot,
            DeviceHasRootModel,
            DeviceHasRootModel001,
            DeviceHasRootVersion,
            DeviceModel,
            DeviceModel001,
            DeviceVersion,
            FreeTriaLimit1,
            FreeTriaLimit2,
            InstallAndroidSucess,
            Limit1_Buy,
            Limit1_Register,
            Limit2_Buy,
            Limit2_Register,
            PCRecognizeDevice,
            RootWarn,
            ScanDeletedDataComplete,
            SelectDataType,
            SelectDataType01,
            SelectDataTypePage,
            ShowDataComplete,
            Start,
            SysLanguage,
            SysOS,
            UnRecognizeDevice
        }
    }
}
