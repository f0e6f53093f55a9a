// Stand-in for the equipment analysis navigator (BelneLia.EquipmentAnalysis.Modules.PSVBrowser) that the application tells of active-document changes.
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.EquipmentAnalysis.Modules.PSVBrowser
{
    /// <summary>The PSV navigator group.</summary>
    public partial class PSVNavigatorView : NavigatorView
    {
    }

    /// <summary>The PSV navigator's model: whether a case is open.</summary>
    public partial class PSVPlusNavigatorViewModel : SimpleTreeNavigatorViewModel
    {

        public void ActiveDocumentChanged(bool hasDocument)
        {
        }
    }
}
