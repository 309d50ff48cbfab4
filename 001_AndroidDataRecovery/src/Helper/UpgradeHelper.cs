/*
 * Checks an online version feed for builds newer than the installed one and reports the result
 * through NewVersionEvent. A singleton keeps the last parsed feed, which SkipVersion later uses to
 * mark its newest build as skipped. CheckNewVersion runs synchronously. It raises the event with a
 * merged Version when an update exists that the user has not skipped, and with null when there is
 * none or any step fails. CompareBuild orders build strings numerically where it can.
 */
using FileReportWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Peldabex.Util;
using Peldabex.Util.Helper;
using Android_Data_Recovery.Managers;

namespace Android_Data_Recovery.Helper
{
    /// <summary>
    /// Raised with the newest build's details, or with null when there is nothing new.
    /// </summary>
    public delegate void NewVersionEventHandle(object sender, Version args);

    public class UpgradeHelper
    {
        private static UpgradeHelper instance;
        /// <summary>
        /// SkipVersion reads the last entry of this list, so it relies on an earlier
        /// CheckNewVersion having loaded a feed.
        /// </summary>
        private Versions versionList = new Versions();

        private static readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking creates a single shared instance even when the first calls arrive
        /// on several threads.
        /// </summary>
        public static UpgradeHelper GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new UpgradeHelper();
                    }
                }
            }
            return instance;
        }

        private UpgradeHelper()
        {

        }

        public event NewVersionEventHandle NewVersionEvent;

        //检查是否有新版本
        public void CheckNewVersion()
        {
            try
            {
                // The request blocks the calling thread for up to 5 seconds before timing out. A
                // timeout lands in the outer catch and is reported as null.
                var request = (HttpWebRequest)WebRequest.Create(LanguageHelper.GetInstance().GetUrl("VersionURL"));
                request.Timeout = 5000;
                var response = request.GetResponse();
                using (var responseStream = response.GetResponseStream())
                {
                    try
                    {
                        versionList = XmlParser.Deserialize<Versions>(responseStream);
                        // The feed's last entry is treated as its newest build, so the feed must
                        // list builds in ascending order.
                        var buildNumber = versionList.VersionList.Last().BuildNumber;
                        // A positive result means the feed's newest build is above the installed
                        // one.
                        if (CompareBuild(buildNumber, VersionManager.GetInstance().CurrentVersion.Version) > 0)//有最新可用版本
                        {
                            // The newest build must also be above the skipped build. A user who
                            // skipped 2.0 is not notified again until a later build appears.
                            if (CompareBuild(buildNumber, VersionManager.GetInstance().CurrentVersion.SkipVersion) > 0)//本次版本不是用户选定的可跳过版本
                            {
                                if (NewVersionEvent != null)
                                {
                                    var newVersion = new Version {
                                        BuildNumber = versionList.VersionList.Last().BuildNumber,
                                        BuildTime = versionList.VersionList.Last().BuildTime,
                                        Features = new List<string>()
                                    };
                                    // Features are merged from every listed build above the
                                    // installed one. For example, with 1.2 installed and a feed of
                                    // 1.1, 1.3 and 1.4, the result is build 1.4 with the features
                                    // of 1.3 and 1.4.
                                    var newerVersions = versionList.VersionList.FindAll(p => CompareBuild(p.BuildNumber, VersionManager.GetInstance().CurrentVersion.Version) > 0);
                                    newerVersions.ForEach(item =>
                                    {
                                        newVersion.Features.AddRange(item.Features);
                                    });
                                    // The sender is the singleton instance, not the caller.
                                    NewVersionEvent.Invoke(instance, newVersion);
                                }
                            }
                            else
                            {
                                if (NewVersionEvent != null)
                                {
                                    NewVersionEvent.Invoke(instance, null);
                                }
                            }
                        }
                        else
                        {
                            if (NewVersionEvent != null)
                            {
                                NewVersionEvent.Invoke(instance, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A malformed feed, or an empty list that makes Last throw, is reported as
                        // "nothing new" rather than as an error.
                        NewVersionEvent?.Invoke(instance, null);
                    }
                }
            }
            catch (Exception ex)
            {
                NewVersionEvent?.Invoke(instance, null);
            }
        }

        /// <summary>
        /// Compares build numbers part by part as numbers, so "1.10" is above "1.9". A value that
        /// is not a version number is compared as text.
        /// </summary>
        public static int CompareBuild(string left, string right)
        {
            System.Version leftVersion, rightVersion;
            if (System.Version.TryParse(left, out leftVersion) && System.Version.TryParse(right, out rightVersion))
            {
                return leftVersion.CompareTo(rightVersion);
            }
            // Ordinal text comparison is the fallback when either side fails to parse. Under it,
            // null sorts before any string.
            return string.CompareOrdinal(left, right);
        }

        public void SkipVersion()
        {
            // The newest build in the last loaded feed is stored as the skipped version.
            VersionManager.GetInstance().SkipVersion(versionList.VersionList.Last().BuildNumber);
        }
    }
}
