// Stand-in for the recovery engine's event types: the scan steps and the data of the events that
// DataRecover raises.
using System;
using DeviceService;

namespace DataRecoverFunction
{
    public enum SCAN_STEP
    {
        /// <summary>No scan since the last InitScanStep.</summary>
        SCAN_NONE,
        /// <summary>Contacts, call log, messages, WhatsApp, photos, videos, music, documents.</summary>
        SCAN_REACT,
        /// <summary>The search for deleted files (FindElectronicsFiles); stays until InitScanStep.</summary>
        SCAN_DEEP,
    }

    public class ScanProgressChangeArgs : EventArgs
    {
        /// <summary>0 to 100, of the deleted-file search.</summary>
        public double ProgressValue { get; set; }
    }

    public class ScanItemCountChangeArgs : EventArgs
    {
        public ScanType ItemType { get; set; }
        /// <summary>How many items of ItemType have been found so far in this scan.</summary>
        public int ItemCount { get; set; }
        /// <summary>The item just found is a deleted one.</summary>
        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// Raised when the deleted-file search starts; its progress is then read with ScanProgress.
    /// </summary>
    public class ScanRemainedTimeChangeArgs : EventArgs
    {
    }

    public class RecoverTypeChangeArgs : EventArgs
    {
        /// <summary>The type of the items being recovered now.</summary>
        public ScanType ItemType { get; set; }
    }

    public class RecoverProgressChangeArgs : EventArgs
    {
        /// <summary>0 to 100; 100 is raised once, when everything is written.</summary>
        public double ProgressValue { get; set; }
    }

    public delegate void ScanProgressChangeEventHandle(object sender, ScanProgressChangeArgs args);

    public delegate void ScanItemCountChangeEventHandle(object sender, ScanItemCountChangeArgs args);

    public delegate void ScanCompletedEventHandle(object sender, EventArgs args);

    public delegate void ScanRemainedTimeChangeEventHandle(object sender, ScanRemainedTimeChangeArgs args);

    public delegate void RecoverTypeChangeEventHandle(object sender, RecoverTypeChangeArgs args);

    public delegate void RecoverProgressChangeEventHandle(object sender, RecoverProgressChangeArgs args);
}
