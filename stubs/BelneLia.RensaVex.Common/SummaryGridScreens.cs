// Stand-in for the summary grid screens of BelneLia.RensaVex.SummaryGrid.Screens: the equipment summary screen and the module.
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.RensaVex.SummaryGrid.Screens
{
    /// <summary>The equipment data summary grid shown in the ICSG pane. No grid configuration is ever loaded here.</summary>
    public partial class EquipmentDataSummaryGridScreen : ScreenContentControl
    {
        public bool HasConfiguration()
        {
            return false;
        }
    }

    /// <summary>The summary grid screens module. It registers nothing of its own.</summary>
    public partial class SummaryGridScreensModule : IModule
    {
        public SummaryGridScreensModule(IUnityContainer container)
        {
        }

        public void Initialize()
        {
        }
    }
}
