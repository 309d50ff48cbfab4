namespace Android_Data_Recovery
{
    using Android_Data_Recovery.Dialogs;
    using Android_Data_Recovery.Helper;
    using Android_Data_Recovery.Managers;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Peldabex.UI.Command;
    using Peldabex.Util;
    using Peldabex.Util.Helper;
    using WebLogWrapper;

    public partial class App : Application
    {
        /// <summary>
        /// Last-chance log for exceptions on the UI thread: each one is appended to Exception.log
        /// in the working directory. e.Handled is never set, so WPF still treats the exception as
        /// unhandled.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Any failure while writing the log is swallowed, so this handler never throws.
            try
            {
                StreamWriter writeLog = new StreamWriter("./Exception.log", true);                
                writeLog.WriteLine(e.Exception.ToString());
                writeLog.Close();
            }
            catch
            {
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            WebLogManger.WriteWebLog(UserOperation.ClientExit);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
             // Registers log.dmp in the application directory as the dump path; the callback
             // passes the same path to UpdataReportFile.
             ErrorDumpDll.SetdumpCall(Marshal.StringToCoTaskMemAuto(AppDomain.CurrentDomain.BaseDirectory + "log.dmp"), new ErrorDumpDll.HandlerFun(() => {
                 IntPtr path = Marshal.StringToCoTaskMemAuto(AppDomain.CurrentDomain.BaseDirectory + "log.dmp");

                 ErrorDumpDll.UpdataReportFile(path);
            }));

            Process hasRunningProcess = MultProcessUtil.RunningInstance();
            // A first argument of "Restart" skips the single-instance check.
            if (null != hasRunningProcess && !(e.Args != null && e.Args.Length > 0 && e.Args[0].Equals("Restart")))
            {
                
                // If HandleRunningInstance returns true, this instance exits; otherwise the other
                // process is killed and startup continues.
                if (MultProcessUtil.HandleRunningInstance(hasRunningProcess))
                {
                    Environment.Exit(0);
                    return;
                }
                {
                    hasRunningProcess.Kill();
                }
            }

            DispatcherHelper.Initialize();
            LogHelper.SetConfig();
            // Languages and config.xml are resolved against the application directory, while
            // Exception.log uses the working directory.
            LanguageHelper.GetInstance().LoadLanguageFile(AppDomain.CurrentDomain.BaseDirectory + @"Languages");
            ConfigManager.GetInstance().ReadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
            WebLogManger.WriteWebLog(UserOperation.ClientStart);

            LogHelper.WriteLog("client start up.");
        }
    }
}
