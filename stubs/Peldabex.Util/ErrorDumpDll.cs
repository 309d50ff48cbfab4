// Stand-in for the native crash-dump DLL. Managed, no native calls: on an unhandled exception it
// writes a small text "dump" to the path it was given and calls the callback; UpdataReportFile
// records the report path in DumpReport.txt beside the program instead of sending anything.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Peldabex.Util
{
    public static class ErrorDumpDll
    {
        public delegate void HandlerFun();

        private static string dumpPath;
        private static HandlerFun handler;
        private static bool hooked;

        public static void SetdumpCall(IntPtr pathW, HandlerFun cb)
        {
            dumpPath = Marshal.PtrToStringAuto(pathW);
            handler = cb;
            if (!hooked)
            {
                hooked = true;
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            }
        }

        public static void UpdataReportFile(IntPtr pathW)
        {
            string path = Marshal.PtrToStringAuto(pathW);
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DumpReport.txt"),
                    DateTime.Now.ToString("s") + "\t" + path + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                File.WriteAllText(dumpPath, DateTime.Now.ToString("s") + Environment.NewLine + e.ExceptionObject);
            }
            catch (Exception)
            {
            }
            if (handler != null)
            {
                handler();
            }
        }
    }
}
