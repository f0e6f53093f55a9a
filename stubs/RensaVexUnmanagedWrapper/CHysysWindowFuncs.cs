// Stand-in for the engine's active-window commands (RensaVexUnmanagedWrapper.CHysysWindowFuncs): print and clipboard work is the host's; keeps the requests it is given.
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// Print, cut, copy and paste on the engine's active window. Without an engine window there is
    /// nothing to copy or paste, so the Can* checks answer false; each request made is recorded.
    /// </summary>
    public partial class CHysysWindowFuncs
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _requests = new List<string>();

        /// <summary>The requests made so far, in order (e.g. "Print", "Copy").</summary>
        public static IList<string> Requests()
        {
            lock (_lock) { return _requests.ToArray(); }
        }

        private static void Record(string request)
        {
            lock (_lock) { _requests.Add(request); }
        }

        public static void DoPrint() { Record("Print"); }
        public static void DoPrintForm() { Record("PrintForm"); }
        public static void DoCut() { Record("Cut"); }
        public static void DoCopy() { Record("Copy"); }
        public static void DoCopySpecial() { Record("CopySpecial"); }
        public static void DoPaste() { Record("Paste"); }

        public static bool CanCopy() { return false; }
        public static bool CanCopySpecial() { return false; }
        public static bool CanPaste() { return false; }

        /// <summary>The caption of the Copy Special command for the active window; empty without one.</summary>
        public static string CopySpecialText() { return string.Empty; }
    }
}
