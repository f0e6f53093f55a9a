////  HysysCommands.cs

using System.Windows.Input;

namespace BelneLia.RensaVex
{
    /// <summary>
    /// This cs file contains the static Command instances of the shell.
    /// </summary>
    public class HysysCommands
    {
        /// <summary>
        /// Every command is a static readonly field that is created once when the type initializes,
        /// so an instance of this class holds no state.
        /// </summary>
        public HysysCommands() { }

        #region Static Instance Fields

        public static readonly RoutedUICommand DisplayIntegrator = new RoutedUICommand("Display Integrator", Localization.Properties.Resources.Integrator, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.I, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayEventScheduler = new RoutedUICommand("Display Event Scheduler", Localization.Properties.Resources.EventScheduler, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.E, ModifierKeys.Control) });

        /// <summary>
        /// F5 is registered with no modifier key, so it fires on a plain F5 key press while focus
        /// is inside a scope that binds this command.
        /// </summary>
        public static readonly RoutedUICommand DisplayOptimizer = new RoutedUICommand("Display Optimizer", Localization.Properties.Resources.Optimizer, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.F5) });

        public static readonly RoutedUICommand DisplayMainProperties = new RoutedUICommand("Display Main Properties", Localization.Properties.Resources.MainProperties, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.M, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayNotesManager = new RoutedUICommand("Display Notes Manager", Localization.Properties.Resources.NotesManager, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.G, ModifierKeys.Control) });

        /// <summary>
        /// No InputGestureCollection is passed here, so this command can be raised only from a
        /// menu, a button or code, never from the keyboard.
        /// </summary>
        public static readonly RoutedUICommand DisplayFacePlates = new RoutedUICommand("Display Face Plates", Localization.Properties.Resources.FacePlates, typeof(HysysCommands));

        /// <summary>
        /// The gesture Ctrl+F is kept apart from Ctrl+Shift+F at DisplayFlowsheetSummary because a
        /// WPF KeyGesture requires the modifiers to match exactly.
        /// </summary>
        public static readonly RoutedUICommand FindObject = new RoutedUICommand("Find Object", Localization.Properties.Resources.FindInPFD, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.F, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayDynamicsAssistant = new RoutedUICommand("Display Dynamics Assistant", Localization.Properties.Resources.DynamicsAssistant, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.Y, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayPFDs = new RoutedUICommand("Display PFDs", Localization.Properties.Resources.PFDs, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.P, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayReportManager = new RoutedUICommand("Display Report Manager", Localization.Properties.Resources.ReportManager, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.R, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayUtilities = new RoutedUICommand("Display Utilities", Localization.Properties.Resources.Utilities, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.U, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayWorkbooks = new RoutedUICommand("Display Workbooks", Localization.Properties.Resources.Workbooks, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.W, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayStripCharts = new RoutedUICommand("Display Strip Charts", Localization.Properties.Resources.Workbooks, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.W, ModifierKeys.Control) });

        public static readonly RoutedUICommand DisplayInputSummary = new RoutedUICommand("Display Input Summary", Localization.Properties.Resources.InputSummary, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift) });

        /// <summary>
        /// Like the three commands below without a gesture, this command gets its Name from the
        /// shared Localization.Properties.Resources class and has no keyboard shortcut.
        /// </summary>
        public static readonly RoutedUICommand DisplaySnapshotManager = new RoutedUICommand("Display Snapshot Manager", Localization.Properties.Resources.SnapshotManager, typeof(HysysCommands));
        public static readonly RoutedUICommand DisplayControlManager = new RoutedUICommand("Display Control Manager", Localization.Properties.Resources.ControlManager, typeof(HysysCommands));
        public static readonly RoutedUICommand DisplayFlowsheetSummary = new RoutedUICommand("Display Flowsheet Summary", Localization.Properties.Resources.FlowsheetSummary, typeof(HysysCommands),
            new InputGestureCollection() { new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift) });

        /// <summary>
        /// These four dynamics commands take neither gestures nor bindings here, so each one does
        /// nothing unless a view binds it.
        /// </summary>
        public static readonly RoutedUICommand DynamicInitialization = new RoutedUICommand("Dynamic Initialization", Localization.Properties.Resources.DynamicInitialization, typeof(HysysCommands));
        public static readonly RoutedUICommand DynamicTuning = new RoutedUICommand("Dynamics Tuning", Localization.Properties.Resources.DynamicTuning, typeof(HysysCommands));
        public static readonly RoutedUICommand DynamicProfilingTool = new RoutedUICommand("Dynamic Profiling Tool", Localization.Properties.Resources.DynamicProfiling, typeof(HysysCommands));
        public static readonly RoutedUICommand DisplayDCS = new RoutedUICommand("Display DCS", Localization.Properties.Resources.DCS, typeof(HysysCommands));

        /// <summary>
        /// Both the text and the Name here are literal strings rather than resource lookups, so
        /// this command's Name is not localized.
        /// </summary>
        public static readonly RoutedUICommand CopySpecial = new RoutedUICommand("Copy Special", "Copy Special", typeof(HysysCommands),
        new InputGestureCollection() { new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift) });

        public static readonly RoutedUICommand PressureRelief = new RoutedUICommand("Pressure Relief", Localization.Properties.Resources.PressureRelief, typeof(HysysCommands));

        /// <summary>
        /// The Name comes from Localization.HysysShellRes rather than
        /// Localization.Properties.Resources, so its localized value has to be maintained in that
        /// other resource set.
        /// </summary>
        public static readonly RoutedUICommand AddTraySizingUtility = new RoutedUICommand("Tray Sizing Utility", Localization.HysysShellRes.TraySizing, typeof(HysysCommands),
        new InputGestureCollection() { new KeyGesture(Key.Z, ModifierKeys.Control | ModifierKeys.Shift) });

        /// <summary>
        /// The display text given here differs from both the field name and the resource key, so a
        /// search on any one of them alone will not find the others.
        /// </summary>
        public static readonly RoutedUICommand DisplayDataBookVariables = new RoutedUICommand("Varaible Manager", Localization.Properties.Resources.DataBookVariables, typeof(HysysCommands));
        #endregion
    }
}
