/*
 * Runs one shell command line through cmd.exe with no window. It captures what the command writes
 * to standard output and standard error as two strings, then waits for it to exit. A lazily
 * created singleton accessor is also provided, though the class has no instance members.
 */
using System.Diagnostics;

namespace Android_Data_Recovery.Helper
{
    class CommonHelper
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// 单例
        /// </summary>
        private static CommonHelper Instance;

        /// <summary>
        /// 得到静态对象
        /// </summary>
        /// <returns></returns>
        public static CommonHelper GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null)
                    {
                        Instance = new CommonHelper();
                    }                    
                }
            }

            return Instance;
        }

        public static int CallCmd(string strCmd, out string strOutput, out string strError)
        {
            strOutput = "";
            strError = "";
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                // The /C switch makes cmd run the text and then terminate. strCmd is appended as
                // is, so cmd itself parses any quoting and operators inside it.
                p.StartInfo.Arguments = "/C " + strCmd;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.Start();

                // The error stream is read alongside the output, so a command that fills one pipe
                // while the other is still open cannot block.
                var error = p.StandardError.ReadToEndAsync();
                strOutput = p.StandardOutput.ReadToEnd();
                strError = error.Result;
                p.WaitForExit();
            }

            // The process exit code is never read, so the result is 0 whatever the command did.
            // Callers can only judge success from strOutput and strError.
            return 0;
        }
    }
}
