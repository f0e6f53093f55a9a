// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysShellRes): a plain reading of each name the shell reads.
namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysShellRes
    {
        /// <summary>
        /// Each property returns one fixed string, the same in every culture, and this class has no
        /// ResourceManager or Culture, unlike a generated resource class, which looks each text up
        /// by name for the current or set culture.
        /// </summary>
        public static string APPDFFailure { get { return "APPDF failure"; } }
        public static string Accessmode { get { return "Accessmode"; } }
        public static string Activate { get { return "Activate"; } }
        public static string AspenCustomModelManager { get { return "Custom model manager: {0}"; } }
        public static string Auto { get { return "Auto"; } }
        public static string CatCracker { get { return "Cat cracker"; } }
        public static string Close { get { return "Close"; } }
        public static string CloseAllCases { get { return "Close all cases"; } }
        public static string Column { get { return "Column"; } }
        public static string ColumnProfilesReport { get { return "Column profiles report"; } }
        public static string ConvergenceButtonToolTip { get { return "Convergence button tool tip"; } }
        public static string CreateColTemp { get { return "Create col temp"; } }
        public static string CreateDynTemp { get { return "Create dyn temp"; } }
        public static string CreateFCCTemp { get { return "Create FCC temp"; } }
        public static string CreateHydTemp { get { return "Create hyd temp"; } }
        public static string CreateRefTemp { get { return "Create ref temp"; } }
        public static string CreateResidHydTemp { get { return "Create resid hyd temp"; } }
        public static string CreateSRUTemp { get { return "Create SRU temp"; } }
        public static string CreateTemp { get { return "Create temp"; } }
        public static string CutCopyPaste { get { return "Cut copy paste"; } }
        public static string DynAnalysis { get { return "Dyn analysis"; } }
        public static string EDRConvert_LNGGen0 { get { return "EDR convert LNG Gen0"; } }
        public static string EDRConvert_LNGGen1 { get { return "EDR convert LNG Gen1"; } }
        public static string EDRConvert_LNGGen2 { get { return "EDR convert LNG Gen2"; } }
        public static string EDRConvert_LNGGen3 { get { return "EDR convert LNG Gen3"; } }
        public static string EDRImportFilter { get { return "EDR files (*.edr)|*.edr|All files (*.*)|*.*"; } }
        public static string EDRTemplateFilter { get { return "EDR template files (*.edt)|*.edt|All files (*.*)|*.*"; } }
        public static string EDR_ConvertRigorous { get { return "EDR convert rigorous"; } }
        public static string EDR_ConvertRigorousSize { get { return "EDR convert rigorous size"; } }
        public static string EDR_ConvertRigorousSpecify { get { return "EDR convert rigorous specify"; } }
        public static string EDR_EndPoint { get { return "EDR end point"; } }
        public static string EDR_EndPointUA { get { return "EDR end point UA"; } }
        public static string EDR_FileNotCompatible_Acol { get { return "EDR file not compatible acol"; } }
        public static string EDR_FileNotCompatible_Caption { get { return "EDR file not compatible caption"; } }
        public static string EDR_FileNotCompatible_Plate { get { return "EDR file not compatible plate"; } }
        public static string EDR_FileNotCompatible_Tasc { get { return "EDR file not compatible tasc"; } }
        public static string EDR_Revert { get { return "EDR revert"; } }
        public static string EDR_RevertToSimple { get { return "EDR revert to simple"; } }
        public static string EDR_RevertTooltip_AirCooler { get { return "EDR revert tooltip air cooler"; } }
        public static string EDR_RevertTooltip_HeatExchanger { get { return "EDR revert tooltip heat exchanger"; } }
        public static string EDR_RvertSimple_AirCooler { get { return "EDR rvert simple air cooler"; } }
        public static string EEDashboard_PartialCosting { get { return "EE dashboard partial costing"; } }
        public static string EEDashboard_PartialCostingCompleted { get { return "EE dashboard partial costing completed"; } }
        public static string EEDashboard_SettingUp { get { return "EE dashboard setting up"; } }
        public static string EE_IsBusy { get { return "EE is busy"; } }
        public static string EORunModeData { get { return "EO run mode data"; } }
        public static string EORunModeEstim { get { return "EO run mode estim"; } }
        public static string EORunModeOpt { get { return "EO run mode opt"; } }
        public static string EORunModeSim { get { return "EO run mode sim"; } }
        public static string ERR_RevertSimple_AirCooler { get { return "ERR revert simple air cooler"; } }
        public static string ERR_RevertSimple_UA_AirCooler { get { return "ERR revert simple UA air cooler"; } }
        public static string EconomicsAnalysisErrorCaption { get { return "Economics analysis error caption"; } }
        public static string EconomicsAnalysisFailedAutoEvaluateOff { get { return "Economics analysis failed auto evaluate off"; } }
        public static string EconomicsAnalysisFailedAutoEvaluateOn { get { return "Economics analysis failed auto evaluate on"; } }
        public static string EconomicsAnalysisFailedDeactivated { get { return "Economics analysis failed deactivated"; } }
        public static string EditCompoundFile { get { return "Edit compound file"; } }
        public static string EditCompoundFileContent { get { return "Edit compound file content"; } }
        public static string EdrConvertFailed_Cancel { get { return "Edr convert failed cancel"; } }
        public static string EdrConvertFailed_Goto { get { return "Edr convert failed goto"; } }
        public static string EdrConvertFailed_Label { get { return "Edr convert failed label"; } }
        public static string EdrConvertFailed_Title { get { return "Edr convert failed title"; } }
        public static string EdrConvertNotConv_Cancel { get { return "Edr convert not conv cancel"; } }
        public static string EdrConvertNotConv_Goto { get { return "Edr convert not conv goto"; } }
        public static string EdrConvertNotConv_Label { get { return "Edr convert not conv label"; } }
        public static string EdrConvertNotConv_Title { get { return "Edr convert not conv title"; } }
        public static string EdrConvert_Cancel { get { return "Edr convert cancel"; } }
        public static string EdrConvert_Convert { get { return "Edr convert convert"; } }
        public static string EdrConvert_FHtoSimple { get { return "Edr convert f hto simple"; } }
        public static string EdrConvert_FiredHeater0 { get { return "Edr convert fired Heater0"; } }
        public static string EdrConvert_FiredHeater1 { get { return "Edr convert fired Heater1"; } }
        public static string EdrConvert_FiredHeater2 { get { return "Edr convert fired Heater2"; } }
        public static string EdrConvert_FiredHeater3 { get { return "Edr convert fired Heater3"; } }
        public static string EdrConvert_FiredHeater4 { get { return "Edr convert fired Heater4"; } }
        public static string EdrConvert_LNG0 { get { return "Edr convert LNG0"; } }
        public static string EdrConvert_LNG1 { get { return "Edr convert LNG1"; } }
        public static string EdrConvert_LNG2 { get { return "Edr convert LNG2"; } }
        public static string EdrConvert_LNG3 { get { return "Edr convert LNG3"; } }
        public static string EdrConvert_PFtoSimple { get { return "Edr convert p fto simple"; } }
        public static string EdrConvert_Title { get { return "Edr convert title: {0}"; } }
        public static string EdrRevert_Title { get { return "Edr revert title: {0}"; } }
        public static string EmbeddedAIErrorDesc { get { return "Embedded AI error desc"; } }
        public static string EmbeddedAIErrorTitle { get { return "Embedded AI error title"; } }
        public static string Error { get { return "Error"; } }
        public static string ExportColProReport { get { return "Export col pro report"; } }
        public static string ExportDataTable { get { return "Export data table"; } }
        public static string ExportFullCaseReport { get { return "Export full case report"; } }
        public static string ExportHeatProReport { get { return "Export heat pro report"; } }
        public static string ExportKey { get { return "Export key"; } }
        public static string ExportStreamsReport { get { return "Export streams report"; } }
        public static string ExportToFile { get { return "Export to file"; } }
        public static string FailedToStartBrowser { get { return "Failed to start browser"; } }
        public static string FullCaseReport { get { return "Full case report"; } }
        public static string FullReport { get { return "Full report"; } }
        public static string GlobalUpdateFailed { get { return "Global update failed"; } }
        public static string HeatProReport { get { return "Heat pro report"; } }
        public static string HtmlHelpNotSetUp { get { return "Html help not set up"; } }
        public static string Hydrocracker { get { return "Hydrocracker"; } }
        public static string ImportHFLFile { get { return "Import HFL file"; } }
        public static string LoadingModules { get { return "Loading modules"; } }
        public static string LoadingShell { get { return "Loading shell"; } }
        public static string MaxCalculate { get { return "Max calculate"; } }
        public static string MaxResponse { get { return "Max response"; } }
        public static string MultiCase { get { return "Multi case"; } }
        public static string MultiCaseDes { get { return "Multi case des"; } }
        public static string MultiCaseKey { get { return "Multi case key"; } }
        public static string MultiCaseNewError { get { return "Multi case new error"; } }
        public static string MultiCaseNoDynamicError { get { return "Multi case no dynamic error"; } }
        public static string MultiCaseNoEOError { get { return "Multi case no EO error"; } }
        public static string MultiCaseNoFilerror { get { return "Multi case no filerror"; } }
        public static string MultiCaseRunningInfo { get { return "Multi case running info"; } }
        public static string MultiCaseServiceNotAvailableError { get { return "Multi case service not available error"; } }
        public static string MultiCaseTypeError { get { return "Multi case type error"; } }
        public static string MultiCaseWrongStateError { get { return "Multi case wrong state error"; } }
        public static string NewCaseFromTemplate { get { return "New case from template"; } }
        public static string NewFromExamples { get { return "New from examples"; } }
        public static string NewTemp { get { return "New temp"; } }
        public static string NoneObjective { get { return "None objective"; } }
        public static string OilMessageBox { get { return "Oil message box"; } }
        public static string OpenCase { get { return "Open case"; } }
        public static string OpenFromTemplate { get { return "Open from template"; } }
        public static string OpenLocalExample { get { return "Open local example"; } }
        public static string OpenSavedCase { get { return "Open saved case"; } }
        public static string OpenSavedColTemp { get { return "Open saved col temp"; } }
        public static string OpenSavedDYNTemp { get { return "Open saved DYN temp"; } }
        public static string OpenSavedFCCTemp { get { return "Open saved FCC temp"; } }
        public static string OpenSavedHydTemp { get { return "Open saved hyd temp"; } }
        public static string OpenSavedRefTemp { get { return "Open saved ref temp"; } }
        public static string OpenSavedResidHydTemp { get { return "Open saved resid hyd temp"; } }
        public static string OpenSavedSRUTemp { get { return "Open saved SRU temp"; } }
        public static string OpenSavedTemp { get { return "Open saved temp"; } }
        public static string OpenScriptManager { get { return "Open script manager"; } }
        public static string OpenTemplate { get { return "Open template"; } }
        public static string OpenedCases { get { return "Opened cases"; } }
        public static string Overspecified { get { return "Overspecified: {0} {1}"; } }
        public static string OverspecifiedHolding { get { return "Overspecified holding: {0} {1}"; } }
        public static string PrintCurrentView { get { return "Print current view"; } }
        public static string PrintSetupGraphic { get { return "Print setup graphic"; } }
        public static string PrintSetupReport { get { return "Print setup report"; } }
        public static string RecentModels { get { return "Recent models"; } }
        public static string Reformer { get { return "Reformer"; } }
        public static string ResidHydroprocessor { get { return "Resid hydroprocessor"; } }
        public static string Responsiveness { get { return "Responsiveness: {0}"; } }
        public static string ResponsivenessButoonToolTip { get { return "Responsiveness butoon tool tip"; } }
        public static string SRU { get { return "SRU"; } }
        public static string ScriptManager { get { return "Script manager"; } }
        public static string SecurityError { get { return "Security error"; } }
        public static string ShutdownRensaVexApplication { get { return "Shutdown rensa vex application"; } }
        public static string SpreadSheetReport { get { return "Spread sheet report"; } }
        public static string StartingSession { get { return "Starting session"; } }
        public static string StreamsReport { get { return "Streams report"; } }
        public static string Tag { get { return "Tag"; } }
        public static string TextCreateNewCase { get { return "Text create new case"; } }
        public static string TooltipOpenFromTemplate { get { return "Tooltip open from template"; } }
        public static string TooltipOpenLocalExample { get { return "Tooltip open local example"; } }
        public static string TooltipRecent { get { return "Tooltip recent"; } }
        public static string TooltipTraining { get { return "Tooltip training"; } }
        public static string TooltipWebExample { get { return "Tooltip web example"; } }
        public static string Training { get { return "Training"; } }
        public static string TraySizing { get { return "Tray sizing"; } }
        public static string Unassigned { get { return "Unassigned: {0} {1}"; } }
        public static string UnassignedOne { get { return "Unassigned one: {0} {1}"; } }
        public static string Underspecified { get { return "Underspecified: {0} {1}"; } }
        public static string UnderspecifiedHolding { get { return "Underspecified holding: {0} {1}"; } }
        public static string UnititledCase { get { return "Unititled case"; } }
        public static string Units { get { return "Units"; } }
        public static string UseWEToExport { get { return "Use WE to export"; } }
        public static string Value { get { return "Value"; } }
        public static string Variable { get { return "Variable"; } }
        public static string VersionCompare { get { return "Version compare"; } }
        public static string VersionCompareContent { get { return "Version compare content"; } }
        public static string ViewConvergence { get { return "View convergence"; } }
        public static string WaitingForGlobalUpdate { get { return "Waiting for global update"; } }
        public static string WorkbookExplorer { get { return "Workbook explorer"; } }
    }
}
