// Stand-in for the engine's exception logging (BelneLia.RensaVex.Infrastructure): writes the exception to the application's logger.
using System;
using Microsoft.Practices.Composite.Logging;
using Unity;

namespace BelneLia.RensaVex.Infrastructure
{
    public static partial class ExceptionHelper
    {
        /// <summary>Logs an exception with where it happened; with show set, the logger's entry is marked high priority.</summary>
        public static void Log(Exception ex, IUnityContainer container, string applicationName, string location, bool show = false)
        {
            if (ex == null) return;
            ILoggerFacade logger = null;
            if (container != null && container.IsRegistered<ILoggerFacade>())
            {
                try { logger = container.Resolve<ILoggerFacade>(); } catch (Exception) { logger = null; }
            }
            (logger ?? HysysAppLog.Logger).Log(applicationName + " " + location + ": " + ex, Category.Exception, show ? Priority.High : Priority.Low);
        }
    }
}
