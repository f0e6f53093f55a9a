// Stand-in for members of the energy analysis (Belnelia.EnergyAnalysis.Integration, .UserInterface) that the application calls when it reloads a case.
using Unity;

namespace Belnelia.EnergyAnalysis.Integration
{
    public partial interface IEnergyAnalysis
    {
        string GetWorkingFileIfExists(string casePath);
    }

    public partial class StartEnergyAnalysis
    {
        /// <summary>The analysis working file kept for a case; the stand-in keeps none, so there is none (null).</summary>
        public string GetWorkingFileIfExists(string casePath)
        {
            return null;
        }
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface
{
    /// <summary>The energy-analysis document of a case: activating it or restoring it from its working file is the analysis engine's work, not part of this build.</summary>
    public partial class CaseDocument
    {
        public void Active(IUnityContainer container, string workingFile)
        {
        }

        public void Restore(IUnityContainer container, string workingFile, bool restoreTree, bool restoreForms)
        {
        }
    }
}
