// Stand-in for members of the engine's viewable creator and its machine checks (BelneLia.RensaVex.Infrastructure) that the application calls.
using System;
using Microsoft.Win32;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial interface IHysysViewableCreator
    {
        IHysysViewable GetViewableFromMoniker(IHysysViewable parent, string moniker);
    }

    public partial class HysysViewableCreator
    {
        /// <summary>The object a moniker names under a parent viewable (the root when parent is null).</summary>
        public IHysysViewable GetViewableFromMoniker(IHysysViewable parent, string moniker)
        {
            return parent == null ? GetViewableFromMoniker(moniker) : parent.GetAttachedObject(moniker);
        }
    }

    /// <summary>Whether the 64-bit Microsoft Access ODBC driver is installed on this machine.</summary>
    public static partial class CheckAccessDriverBitness
    {
        private const string DriverKey = @"SOFTWARE\ODBC\ODBCINST.INI\Microsoft Access Driver (*.mdb, *.accdb)";

        /// <summary>Looks the driver up in the 64-bit registry; where there is no Windows registry there is no driver.</summary>
        public static bool is64bitAccessDriverPresent()
        {
            if (!OperatingSystem.IsWindows()) return false;
            using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey key = root.OpenSubKey(DriverKey))
            {
                return key != null;
            }
        }
    }
}
