// Stand-in for the equipment analysis navigator (BelneLia.EquipmentAnalysis.Modules.PSVBrowser) that the application tells of active-document changes.
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.EquipmentAnalysis.Modules.PSVBrowser
{
    /// <summary>The PSV navigator group, under the key the shell selects it by.</summary>
    public partial class PSVNavigatorView : TreeNavigatorView
    {
        public PSVNavigatorView(PSVPlusNavigatorViewModel viewModel)
        {
            Key = BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup;
            Header = "Safety Analysis";
            ViewModel = viewModel;
        }
    }

    /// <summary>The PSV navigator's model. Its tree is the PSV sizing's, which is not part of this build, so it shows no nodes.</summary>
    public partial class PSVPlusNavigatorViewModel : SimpleTreeNavigatorViewModel
    {
        /// <summary>The PSV tree follows the active document; with no tree there is nothing to change.</summary>
        public void ActiveDocumentChanged(bool hasDocument)
        {
        }
    }
}
