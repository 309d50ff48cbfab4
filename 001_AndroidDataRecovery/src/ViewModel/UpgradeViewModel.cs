/*
 * Drives an upgrade dialog. The check command asks the upgrade helper singleton for a newer
 * version on a background task, and its event callback sets Mode to None or New. The update
 * command downloads the installer, reports progress and speed, then launches the installer and
 * shuts the application down. Mode is the shared state: its setter maps each stage to which of the
 * OK, Upgrade and Stop buttons are shown. Progress arrives through delegates on the download
 * helper and is copied into bindable properties, while a separate polling task derives a
 * per-second speed from changes in DownloadSize.
 */
using Android_Data_Recovery.Helper;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Peldabex.UI.Command;
using Peldabex.Util;
using Peldabex.Util.NetUtils;
using log4net;

namespace Android_Data_Recovery.ViewModel
{
    public class UpgradeViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned only inside the download-completed callback, to a file in the TEMP folder named
        /// after the last segment of the download URL; InstallCommand reads it.
        /// </summary>
        private FileInfo localFile;
        private string currentVersion;
        public string CurrentVersion
        {
            get { return currentVersion; }
            set {
                currentVersion = value;
                RaisePropertyChanged("CurrentVersion");
            }
        }
        private string newVersion;
        public string NewVersion
        {
            get { return newVersion; }
            set
            {
                newVersion = value;
                RaisePropertyChanged("NewVersion");
            }
        }
        private string buildTime;
        public string BuildTime
        {
            get { return buildTime; }
            set
            {
                buildTime = value;
                RaisePropertyChanged("BuildTime");
            }
        }
        private string[] newVersionInfo;
        public string[] NewVersionInfo
        {
            get { return newVersionInfo; }
            set
            {
                newVersionInfo = value;
                RaisePropertyChanged("NewVersionInfo");
            }
        }
        private double downloadProgress;
        public double DownloadProgress
        {
            get
            {
                // Values of 99 or more are shown as 100, so a download that ends just short of its
                // total still displays as complete; below that the value is rounded to two
                // decimals, e.g. 42.3456 becomes 42.35.
                if (downloadProgress >= 99)
                    return 100;
                return Math.Round(downloadProgress,2);
            }
            set
            {
                downloadProgress = value;
                RaisePropertyChanged("DownloadProgress");
            }
        }
        private double downloadSize;
        public double DownloadSize
        {
            get { return downloadSize; }
            set
            {
                downloadSize = value;
                RaisePropertyChanged("DownloadSize");
            }
        }
        private double totalSize;
        public double TotalSize
        {
            get { return totalSize; }
            set
            {
                totalSize = value;
                RaisePropertyChanged("TotalSize");
            }
        }
        /// <summary>
        /// Change in DownloadSize between two passes of the sampler loop started by UpdateCommand,
        /// which runs about one second apart.
        /// </summary>
        private long downloadSpeed;
        public long DownloadSpeed
        {
            get { return downloadSpeed; }
            set
            {
                downloadSpeed = value;
                RaisePropertyChanged("DownloadSpeed");
            }
        }

        private UpgradeMode mode;
        public UpgradeMode Mode
        {
            get { return mode; }
            set
            {
                // Returning early on an unchanged value avoids rewriting the button flags and
                // raising notifications again for the same stage.
                if (mode == value)
                    return;
                mode = value;
                // In New, Download and Upgrade exactly one button flag is true; Checking and None
                // hide all three buttons.
                switch(mode)
                {
                    case UpgradeMode.Checking:
                        ShowOK=false;
                        ShowUpgrade = false;
                       ShowStop=false;
                        break;
                    case UpgradeMode.None:
                        ShowOK = false;
                        ShowUpgrade = false;
                        ShowStop=false;
                        break;
                    case UpgradeMode.New:
                        ShowOK=false;
                        ShowUpgrade = true;
                        ShowStop=false;
                        break;
                    case UpgradeMode.Download:
                        ShowOK = false;
                        ShowUpgrade = false;
                        ShowStop=true;
                        break;
                    case UpgradeMode.Upgrade:
                        ShowOK = true;
                        ShowUpgrade = false;
                        ShowStop=false;
                        break;
                }
                RaisePropertyChanged("Mode");

            }
        }

        private bool showOK;
        public bool ShowOK
        {
            get { return showOK; }
            set
            {
                showOK = value;
                RaisePropertyChanged("ShowOK");
            }
        }
        private bool showUpgrade;
        public bool ShowUpgrade
        {
            get { return showUpgrade; }
            set
            {
                showUpgrade = value;
                RaisePropertyChanged("ShowUpgrade");
            }
        }
        private bool showStop;
        public bool ShowStop
        {
            get { return showStop; }
            set
            {
                showStop = value;
                RaisePropertyChanged("ShowStop");
            }
        }

