// Stand-in for the maker's utility library: whether any network connection is up.
using System.Net.NetworkInformation;

namespace Peldabex.Util.NetUtils
{
    public static class NetworkStatus
    {
        public static bool IsAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
