/*
 * Drives application startup. Run installs the three unhandled-exception handlers, switches WPF to
 * explicit shutdown, removes a corrupt per-user config file and builds the bootstrapper's
 * container. It then either hands the command line to the session (registration switches) or opens
 * the main window. Next it asks subscribers through an event whether ABE is ready and, if a
 * session resolves, passes the answer on and runs VerificationHelper. The static fields are shared
 * state written by Run and read by the splash helpers and the Exit handler, so Run must come
 * first.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Logging;
using System.Security;
using BelneLia.RensaVex.Modules.InContextGuidance;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using System.Collections.Generic;
using BelneLia.AspenPlus.AddInContracts;
using Microsoft.Practices.Composite.Events;
using BelneLia.RensaVex.Localization;
using BelneLia.InContextGuidance.ExchangeIntegration;
using System.Configuration;


namespace BelneLia.RensaVex
{
    /// <summary>
    /// ApplicationHelper: Methods used during the startup of the application.
    /// </summary>
    public static class ApplicationHelper
    {
        #region Delegates

        /// <summary>
        /// Supplied to Run and invoked at most once, by CloseSplashScreen, which then drops it.
        /// </summary>
        public delegate void DoCloseSplash();
        /// <summary>
        /// Supplied to Run and called by SplashScreenStatus with each raw status message while the
        /// splash is visible.
        /// </summary>
        public delegate void SplashStatus(string message);
        #endregion

        /// <summary>
        /// Throws ArgumentNullException only for a null application; either splash delegate may be
        /// null, and the matching splash update is then skipped.
        /// </summary>
        public static void Run(System.Windows.Application application, DoCloseSplash closeSplash, SplashStatus splashStatus)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            InContextGuidanceManager.Initialize();

            _closeSplash = closeSplash;
            _splashStatus = splashStatus;

            // Handlers are attached before bootstrapping, so failures during startup are already
            // logged, and security failures already end the process.
            application.DispatcherUnhandledException += App_DispatcherUnhandledException;
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // With explicit shutdown, closing windows never ends the process; only a Shutdown call
            // does, such as the one in the catch below or in VerificationHelper, and that raises
            // Exit, which stops the session.
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            application.Exit += application_Exit;

            // Runs before the bootstrapper exists, so a corrupt user.config is gone before
            // anything else opens it.
            EnsureUserConfiguration();

            // Any one of the four switches selects registration mode, in which no main window is
            // shown.
            _IsRegUnregSrv = SystemEnvironment.CommandLineHadAnyArgs(new List<string> { "regserver", "regserverquietly", "unregserver", "unregserverquietly" });

            // Goes through SplashScreenStatus, so the message is also logged even when no splash
            // delegate was given.
            SplashScreenStatus(HysysShellRes.LoadingModules);

            _bootStrapper = new HysysShellBootstrapper(SystemEnvironment.Logger);

            SystemEnvironment.Logger.Log("Bootstrapping HYSYS...", Category.Info, Priority.High);

            // Run builds the container; every Container.Resolve below depends on this having
            // finished.
            _bootStrapper.Run();

            SystemEnvironment.Logger.Log("HYSYS bootstrapped.", Category.Info, Priority.High);

            // OverrideMetadata on the same type works only once per process in WPF, so Run throws
            // if it is called a second time; the tooltip duration becomes 30000 ms for every
            // FrameworkElement.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(FrameworkElement), new FrameworkPropertyMetadata(30000));

            ScrollViewer.PanningModeProperty.OverrideMetadata(
                typeof(FrameworkElement), new FrameworkPropertyMetadata(PanningMode.Both));

            // set version string used for ACAT activation dashboard
            IEDRActivationParams edrActivationParams = _bootStrapper.Container.Resolve<IEDRActivationParams>();
            edrActivationParams.SetBjacVersion(SystemEnvironment.CompatibleExchangerVersionString);

            if (_IsRegUnregSrv)
            {
                // Dynamically load EDR Hysys Application Homogenuous code to work around EDR Interface bug
                IHysysAppSession session = _bootStrapper.Container.Resolve<IHysysAppSession>();
                if (session != null)
                {
                    string[] cmdArgs = System.Environment.GetCommandLineArgs();
                    // Drops element 0, the executable path: for the arguments app.exe and
                    // regserver, args becomes "regserver".
                    string args = string.Join(" ", cmdArgs, 1, cmdArgs.Length - 1);
                    session.LoadIfaceApplication(args);
                }
            }
            else
            {
                try
                {
                    SystemEnvironment.Logger.Log("Opening main window...", Category.Info, Priority.High);

                    _bootStrapper.ShowMainWindow();

                    SystemEnvironment.Logger.Log("Main window opened.", Category.Info, Priority.High);

                    HysHelperSignalWPFQueue.LogEngineInformationFunc(2, "Hysys Finished Bootstrapping");

                    // The window is shown first and only then hidden, so MainWindow exists before
                    // Hide is called.
                    if (_amITurboStart)
                    {
                        application.MainWindow.Hide();
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged and Shutdown is requested, but control still continues
                    // to the ABE and verification steps below.
                    ExceptionHelper.Log(ex, _bootStrapper.Container, SystemEnvironment.ApplicationName, "ApplicationHelper.Run() ShowMainWindow");

                    SystemEnvironment.Logger.Log("Main window closed", Category.Warn, Priority.Medium);

                    System.Windows.Application.Current.Shutdown();
                }
            }

            // The flag starts false and is read right after Publish, so it changes only if a
            // subscriber sets it during Publish; with no such subscriber the session is told
            // false.
            IsABEReadyRetrieveEventArgs isABEReadyRetrieveArgs = new IsABEReadyRetrieveEventArgs ();
            isABEReadyRetrieveArgs.IsABEReady = false;
            _bootStrapper.Container.Resolve<IEventAggregator>().GetEvent<IsABEReadyRetrieveEvent>().Publish(isABEReadyRetrieveArgs);

            IHysysAppSession hysysApp = _bootStrapper.Container.Resolve<IHysysAppSession>();
            // A null session skips both the ABE notification and the file verification.
            if (hysysApp != null)
            {
                hysysApp.ABEInstalled (isABEReadyRetrieveArgs.IsABEReady);
            }

            if (hysysApp != null)
            {
                // Runs in registration mode as well as after the main window opens.
                VerificationHelper verificationHelper = new VerificationHelper();
                verificationHelper.VerifyFileIsBradeBex();
            }
        }

        #region bootstrapping
        /// <summary>
        /// Fires after any Shutdown call, because explicit shutdown mode leaves Shutdown as the
        /// only way out.
        /// </summary>
        private static void application_Exit(object sender, ExitEventArgs e)
        {
            ShutDown();
        }

        static HysysShellBootstrapper _bootStrapper;
        /// <summary>
        /// Set by Run from the command-line switches.
        /// </summary>
        public static bool _IsRegUnregSrv = false;
        private static DoCloseSplash _closeSplash = null;
        private static SplashStatus _splashStatus = null;
        /// <summary>
        /// Never assigned in this class; when true, Run hides the main window right after showing
        /// it.
        /// </summary>
        public static bool _amITurboStart = false;
        public static bool _forceTurboStart = false;

        /// <summary>
        /// Gets a value indicating whether the IDEA splash screen is currently visible.
        /// </summary>
        /// <value><c>true</c> if a splash screen is visible; otherwise <c>false</c>.</value>
        public static bool _isSplashVisible = true;

        /// <summary>
        /// Closes down the application.
        /// </summary>
        private static void ShutDown()
        {
            // Needs the bootstrapper that Run creates, and resolves the session anew instead of
            // keeping a reference.
            IHysysAppSession session = _bootStrapper.Container.Resolve<IHysysAppSession>();
            session.StopHysysSession();
        }

        /// <summary>
        /// Each of the three handlers checks for a security exception first, which ends the
        /// process, and only otherwise logs.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            App_HandleSecurityException(e.Exception);
            App_LogExceptionStackTrace("Thread Exception", e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs earg)
        {
            // ExceptionObject need not be an Exception; the cast then gives null, which the
            // security check ignores and the logger skips.
            App_HandleSecurityException(earg.ExceptionObject as Exception);
            App_LogExceptionStackTrace("Application Exception", earg.ExceptionObject as Exception);
        }

        private static void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            App_HandleSecurityException(e.Exception);
            App_LogExceptionStackTrace("Dispatcher Exception", e.Exception);

            // Exact type and Source matches only: a subclass such as ObjectDisposedException,
            // which derives from InvalidOperationException, is not marked handled, and any other
            // exception goes on to WPF's default unhandled path.
            if (e.Exception != null && e.Exception.GetType() == typeof(IndexOutOfRangeException) && 
                e.Exception.Source == "InfragisticsWPF4.DataPresenter.v11.2")
            {
                e.Handled = true;
            }
            else if (e.Exception != null && e.Exception.GetType() == typeof(InvalidOperationException) && 
                e.Exception.Source == "WindowsBase")
            {
                e.Handled = true;
            }
        }

        private static void App_HandleSecurityException(Exception e)
        {
            // FailFast ends the process at once, without finally blocks or the Exit event, so
            // ShutDown does not stop the session on this path.
            if (e is SecurityException)
            {
                // Application cannot access files
                System.Windows.MessageBox.Show(HysysShellRes.SecurityError, HysysShellRes.Error, MessageBoxButton.OK);
                System.Windows.Application.Current.MainWindow.Close();
                System.Environment.FailFast(HysysShellRes.SecurityError);
            }
        }

        /// <summary>
        /// Does nothing for null e, and writes one log entry at Exception category holding the
        /// message, the stack trace and at most one level of inner exception.
        /// </summary>
        public static void App_LogExceptionStackTrace(string preStackMessage, Exception e)
        {
            if (e == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(preStackMessage))
            {
                preStackMessage = "Exception";
            }

            // With the prefix "Thread Exception", the entry starts "Thread Exception: " plus the
            // message, then a new line and the stack trace.
            string exceptionString = string.Format("{3}: {0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace, preStackMessage);

            if (e.InnerException != null)
            {
                // Only the direct inner exception is added, behind a new line and two spaces;
                // deeper inner exceptions are not logged.
                exceptionString += string.Format("{1}  Inner Exception {0}{1}{2}",
                    e.InnerException.Message, Environment.NewLine, e.InnerException.StackTrace);
            }

            SystemEnvironment.Logger.Log(exceptionString, Category.Exception, Priority.High);
        }

        // Try to fix corrupted user.config file
        static private void EnsureUserConfiguration()
        {
            try
            {
                // Opening the roaming-and-local user configuration makes the configuration system
                // parse the file, which throws ConfigurationErrorsException when it is corrupt.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException ex)
            {
                // Filename can be null; File.Exists then returns false and nothing is deleted.
                string file = ex.Filename;
                if (File.Exists(file))
                {
                    File.Delete(file);

                    // don't notify the user - to fix the corrupted user.config file silently
                }
            }
        }

        /// <summary>
        /// Holds the last status message so that a following empty message can be logged as that
        /// message plus " Done.".
        /// </summary>
        static string previousMessage = "";
        public static void CloseSplashScreen()
        {
            // The delegates are cleared after the call, so a second call does nothing, and later
            // status messages reach only the log.
            if (_closeSplash != null)
            {
                _closeSplash();
                _closeSplash = null;
                _splashStatus = null;
            }
        }

        public static void SplashScreenStatus(string message)
        {
            string msg = message;
            // After "Loading modules", an empty message logs "Loading modules Done." and clears
            // previousMessage; the splash itself still receives the empty message.
            if (!string.IsNullOrEmpty(previousMessage) && string.IsNullOrEmpty(message))
            {
                msg = previousMessage += " Done.";
                previousMessage = "";
            }
            else
            {
                previousMessage = msg;
            }

            HysHelperSignalWPFQueue.LogEngineInformationFunc(2, msg);
            // Logging at the line before happens on every call; the splash is updated only while
            // visible and before CloseSplashScreen.
            if (!_isSplashVisible || _splashStatus == null) return;
            _splashStatus(message);
        }
        #endregion        
        
        #region IC Guidance
        public static void OnExit(ExitEventArgs e)
        {
            // Run does not attach this; it has to be called separately to shut down the exchange
            // adapter's default instance.
            ExchangeAdapter.Default.Shutdown();
        }
        #endregion
    }
}