        /// <summary>
        /// Every command getter in this class builds a new RelayCommand on each read.
        /// </summary>
        public RelayCommand CheckCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Mode = UpgradeMode.Checking;
                    CurrentVersion = Managers.VersionManager.GetInstance().CurrentVersion.Version;
                    // Removing the handler before adding it keeps one subscription, so repeated
                    // checks don't run the handler several times per event.
                    Android_Data_Recovery.Helper.UpgradeHelper.GetInstance().NewVersionEvent -= UpgradeViewModel_NewVersionEvent;
                    Android_Data_Recovery.Helper.UpgradeHelper.GetInstance().NewVersionEvent += UpgradeViewModel_NewVersionEvent;
                    // The check runs off the UI thread, and its result comes back only through
                    // NewVersionEvent.
                    Task.Factory.StartNew(() => Android_Data_Recovery.Helper.UpgradeHelper.GetInstance().CheckNewVersion());
                });
            }
        }

        /// <summary>
        /// A null argument means no newer build was reported, so Mode becomes None; otherwise the
        /// build time is formatted with culture identifier 1033 and the feature list is copied into
        /// an array for binding.
        /// </summary>
        private void UpgradeViewModel_NewVersionEvent(object sender,Helper.Version args)
        {
            if (args == null)
            {
                Mode = UpgradeMode.None;
            }
            else
            {
                Mode = UpgradeMode.New;
                BuildTime = Peldabex.Util.Common.GetParticularLanguageDateTimeString(new System.Globalization.CultureInfo(1033),args.BuildTime);
                NewVersion = args.BuildNumber;
                NewVersionInfo = args.Features.ToArray();
            }
        }

        public RelayCommand SkipCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Android_Data_Recovery.Helper.UpgradeHelper.GetInstance().SkipVersion();
                });
            }
        }
        public RelayCommand RemindCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                   
                });
            }
        }
        /// <summary>
        /// Built once per view model from the DownloadURL entry; every UpdateCommand execution
        /// reuses it and replaces its callbacks.
        /// </summary>
        Peldabex.Util.UpgradeHelper helper = new Peldabex.Util.UpgradeHelper(LanguageHelper.GetInstance().GetUrl("DownloadURL"));
        /// <summary>
        /// Keeps the completed callback from launching the installer and requesting shutdown more
        /// than once, even if completion is reported again.
        /// </summary>
        private bool isHaveInstall = false;
        public RelayCommand UpdateCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Mode = UpgradeMode.Download;
                    helper.DownloadCompletedHandle = new Action<DownloadCompletedEventArgs>((DownloadCompletedEventArgs arg) =>
                    {
                        localFile = new FileInfo(Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Path.GetFileName(LanguageHelper.GetInstance().GetUrl("DownloadURL"))));
                        if (!isHaveInstall)
                        {
                            isHaveInstall = true;
                            Process.Start(localFile.FullName);
                            // Shutdown is queued through the dispatcher helper so that it runs on
                            // the UI thread, whichever thread delivers the completion callback.
                            Peldabex.Util.Helper.DispatcherHelper.CheckBeginInvokeOnUI(() => System.Windows.Application.Current.Shutdown());
                        }
                    });
                    helper.DownloadProgressHandle = new Action<long, long, long>((long download, long total, long speed) =>
                    {
                        DownloadSize = download;
                        TotalSize = total;
                        // Percentage from the reported counts, e.g. 512 of 2048 gives 25; a total
                        // of 0 gives NaN or infinity rather than an exception, and the
                        // DownloadProgress getter then rounds the value or shows it as 100.
                        DownloadProgress = Convert.ToDouble(download) / Convert.ToDouble(total) * 100;
                    });
                    // Speed sampler: each second it stores the DownloadSize delta as
                    // DownloadSpeed. It returns only when more than 98 percent of TotalSize has
                    // arrived while Mode is still Download, e.g. with a total of 1000 it stops
                    // once DownloadSize passes 980.
                    Task.Factory.StartNew(()=>
                    {
                        double oldSize = DownloadSize;
                        while(true)
                        {
                            if (DownloadSize > TotalSize*98 / 100 && DownloadSize > 0 && Mode == UpgradeMode.Download)
                                return;
                            DownloadSpeed =(long)( DownloadSize - oldSize);
                            oldSize = DownloadSize;
                            Thread.Sleep(1000);
                        }
                    });
                    // Called last, so both callbacks and the sampler are already in place when the
                    // download begins.
                    helper.BeginDownload();
                });
            }
        }

        public RelayCommand InstallCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                   // Opens the installer path recorded by the completion callback, only if that
                   // file is present.
                   if (localFile.Exists)
                   {
                       Process.Start(localFile.FullName);
                   }
                });
            }
        }

        public RelayCommand StopCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Pauses the shared helper; Mode is left unchanged, so the Stop button stays
                    // visible.
                    helper.Pause();
                });
            }
        }
    }
}
