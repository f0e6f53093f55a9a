/*
 * Turns a raw COM IUnknown pointer into an IATVApp, returning null for a zero pointer or an object
 * that does not implement that interface.
 */
using System;
using System.Runtime.InteropServices;
using ATVInterfacesVB;

namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    public static class ActivationUtility
    {
        #region Public Static Functions
        public static IATVApp GetApp(IntPtr appPtr)
        {
            return appPtr == IntPtr.Zero ? null : Marshal.GetObjectForIUnknown(appPtr) as IATVApp;
        }
        #endregion
    }
}
