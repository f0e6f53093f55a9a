// Stand-in for the texts of BelneLia.RensaVex.Localization (Properties.Resources): a plain reading of each name the shell reads.
using System.Resources;

namespace BelneLia.RensaVex.Localization.Properties
{
    public static partial class Resources
    {
        /// <summary>
        /// The manager returns the property with the asked name and ignores the culture passed, and
        /// this class has no Culture property, so every text is the same in every culture. A
        /// generated Properties.Resources class instead reads its embedded resources for the
        /// current or set culture. A name that is not here gives null, as a missing entry does
        /// there.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new BelneLia.RensaVex.Localization.PlainTextResourceManager(typeof(Resources));
        /// <summary>Looks up the texts below by name; a name that is not here gives null.</summary>
        public static ResourceManager ResourceManager { get { return _resourceManager; } }

        /// <summary>
        /// Each text is one fixed string. Those with {0} to {2} keep their places, so string.Format
        /// fills them, and it throws FormatException if given fewer arguments than the highest
        /// place needs.
        /// </summary>
        public static string ActivateSolver { get { return "Activate solver: {0}"; } }
        public static string AllFileFilter { get { return "All file filter"; } }
        public static string BasisManager { get { return "Basis manager"; } }
        public static string CalibrationReady { get { return "Calibration ready: {0}"; } }
        public static string CalibrationRunning { get { return "Calibration running: {0}"; } }
        public static string CaseCollaboration { get { return "Case collaboration"; } }
        public static string CaseUserVariables { get { return "Case user variables"; } }
        public static string ColumnFilter { get { return "Column filter"; } }
        public static string ColumnRunning { get { return "Column running: {0}"; } }
        public static string ColumnStopped { get { return "Column stopped: {0}"; } }
        public static string ControlManager { get { return "Control manager"; } }
        public static string CorrelationManager { get { return "Correlation manager"; } }
        public static string DCS { get { return "DCS"; } }
        public static string DYNFilter { get { return "DYN filter"; } }
        public static string DataBookVariables { get { return "Data book variables"; } }
        public static string Databook { get { return "Databook"; } }
        public static string Default { get { return "Default"; } }
        public static string Diag0 { get { return "Diag0"; } }
        public static string Diag1 { get { return "Diag1"; } }
        public static string Diag2 { get { return "Diag2"; } }
        public static string Diag3 { get { return "Diag3"; } }
        public static string Diag4 { get { return "Diag4"; } }
        public static string Diag5 { get { return "Diag5"; } }
        public static string Diag6 { get { return "Diag6"; } }
        public static string Diag7 { get { return "Diag7"; } }
        public static string Diag8 { get { return "Diag8"; } }
        public static string DisplayWorkbook { get { return "Display workbook: {0}"; } }
        public static string DropErrorCap { get { return "Drop error cap"; } }
        public static string DropErrorMsg { get { return "Drop error msg"; } }
        public static string DynamicInitialization { get { return "Dynamic initialization"; } }
        public static string DynamicProfiling { get { return "Dynamic profiling"; } }
        public static string DynamicTuning { get { return "Dynamic tuning"; } }
        public static string DynamicsAssistant { get { return "Dynamics assistant"; } }
        public static string EnergyAnalysis_NoWritePermission { get { return "Energy analysis no write permission: {0}"; } }
        public static string EnergyAnalysis_forbiddenAddScenario { get { return "Energy analysis forbidden add scenario"; } }
        public static string Equipment { get { return "Equipment"; } }
        public static string EventScheduler { get { return "Event scheduler"; } }
        public static string ExcelReport { get { return "Excel report: {0}"; } }
        public static string FCCFilter { get { return "FCC filter"; } }
        public static string FacePlates { get { return "Face plates"; } }
        public static string FailedLoadCompositDoc { get { return "Failed load composit doc"; } }
        public static string FileNotFound { get { return "File not found: {0}"; } }
        public static string FilterAll { get { return "Filter all"; } }
        public static string FindInPFD { get { return "Find in PFD"; } }
        public static string FlowsheetSummary { get { return "Flowsheet summary"; } }
        public static string HFLFilter { get { return "HFL filter"; } }
        public static string HSCFilter { get { return "HSC filter"; } }
        public static string HSCZFilter { get { return "HSCZ filter"; } }
        public static string HSPFilter { get { return "HSP filter"; } }
        public static string HoldSolver { get { return "Hold solver: {0}"; } }
        public static string HydrocrackerFilter { get { return "Hydrocracker filter"; } }
        public static string HysysFileFilter { get { return "Simulation file filter"; } }
        public static string InputSummary { get { return "Input summary"; } }
        public static string Integrator { get { return "Integrator"; } }
        public static string IntegratorRunning { get { return "Integrator running: {0}"; } }
        public static string IntegratorStopped { get { return "Integrator stopped"; } }
        public static string MainProperties { get { return "Main properties"; } }
        public static string MoveFile { get { return "Move file"; } }
        public static string NavigatorPane_ContextMeu_Delete { get { return "Navigator pane context meu delete"; } }
        public static string NavigatorPane_ContextMeu_OpenSubFlowsheet { get { return "Navigator pane context meu open sub flowsheet"; } }
        public static string NavigatorPane_ContextMeu_Rename { get { return "Navigator pane context meu rename"; } }
        public static string NoWriteAccess { get { return "No write access"; } }
        public static string Not_Available { get { return "Not available"; } }
        public static string NotesManager { get { return "Notes manager"; } }
        public static string Object { get { return "Object"; } }
        public static string OpenFileMessage { get { return "Open file message: {0}"; } }
        public static string Optimizer { get { return "Optimizer"; } }
        public static string PFDs { get { return "PF ds"; } }
        public static string PetroleumFilter { get { return "Petroleum filter"; } }
        public static string PressureRelief { get { return "Pressure relief"; } }
        public static string ProcessUtilitiesManager { get { return "Process utilities manager"; } }
        public static string RefiningGroupSimulation { get { return "Refining group simulation: {0}"; } }
        public static string ReformerFilter { get { return "Reformer filter"; } }
        public static string Reload1 { get { return "Reload1"; } }
        public static string Reload2 { get { return "Reload2"; } }
        public static string ReportManager { get { return "Report manager"; } }
        public static string Reports { get { return "Reports"; } }
        public static string ResidHydrocrackerFilter { get { return "Resid hydrocracker filter"; } }
        public static string RunMacro { get { return "Run macro: {0}"; } }
        public static string SRUFilter { get { return "SRU filter"; } }
        public static string SaveDocument { get { return "Save document"; } }
        public static string ScriptPlayingBack { get { return "Script playing back"; } }
        public static string ScriptRecording { get { return "Script recording"; } }
        public static string SimBkFilter { get { return "Sim bk filter"; } }
        public static string Simulation { get { return "Simulation"; } }
        public static string SnapshotManager { get { return "Snapshot manager"; } }
        public static string SolverActive { get { return "Solver active: {0} {1}"; } }
        public static string SolverActiveAndSolvingObject { get { return "Solver active and solving object: {0} {1} {2}"; } }
        public static string SolverHolding { get { return "Solver holding: {0}"; } }
        public static string SolverInactive { get { return "Solver inactive: {0}"; } }
        public static string StartColumn { get { return "Start column: {0}"; } }
        public static string StartIntegrator { get { return "Start integrator"; } }
        public static string Status { get { return "Status"; } }
        public static string StopColumn { get { return "Stop column: {0}"; } }
        public static string StopIntegrator { get { return "Stop integrator"; } }
        public static string TemplateFilter { get { return "Template filter"; } }
        public static string ThenOpen { get { return "Then open"; } }
        public static string UnitsOfMeasure { get { return "Units of measure"; } }
        public static string UserDefined { get { return "User defined"; } }
        public static string Utilities { get { return "Utilities"; } }
        public static string Workbooks { get { return "Workbooks"; } }
        public static string XMLFilter { get { return "XML filter"; } }
    }
}
