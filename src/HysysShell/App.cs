using System;
using System.IO;
using System.Linq;
using BelneLia.RensaVex;

namespace HysysShell
{
    /// <summary>
    /// The program's start: runs the startup sequence of ApplicationHelper, then the application.
    /// </summary>
    public class App : System.Windows.Application
    {
        /// <summary>
        /// The switch that a turbo start launches the program with (TurboStartHelper).
        /// </summary>
        public const string TurboStartSwitch = "/tstart";

        [STAThread]
        public static void Main(string[] args)
        {
            ApplicationHelper._amITurboStart = args.Contains(TurboStartSwitch);

            // A hidden turbo-start copy is already loaded: hand it the case files and wake it.
            if (!ApplicationHelper._amITurboStart && TurboStartHelper.HasTurboAppRunning())
            {
                File.WriteAllLines(TurboStartHelper.GetTurboOpenTempFilePath(), args.Where(a => !a.StartsWith("/")));
                TurboStartHelper.ActivateTurboApp();
                return;
            }

            App app = new App();
            ApplicationHelper.Run(app, null, null);
            app.Run();
        }
    }
}
