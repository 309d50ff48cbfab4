// Stand-in for the maker's utility library: passed to UpgradeHelper.DownloadCompletedHandle when
// the whole file is saved. Callers read nothing from it.
using System;

namespace Peldabex.Util.NetUtils
{
    public class DownloadCompletedEventArgs : EventArgs
    {
    }
}
