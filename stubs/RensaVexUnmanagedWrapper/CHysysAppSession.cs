// Stand-in for the engine's native session switches (RensaVexUnmanagedWrapper.CHysysAppSession): keeps the flags it is given.
namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// The native session's process-wide switches: whether the engine is blocked (while the main window
    /// is moved or sized) and whether a value is being edited. Each switch reads back what was last set.
    /// </summary>
    public partial class CHysysAppSession
    {
        private static readonly object _lock = new object();
        private static bool _engineBlocked;
        private static bool _edittingValue;

        /// <summary>Blocks (true) or releases (false) the engine.</summary>
        public static void BlockEngine(bool block)
        {
            lock (_lock) { _engineBlocked = block; }
        }

        /// <summary>Whether the engine is blocked now.</summary>
        public static bool IsEngineBlocked()
        {
            lock (_lock) { return _engineBlocked; }
        }

        /// <summary>Records that a value is (true) or is no longer (false) being edited.</summary>
        public static void EdittingValue(bool editting)
        {
            lock (_lock) { _edittingValue = editting; }
        }

        /// <summary>Whether a value is being edited now.</summary>
        public static bool EdittingValue()
        {
            lock (_lock) { return _edittingValue; }
        }
    }
}
