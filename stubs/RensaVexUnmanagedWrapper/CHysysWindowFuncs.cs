// Stand-in for the engine's active-window commands (RensaVexUnmanagedWrapper.CHysysWindowFuncs): print and clipboard work on the engine's window, which is not here.
namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// Print, cut, copy and paste on the engine's active window. Without an engine window there is
    /// nothing to print, copy or paste: the requests do nothing and the Can* checks answer false.
    /// </summary>
    public partial class CHysysWindowFuncs
    {
        public static void DoPrint() { }
        public static void DoPrintForm() { }
        public static void DoCut() { }
        public static void DoCopy() { }
        public static void DoCopySpecial() { }
        public static void DoPaste() { }

        public static bool CanCopy() { return false; }
        public static bool CanCopySpecial() { return false; }
        public static bool CanPaste() { return false; }

        /// <summary>The caption of the Copy Special command for the active window; empty without one.</summary>
        public static string CopySpecialText() { return string.Empty; }
    }
}
