/*
 * Loads the product's version, identifiers, registration masks and links from the
 * AndroidDataRecovery.db SQLite file beside the executable into one VersionInfo on the first
 * GetInstance call. The Version table supplies the scalar fields from its first row. RegMask and
 * LinkTable become dictionaries keyed by name. SkipVersion updates the skipped version both in
 * memory and in the Version table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Peldabex.Util.SQLite;
using System.Xml.Serialization;
using WebLogWrapper;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// 软件版本信息
    /// </summary>
    public class VersionInfo
    {
        public string SoftName { get; set; }
        public string VersionName { get; set; }
        public string Version { get; set; }
        public string BuildTime { get; set; }
        public int ProductID { get; set; }
        public int SiteID { get; set; }
        /// <summary>
        /// Name-to-mask pairs from RegMask; null when loading failed before that query.
        /// </summary>
        public Dictionary<string, string> RegisterMasks { get; set; }
        public int LimitRegisterCount { get; set; }
        public int ActivityID { get; set; }
        public int VersionID { get; set; }
        public string SkipVersion { get; set; }
        /// <summary>
        /// Name-to-url pairs from LinkTable, which is loaded last, so this stays null after any
        /// earlier load failure.
        /// </summary>
        public Dictionary<string, string> Links { get; set; }
    }

    /// <summary>
    /// 用版本管理器加载当前软件的信息。进行版本比较等功能。
    /// </summary>
    public class VersionManager
    {
        private static VersionManager instance;

        private static readonly object _lock = new object();

        /// <summary>
        /// Set to a new VersionInfo before any database access, so it is not null after
        /// construction even when loading fails.
        /// </summary>
        public VersionInfo CurrentVersion { get; set; }


        /// <summary>
        /// 得到单例
        /// </summary>
        /// <returns></returns>
        public static VersionManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new VersionManager();
                    }
                }
            }
            return instance;
        }


        public void SkipVersion(string version)
        {
            // The in-memory value changes before the database write, so it holds even when the
            // write fails.
            CurrentVersion.SkipVersion = version;
            // Resolved from the base directory; this is the same file the constructor reads.
            string versioinDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AndroidDataRecovery.db");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source = " + versioinDb))
            {
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    conn.Open();

                    command.Connection = conn;
                    SQLiteHelper helper = new SQLiteHelper(command);

                    try
                    {
                        // No WHERE clause, so every Version row gets the new value; the
                        // constructor reads only the first row.
                        command.CommandText = "UPDATE Version SET skipVersion = @skipVersion";
                        command.Parameters.AddWithValue("@skipVersion", version);
                        command.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Reads only the first Version row; an empty table throws at Rows[0]. The text columns
        /// must hold strings; the ID columns are converted from whatever integer type the provider
        /// returns. Every failure is caught below and leaves the later fields unset.
        /// </summary>
        private VersionManager()
        {
            CurrentVersion = new VersionInfo();
          
            string versioinDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AndroidDataRecovery.db");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source = " + versioinDb))
            {
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    // Opening happens outside the try, so a failure to open escapes the
                    // constructor and GetInstance.
                    conn.Open();

                    command.Connection = conn;
                    SQLiteHelper helper = new SQLiteHelper(command);
                    
                    try
                    {
                        DataTable dt = helper.Select("SELECT * FROM Version");

                        CurrentVersion.SoftName = (string)dt.Rows[0]["softName"];
                        CurrentVersion.Version = (string)dt.Rows[0]["version"];
                        CurrentVersion.VersionName = (string)dt.Rows[0]["versionName"];

                        // ToDictionary throws on a repeated name. That failure skips every
                        // assignment after it, including BuildTime and the IDs.
                        CurrentVersion.RegisterMasks = helper.Select("SELECT * FROM RegMask").AsEnumerable().ToDictionary(
                                v => v["name"].ToString(),
                                t=>t["mask"].ToString());

                        CurrentVersion.BuildTime = (string)dt.Rows[0]["buildTime"];
                        // A NULL ID throws InvalidCastException here, leaving the later IDs,
                        // SkipVersion and Links unset.
                        CurrentVersion.ProductID = Convert.ToInt32(dt.Rows[0]["productID"]);
                        CurrentVersion.SiteID = Convert.ToInt32(dt.Rows[0]["siteID"]);
                        CurrentVersion.ActivityID = Convert.ToInt32(dt.Rows[0]["activityID"]);
                        CurrentVersion.VersionID = Convert.ToInt32(dt.Rows[0]["versionID"]);
                        // Empty, not a failure, when no version was ever skipped (NULL).
                        CurrentVersion.SkipVersion = dt.Rows[0]["skipVersion"].ToString();
                       
                        // Same repeated-name rule as RegisterMasks. A NULL url becomes an empty
                        // string through ToString.
                        CurrentVersion.Links = helper.Select("SELECT * FROM LinkTable").AsEnumerable().
                            ToDictionary(v=>v["name"].ToString(),t=>t["url"].ToString());

                    }
                    catch
                    {

                    }
                    conn.Close();
                }
            }
        }
    }
}
