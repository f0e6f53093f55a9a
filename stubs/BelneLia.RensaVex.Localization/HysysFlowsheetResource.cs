// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysFlowsheetResource): a plain reading of each name the shell reads.
namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysFlowsheetResource
    {
        public static string AutoPositionPopUpMsg { get { return "Auto position pop up msg"; } }
        public static string DOF { get { return "DOF"; } }
        public static string DOFDescription { get { return "DOF description"; } }
        public static string ResetEquationOrientedF7Content { get { return "Reset equation oriented F7 content"; } }
        public static string ResetEquationOrientedSM { get { return "Reset equation oriented SM"; } }
        public static string SolverActive { get { return "Solver active"; } }
    }
}
