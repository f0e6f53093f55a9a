// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysApplicationResources, HysysAddInScreenResource): a plain reading of each name the shell reads.
namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysApplicationResources
    {
        public static string CompletionStatus { get { return "Completion status"; } }
        public static string NoPermissionWarningForSavingTrace { get { return "No permission to save the trace file.{0}Choose another folder."; } }
        public static string ReplaceQuestion { get { return "{0} already exists. Replace it?"; } }
        public static string SaveAs { get { return "Save as"; } }
        public static string SaveAspenPropertiesToXML { get { return "Property data is not saved to XML. Continue?"; } }
        public static string SaveDynamicsToXML { get { return "Dynamics data is not saved to XML. Continue?"; } }
        public static string SaveEquationOrientedToXML { get { return "Equation oriented data is not saved to XML. Continue?"; } }
    }

    public static partial class HysysAddInScreenResource
    {
        public static string AcolPlusDiagram { get { return "Acol+ diagram: {0}"; } }
        public static string CannotLoadAddIn { get { return "Cannot load add-in {0}"; } }
        public static string EDRBrowser { get { return "EDR browser: {0}"; } }
        public static string EDRBrowserSizing { get { return "EDR browser sizing: {0}"; } }
        public static string EDRDesignConsole { get { return "EDR design console: {0}"; } }
        public static string EDRDesignProgress { get { return "EDR design progress: {0}"; } }
        public static string ErrorLoadingAddIn { get { return "Error loading add-in {0}"; } }
        public static string HTFSPlusResults { get { return "HTFS+ results: {0}"; } }
    }
}
