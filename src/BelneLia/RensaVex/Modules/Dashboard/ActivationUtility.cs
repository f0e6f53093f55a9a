/*
 * Turns a raw COM IUnknown pointer into the IATVApp behind it, returning null when the pointer is
 * zero or the object does not implement that interface.
 */
using System;
using ATVInterfacesVB;

namespace BelneLia.RensaVex.Modules.Dashboard
{
    public static class ActivationUtility
    {
        public static IATVApp GetApp(IntPtr appPtr)
        {
            IATVApp computedVal = null;
            if (appPtr != IntPtr.Zero)
            {
                Object appObject = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(appPtr);
                computedVal = appObject as IATVApp;
            }

            return computedVal;
        }
    }
}
