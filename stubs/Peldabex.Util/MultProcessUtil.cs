// Stand-in for the maker's utility library: the single-instance check at startup.
using System.Diagnostics;

namespace Peldabex.Util
{
    public static class MultProcessUtil
    {
        /// <summary>
        /// Another running process with this program's process name, or null when there is none.
        /// </summary>
        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id)
                {
                    return process;
                }
            }
            return null;
        }

        /// <summary>
        /// True: the running copy stays and this copy exits. (Bringing the running copy's window
        /// to the front needs Win32 calls, which this stand-in does not make.)
        /// </summary>
        public static bool HandleRunningInstance(Process instance)
        {
            return true;
        }
    }
}
