// Stand-in for the economic analysis overlays (BelneLia.EconomicsAnalysis.Overlays): the flyover that shows an object's costs on the flowsheet.
using BelneLia.Engineering.FlowsheetOverlay;
using Unity;

namespace BelneLia.EconomicsAnalysis.Overlays
{
    /// <summary>The economics flyover; drawing the flyover is host work.</summary>
    public partial class EEFlyoverProvider : IFlyover
    {
        public EEFlyoverProvider(IUnityContainer container)
        {
        }
    }
}
