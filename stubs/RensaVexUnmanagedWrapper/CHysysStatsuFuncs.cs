// Stand-in for the engine's status-message source (RensaVexUnmanagedWrapper.CHysysStatsuFuncs): keeps the status lines the engine adds and clears.
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// The engine's list of status updates (text and colour, as a Win32 COLORREF). Lines are added by
    /// the engine and read back by the Messages window.
    /// </summary>
    public partial class CHysysStatsuFuncs
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _texts = new List<string>();
        private static readonly List<uint> _colors = new List<uint>();

        /// <summary>The number of status lines held.</summary>
        public static int NumOfUpdates()
        {
            lock (_lock) { return _texts.Count; }
        }

        /// <summary>The texts of the first <paramref name="count"/> status lines.</summary>
        public static List<string> UpdateInfoStrings(int count)
        {
            lock (_lock) { return _texts.GetRange(0, Clamp(count, _texts.Count)); }
        }

        /// <summary>The colours of the first <paramref name="count"/> status lines.</summary>
        public static List<uint> UpdateInfoColors(int count)
        {
            lock (_lock) { return _colors.GetRange(0, Clamp(count, _colors.Count)); }
        }

        /// <summary>Adds a status line with its colour (the engine, for each status it is sent).</summary>
        public static void AddUpdate(string text, uint color)
        {
            lock (_lock)
            {
                _texts.Add(text);
                _colors.Add(color);
            }
        }

        /// <summary>Removes every status line.</summary>
        public static void ClearUpdates()
        {
            lock (_lock)
            {
                _texts.Clear();
                _colors.Clear();
            }
        }

        private static int Clamp(int count, int available)
        {
            if (count < 0) return 0;
            return count > available ? available : count;
        }
    }
}
