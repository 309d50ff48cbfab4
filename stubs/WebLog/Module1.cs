// Stand-in for the native web-log and file-report DLL (its global functions, which the wrappers
// reach as Module1). Nothing is sent anywhere: every report is written as one line to a plain
// text file beside the program (AppDomain.CurrentDomain.BaseDirectory), local time first, then
// the fields separated by tabs, and every call answers 0 (success).
//   weblog.txt       one line per usage event (IWebLog.GAReport)
//   usagelog.txt     one line per usage record (IWebLog.WebLog)
//   reportfile.txt   one line per reported file (ReportFile), with the ID it was given
//   weblog_user.txt  the user's GUID and ID (IWebLog.Init), one per line, kept between runs
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FileReportWrapper
{
    public static unsafe class Module1
    {
        // Held around every file write: reports arrive from more than one thread.
        internal static readonly object FileLock = new object();

        public static IWebLog* CreateExportObj()
        {
            IWebLog* pWebLog = (IWebLog*)Marshal.AllocHGlobal(sizeof(IWebLog));
            *pWebLog = new IWebLog();
            return pWebLog;
        }

        public static void DestroyExportObj(IWebLog* pWebLog)
        {
            Marshal.FreeHGlobal((IntPtr)pWebLog);
        }

        /// <summary>
        /// Frees memory this library handed out, such as a file ID. A null pointer is ignored.
        /// </summary>
        public static void delete(void* p, int size)
        {
            if (p != null)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }

        /// <summary>
        /// Records the file and gives it a new ID, returned as an ANSI string that the caller
        /// frees with delete. Returns -1 and a null ID when no file exists at filePath.
        /// </summary>
        public static int ReportFile(string fileName, string filePath, string fileDesc, string fileMD5, string langCode, string reportType, string version, out sbyte* fileID)
        {
            fileID = null;
            if (!File.Exists(filePath))
            {
                return -1;
            }
            string id = Guid.NewGuid().ToString("N");
            Append("reportfile.txt", "id=" + id, "type=" + reportType, "name=" + fileName, "path=" + filePath,
                "size=" + new FileInfo(filePath).Length, "desc=" + fileDesc, "md5=" + fileMD5, "lang=" + langCode, "version=" + version);
            fileID = (sbyte*)Marshal.StringToHGlobalAnsi(id);
            return 0;
        }

        internal static void Append(string fileName, params string[] fields)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + string.Join("\t", fields) + Environment.NewLine;
            lock (FileLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), line);
            }
        }
    }
}
