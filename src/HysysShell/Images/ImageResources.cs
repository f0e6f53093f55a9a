/*
 * Supplies WPF ImageSource objects for icons and pictures, loading each one on first request and
 * handing back the same object on later requests. Each public property passes one fixed file name
 * to GetImageSource, which reads from the Images resource folder of this assembly. The four
 * DynamicPic properties pass theirs to GetDynamicImageSource, which reads from the DynamicPic
 * folder, and GetImageSourceFromFile does the same job for a path on disk. All three loaders share
 * one static dictionary: they look the name up, build a URI only on a miss, create a BitmapImage,
 * and store either it or, when loading throws, null under that name. No call order is required,
 * because the first read of any property starts its own load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HysysShell.Images
{
    /// <summary>
    /// Being static, the class holds no per-instance state; everything it loads sits in the single
    /// dictionary below for as long as the application domain runs. The static field initializer
    /// runs before any property or loader first touches the field, so the cache already exists on
    /// the very first call.
    /// </summary>
    public static class ImageResources
    {
        /// <summary>
        /// This cache is shared by GetImageSource, GetDynamicImageSource and
        /// GetImageSourceFromFile, and it is keyed by the exact string each caller passed in, not
        /// by the URI built from it. The default comparer is ordinal and case-sensitive, so
        /// "bold.png" and "Bold.png" become two separate entries and two loads. A null value
        /// records a load that threw, and that name is then not retried. Nothing in the class
        /// removes entries, so each distinct name keeps one bitmap, or one null, for the rest of
        /// the process.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _imageSources = new Dictionary<string, ImageSource>();

        #region ImageSource properties

        /// <summary>
        /// Every property is expression-bodied, so its loader runs on each read. Only the first
        /// read of a given name builds a URI and decodes the image; later reads are a dictionary
        /// lookup that returns the identical instance. A property returns null when its image could
        /// not be loaded, and it keeps returning null on every later read.
        /// </summary>
        public static ImageSource UserVariables32 => GetImageSource("UserVariables32.ico");
        public static ImageSource WorkbookTables16 => GetImageSource("WorkbookTables16.ico");
        public static ImageSource UpdatetProperties16 => GetImageSource("UpdatetProperties16.ico");
        /// <summary>
        /// The resource names mix .ico and .png here, and .jpg and .bmp further down. The loader
        /// never inspects the extension; it appends the name to the URI and leaves detection of the
        /// image format to BitmapImage.
        /// </summary>
        public static ImageSource AlignObject => GetImageSource("align.png");
        public static ImageSource ColorEditor16 => GetImageSource("Gears32.ico");
        public static ImageSource Attach => GetImageSource("FlowsheetReconnect16.ico");
        public static ImageSource Arrow => GetImageSource("DrawArrow16.ico");
        public static ImageSource AspenONEOverview => GetImageSource("GetStartedWatchVideoDemosA1V8Overview32.ico");
        public static ImageSource Azeotrope => GetImageSource("azeo.ico");
        public static ImageSource EAAddProject => GetImageSource("eaaddproject.png");
        public static ImageSource EARemoveProject => GetImageSource("earemoveproject.png");
        public static ImageSource EACompareProject => GetImageSource("eacompareproject.png");
        public static ImageSource Basis => GetImageSource("basis.png");
        public static ImageSource Break => GetImageSource("FlowsheetBreak16.ico");
        public static ImageSource Categories => GetImageSource("Examples32.ico");
        public static ImageSource CDU => GetImageSource("CDU.ico");
        public static ImageSource Chat => GetImageSource("GetStartedAskExpertsLiveChat32.ico");
        public static ImageSource Check => GetImageSource("check.png");
        public static ImageSource ClearComment_32 => GetImageSource("ClearComment-32.ico");
        /// <summary>
        /// This property uses the same name as HomeRunPurgeMessages16, so they share one cache
        /// entry. Whichever of the two is read first creates the entry, and both then return that
        /// one bitmap, or that one null.
        /// </summary>
        public static ImageSource ClearControlPanel => GetImageSource("HomeRunPurgeMessages16.ico");
        public static ImageSource CO2 => GetImageSource("co2.png");
        public static ImageSource ComponentWizard => GetImageSource("componentwizard.png");
        /// <summary>
        /// This property shares "EOConfigConnections16.ico" with EOConfigConnections, so both
        /// return the same cached object.
        /// </summary>
        public static ImageSource Connection => GetImageSource("EOConfigConnections16.ico");
        /// <summary>
        /// This property shares "EOConfigAssignScripts16.ico" with EOConfigAssignScripts, so
        /// reading either one fills the entry the other one uses.
        /// </summary>
        public static ImageSource Connect => GetImageSource("EOConfigAssignScripts16.ico");
        public static ImageSource Constraints => GetImageSource("EOAnalysisConstraints16.ico");
        /// <summary>
        /// This property shares its cache entry with HomeRunControlPanel32, because both pass
        /// "HomeRunControlPanel32.ico".
        /// </summary>
        public static ImageSource ControlPanel => GetImageSource("HomeRunControlPanel32.ico");
        public static ImageSource D86 => GetImageSource("d86.png");
        public static ImageSource DOF => GetImageSource("EOAnalysisDegreesofFreedom16.ico");
        public static ImageSource DoubleArrow => GetImageSource("DrawDoubleArrow16.ico");
        public static ImageSource Dynamics => GetImageSource("DynamicsSimulationDynamicMode32.ico");
        public static ImageSource AcidGasROM => GetImageSource("AcidGasROM.ico");
        public static ImageSource ColumnDynamics => GetImageSource("DynamicsColumn32.png");
        public static ImageSource Electrolytes => GetImageSource("electro.ico");
        public static ImageSource ElectrolytesWizard => GetImageSource("electrolyteswizard.png");
        public static ImageSource Ellipse => GetImageSource("ellipse.png");
        public static ImageSource EnergyAnalysis => GetImageSource("energyanalysis.png");
        public static ImageSource EnergyAnalysis16 => GetImageSource("EnergyAnalysis16.ico");
        public static ImageSource Envelope => GetImageSource("GetStartedAskExpertsSendToSupport32.ico");
        public static ImageSource EOError => GetImageSource("eorrror.ico");
        public static ImageSource EOFail => GetImageSource("eofail.ico");
        public static ImageSource EOSync => GetImageSource("eosync.ico");
        public static ImageSource Fields => GetImageSource("fields.ico");
        public static ImageSource FindComps => GetImageSource("findcomps.png");
        public static ImageSource Fitting => GetImageSource("fitting.ico");
        public static ImageSource FlareAnalysis => GetImageSource("flareanalysis.png");
        public static ImageSource FlowDriven => GetImageSource("DynamicSimulationFlowDriven32.ico");
        public static ImageSource FolderOpen => GetImageSource("FolderOpen16.ico");
        public static ImageSource FolderClosed => GetImageSource("FolderClosed16.ico");
        public static ImageSource FolderOpenComplete => GetImageSource("OpenFolderRequiredInputComplete16.ico");
        public static ImageSource FolderClosedComplete => GetImageSource("ClosedFolderRequiredInputComplete16.ico");
        public static ImageSource FolderOpenError => GetImageSource("OpenResultsFolderError16.ico");
        public static ImageSource FolderClosedError => GetImageSource("ClosedResultsFolderError16.ico");
        public static ImageSource FolderOpenIncomplete => GetImageSource("OpenFolderRequiredInputIncomplete16.ico");
        public static ImageSource FolderClosedIncomplete => GetImageSource("ClosedFolderRequiredInputIncomplete16.ico");
        public static ImageSource FolderOpenInputChanged => GetImageSource("OpenResultsFolderChanged16.ico");
        public static ImageSource FolderClosedInputChanged => GetImageSource("ClosedResultsFolderChanged16.ico");
        public static ImageSource FolderOpenNoResults => GetImageSource("FolderOpenCyan16.ico");
        public static ImageSource FolderClosedNoResults => GetImageSource("FolderClosedCyan16.ico");
        public static ImageSource FolderOpenOK => GetImageSource("OpenResultsFolderOK16.ico");
        public static ImageSource FolderClosedOK => GetImageSource("ClosedResultsFolderOK16.ico");
        public static ImageSource FolderOpenWarning => GetImageSource("OpenResultsFolderWarning16.ico");
        public static ImageSource FolderClosedWarning => GetImageSource("ClosedResultsFolderWarning16.ico");
        public static ImageSource FolderSelected => GetImageSource("FolderSelected.png");
        public static ImageSource FormNode => GetImageSource("FormNode.png");
        public static ImageSource FormDeactivated => GetImageSource("DeactivatedForm16.ico");
        public static ImageSource FormInputChanged => GetImageSource("FormInputChanged16.ico");
        public static ImageSource FormInputComplete => GetImageSource("FormInputComplete16.ico");
        public static ImageSource FormInputIncomplete => GetImageSource("FormIncomplete16.ico");
        public static ImageSource FormInputNeutral => GetImageSource("FormInputNeutral16.ico");
        public static ImageSource FormNoResults => GetImageSource("FormNoResultsPresent16.ico");
        public static ImageSource FormMixed => GetImageSource("FormMixed16.ico");
        public static ImageSource FormResultsError => GetImageSource("FormresultsError16.ico");
        public static ImageSource FormResults => GetImageSource("FormResultsOK16.ico");
        public static ImageSource FormResultsWarning => GetImageSource("FormResultsWarning16.ico");
        public static ImageSource Go => GetImageSource("go.ico");
        public static ImageSource Hydrate => GetImageSource("hydrate.png");
        public static ImageSource Input => GetImageSource("HomeSummaryInput16.ico");
        public static ImageSource InputComplete => GetImageSource("FormInputCompleteB16.ico");
        public static ImageSource InputRequired => GetImageSource("FormInputIncompleteB16.ico");
        public static ImageSource Empty => GetImageSource("MT.ico");
        public static ImageSource EOSensitivty => GetImageSource("EOAnalysisEOSensitivity16.ico");
        public static ImageSource EquipmentSummary => GetImageSource("EconomicsViewEquipment32.ico");
        public static ImageSource Evaluate => GetImageSource("ScenarioCompare-32.ico");
        /// <summary>
        /// This property resolves to the same key as EOConfigGlobalScripts, so both properties hand
        /// out one frozen bitmap.
        /// </summary>
        public static ImageSource GlobalScripts => GetImageSource("EOConfigGlobalScripts16.ico");
        public static ImageSource Insert => GetImageSource("DrawInsert16.ico");
        public static ImageSource Interactive => GetImageSource("GetStartedFindCommandInteractiveGuide32.ico");
        public static ImageSource Join => GetImageSource("FlowsheetJoin16.ico");
        public static ImageSource Line => GetImageSource("Line.ico");
        /// <summary>
        /// This property resolves to the same key as EOConfigLocalScripts and shares its cached
        /// result.
        /// </summary>
        public static ImageSource LocalScripts => GetImageSource("EOConfigLocalScripts16.ico");
        public static ImageSource Map => GetImageSource("EconomicsMap32.ico");
        public static ImageSource Measure => GetImageSource("EOReportMeasurements16.ico");
        public static ImageSource Methods => GetImageSource("PropertiesHomeNavigateMethods16.ico");
        public static ImageSource Next => GetImageSource("Next1.ico");
        public static ImageSource Noncondensibles => GetImageSource("noncondensibles.png");
        public static ImageSource Optimization => GetImageSource("opt.ico");
        public static ImageSource OverlayInactive => GetImageSource("OverlayInactive.ico");
        public static ImageSource Palette => GetImageSource("FlowsheetModelPalette32.ico");
        public static ImageSource PhaseEnvelope => GetImageSource("phaseenvelope.ico");
        public static ImageSource Polygon => GetImageSource("polygon.png");
        public static ImageSource Polyline => GetImageSource("polyline.png");
        public static ImageSource Polymers => GetImageSource("polymers.png");
        public static ImageSource Port => GetImageSource("port.png");
        public static ImageSource PressureChecker => GetImageSource("DynamicSimulationPressureChecker32.ico");
        public static ImageSource PressureDriven => GetImageSource("DynamicSimulationPressureDriven32.ico");
        public static ImageSource Reactions => GetImageSource("HomeNavigateReactions16.ico");
        public static ImageSource Rectangle => GetImageSource("rectangle.png");
        public static ImageSource Reset => GetImageSource("ScenarioRemove-32.ico");
        public static ImageSource Rotate => GetImageSource("rotate.png");
        public static ImageSource Rx => GetImageSource("rx.ico");
        public static ImageSource SemiEllipse => GetImageSource("DrawSemiEllipse16.ico");
        /// <summary>
        /// This property passes the same name as AnalysisSensitivity, so the image is decoded once
        /// and both properties return it.
        /// </summary>
        public static ImageSource Sensitivity => GetImageSource("HomeAnalysisSensitivity216.ico");
        public static ImageSource Setup => GetImageSource("HomeNavigateSetup16.ico");
        public static ImageSource Simulation => GetImageSource("HomeViewFlowsheet32.ico");
        public static ImageSource Size => GetImageSource("EcononmicsSize32.ico");
        public static ImageSource Speed => GetImageSource("GetStartedOnlineTrainingUptoSpeedA1V832.ico");
        public static ImageSource StartPageBackground => GetImageSource("StartPageBackground.png");
        public static ImageSource Step => GetImageSource("step.ico");
        /// <summary>
        /// This property shares "HomeRunStop16.ico" with HomeRunStop16, so a failed load leaves
        /// both properties returning null.
        /// </summary>
        public static ImageSource Stop => GetImageSource("HomeRunStop16.ico");
        public static ImageSource Streams => GetImageSource("HomeNavigateStreams16.ico");
        public static ImageSource StreamReport => GetImageSource("HomeSummaryStreams16.ico");
        public static ImageSource Ternary => GetImageSource("distanalysis.ico");
        public static ImageSource TDE => GetImageSource("PropertiesHomeDataSourceTDENIST16.ico");
        public static ImageSource Text => GetImageSource("Text.png");
        public static ImageSource Training => GetImageSource("GetStartedViewHomePagesTraining32.ico");
        public static ImageSource UnitOperations => GetImageSource("HomeNavigateUnitOperations16.ico");
        public static ImageSource UpdateFlowDriven => GetImageSource("DynamicSimulationUpdateFlowDriven32.ico");
        public static ImageSource UpdatePressureDriven => GetImageSource("DynamicSimulationUpdatePressureDriven32.ico");
        /// <summary>
        /// This property passes the same name as RecycleWizard, so the two properties share one
        /// cache entry.
        /// </summary>
        public static ImageSource UpToSpeed => GetImageSource("GetStartedWatchVideoDemosGetUpSpeedA1V832.ico");
        public static ImageSource Utilities => GetImageSource("HomeNavigateProcessUtilities16.ico");
        public static ImageSource Variables => GetImageSource("EORunControlVariables16.ico");
        public static ImageSource Video => GetImageSource("GetStartedViewHomePagesVideoDemos32.ico");
        public static ImageSource RunStop => GetImageSource("runstop.ico");
        public static ImageSource TimeStampTime => GetImageSource("time.png");
        public static ImageSource TimeStampDate => GetImageSource("date.png");
        public static ImageSource TimeStampUsername => GetImageSource("user.png");
        public static ImageSource TimeStampRunid => GetImageSource("Run.png");
        public static ImageSource TimeStampVersion => GetImageSource("version.png");
        public static ImageSource SelectDialog => GetImageSource("select.ico");
        /// <summary>
        /// The name contains a space and is appended to the pack URI unchanged. The dictionary key
        /// keeps the space too, so only the identical spelling, including the space, hits this
        /// entry.
        /// </summary>
        public static ImageSource MergePlot => GetImageSource("merge plots.ico");
        public static ImageSource RotateLeft => GetImageSource("rotateleft.png");
        public static ImageSource FliplRight => GetImageSource("fliplr.png");
        public static ImageSource FlipUDown => GetImageSource("flipud.png");
        public static ImageSource Costing16 => GetImageSource("EconomicsMaterialCosts16.ico");
        public static ImageSource ActiveOptions => GetImageSource("EconomicsActivateCosts32.ico");
        public static ImageSource CostOptions => GetImageSource("EconomicsCostOptions32.ico");
        public static ImageSource Crystal_Clear => GetImageSource("EconomicsInvestmentAnalysis32.ico");
        public static ImageSource Flowsheet => GetImageSource("HomeNavigateFlowsheet16.ico");
        public static ImageSource SummaryModel => GetImageSource("HomeSummaryModel16.ico");
        public static ImageSource SummaryUtilities => GetImageSource("HomeSummaryUtilities16.ico");
        public static ImageSource SummaryHistory => GetImageSource("HomeSummaryHistory16.ico");
        public static ImageSource SummaryReport => GetImageSource("HomeSummaryReport16.ico");
        public static ImageSource AnalysisStream => GetImageSource("HomeAnalysisStream16.ico");
        public static ImageSource AnalysisSensitivity => GetImageSource("HomeAnalysisSensitivity216.ico");
        public static ImageSource AnalysisPressureRelief => GetImageSource("HomeAnalysisPressureRelief16.png");
        public static ImageSource SafetyEmissions => GetImageSource("Emissions16.png");
        public static ImageSource RerouteStreams => GetImageSource("FlowsheetRerouteStream16.ico");
        public static ImageSource ViewParent => GetImageSource("HierarchyViewParent216.ico");
        public static ImageSource ViewChild => GetImageSource("HierarchyViewChild216.ico");
        public static ImageSource HierarchyImport => GetImageSource("FlowsheetHierarchyImport16.ico");
        public static ImageSource HierarchyExport => GetImageSource("FlowsheetHierarchyExport16.ico");
        public static ImageSource MoveSelection => GetImageSource("HierarchyMoveSelection16.ico");
        public static ImageSource DisplayOptions => GetImageSource("FlowsheetDisplayOptions32.ico");
        public static ImageSource ZoomView => GetImageSource("ViewZoom16.ico");
        public static ImageSource AddSavedView => GetImageSource("ViewAddSavedViews16.ico");
        public static ImageSource RecallSavedView => GetImageSource("ViewRecallSavedView16.ico");
        public static ImageSource DeleteSavedView => GetImageSource("ViewDeleteSavedView16.ico");
        public static ImageSource EconomicsUtilities => GetImageSource("EconomicsProcessUtilities16.ico");
        /// <summary>
        /// The name contains a space and goes into both the URI and the cache key exactly as
        /// written.
        /// </summary>
        public static ImageSource ModelSummary => GetImageSource("EconomicsModel Summary32.ico");
        /// <summary>
        /// This property shares its key with EOConfigEOInput further down, so the image is loaded
        /// only once for both.
        /// </summary>
        public static ImageSource EOInput => GetImageSource("EOConfigEOInput16.ico");
        /// <summary>
        /// This property shares "EOConfigObjFunction16.ico" with EOConfigObjFunction.
        /// </summary>
        public static ImageSource Objective => GetImageSource("EOConfigObjFunction16.ico");
        /// <summary>
        /// This property shares "EOConfigSpecGroup16.ico" with EOConfigSpecGroup, so both return
        /// the same instance.
        /// </summary>
        public static ImageSource SpecGroups => GetImageSource("EOConfigSpecGroup16.ico");
        /// <summary>
        /// This property shares "EOConfigPorts16.ico" with EOConfigPorts.
        /// </summary>
        public static ImageSource Ports => GetImageSource("EOConfigPorts16.ico");
        /// <summary>
        /// This property passes the same name as HomeRun16, so Start and HomeRun16 return one and
        /// the same object.
        /// </summary>
        public static ImageSource Start => GetImageSource("HomeRun16.ico");
        /// <summary>
        /// This property shares "HomeRunRewind16.ico" with HomeRunRewind16.
        /// </summary>
        public static ImageSource Rewind => GetImageSource("HomeRunRewind16.ico");
        public static ImageSource SolverSettings => GetImageSource("EORunControlsSolverSettings16.ico");
        public static ImageSource EOSyncErrors => GetImageSource("EOReportsEOSyncErrors16.ico");
        public static ImageSource SolverReport => GetImageSource("EOSolverReports32.ico");
        public static ImageSource ActiveBounds => GetImageSource("EOReportsActiveBounds16.ico");
        public static ImageSource HistoryFile => GetImageSource("EOReportHistoryFile16.ico");
        public static ImageSource EOBlockStats => GetImageSource("EOBlockStats.ico");
        public static ImageSource EOAnalysisSummary => GetImageSource("EOAnalysisSummary.ico");
        public static ImageSource ManageLibaries => GetImageSource("DeveloperModelLibraryManageLibraries16.ico");
        public static ImageSource PalletCategories => GetImageSource("DeveloperModelLibraryPalletCategory16.ico");
        public static ImageSource AddLibrary => GetImageSource("DeveloperModelLibraryAddLibrary16.ico");
        public static ImageSource AddSelected => GetImageSource("DeveloperModelLibraryAddSelected16.ico");
        public static ImageSource VariableExplorer => GetImageSource("DeveloperSettingsVariableExplorer16.ico");
        public static ImageSource AddCase => GetImageSource("DeveloperModelLibraryAddCase16.ico");
        public static ImageSource SettingsOptions => GetImageSource("DeveloperSettingsOptions16.ico");
        public static ImageSource New => GetImageSource("FileNew32.ico");
        public static ImageSource Save => GetImageSource("FileSave16.ico");
        public static ImageSource SaveAs => GetImageSource("FileSaveAs32.ico");
        public static ImageSource aspenONEDrive => GetImageSource("a1drive_32.png");
        public static ImageSource ImportFile => GetImageSource("FileImportFile32.ico");
        public static ImageSource FileImportEOVariables => GetImageSource("FileImportEOVariables32.ico");
        public static ImageSource ExportFile => GetImageSource("FileExport32.ico");
        /// <summary>
        /// This property passes the same name as FilePrint32, so the two share one entry.
        /// </summary>
        public static ImageSource Print32 => GetImageSource("FilePrint32.ico");
        /// <summary>
        /// This property passes the same name as FilePrint16, so the two share one entry.
        /// </summary>
        public static ImageSource Print16 => GetImageSource("FilePrint16.ico");
        public static ImageSource PageSetup16 => GetImageSource("PrintPreviewPrintOptions16.ico");
        public static ImageSource AspenLeafOfficeButton_32 => GetImageSource("AspenLeafOfficeButton_32.ico");
        public static ImageSource RunOn => GetImageSource("HomeAutoRunON16.ico");
        public static ImageSource RunOff => GetImageSource("HomeAutoRunOFF16.ico");
        public static ImageSource ShowStatus => GetImageSource("FlowsheetUnitOperationsShowStatus16.ico");
        public static ImageSource LockFlowsheet => GetImageSource("FlowsheetLockFlowsheet16.ico");
        public static ImageSource LockFlowsheet2 => GetImageSource("LockFlowsheet-16.ico");
        public static ImageSource LockCase => GetImageSource("LockCase-16.ico");
        public static ImageSource Cut16 => GetImageSource("Cut16.ico");
        public static ImageSource Copy16 => GetImageSource("Copy16.ico");
        public static ImageSource HomePaste16 => GetImageSource("HomePaste16.ico");
        /// <summary>
        /// Because Start passes this same name, the entry exists after either property is read, and
        /// the second read is only a lookup.
        /// </summary>
        public static ImageSource HomeRun16 => GetImageSource("HomeRun16.ico");
        public static ImageSource HomeRunStep16 => GetImageSource("HomeRunStep16.ico");
        /// <summary>
        /// This is the second property on "HomeRunStop16.ico", after Stop, and it returns the same
        /// cached value.
        /// </summary>
        public static ImageSource HomeRunStop16 => GetImageSource("HomeRunStop16.ico");
        public static ImageSource HomeRunRewind16 => GetImageSource("HomeRunRewind16.ico");
        public static ImageSource HomeRunCheckResults16 => GetImageSource("HomeRunCheckResults16.ico");
        public static ImageSource HomeRunTroubleshoot16 => GetImageSource("HomeRunTroubleshoot16.ico");
        /// <summary>
        /// This name is also used by ClearControlPanel, so this read may find the entry already
        /// filled by that property.
        /// </summary>
        public static ImageSource HomeRunPurgeMessages16 => GetImageSource("HomeRunPurgeMessages16.ico");
        /// <summary>
        /// This name is also used by ControlPanel, and both properties end up with the same object.
        /// </summary>
        public static ImageSource HomeRunControlPanel32 => GetImageSource("HomeRunControlPanel32.ico");
        public static ImageSource HomeAnalysisDataFitting16 => GetImageSource("HomeAnalysisDataFitting16.ico");
        public static ImageSource HomeAnalysisEnergyAnalyzer16 => GetImageSource("HomeAnalysisEnergyAnalyzer16.ico");
        public static ImageSource HomeAnalysisHeatExchanger16 => GetImageSource("HomeAnalysisHeatExchanger16.ico");
        /// <summary>
        /// FlareSystem32 passes this same name, so the two properties share one entry and one
        /// decoded image.
        /// </summary>
        public static ImageSource HomeAnalysisFlareSystem16 => GetImageSource("HomeAnalysisFlareSystem16.ico");
        public static ImageSource DistillationSynthesis16 => GetImageSource("DistillationSynthesis16.ico");
        public static ImageSource HomeAnalysisAzeotropeSearch16 => GetImageSource("HomeAnalysisAzeotropeSearch16.ico");
        public static ImageSource FlowsheetRotate16 => GetImageSource("FlowsheetRotate16.ico");
        public static ImageSource FlowsheetFlipHorizontal16 => GetImageSource("FlowsheetFlipHorizontal16.ico");
        public static ImageSource FlowsheetFlipVertical16 => GetImageSource("FlowsheetFlipVertical16.ico");
        public static ImageSource FlowsheetInsert16 => GetImageSource("FlowsheetInsert16.ico");
        public static ImageSource FlowsheetAlign16 => GetImageSource("FlowsheetAlign16.ico");
        public static ImageSource DrawText16 => GetImageSource("DrawText16.ico");
        public static ImageSource DrawLine16 => GetImageSource("DrawLine16.ico");
        public static ImageSource DrawRectangle16 => GetImageSource("DrawRectangle16.ico");
        public static ImageSource DrawPolygon216 => GetImageSource("DrawPolygon216.ico");
        public static ImageSource DrawPolyline16 => GetImageSource("DrawPolyline16.ico");
        public static ImageSource DrawEllipse16 => GetImageSource("DrawEllipse16.ico");
        public static ImageSource DrawFillColor16 => GetImageSource("DrawFillColor16.ico");
        public static ImageSource DrawInsertObject16 => GetImageSource("DrawInsertObject16.ico");
        public static ImageSource DrawInsertTimestamp16 => GetImageSource("DrawInsertTimestamp16.ico");
        public static ImageSource ZoomIn16 => GetImageSource("ZoomIn16.ico");
        public static ImageSource ZoomOut16 => GetImageSource("ZoomOut16.ico");
        public static ImageSource ZoomFitToWindow16 => GetImageSource("ZoomFitToWindow16.ico");
        public static ImageSource ViewDisplayAidsGrid16 => GetImageSource("ViewDisplayAidsGrid16.ico");
        public static ImageSource ViewDisplayAidsSnapToGrid16 => GetImageSource("ViewDisplayAidsSnapToGrid16.ico");
        public static ImageSource ViewDisplayAidsRuler16 => GetImageSource("ViewDisplayAidsRuler16.ico");
        public static ImageSource EORunGlobalScripts16 => GetImageSource("EORunGlobalScripts16.ico");
        public static ImageSource ZoomPageWidth16 => GetImageSource("ZoomPageWidth16.ico");
        public static ImageSource OpenTemplate32 => GetImageSource("FileOpenTemplate32.ico");
        public static ImageSource ViewPageBreaksPreview => GetImageSource("ViewPageBreaksPreview32.ico");
        public static ImageSource ViewPageBreaksReset => GetImageSource("ViewPageBreaksReset32.ico");
        public static ImageSource PropertiesHomeNavigateComponents16 => GetImageSource("PropertiesHomeNavigateComponents16.ico");
        public static ImageSource PropertiesHomeNavigateChemistry16 => GetImageSource("PropertiesHomeNavigateChemistry16.ico");
        public static ImageSource PropertiesHomeNavigateCustomize16 => GetImageSource("PropertiesHomeNavigateCustomize16.ico");
        public static ImageSource PropertiesHomeNavigatePropSets16 => GetImageSource("PropertiesHomeNavigatePropSets16.ico");
        public static ImageSource PropertiesHomeToolsMethodSelector16 => GetImageSource("PropertiesHomeToolsMethodSelector16.ico");
        public static ImageSource PropertiesHomeToolsCleanParameters16 => GetImageSource("PropertiesHomeToolsCleanParameters16.ico");
        public static ImageSource PropertiesHomeToolRetrieveParameters16 => GetImageSource("PropertiesHomeToolRetrieveParameters16.ico");
        public static ImageSource PropertiesHomeRunModeEstimation16 => GetImageSource("PropertiesHomeRunModeEstimation16.ico");
        public static ImageSource PropertiesHomeRunModeRegression16 => GetImageSource("PropertiesHomeRunModeRegression16.ico");
        public static ImageSource PropertiesHomeRunModeAnalysis16 => GetImageSource("PropertiesHomeRunModeAnalysis16.ico");
        public static ImageSource PropertiesHomeAnalysisBinary16 => GetImageSource("PropertiesHomeAnalysisBinary16.ico");
        public static ImageSource PropertiesHomeAnalysisTernaryMap16 => GetImageSource("PropertiesHomeAnalysisTernaryMap16.ico");
        public static ImageSource PropertiesHomeAnalysisResidueCurve16 => GetImageSource("PropertiesHomeAnalysisResidueCurve16.ico");
        public static ImageSource PropertiesHomeDataSourceDECHEMA16 => GetImageSource("PropertiesHomeDataSourceDECHEMA16.ico");
        public static ImageSource PropertiesHomeDrawStructure32 => GetImageSource("PropertiesHomeDrawStructure32.ico");
        public static ImageSource Pure => GetImageSource("Pure.ico");
        public static ImageSource ReconcileStreamAndBlock => GetImageSource("HomeRunReconcile16.ico");
        public static ImageSource PlotArrowDown16 => GetImageSource("PlotArrowDown16.ico");
        public static ImageSource PlotArrowLeft16 => GetImageSource("PlotArrowLeft16.ico");
        public static ImageSource PlotArrowRight16 => GetImageSource("PlotArrowRight16.ico");
        public static ImageSource PlotArrowUp16 => GetImageSource("PlotArrowUp16.ico");
        public static ImageSource PlotTernary1_16 => GetImageSource("PlotTernary1_16.ico");
        public static ImageSource PlotTernary2_16 => GetImageSource("PlotTernary2_16.ico");
        public static ImageSource FontEnarge => GetImageSource("FontSizeIncrease-16.ico");
        public static ImageSource FontShrink => GetImageSource("FontSizeDecrease-16.ico");
        /// <summary>
        /// This property passes the same name as FileOpen32, so both properties share one entry.
        /// </summary>
        public static ImageSource Open => GetImageSource("FileOpen32.ico");
        public static ImageSource Help => GetImageSource("MSHelp32.ico");
        public static ImageSource FlowsheetNavigator => GetImageSource("Flowsheet24.ico");
        public static ImageSource PropertiesNavigator => GetImageSource("Methods24.ico");
        public static ImageSource RefreshICON => GetImageSource("RefreshIcon.png");
        public static ImageSource PlusICON => GetImageSource("ScenarioAdd-32.ico");
        public static ImageSource NewXChanger => GetImageSource("HeatExchangerAdd-32.ico");
        public static ImageSource RelocateHeatXChanger => GetImageSource("HeatExchangerRelocate-32.ico");
        public static ImageSource ModifyXChanger => GetImageSource("HeatExchangerEdit-32.ico");
        /// <summary>
        /// This is a .jpg resource; it goes through the same URI building and BitmapImage decoding
        /// as the icons.
        /// </summary>
        public static ImageSource Summary => GetImageSource("summary_icon.jpg");
        /// <summary>
        /// This is a .bmp resource; the loader treats it the same way as every other name, and only
        /// the decoder sees the difference in format.
        /// </summary>
        public static ImageSource CompositeCurves => GetImageSource("CCurve.bmp");
        public static ImageSource UtilityCompositeCurves => GetImageSource("BGCCurve.bmp");
        public static ImageSource StartEnergyAnalyzerComponet => GetImageSource("EnergyAnalyzerIcon.bmp");
        public static ImageSource ConstrainedMatches => GetImageSource("ForbiddenMatches.bmp");
        public static ImageSource EnergyAnalysisSetup => GetImageSource("Setup-EnergyAnalysis.png");
        /// <summary>
        /// The name contains a space and is used unaltered as both the URI tail and the dictionary
        /// key.
        /// </summary>
        public static ImageSource EnergyAnalysisSavingPotentials => GetImageSource("Saving Potentials.png");
        public static ImageSource EnergyAnalyzerInstanceDetails => GetImageSource("EnergyAnalyzerDetails.ico");
        public static ImageSource EditUndo => GetImageSource("EditUndo.png");
        public static ImageSource EditRedo => GetImageSource("EditRedo.png");
        /// <summary>
        /// This key is the lowercase "bold.png", while Bold further down passes "Bold.png". The
        /// case-sensitive dictionary keeps them as two entries with two separate loads.
        /// </summary>
        public static ImageSource FontBold => GetImageSource("bold.png");
        /// <summary>
        /// This key is "italic.png", which is separate from "Italic.png" used by Italic, because
        /// keys are compared by case.
        /// </summary>
        public static ImageSource FontItalic => GetImageSource("italic.png");
        /// <summary>
        /// This property shares "Underline.png" with Underline, so both return one cached bitmap.
        /// </summary>
        public static ImageSource FontUnderScore => GetImageSource("Underline.png");
        public static ImageSource LeftAlign => GetImageSource("LeftAlign.png");
        public static ImageSource RightAlign => GetImageSource("RightAlign.png");
        public static ImageSource CenterAlign => GetImageSource("CenterAlign.png");
        public static ImageSource Color0 => GetImageSource("Color0.png");
        public static ImageSource Color1 => GetImageSource("Color1.png");
        public static ImageSource Color2 => GetImageSource("Color2.png");
        public static ImageSource Color3 => GetImageSource("Color3.png");
        public static ImageSource Color4 => GetImageSource("Color4.png");
        public static ImageSource Color5 => GetImageSource("Color5.png");
        public static ImageSource Color6 => GetImageSource("Color6.png");
        public static ImageSource Color7 => GetImageSource("Color7.png");
        public static ImageSource Color8 => GetImageSource("Color8.png");
        public static ImageSource Color9 => GetImageSource("Color9.png");
        public static ImageSource Color10 => GetImageSource("Color10.png");
        public static ImageSource Color11 => GetImageSource("Color11.png");
        public static ImageSource Color12 => GetImageSource("Color12.png");
        public static ImageSource Color13 => GetImageSource("Color13.png");
        public static ImageSource Color14 => GetImageSource("Color14.png");
        public static ImageSource Color15 => GetImageSource("Color15.png");
        public static ImageSource LineType0 => GetImageSource("LineType0.png");
        public static ImageSource LineType1 => GetImageSource("LineType1.png");
        public static ImageSource LineType2 => GetImageSource("LineType2.png");
        public static ImageSource LineType3 => GetImageSource("LineType3.png");
        public static ImageSource LineType4 => GetImageSource("LineType4.png");
        public static ImageSource LineType5 => GetImageSource("LineType5.png");
        public static ImageSource LineType6 => GetImageSource("LineType6.png");
        public static ImageSource WhatsNew32 => GetImageSource("WhatsNew32.ico");
        public static ImageSource RibbonMapping32 => GetImageSource("RibbonMapping32.ico");
        public static ImageSource ACESearchButton => GetImageSource("aspenONEHomepage-32.ico");
        public static ImageSource CustomerSupport32 => GetImageSource("CustomerSupport32.ico");
        public static ImageSource Troubleshoot32 => GetImageSource("Help_32.png");
        public static ImageSource ViewUpdateReadMe32 => GetImageSource("ViewUpdateReadMe32.ico");
        public static ImageSource SendToEconomic => GetImageSource("FileExportAspenProcessEconomicAnalyzer32.ico");
        public static ImageSource GHomeAnalysisSensitivity216 => GetImageSource("GHomeAnalysisSensitivity216.ico");
        public static ImageSource MessagePanel32 => GetImageSource("MessagePanel32.ico");
        public static ImageSource StartPage32 => GetImageSource("StartPage32.ico");
        public static ImageSource User_Extension => GetImageSource("User_Extension.png");
        /// <summary>
        /// This is the same name as UpToSpeed, so whichever property is read first fills the entry
        /// for both.
        /// </summary>
        public static ImageSource RecycleWizard => GetImageSource("GetStartedWatchVideoDemosGetUpSpeedA1V832.ico");
        public static ImageSource Market => GetImageSource("AspenONEExchange-32.ico");
        /// <summary>
        /// Because "Bold.png" differs in case from FontBold's "bold.png", this is a separate cache
        /// entry and a separate resource lookup.
        /// </summary>
        public static ImageSource Bold => GetImageSource("Bold.png");
        public static ImageSource Italic => GetImageSource("Italic.png");
        /// <summary>
        /// This is the same key as FontUnderScore, so no second load happens here.
        /// </summary>
        public static ImageSource Underline => GetImageSource("Underline.png");
        public static ImageSource FontSizeInc => GetImageSource("fontsizeincrease.png");
        public static ImageSource FontSizeDec => GetImageSource("fontsizedecrease.png");
        public static ImageSource AspenProperties32 => GetImageSource("AspenProperties32.ico");
        public static ImageSource AspenSearch32 => GetImageSource("AspenSearch32.ico");
        public static ImageSource AssociateFluidPackage16 => GetImageSource("AssociateFluidPackage16.ico");
        public static ImageSource AssociateFluidPackage216 => GetImageSource("AssociateFluidPackage216.ico");
        public static ImageSource CaseStudies16 => GetImageSource("CaseStudies16.ico");
        public static ImageSource CheckForUpdates32 => GetImageSource("CheckForUpdates32.ico");
        public static ImageSource Collaboration16 => GetImageSource("Collaboration16.ico");
        public static ImageSource ComponentLists32 => GetImageSource("ComponentLists32.ico");
        public static ImageSource ComponentProperties16 => GetImageSource("ComponentProperties16.ico");
        public static ImageSource ControlManager16 => GetImageSource("ControlManager16.ico");
        public static ImageSource Convert16 => GetImageSource("Convert16.ico");
        public static ImageSource ConvertToRefiningAssay32 => GetImageSource("ConvertToRefiningAssay32.ico");
        public static ImageSource ConvertToTemplate16 => GetImageSource("ConvertToTemplate16.ico");
        public static ImageSource CostOptions16 => GetImageSource("CostOptions16.ico");
        public static ImageSource Dashboard32 => GetImageSource("Dashboard32x32.png");
        public static ImageSource DataFit16 => GetImageSource("DataFit16.ico");
        public static ImageSource Definitions16 => GetImageSource("Definitions16.ico");
        public static ImageSource DeleteScenario16 => GetImageSource("DeleteScenario16.ico");
        public static ImageSource Dynamic16 => GetImageSource("Dynamic16.ico");
        public static ImageSource DynamicAssistant32 => GetImageSource("DynamicAssistant32.ico");
        public static ImageSource DynamicInitialization16 => GetImageSource("DynamicInitialization16.ico");
        public static ImageSource DynamicSimulation32 => GetImageSource("DynamicSimulation32.ico");
        public static ImageSource DynamicsTuning16 => GetImageSource("DynamicsTuning16.png");
        public static ImageSource EconomicsCostOptions16 => GetImageSource("EconomicsCostOptions16.ico");
        public static ImageSource EconomicsDeleteScenario16 => GetImageSource("EconomicsDeleteScenario16.ico");
        public static ImageSource EconomicsRunEvaluation32 => GetImageSource("EconomicsRunEvaluation32.ico");
        public static ImageSource EngDashboard16 => GetImageSource("EngDashboard16.ico");
        public static ImageSource EngDashboard32 => GetImageSource("EngDashboard32.ico");
        public static ImageSource EquationSummry32 => GetImageSource("EquationSummry32.ico");
        public static ImageSource EquipmentAnalysis16 => GetImageSource("EquipmentAnalysis16.ico");
        public static ImageSource EquipmentAnalysis24 => GetImageSource("EquipmentAnalysis-24.ico");
        public static ImageSource Evaluate32 => GetImageSource("Evaluate32.ico");
        public static ImageSource EventScheduler16 => GetImageSource("EventScheduler16.ico");
        public static ImageSource Examples => GetImageSource("ExampleFiles-32.ico");
        public static ImageSource FacePlate16 => GetImageSource("FacePlate16.ico");
        /// <summary>
        /// This property shares "FileOpen32.ico" with Open.
        /// </summary>
        public static ImageSource FileOpen32 => GetImageSource("FileOpen32.ico");
        public static ImageSource FilePrint16 => GetImageSource("FilePrint16.ico");
        public static ImageSource FilePrint32 => GetImageSource("FilePrint32.ico");
        public static ImageSource FilePrintPreview16 => GetImageSource("FilePrintPreview16.ico");
        public static ImageSource FileSave32 => GetImageSource("FileSave32.ico");
        public static ImageSource FileSaveAs16 => GetImageSource("FileSaveAs16.ico");
        public static ImageSource FindObject16 => GetImageSource("FindObject16.ico");
        public static ImageSource FindObject32 => GetImageSource("FindObject32.ico");
        /// <summary>
        /// This property passes "HomeAnalysisFlareSystem16.ico", which is the same key
        /// HomeAnalysisFlareSystem16 uses, so both return the same cached object.
        /// </summary>
        public static ImageSource FlareSystem32 => GetImageSource("HomeAnalysisFlareSystem16.ico");
        public static ImageSource Flowsheet16 => GetImageSource("Flowsheet16.ico");
        public static ImageSource FlowsheetAddOperation16 => GetImageSource("FlowsheetAddOperation16.ico");
        public static ImageSource FlowsheetAddStream16 => GetImageSource("FlowsheetAddStream16.ico");
        public static ImageSource FlowsheetAttach32 => GetImageSource("FlowsheetAttach32.ico");
        public static ImageSource FlowsheetAttach16 => GetImageSource("AttachFile-16.ico");
        public static ImageSource FlowsheetAutoAttach216 => GetImageSource("FlowsheetAutoAttach216.ico");
        public static ImageSource FlowsheetAutoPositionAll16 => GetImageSource("FlowsheetAutoPositionAll16.ico");
        public static ImageSource FlowsheetAutoPositionSelected16 => GetImageSource("FlowsheetAutoPositionSelected16.ico");
        public static ImageSource FlowsheetDrag16 => GetImageSource("FlowsheetDrag16.ico");
        public static ImageSource FlowsheetHideObject16 => GetImageSource("FlowsheetHideObject16.ico");
        public static ImageSource FlowsheetIgnoreUnitOperation16 => GetImageSource("FlowsheetIgnoreUnitOperation16.ico");
        public static ImageSource FlowsheetMoveIntoSubflowsheet16 => GetImageSource("FlowsheetMoveIntoSubflowsheet16.ico");
        public static ImageSource FlowsheetMoveToParent16 => GetImageSource("FlowsheetMoveToParent16.ico");
        public static ImageSource FlowsheetRecycleAdvisor32 => GetImageSource("FlowsheetRecycleAdvisor32.ico");
        public static ImageSource FlowsheetSize16 => GetImageSource("FlowsheetSize16.ico");
        public static ImageSource FlowsheetSummary16 => GetImageSource("FlowsheetSummary16.ico");
        public static ImageSource FlowsheetSwapConnection16 => GetImageSource("FlowsheetSwapConnection16.ico");
        public static ImageSource FlowsheetTableVisibility16 => GetImageSource("FlowsheetTableVisibility16.ico");
        public static ImageSource FlowsheetViewParent32 => GetImageSource("FlowsheetViewParent32.ico");
        public static ImageSource FlowsheetViewChildren32 => GetImageSource("FlowsheetViewChildren32.png");
        public static ImageSource FluidPackages32 => GetImageSource("FluidPackages32.ico");
        public static ImageSource GetStartedAskCommunityLinkedInGroup32 => GetImageSource("GetStartedAskCommunityLinkedInGroup32.ico");
        public static ImageSource GreenCheck16 => GetImageSource("GreenCheck16.ico");
        public static ImageSource HypotheticalManager16 => GetImageSource("HypotheticalManager16.ico");
        public static ImageSource Input16 => GetImageSource("Input16.ico");
        public static ImageSource Integrator16 => GetImageSource("Integrator16.ico");
        public static ImageSource InvestmentAnalysis32 => GetImageSource("InvestmentAnalysis32.ico");
        public static ImageSource Macro32 => GetImageSource("Macro32.ico");
        public static ImageSource MacroEditor32 => GetImageSource("MacroEditor32.ico");
        public static ImageSource MacroLanguageEditor32 => GetImageSource("MacroLanguageEditor32.ico");
        public static ImageSource ManageNotes32 => GetImageSource("ManageNotes32.ico");
        public static ImageSource ManageViewAdd16 => GetImageSource("ManageViewAdd16.ico");
        public static ImageSource ManageViewDelete16 => GetImageSource("ManageViewDelete16.ico");
        public static ImageSource ManageViewRecall16 => GetImageSource("ManageViewRecall16.ico");
        public static ImageSource MapComponents16 => GetImageSource("MapComponents16.ico");
        public static ImageSource MaterialCost16 => GetImageSource("MaterialCost16.ico");
        public static ImageSource MethodsAssistant16 => GetImageSource("MethodsAssistant16.ico");
        public static ImageSource ModelAnalysis16 => GetImageSource("ModelAnalysis16.ico");
        public static ImageSource ModelPalette32 => GetImageSource("ModelPalette32.ico");
        public static ImageSource ModelSummary16 => GetImageSource("ModelSummary16.ico");
        public static ImageSource Notes16 => GetImageSource("Notes16.ico");
        public static ImageSource OilManager32 => GetImageSource("OilManager32.ico");
        public static ImageSource Optimizer16 => GetImageSource("Optimizer16.ico");
        public static ImageSource Options16 => GetImageSource("Options16.ico");
        public static ImageSource Paste16 => GetImageSource("Paste16.ico");
        public static ImageSource ProcessUtilities16 => GetImageSource("ProcessUtilities16.ico");
        public static ImageSource Profile16 => GetImageSource("Profile16.ico");
        public static ImageSource DCS16 => GetImageSource("DCS2-16.ico");
        public static ImageSource PVTData32 => GetImageSource("PVTData32.ico");
        public static ImageSource QATMessagePanel16 => GetImageSource("QATMessagePanel16.ico");
        public static ImageSource Reactions16 => GetImageSource("Reactions16.ico");
        public static ImageSource ReactionsManager16 => GetImageSource("ReactionsManager16.ico");
        public static ImageSource Redo16 => GetImageSource("Redo16.ico");
        public static ImageSource Refining32 => GetImageSource("Refining32.ico");
        public static ImageSource RegisterExtension32 => GetImageSource("RegisterExtension32.ico");
        public static ImageSource RemoveDuplicates16 => GetImageSource("RemoveDuplicates16.ico");
        public static ImageSource Report32 => GetImageSource("Report32.ico");
        public static ImageSource Reset32 => GetImageSource("Reset32.ico");
        public static ImageSource RotateRight16 => GetImageSource("RotateRight16.ico");
        public static ImageSource Run32 => GetImageSource("Run32.ico");
        public static ImageSource SaveLayout32 => GetImageSource("SaveLayout32.ico");
        public static ImageSource ScriptManager32 => GetImageSource("ScriptManager32.ico");
        public static ImageSource Security16 => GetImageSource("Security16.ico");
        public static ImageSource SendToEconomics32 => GetImageSource("SendToEconomics32.ico");
        public static ImageSource ShowFlowsheet32 => GetImageSource("ShowFlowsheet32.ico");
        public static ImageSource Size32 => GetImageSource("Size32.ico");
        public static ImageSource SnapshotManager16 => GetImageSource("SnapshotManager16.ico");
        public static ImageSource SolverActive16 => GetImageSource("SolverActive16.ico");
        public static ImageSource SolverOnHold16 => GetImageSource("SolverOnHold16.ico");
        public static ImageSource SRUCatalyticStage32 => GetImageSource("SRUCatalyticStage-32.ico");
        public static ImageSource SRUPerformance32 => GetImageSource("SRUPerformance-32.ico");
        public static ImageSource SRUTGTStage32 => GetImageSource("SRUTGTStage-32.ico");
        public static ImageSource SRUThermalStage32 => GetImageSource("SRUThermalStage-32.ico");
        public static ImageSource StatusCheck16 => GetImageSource("StatusCheck16.ico");
        public static ImageSource StatusWarning16 => GetImageSource("StatusWarning16.ico");
        public static ImageSource Stop32 => GetImageSource("Stop32.ico");
        public static ImageSource StreamAnalysis16 => GetImageSource("StreamAnalysis16.ico");
        public static ImageSource StripChart16 => GetImageSource("StripChart16.ico");
        public static ImageSource SwitchLayout32 => GetImageSource("SwitchLayout32.ico");
        public static ImageSource SwitchWindows16 => GetImageSource("SwitchWindows16.ico");
        public static ImageSource SyncNavigation16 => GetImageSource("SyncNavigation16.ico");
        public static ImageSource TakeASnapshot32 => GetImageSource("TakeASnapshot32.ico");
        public static ImageSource Undo16 => GetImageSource("Undo16.ico");
        public static ImageSource UnitSets16 => GetImageSource("UnitSets16.ico");
        public static ImageSource UserProperties16 => GetImageSource("UserProperties16.ico");
        public static ImageSource ViewEquipment32 => GetImageSource("ViewEquipment32.ico");
        public static ImageSource ViewStartPage32 => GetImageSource("ViewStartPage32.ico");
        public static ImageSource Warning16 => GetImageSource("Warning16.ico");
        public static ImageSource WindowNext16 => GetImageSource("WindowNext16.ico");
        public static ImageSource WindowPrevious16 => GetImageSource("WindowPrevious16.ico");
        public static ImageSource WorkbookSummary232 => GetImageSource("WorkbookSummary232.ico");
        public static ImageSource ZoomArea16 => GetImageSource("ZoomArea16.ico");
        public static ImageSource ZoomToArea32 => GetImageSource("ZoomToArea32.ico");
        public static ImageSource ColumnTemplate32 => GetImageSource("ColumnTemplate-32.ico");
        public static ImageSource Hydrocracker32 => GetImageSource("Hydrocracker-32.ico");
        public static ImageSource ResidHydroProcessor32 => GetImageSource("ResidHydroProcessor-32.ico");
        public static ImageSource FCC32 => GetImageSource("FCC-32.ico");
        public static ImageSource PetroleumDistillation32 => GetImageSource("PetroleumDistillation-32.ico");
        public static ImageSource CatalyticReformer32 => GetImageSource("CatalyticReformer-32.ico");
        public static ImageSource OnlineDocumentation16 => GetImageSource("OnlineDocumentation16.ico");
        public static ImageSource OnlineDocumentation32 => GetImageSource("OnlineDocumentation32.ico");
        public static ImageSource ProcessUtilityManager16 => GetImageSource("ProcessUtilityManager16.ico");
        public static ImageSource CorrelationManager16 => GetImageSource("CorrelationManager16.ico");
        public static ImageSource AdjustManager16 => GetImageSource("AdjustManager16.ico");
        public static ImageSource StatusError16 => GetImageSource("StatusError16.ico");
        public static ImageSource StatusComplete16 => GetImageSource("StatusComplete16.ico");
        public static ImageSource StatusInputChanged16 => GetImageSource("StatusInputChanged16.ico");
        public static ImageSource Wait => GetImageSource("Wait.png");
        public static ImageSource Calibrate16 => GetImageSource("Calibrate16.ico");
        public static ImageSource CalibrationFactors16 => GetImageSource("CalibrationFactors16.ico");
        public static ImageSource RunCalibration16 => GetImageSource("RunCalibration-16.ico");
        public static ImageSource RunPreCalibration16 => GetImageSource("RunPreCalibration-16.ico");
        public static ImageSource RunPredictionsofCalibrations16 => GetImageSource("RunPredictionsofCalibrations-16.ico");
        public static ImageSource Wizard32 => GetImageSource("Wizard32.ico");
        public static ImageSource Wizard16 => GetImageSource("Wizard-16.ico");
        public static ImageSource ManageDataset16 => GetImageSource("ManageDataset16.ico");
        public static ImageSource SpreadsheetLogical32 => GetImageSource("SpreadsheetLogical-32.ico");
        public static ImageSource PullDataFromSimulation16 => GetImageSource("PushDataToSimulation16.ico");
        public static ImageSource PushDataToSimulation16 => GetImageSource("PullDataFromSimulation16.ico");
        public static ImageSource ActivatedAnalysis32 => GetImageSource("ActivatedAnalysis-32.ico");
        public static ImageSource Derivative16 => GetImageSource("Derivative-16.ico");
        public static ImageSource PIMSSupport16 => GetImageSource("PIMSSupport-16.ico");
        public static ImageSource ProductionAllocation16 => GetImageSource("ProductionAllocation-16.ico");
        public static ImageSource PropertyBalance16 => GetImageSource("PropertyBalance-16.ico");
        public static ImageSource SwingCut16 => GetImageSource("SwingCut-16.ico");
        public static ImageSource ReturnToSimulation16 => GetImageSource("ReturnToSimulation16.ico");
        public static ImageSource BoilingPointCurve16 => GetImageSource("BoilingPointCurve16.ico");
        public static ImageSource CO2FreezeOut162 => GetImageSource("CO2FreezeOut162.ico");
        public static ImageSource ColdProperties16 => GetImageSource("ColdProperties16.ico");
        public static ImageSource CriticalProperties16 => GetImageSource("CriticalProperties16.ico");
        public static ImageSource Envelop16 => GetImageSource("Envelop16.ico");
        public static ImageSource HydrateFormation16 => GetImageSource("HydrateFormation16.ico");
        public static ImageSource MercuryPartition16 => GetImageSource("MercuryPartition16.ico");
        public static ImageSource MasterPhaseEnvelop16 => GetImageSource("MasterPhaseEnvelop16.ico");
        public static ImageSource PetroleumAssay16 => GetImageSource("PetroleumAssay16.ico");
        public static ImageSource PropertyTable16 => GetImageSource("PropertyTable16.ico");
        public static ImageSource UserProperty16 => GetImageSource("UserProperty16.ico");
        public static ImageSource AirCooledDesignRating16 => GetImageSource("AirCooledDesignRating16.ico");
        public static ImageSource DepressurizingDynamics16 => GetImageSource("DepressurizingDynamics16.ico");
        public static ImageSource PipeSizing16 => GetImageSource("PipeSizing16.ico");
        public static ImageSource ShellTubeEDR16 => GetImageSource("ShellTubeEDR16.ico");
        public static ImageSource TraySizing16 => GetImageSource("TraySizing16.ico");
        public static ImageSource VesselSizing16 => GetImageSource("VesselSizing16.ico");
        public static ImageSource ImportExportUserVariables16 => GetImageSource("ImportExportUserVariables-16.ico");
        public static ImageSource ImportExportUserVariables32 => GetImageSource("ImportExportUserVariables-32.ico");
        public static ImageSource ViewNewWindow16 => GetImageSource("ViewNewWindow16.ico");
        public static ImageSource Add16 => GetImageSource("Add-16.ico");
        public static ImageSource Delete16 => GetImageSource("Delete-16.ico");
        public static ImageSource Rename16 => GetImageSource("Rename-16.ico");
        public static ImageSource Pan16 => GetImageSource("Pan-16.ico");
        public static ImageSource ControlPanel16 => GetImageSource("ControlPanel-16.ico");
        public static ImageSource ResetEquationOriented16 => GetImageSource("ResetEquationOriented-16.ico");
        public static ImageSource RunEquationOriented16 => GetImageSource("RunEquationOriented-16.ico");
        public static ImageSource SequentialModular16 => GetImageSource("SequentialModular2-16.ico");
        public static ImageSource AddText16 => GetImageSource("AddText-16.ico");
        public static ImageSource EditText16 => GetImageSource("EditText-16.ico");
        public static ImageSource CloseAllForms16 => GetImageSource("CloseAllForms16x16.png");
        public static ImageSource CloseAllForms32 => GetImageSource("CloseAllForms32x32.png");
        public static ImageSource version_comparison => GetImageSource("version_comparison.ico");
        public static ImageSource EditCompoundFile32 => GetImageSource("EditCompoundFile32.ico");
        public static ImageSource FlowShtUserVarForm16 => GetImageSource("FlowsheetUserVariables-16.ico");
        public static ImageSource ConditionalFormatting16 => GetImageSource("EditColor-16.ico");
        public static ImageSource ActivateCase32 => GetImageSource("ActivateCase2-32.ico");
        public static ImageSource AddPSV32 => GetImageSource("AddPSV-32.ico");
        public static ImageSource CustomOrifices32 => GetImageSource("CustomOrifices-32.ico");
        public static ImageSource GeneralPSVPreferences32 => GetImageSource("GeneralPSVPreferences-32.ico");
        public static ImageSource LineSizingPreferences32 => GetImageSource("LineSizingPreferences-32.ico");
        public static ImageSource ReportAllScenarios32 => GetImageSource("ReportAllScenarios-32.ico");
        public static ImageSource ReportCalculation32 => GetImageSource("ReportCalculation-32.ico");
        public static ImageSource ReportEquivalentLength32 => GetImageSource("ReportEquivalentLength-32.ico");
        public static ImageSource ReportFluidProperties32 => GetImageSource("ReportFluidProperties-32.ico");
        public static ImageSource ReportLineSizing32 => GetImageSource("ReportLineSizing-32.ico");
        public static ImageSource ReportLoadCalculation32 => GetImageSource("ReportLoadCalculation-32.ico");
        public static ImageSource ReportOpenDatabaseApp32 => GetImageSource("ReportOpenDatabaseApp-32.ico");
        public static ImageSource AspenHysyCase32 => GetImageSource("RensaVexCase-32.ico");
        public static ImageSource AspenHysyXMLCase32 => GetImageSource("XmlFormat.jpg");
        public static ImageSource RensaVexCompound32 => GetImageSource("RensaVexCompound-32.ico");
        public static ImageSource LinkOp => GetImageSource("linkop.ico");
        public static ImageSource ACMLibraries => GetImageSource("Aspen_Custom_Modeler.ico");
        public static ImageSource AFAMPropertyLibraryIcon => GetImageSource("PropertyLibrary-16.ico");
        public static ImageSource AFAMPropertyBlendingIcon => GetImageSource("PropertyBlending-16.ico");
        public static ImageSource AFAMComponentLibraryIcon => GetImageSource("PureComponent-16.ico");
        public static ImageSource SRUSubFlowsheet32 => GetImageSource("SRUSubFlowsheet-32.ico");
        public static ImageSource ConfigureTemplate => GetImageSource("Configure_template.ico");
        public static ImageSource DefineEquipment => GetImageSource("Define_Equipment.ico");
        public static ImageSource DefineComposition => GetImageSource("Define_Composition.ico");
        public static ImageSource ViewResult => GetImageSource("View_Result.ico");
        public static ImageSource RunControls => GetImageSource("run_controls.ico");
        /// <summary>
        /// This is the second property on "EOConfigObjFunction16.ico", together with Objective.
        /// This property and the ones that follow through EOConfigSpecGroup each repeat a name
        /// already used by an earlier property, so they add no new cache entries.
        /// </summary>
        public static ImageSource EOConfigObjFunction => GetImageSource("EOConfigObjFunction16.ico");
        /// <summary>
        /// This property returns the same cached object as Connect.
        /// </summary>
        public static ImageSource EOConfigAssignScripts => GetImageSource("EOConfigAssignScripts16.ico");
        /// <summary>
        /// This property returns the same cached object as Connection.
        /// </summary>
        public static ImageSource EOConfigConnections => GetImageSource("EOConfigConnections16.ico");
        /// <summary>
        /// This property returns the same cached object as EOInput.
        /// </summary>
        public static ImageSource EOConfigEOInput => GetImageSource("EOConfigEOInput16.ico");
        /// <summary>
        /// This property returns the same cached object as GlobalScripts.
        /// </summary>
        public static ImageSource EOConfigGlobalScripts => GetImageSource("EOConfigGlobalScripts16.ico");
        /// <summary>
        /// This property returns the same cached object as LocalScripts.
        /// </summary>
        public static ImageSource EOConfigLocalScripts => GetImageSource("EOConfigLocalScripts16.ico");
        /// <summary>
        /// This property returns the same cached object as Ports.
        /// </summary>
        public static ImageSource EOConfigPorts => GetImageSource("EOConfigPorts16.ico");
        /// <summary>
        /// This property returns the same cached object as SpecGroups.
        /// </summary>
        public static ImageSource EOConfigSpecGroup => GetImageSource("EOConfigSpecGroup16.ico");
        public static ImageSource EOVariables => GetImageSource("EOVariables16.ico");
        public static ImageSource EOImportVariables => GetImageSource("EOVariablesImport16.ico");
        public static ImageSource EOExportVariables => GetImageSource("EOVariablesExport16.ico");
        public static ImageSource PaletteGrid => GetImageSource("palette_grid.ico");
        public static ImageSource PaletteList => GetImageSource("palette_table.ico");
        public static ImageSource Search => GetImageSource("search.ico");
        public static ImageSource EquilibriumLink => GetImageSource("EquilibriumLink-32.ico");
        public static ImageSource CombineIntoEOFlowsheet => GetImageSource("CombineIntoEOFlowsheet-32.png");
        public static ImageSource EOAliases => GetImageSource("EOAliases-16.png");
        public static ImageSource EOValidate => GetImageSource("EOValidate-32.png");
        public static ImageSource AhConfiguration32 => GetImageSource("DaltaTorConfiguration-32.ico");
        public static ImageSource AhSegmentEditor32 => GetImageSource("DaltaTorPipeSegmentEditor-32.ico");
        public static ImageSource AhConstraints32 => GetImageSource("DaltaTorSetConstraints-32.ico");
        public static ImageSource VariableManager16 => GetImageSource("VariableManager16.png");
        public static ImageSource HysysCase256 => GetImageSource("HYSYS-HYSYS-256.png");
        public static ImageSource HysysCompound256 => GetImageSource("HysysFileCompound256.png");
        public static ImageSource HysysXML256 => GetImageSource("HysysFileXML256.png");
        public static ImageSource HysysHFL256 => GetImageSource("HysysFileHFL256.png");
        public static ImageSource HysysAITraing32 => GetImageSource("HysysAITraining32.ico");
        public static ImageSource TemplateColumn => GetImageSource("Column.png");
        public static ImageSource TemplateCompressorSurge => GetImageSource("CompressorSurge.png");
        public static ImageSource TemplateFCC => GetImageSource("FCC.png");
        public static ImageSource TemplateFolder => GetImageSource("Folder.png");
        public static ImageSource TemplateHydrocracker => GetImageSource("Hydrocracker.png");
        public static ImageSource ResidHydroProcessor => GetImageSource("ResidHydroProcessor.png");
        public static ImageSource TemplateReformer => GetImageSource("Reformer.png");
        public static ImageSource TemplateSulfurRecoveryUnit => GetImageSource("SulfurRecoveryUnit.png");
        /// <summary>
        /// This is the last property that reads from the Images folder; the four properties after
        /// it use the DynamicPic loader.
        /// </summary>
        public static ImageSource MultiCase => GetImageSource("Multicase-80.png");
        /// <summary>
        /// These four go through GetDynamicImageSource, so their names resolve under DynamicPic
        /// rather than Images. The cache key is only the bare name, though. If "1.png" had already
        /// been requested through GetImageSource, that entry, built from the Images folder and
        /// possibly null, is what DynamicPic1 returns, and the DynamicPic URI is never built.
        /// </summary>
        public static ImageSource DynamicPic1 => GetDynamicImageSource("1.png");
        public static ImageSource DynamicPic2 => GetDynamicImageSource("2.png");
        public static ImageSource DynamicPic3 => GetDynamicImageSource("3.png");
        public static ImageSource DynamicPic4 => GetDynamicImageSource("4.png");


        #endregion

        #region Methods

        /// <summary>
        /// Returns the cached ImageSource for a file in the Images resource folder, loading it on
        /// the first request for that name. Control flows as lookup, build URI on a miss, load,
        /// freeze, store, then a single indexer read at the end that always finds the key, because
        /// either the try or the catch has added it. A null imageName makes ContainsKey throw
        /// ArgumentNullException before any URI is built. A name that fails to load returns null
        /// now and on every later call.
        /// </summary>
        internal static ImageSource GetImageSource(string imageName)
        {
            // Check first if we have loaded the image source before
            if (!_imageSources.ContainsKey(imageName))
            {
                // create the uri to the image resource
                StringBuilder sb = new StringBuilder();
                // This is the pack scheme with the application authority. The ",,," is the escaped
                // form of "///" that the pack URI format requires in this position.
                sb.Append("pack://application:,,,/");
                // Assembly.FullName names the assembly that contains this class, so the image must
                // be compiled as a resource into this same assembly. The full display name carries
                // the simple name followed by the version, culture and public key token fields.
                sb.Append(typeof(ImageResources).Assembly.FullName);
                // ";component/" selects a path inside that assembly's resources, and "Images/" is
                // the folder this loader reads from.
                sb.Append(";component/Images/");
                sb.Append(imageName);

                // add the image source
                try
                {
                    // Both the Uri constructor and the BitmapImage constructor sit inside the try.
                    // A malformed string, a resource that cannot be found, or data that cannot be
                    // decoded therefore lands in the catch instead of escaping to the property
                    // getter. RelativeOrAbsolute lets the Uri class recognise the string as the
                    // absolute pack URI it is.
                    BitmapImage bitmapImage = new BitmapImage(new Uri(sb.ToString(), UriKind.RelativeOrAbsolute));
                    // Freeze throws when CanFreeze is false, so the check comes first; a bitmap
                    // that cannot be frozen is cached as it is. A frozen bitmap is read-only and
                    // usable from any thread. That matters here because every caller of this name
                    // receives the very same instance, and no caller can then change it for the
                    // others.
                    if (bitmapImage.CanFreeze)
                        bitmapImage.Freeze();

                    // The bitmap is stored only after construction and the freeze step have
                    // finished. The cache therefore holds either a complete bitmap or, through the
                    // catch, null, and never an object left half-built by a thrown exception.
                    _imageSources.Add(imageName, bitmapImage);
                }
                catch (Exception ex)
                {
                    // The exception message is read and discarded; nothing is logged or rethrown,
                    // so the only trace of the failure is the null entry written next.
                    _ = ex.Message;
                    // Caching null makes the failure permanent for this name. Later calls find the
                    // key and return null without trying again: a misspelt resource name, for
                    // example, yields null from every read of its property for the life of the
                    // process.
                    _imageSources.Add(imageName, null);
                }
            }

            // return the image source
            return _imageSources[imageName];
        }

        /// <summary>
        /// This method runs the same lookup, build, load, freeze and store sequence as
        /// GetImageSource, with one difference: it reads from the DynamicPic resource folder. It
        /// writes into the same dictionary under the bare name, so the folder a name was first
        /// loaded from decides the result for both methods afterwards. Failures are cached as null
        /// here as well, and the final indexer read always finds the key.
        /// </summary>
        internal static ImageSource GetDynamicImageSource(string imageName)
        {
            // Check first if we have loaded the image source before
            if (!_imageSources.ContainsKey(imageName))
            {
                // create the uri to the image resource
                StringBuilder sb = new StringBuilder();
                // The URI prefix is identical to the one GetImageSource builds, so both folders
                // must live in this same assembly.
                sb.Append("pack://application:,,,/");
                // The URI points at the assembly that defines this class, which is not necessarily
                // the assembly of whoever calls the property.
                sb.Append(typeof(ImageResources).Assembly.FullName);
                // This folder segment is the only part of the URI that differs from the one
                // GetImageSource builds. For "3.png", the path ends in
                // ";component/DynamicPic/3.png".
                sb.Append(";component/DynamicPic/");
                // The name is appended verbatim, so any subfolder in it is resolved beneath
                // DynamicPic.
                sb.Append(imageName);

                // add the image source
                try
                {
                    // This step is identical to the Images loader: URI parsing and decoding both
                    // happen inside the try, so any failure becomes a cached null.
                    BitmapImage bitmapImage = new BitmapImage(new Uri(sb.ToString(), UriKind.RelativeOrAbsolute));
                    // The bitmap is frozen when possible, so the single shared instance stays
                    // read-only and can be used across threads, exactly as in GetImageSource.
                    if (bitmapImage.CanFreeze)
                        bitmapImage.Freeze();

                    // The bitmap is stored under the bare name, the same key space GetImageSource
                    // uses; a later GetImageSource call with this name returns this DynamicPic
                    // image.
                    _imageSources.Add(imageName, bitmapImage);
                }
                catch (Exception ex)
                {
                    // The message is discarded here too, so callers see only the null result.
                    _ = ex.Message;
                    // The null is cached under the bare name. A failed DynamicPic load therefore
                    // also answers any later GetImageSource request for that name with null.
                    _imageSources.Add(imageName, null);
                }
            }

            // return the image source
            return _imageSources[imageName];
        }

        /// <summary>
        /// Loads an image from a path on disk instead of from the assembly's resources, and uses
        /// the path string itself as the cache key. It shares the dictionary with the resource
        /// loaders, so a path string that happens to equal a resource name would collide with that
        /// entry. Failures are cached as null, and the indexer read at the end always finds the
        /// key. The load reads the file fully when it runs and does not freeze the result.
        /// </summary>
        internal static ImageSource GetImageSourceFromFile(string imageFileName)
        {
            // Check first if we have loaded the image source before
            if (!_imageSources.ContainsKey(imageFileName))
            {
                // create the URI to the image resource file
                StringBuilder sb = new StringBuilder();
                sb.Append(@"file:///");
                // The path is appended exactly as given, so both the key and the URI depend on its
                // spelling. "C:\Temp\logo.png" and "c:\temp\logo.png" name one file on Windows but
                // become two cache entries and two loads.
                sb.Append(imageFileName);

                // add the image source
                try
                {
                    // The parameterless constructor with an explicit BeginInit/EndInit block is
                    // used because CacheOption can only be assigned during initialization. The Uri
                    // constructor used by the other two loaders offers no way to set it.
                    BitmapImage bitmap = new BitmapImage();
                    // This opens the initialization block. UriSource and CacheOption must both be
                    // assigned before EndInit; setting them after EndInit throws.
                    bitmap.BeginInit();
                    // UriKind.Absolute makes a string that does not parse as an absolute URI throw
                    // UriFormatException right here. Because that happens inside the try, the
                    // result ends up as a cached null.
                    Uri imageUri = new Uri(sb.ToString(), UriKind.Absolute);
                    // The URI is assigned inside the init block, so nothing is read from disk
                    // until EndInit runs.
                    bitmap.UriSource = imageUri;
                    // OnLoad decodes the whole image into memory during EndInit and then releases
                    // the file. The cached bitmap therefore stays intact if the file is later
                    // moved, edited or deleted. It also means that a missing or unreadable file
                    // raises its exception inside this try, not later when the image is first
                    // drawn.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    // EndInit performs the load with the URI and cache option assigned above.
                    bitmap.EndInit();
                    // The bitmap is cached without Freeze, unlike in the resource loaders. The
                    // instance stays modifiable and belongs to the thread that created it, and
                    // every later caller with this path receives that same object.
                    _imageSources.Add(imageFileName, bitmap);
                }
                catch (Exception ex)
                {
                    // The exception message is discarded, so the only sign that the file could not
                    // be opened or decoded is the null stored next.
                    _ = ex.Message;
                    // Storing null means a path that failed once, for example one that did not
                    // exist yet, keeps returning null even after the file appears. A fresh load
                    // would need a different key string.
                    _imageSources.Add(imageFileName, null);
                }
            }

            // return the image source
            return _imageSources[imageFileName];
        }

        #endregion
    }
}
