// Stand-in for the engine's application environment (BelneLia.RensaVex.Infrastructure): names, folders, versions and the user's settings (the recent files and the window placement kept in a file under the user's application data).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Logging;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// The application's environment. Names and folders come from the running program; the user's
    /// settings are kept as they are set. The recent files and the window placement are read from the
    /// user's settings file at start and written to it when the settings are saved; the others last
    /// for the life of the process.
    /// </summary>
    public static partial class SystemEnvironment
    {
        private static readonly TraceLogger _logger = HysysAppLog.Logger;

        static SystemEnvironment()
        {
            LoadUserSettings();
        }

        public static ILoggerFacade Logger { get { return _logger; } }

        public static string ApplicationName { get { return "RensaVex"; } }
        public static string ApplicationInternalName { get { return "RensaVex"; } }

        private static Version AppVersion
        {
            get
            {
                var asm = System.Reflection.Assembly.GetEntryAssembly();
                return (asm != null ? asm.GetName().Version : null) ?? new Version(0, 0, 0, 0);
            }
        }

        public static string ExternalVersionString { get { return AppVersion.ToString(2); } }
        public static string InternalVersionString { get { return AppVersion.ToString(); } }
        public static string MajorMinorVersionString { get { return AppVersion.ToString(2); } }
        public static string ApplicationNameWithVersion { get { return ApplicationName + " " + ExternalVersionString; } }
        public static string AppNameVersionNonDisplay { get { return ApplicationInternalName + InternalVersionString.Replace(".", string.Empty); } }
        /// <summary>The exchanger-design version the engine works with; the stand-in knows none.</summary>
        public static string CompatibleExchangerVersionString { get { return string.Empty; } }

        /// <summary>The folder the program runs from.</summary>
        public static string EntryDir { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); } }
        public static string HysysExecutablePath { get { return EntryDir; } }
        public static string CommonXeq { get { return EntryDir; } }
        public static string MMTOPDir { get { return EntryDir; } }
        public static CultureInfo SystemCulture { get { return CultureInfo.CurrentCulture; } }

        // Companion products are not installed with the stand-in.
        public static int DynamicsInstalled { get { return 0; } }
        public static bool IsIcarusInstalled { get { return false; } }

        /// <summary>Whether the command line has any of the given switches (with '/' or '-', any case).</summary>
        public static bool CommandLineHadAnyArgs(List<string> switches)
        {
            if (switches == null) return false;
            var args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i].TrimStart('/', '-');
                foreach (var s in switches)
                    if (string.Equals(arg, s, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        public static bool IsLaunchedByOpenFile
        {
            get
            {
                var args = Environment.GetCommandLineArgs();
                for (int i = 1; i < args.Length; i++)
                    if (!args[i].StartsWith("/", StringComparison.Ordinal) && !args[i].StartsWith("-", StringComparison.Ordinal)) return true;
                return false;
            }
        }

        public static bool IsLaunchedByCreateNew { get { return CommandLineHadAnyArgs(new List<string> { "new" }); } }

        /// <summary>The title for a case: "name - application", or the application name alone.</summary>
        public static string FormatAppliactionTitle(string caseName)
        {
            if (string.IsNullOrEmpty(caseName)) return ApplicationNameWithVersion;
            return Path.GetFileName(caseName) + " - " + ApplicationNameWithVersion;
        }

        /// <summary>The what's-new page shows once per version.</summary>
        public static bool ShouldShowWhatsNewOnStartup()
        {
            if (string.Equals(_whatsNewShownFor, InternalVersionString, StringComparison.Ordinal)) return false;
            _whatsNewShownFor = InternalVersionString;
            return true;
        }
        private static string _whatsNewShownFor;

        /// <summary>The engine's logging switches: the stand-in's log takes every entry, so there is nothing to switch.</summary>
        public static void ToggleLogging() { }
        public static void ToggleHighPrecisionLog() { }

        // The user's settings, as they were last set.
        public static StringCollection MostRecentlyUsedFiles { get; set; }
        public static string RibbonQATCustomization { get; set; }
        public static bool HideInContextGuidanceButtons { get; set; }
        public static double NewUIDropDownAutofillResetTimer { get; set; }
        public static string TraceFontFamily { get; set; }
        public static double TraceFontSize { get; set; } = SystemFonts.MessageFontSize;
        public static string TraceFontStyle { get; set; }
        public static string TraceFontWeight { get; set; }
        public static string SelectedPaleteModelID { get; set; }
        public static ViewType PaletteViewType { get; set; }
        public static FileOptionDashboardState InitialDashboardState { get; set; }
        public static string LastViewSizes { get; set; }
        /// <summary>Where the main window was, and its size; null until one is saved.</summary>
        public static Point? SavedWindowPosition { get; set; }
        public static Size? SavedWindowSize { get; set; }
        public static WindowState SavedWindowState { get; set; }

        /// <summary>The user's settings file, in the application's folder of the user's application data.</summary>
        private static string UserSettingsFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationName, "UserSettings.xml"); }
        }

        /// <summary>Reads the recent files and the window placement from the user's settings file, if it is there and readable.</summary>
        private static void LoadUserSettings()
        {
            XElement root;
            try
            {
                if (!File.Exists(UserSettingsFile)) return;
                root = XElement.Load(UserSettingsFile);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
                _logger.Log("Unreadable user settings: " + ex.Message, Category.Warn, Priority.Medium);
                return;
            }
            StringCollection files = new StringCollection();
            files.AddRange(root.Elements("RecentFile").Select(f => f.Value).ToArray());
            MostRecentlyUsedFiles = files;
            XElement window = root.Element("Window");
            if (window == null) return;
            double left, top, width, height;
            if (TryRead(window, "Left", out left) && TryRead(window, "Top", out top))
            {
                SavedWindowPosition = new Point(left, top);
            }
            if (TryRead(window, "Width", out width) && TryRead(window, "Height", out height) && width > 0 && height > 0)
            {
                SavedWindowSize = new Size(width, height);
            }
            WindowState state;
            if (Enum.TryParse((string)window.Attribute("State"), out state))
            {
                SavedWindowState = state;
            }
        }

        private static bool TryRead(XElement element, string name, out double value)
        {
            return double.TryParse((string)element.Attribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Writes the recent files and the window placement to the user's settings file.</summary>
        private static void SaveUserSettings()
        {
            XElement window = new XElement("Window", new XAttribute("State", SavedWindowState));
            if (SavedWindowPosition.HasValue)
            {
                window.Add(new XAttribute("Left", SavedWindowPosition.Value.X.ToString(CultureInfo.InvariantCulture)),
                           new XAttribute("Top", SavedWindowPosition.Value.Y.ToString(CultureInfo.InvariantCulture)));
            }
            if (SavedWindowSize.HasValue)
            {
                window.Add(new XAttribute("Width", SavedWindowSize.Value.Width.ToString(CultureInfo.InvariantCulture)),
                           new XAttribute("Height", SavedWindowSize.Value.Height.ToString(CultureInfo.InvariantCulture)));
            }
            XElement root = new XElement("UserSettings", window);
            if (MostRecentlyUsedFiles != null)
            {
                foreach (string file in MostRecentlyUsedFiles)
                {
                    root.Add(new XElement("RecentFile", file));
                }
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(UserSettingsFile));
                root.Save(UserSettingsFile);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // As settings do, a failed save is a configuration error.
                throw new ConfigurationErrorsException("The user settings could not be saved: " + ex.Message, ex);
            }
        }

        private static ApplicationSettingsBase _settings;
        /// <summary>Free-form application settings that the shell adds properties to.</summary>
        public static ApplicationSettingsBase ApplicationSettings
        {
            get { return _settings ?? (_settings = new EnvironmentSettings()); }
        }

        private sealed class EnvironmentSettings : ApplicationSettingsBase
        {
            // The recent files and the window placement go to the user's settings file.
            public override void Save() { SaveUserSettings(); }
        }
    }

    /// <summary>A logger that writes what it is given to the trace listeners (a debugger's output).</summary>
    public partial class TraceLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            System.Diagnostics.Trace.WriteLine(category + " " + priority + ": " + message);
        }
    }
}
