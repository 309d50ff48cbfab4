/*
 * Starts the WPF application and reports its lifecycle. On startup it sets up a crash-dump
 * callback, keeps a single running instance, sets analytics parameters from the version and login
 * state, loads helpers, languages and config, and sends PC info once. On exit it reports closing
 * and force-kills adb, and dispatcher exceptions can be appended to a local log.
 */
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.View;
using Android_Data_Recovery.ViewModel;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Peldabex.UI.Controls;
using Peldabex.UI.Navigation;
using Peldabex.Util;
using Peldabex.Util.Helper;
using WebLogWrapper;

namespace Android_Data_Recovery
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Current_DispatcherUnhandledException(
            object sender,
            System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Any failure while logging is swallowed, so the handler never throws; "./" resolves
            // against the working directory, not the install folder.
            try
            {
                //记录到文件
                StreamWriter Writer = new StreamWriter("./Exception.log", true);
                Writer.WriteLine(e.Exception.ToString());
                Writer.Close();
            }
            catch
            { }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            //app退出时，上报此次操作。
            WebLogService.GetInstance().GAReport(GA.Category.CrashRate, GA.Action.Close, "");
            WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_EXIT);
            Thread.Sleep(500);
            string output;
            string error;

            // /F forces termination and /T also ends child processes of every process named
            // adb.exe; output and errors are only echoed to the console.
            CommonHelper.CallCmd("TASKKILL /F /IM adb.exe /T", out output, out error);
            Console.WriteLine("=====Output:" + output);
            Console.WriteLine("=====Error:" + error);

        }
        protected override void OnStartup(StartupEventArgs e)
        {
             
            // Sets log.dmp in the base directory as the dump target, and the callback passes the
            // same path to the report updater; each call allocates its own unmanaged string.
            ErrorDumpDll.SetdumpCall(Marshal.StringToCoTaskMemAuto(AppDomain.CurrentDomain.BaseDirectory+"log.dmp"),
                                                                                      () =>
                                                                                      {
                                                                                          ErrorDumpDll.UpdataReportFile(Marshal.StringToCoTaskMemAuto(AppDomain.CurrentDomain.BaseDirectory + "log.dmp"));              
                                                                                      });
            var current = MultProcessUtil.RunningInstance();
            // A first argument of "Restart" skips the single-instance check, so a relaunched copy
            // starts even while the old process exists.
            if(current != null && !(e.Args != null && e.Args.Length > 0 && e.Args[0] == "Restart"))
            {
                // If the running instance is handled, this process quits; otherwise that process
                // is killed and startup continues.
                if (MultProcessUtil.HandleRunningInstance(current))

                {
                    Environment.Exit(0);
                    return;
                }
                else
                {
                    current.Kill();
                }
            }

            string Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string isonline = UserManager.GetInstance().IsCurrentUserEffective() ? "1" : "0";
            string para = string.Format("&cd1={0}&cd2={1}", Version.Substring(0, Version.LastIndexOf('.')), isonline);
            WebLogService.GetInstance().SetWeblogPara("UA-XXXXXXXXX-X", "UltDate for Android", Version,para);

            //初始化窗口
            DispatcherHelper.Initialize();

            //初始化日志信息配置
            LogHelper.SetConfig();

            //加载多语言资源文件
            LanguageHelper.GetInstance().LoadLanguageFile(AppDomain.CurrentDomain.BaseDirectory+"Languages");
            ConfigManager.GetInstance().ReadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
            // PC info is reported only while PCInfo is 0, then the PC config is written back, so
            // config.xml must be read first.
            if(ConfigManager.GetInstance().AppConfig.PCInfo == 0)
            {
                SendPCInfo();
                ConfigManager.GetInstance().WritePCConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
            }
            // The start report runs on a worker task so startup does not wait for it.
            Task.Factory.StartNew(
                        () =>
                        {
                            WebLogService.GetInstance().GAReport(GA.Category.CrashRate, GA.Action.Start, "");
                        }
                        );
            WebLogManger.WriteWebLog(UserOperation.USER_OPERATION_STARTUP);

            LogHelper.WriteLog("client start up.");
        }

        /// <summary>
        /// Sends the system language, then the OS, as two events under the PC category.
        /// </summary>
        protected void SendPCInfo()
        {
            string os = WebLogService.GetInstance().GetSysInfo();
            string language = WebLogService.GetInstance().GetSysLanguage();
            WebLogService.GetInstance().GAReport(GA.Category.PC, GA.Action.SysLanguage, language);
            WebLogService.GetInstance().GAReport(GA.Category.PC, GA.Action.SysOS, os);
        }
    }
}
