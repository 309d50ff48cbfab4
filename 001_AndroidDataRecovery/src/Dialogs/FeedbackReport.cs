using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WebLogWrapper;
using Peldabex.Util.NetUtils;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Sends what FeedbackDialog collected through the web-log library's file reporter. Holds no
    /// WPF type, so the dialog runs it on a pool thread.
    /// </summary>
    public static class FeedbackReport
    {
        /// <summary>
        /// Reports the message (e-mail and content, written to a temporary text file) and the
        /// chosen attachments, Exception.log and AndroidDataRecovery.db from directory. Returns 0
        /// when every file was reported, else the last failure (-1 for a missing file). Failed
        /// files are tried again up to three times while the network is up.
        /// </summary>
        public static int Send(string email, string content, bool attachLog, bool attachDB, string directory)
        {
            var reportFileList = new List<FileReportWrapper.FileReportWrapper>();
            reportFileList.Clear();

            // 反馈内容: the e-mail and content go as a text file of their own, removed after sending.
            string messagePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "_Feedback.txt");
            File.WriteAllText(messagePath, "Email: " + email + Environment.NewLine + content, Encoding.UTF8);
            var messageFile = new FileReportWrapper.FileReportWrapper();
            messageFile.FilePath = messagePath;
            messageFile.FileDesc = string.Empty;
            messageFile.FileMD5 = string.Empty;
            messageFile.FileName = Path.GetFileName(messagePath);
            messageFile.LangCode = string.Empty;
            messageFile.Version = string.Empty;
            messageFile.ReportType = "102";
            reportFileList.Add(messageFile);

            if (attachLog) // 添加log内容
            {
                FileReportWrapper.FileReportWrapper reportFile = null;
                var uniqueStr = CWebLogWrapper.GetInstance().GetUserGuid(); // 这样是为了将文件名改一下，防止重名，当前的Log日志中，可能本身已经有GUID为名的日志文件了
                if (string.IsNullOrEmpty(uniqueStr))
                {
                    uniqueStr = Guid.NewGuid().ToString();
                }
                reportFile = new FileReportWrapper.FileReportWrapper();
                reportFile.FilePath = Path.Combine(directory, "Exception.log");
                reportFile.FileDesc = string.Empty;
                reportFile.FileMD5 = string.Empty;
                reportFile.FileName = uniqueStr + "_Exception.log";
                reportFile.LangCode = string.Empty;
                reportFile.Version = string.Empty;
                reportFile.ReportType = "102";
                reportFileList.Add(reportFile);
            }

            if (attachDB) // 添加数据库内容
            {
                FileReportWrapper.FileReportWrapper reportFile = null;
                var uniqueStr = CWebLogWrapper.GetInstance().GetUserGuid(); // 这样是为了将文件名改一下，防止重名，当前的Log日志中，可能本身已经有GUID为名的日志文件了
                if (string.IsNullOrEmpty(uniqueStr))
                {
                    uniqueStr = Guid.NewGuid().ToString();
                }
                reportFile = new FileReportWrapper.FileReportWrapper();
                reportFile.FilePath = Path.Combine(directory, "AndroidDataRecovery.db");
                reportFile.FileDesc = string.Empty;
                reportFile.FileMD5 = string.Empty;
                reportFile.FileName = uniqueStr + "_AndroidDataRecovery.db";
                reportFile.LangCode = string.Empty;
                reportFile.Version = string.Empty;
                reportFile.ReportType = "102";
                reportFileList.Add(reportFile);
            }

            try
            {
                int res = ReportFiles(reportFileList);
                if (res != 0)
                {
                    // 如果网络可用，则进行重试。重试3次
                    // At most three more attempts, each for the files still unsent; the loop
                    // stops at the first attempt that returns 0 or when the network goes down.
                    for (var i = 0; i < 3 && NetworkStatus.IsAvailable; i++)
                    {
                        var retryResult = ReportFiles(reportFileList);
                        if (retryResult == 0)
                        {
                            res = 0;
                            break;
                        }
                    }
                }
                return res;
            }
            finally
            {
                File.Delete(messagePath);
            }
        }

        /// <summary>
        /// Reports each file in the list and removes the ones that went through, so a retry sends
        /// only the rest. Returns 0 when all went through, else the last failure.
        /// </summary>
        private static int ReportFiles(List<FileReportWrapper.FileReportWrapper> reportFileList)
        {
            int res = 0;
            foreach (var reportFile in reportFileList.ToArray())
            {
                string fileID = string.Empty;
                int result = CWebLogWrapper.GetInstance().ReportFile(reportFile.FileName, reportFile.FilePath, ref fileID);
                if (result == 0)
                {
                    reportFileList.Remove(reportFile);
                }
                else
                {
                    res = result;
                }
            }
            return res;
        }
    }
}
