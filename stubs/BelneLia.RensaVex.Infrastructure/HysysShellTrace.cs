// Stand-in for the engine's trace output (BelneLia.RensaVex.Infrastructure): the engine writes its trace lines to the shell's trace pane, MessagesView.TraceCallBackFunc, which it binds to by name in the loaded shell.
using System;
using System.Runtime.InteropServices;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>Writes trace lines through the shell's TraceCallBackFunc(code, ANSI text, tabs, colour).</summary>
    internal static class HysysShellTrace
    {
        /// <summary>The callback's code that appends a line.</summary>
        public const int AddLineCode = 1;

        private const string TraceViewTypeName = "HysysShell.Modules.HysysApplication.MessagesView, RensaVex";

        /// <summary>Appends a line (black, no tabs) to the trace pane.</summary>
        public static void Write(string line)
        {
            var trace = (Action<int, IntPtr, bool, int>)Type.GetType(TraceViewTypeName, true).GetMethod("TraceCallBackFunc").CreateDelegate(typeof(Action<int, IntPtr, bool, int>));
            IntPtr text = Marshal.StringToHGlobalAnsi(line);
            try { trace(AddLineCode, text, false, 0); }
            finally { Marshal.FreeHGlobal(text); }
        }
    }
}
