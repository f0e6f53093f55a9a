// Stand-in for the engine session's start call (BelneLia.RensaVex.Infrastructure) in the form the main window makes it (window handle as a 64-bit number).
using System;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial interface IHysysAppSession
    {
        bool StartHysysSession(long windowHandle, string parameters, bool turboStart);
    }
}

namespace BelneLia.RensaVex.Infrastructure
{
    public partial class HysysAppSession
    {
        public bool StartHysysSession(long windowHandle, string parameters, bool turboStart)
        {
            return StartHysysSession(new IntPtr(windowHandle), parameters, turboStart);
        }
    }
}
