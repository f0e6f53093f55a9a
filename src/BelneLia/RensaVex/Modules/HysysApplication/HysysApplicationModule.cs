using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Modularity;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell.Doc;
using BelneLia.RensaVex.Modules.HysysApplication.ScreenContainers;
using BelneLia.RensaVex.Modules.ProcessFlowDiagram.Frames.ScreenContainers;
using BelneLia.RensaVex.Modules.HysysApplication.Panes;
using BelneLia.RensaVex.Modules.HysysApplication.Forms;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.RensaVex.Modules.Dialogs.Views;
using BelneLia.RensaVex.Modules.Dialogs.ViewModels;
using BelneLia.RensaVex.Infrastructure.Dialogs;
using BelneLia.RensaVex.Modules.UnitOperations.Forms;
using BelneLia.RensaVex.Modules.Dialogs.Controls;
using BelneLia.RensaVex.Localization.Reports;
using BelneLia.Visualisation.CommonShell.Settings;
using BelneLia.RensaVex.Modules.Dialogs.CustomControls;
using BelneLia.RensaVex.Modules.ProcessFlowDiagram;
using BelneLia.RensaVex.Modules.Material.Forms;
using BelneLia.Visualisation.CommonShell.XmlSettingsProvider;
using BelneLia.RensaVex.Infrastructure.ClosedLoop;
using BelneLia.RensaVex.Infrastructure.Blocking;
using BelneLia.Visualisation.CommonShell.FileSupport;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    [Module(ModuleName = "BelneLia.RensaVex.Modules.HysysApplication")]
    public partial class HysysApplicationModule : IModule
    {
        /// <summary>
        /// Dependencies arrive through the constructor; the module only stores them, so anything
        /// that needs them must run after construction has completed.
        /// </summary>
        private IUnityContainer _container;
        private ICommonShellViewRegistry _viewRegistry;
        private IScreenFactoryCatalog _screenFactoryCatalog;

        //
        // HYSYS NATIVE ADMIN
        //
        IHysysAppSession myHysys;


        //--------------------Method--------------------------------
        #region Method

        public HysysApplicationModule(IUnityContainer container, ICommonShellViewRegistry viewRegistry, IScreenFactoryCatalog screenFactoryCatalog)
        {
            // The container, view registry and screen factory catalog are kept as given; none of
            // them is checked for null here.
            _container = container;
            _viewRegistry = viewRegistry;
            _screenFactoryCatalog = screenFactoryCatalog;
        }      

        #endregion
    }
}
