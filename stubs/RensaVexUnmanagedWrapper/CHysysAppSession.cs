// Stand-in for the engine's native session switches (RensaVexUnmanagedWrapper.CHysysAppSession): keeps the editing flag it is given.
namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// The native session's process-wide switches: whether a value is being edited (read back as last set).
    /// Blocking the engine while the main window is moved or sized does nothing here.
    /// </summary>
    public partial class CHysysAppSession
    {
        private static readonly object _lock = new object();
        private static bool _edittingValue;

        /// <summary>Blocking the engine is the engine's work: nothing to do here.</summary>
        public static void BlockEngine(bool block) { }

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
