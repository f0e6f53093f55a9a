/*
 * Shows and closes the shell's startup dialog for a HYSYS application. OpenStartupDialog hooks the
 * application's active-document change so that a case becoming active closes the dialog. It then
 * builds the dialog options: the application name, a recent-file list filtered from the
 * environment's most recently used files, and the window stored in Tag. The New, Open and
 * recent-file handlers read the window back from Tag and run the matching application command or
 * open the chosen file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.CommonShell.Controls.Startup;
using BelneLia.Visualisation.CommonShell;
using HysysShell;
using HysysShell.Images;

namespace BelneLia.RensaVex.Modules.StartPage
{
    internal static class StartupDialogManager
    {
        public static void OpenStartupDialog(IShellMainWindow window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            // Nothing is shown when the window's application is not an IHysysApplication.
            IHysysApplication app = window.Application as IHysysApplication;
            if (app != null)
            {
                // Removing before adding keeps a single subscription when the dialog is opened
                // again; this works because the handler is a static method, so the two delegates
                // compare equal.
                app.ActiveDocumentChanged -= App_ActiveDocumentChanged;
                app.ActiveDocumentChanged += App_ActiveDocumentChanged;

                StartupDialogOptions options = CreateStartupDialogOptions(app, window);

                window.ShowStartupDialog(options, false);
            }
        }

        public static void CloseStartupDialog(IShellMainWindow window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            window.CloseStartupDialog();
        }


        /// <summary>
        /// A lazy sequence in which paths are compared ignoring case, so "C:\A.hsc" after
        /// "c:\a.HSC" is skipped. Paths whose file no longer exists are dropped, and an absent list
        /// yields nothing.
        /// </summary>
        private static IEnumerable<RecentFileItem> GenerateRecentFileItems()
        {
            if (SystemEnvironment.MostRecentlyUsedFiles != null)
            {
                var usedFiles = new List<string>();
                foreach (string q in SystemEnvironment.MostRecentlyUsedFiles)
                {
                    // Eliminate duplicated files by ignoring case
                    if (usedFiles.All(u => !string.Equals(u, q, StringComparison.CurrentCultureIgnoreCase))
                        && File.Exists(q))
                    {
                        yield return new RecentFileItem(q, GetFileIcon(q));
                        usedFiles.Add(q);
                    }
                }
            }
        }

        private static void App_ActiveDocumentChanged(object sender, EventArgs e)
        {
            IShellApplication app = sender as IShellApplication;
            if (app == null)
            {
                return;
            }

            // Closes the dialog on whichever window is active when the document changes.
            IShellMainWindow window = app.ActiveWindow;
            if (window == null)
            {
                return;
            }

            window.CloseStartupDialog();
        }

        private static StartupDialogOptions CreateStartupDialogOptions(IHysysApplication app, IShellMainWindow window)
        {
            // ToList runs the recent-file filter and its File.Exists checks once, when the dialog
            // is built.
            var options = new StartupDialogOptions
                {
                    ApplicationName = SystemEnvironment.ApplicationName,
                    RecentFiles = GenerateRecentFileItems().ToList(),
                    Tag = window
                };
            options.ButtonNewClicked += Options_ButtonNewClicked;
            options.ButtonOpenClicked += Options_ButtonOpenClicked;
            options.RecentFileClicked += Options_RecentFileClicked;
            return options;
        }

        private static void Options_ButtonNewClicked(object sender, EventArgs e)
        {
            var options = sender as StartupDialogOptions;
            // Tag must hold a HysysShellWindow whose Application is a
            // HysysApplication.HysysApplication for this handler to reach FileNewCommand, which
            // runs with a null parameter.
            var window = options.Tag as HysysShellWindow;
            var application = window.Application as HysysApplication.HysysApplication;
            application.FileNewCommand.Execute(null);
        }

        private static void Options_ButtonOpenClicked(object sender, EventArgs e)
        {
            var options = sender as StartupDialogOptions;
            var window = options.Tag as HysysShellWindow;
            var application = window.Application as HysysApplication.HysysApplication;
            application.FileOpenCommand.Execute(null);
        }

        private static void Options_RecentFileClicked(object sender, RecentFileClickedEventArgs e)
        {
            var options = sender as StartupDialogOptions;
            var window = options.Tag as HysysShellWindow;

            window.OpenFile(e.RecentFile.FilePath);
        }

        /// <summary>
        /// The extension is upper-cased before matching, so ".hscz" gets the compound icon; unknown
        /// or missing extensions fall back to the case icon.
        /// </summary>
        private static ImageSource GetFileIcon(string filePath)
        {
            switch (Path.GetExtension(filePath).ToUpper())
            {
                case ".HSC":
                    return ImageResources.AspenHysyCase32;
                case ".XML":
                    return ImageResources.AspenHysyXMLCase32;
                case ".HSCZ":
                    return ImageResources.RensaVexCompound32;
                default:
                    return ImageResources.AspenHysyCase32;
            }
        }
    }
}
