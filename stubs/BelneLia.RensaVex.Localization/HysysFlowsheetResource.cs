// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysFlowsheetResource): a plain reading of each name the shell reads.
using System.Globalization;
using System.Resources;

namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysFlowsheetResource
    {
        private static readonly ResourceManager _resourceManager = new BelneLia.RensaVex.Localization.PlainTextResourceManager(typeof(HysysFlowsheetResource));
        /// <summary>Looks up the texts below by name; a name that is not here gives null.</summary>
        public static ResourceManager ResourceManager { get { return _resourceManager; } }
        public static CultureInfo Culture { get; set; }

        public static string AutoPositionPopUpMsg { get { return "Auto position pop up msg"; } }
        public static string DOF { get { return "DOF"; } }
        public static string DOFDescription { get { return "DOF description"; } }
        public static string ResetEquationOrientedF7Content { get { return "Reset equation oriented F7 content"; } }
        public static string ResetEquationOrientedSM { get { return "Reset equation oriented SM"; } }
        public static string SolverActive { get { return "Solver active"; } }
    }
}
