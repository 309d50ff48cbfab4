// Stand-in for the native web-log object (IWebLog*, made by Module1.CreateExportObj). It sends
// nothing: each usage event and usage record is written by Module1 to a file beside the program
// (the file names are listed at the top of Module1.cs), and every call answers 0 (success).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FileReportWrapper
{
    /// <summary>
    /// Lives in unmanaged memory, so it holds no fields; what it keeps is in files.
    /// </summary>
    public struct IWebLog
    {
        /// <summary>
        /// The GUID is made once and kept in weblog_user.txt; the ID names this Windows user on
        /// this machine (MD5 of machine and user name, in hex).
        /// </summary>
        public int Init(out string userGuid, out string userId)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weblog_user.txt");
            lock (Module1.FileLock)
            {
                string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                Guid guid;
                if (lines.Length < 2 || !Guid.TryParse(lines[0], out guid))
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                        lines = new string[] { Guid.NewGuid().ToString(), BitConverter.ToString(hash).Replace("-", string.Empty) };
                    }
                    File.WriteAllLines(path, lines);
                }
                userGuid = lines[0];
                userId = lines[1];
            }
            return 0;
        }

        public int GAReport(string id, string name, string version, string userGuid, string category, string action, string label, string dimension)
        {
            Module1.Append("weblog.txt", "id=" + id, "name=" + name, "version=" + version, "user=" + userGuid,
                "category=" + category, "action=" + action, "label=" + label, "dimension=" + dimension);
            return 0;
        }

        public int WebLog(int opId, int productId, int languageId, int siteId, string version, int activityId, int versionId, string email, string param)
        {
            Module1.Append("usagelog.txt", "op=" + opId, "product=" + productId, "language=" + languageId, "site=" + siteId,
                "version=" + version, "activity=" + activityId, "versionid=" + versionId, "email=" + email, "param=" + param);
            return 0;
        }
    }
}
