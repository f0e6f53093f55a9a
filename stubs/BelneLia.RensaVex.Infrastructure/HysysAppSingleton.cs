// Stand-in for the engine application's shared log (BelneLia.RensaVex.Infrastructure): entries go to the application's logger.
using Microsoft.Practices.Composite.Logging;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>How important a log entry is.</summary>
    public enum HysysAppLogLevel
    {
        Info = 0,
    }

    /// <summary>The one application-wide object of the engine side; it writes log entries to the application's logger.</summary>
    public sealed partial class HysysAppSingleton
    {
        private static readonly HysysAppSingleton _instance = new HysysAppSingleton();

        private HysysAppSingleton() { }

        public static HysysAppSingleton Instance { get { return _instance; } }

        public void Log(HysysAppLogLevel level, string message)
        {
            HysysAppLog.Logger.Log(message, Category.Info, Priority.None);
        }
    }

    /// <summary>
    /// The application's logger (SystemEnvironment.Logger is this one), kept apart from SystemEnvironment
    /// so that logging needs none of the window settings SystemEnvironment also holds.
    /// </summary>
    public static partial class HysysAppLog
    {
        private static readonly TraceLogger _logger = new TraceLogger();

        public static TraceLogger Logger { get { return _logger; } }
    }
}
