// Stand-in for the economic analysis overlays (BelneLia.EconomicsAnalysis.Overlays): the flyover that shows an object's costs on the flowsheet.
using BelneLia.Engineering.FlowsheetOverlay;
using Unity;

namespace BelneLia.EconomicsAnalysis.Overlays
{
    /// <summary>The economics flyover. It keeps the container it was made with; drawing the flyover is host work.</summary>
    public partial class EEFlyoverProvider : IFlyover
    {
        public EEFlyoverProvider(IUnityContainer container)
        {
            Container = container;
        }

        public IUnityContainer Container { get; private set; }
    }
}
