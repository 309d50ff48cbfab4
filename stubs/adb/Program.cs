// Stand-in for the adb tool the program runs from its adb\ folder (part of the device link).
// It answers the one command the program sends, `shell "getprop | grep 'model'"`, with the
// simulated phone's model (stubs/DeviceService/SimulatedPhone.cs), and prints nothing otherwise.
using System;
using DeviceService;

namespace AdbStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string folder = SimulatedPhone.Folder;
            if (folder == null)
            {
                Console.Error.WriteLine("error: no devices/emulators found");
                return 1;
            }
            if (string.Join(" ", args).Contains("getprop"))
            {
                string model = SimulatedPhone.GetValue(SimulatedPhone.ReadProperties(folder), "model");
                Console.WriteLine("[ro.product.model]: [" + model + "]");
            }
            return 0;
        }
    }
}
