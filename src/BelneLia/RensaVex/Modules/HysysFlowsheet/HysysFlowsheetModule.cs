/*
 * Plugs the HYSYS flowsheet view into the shell when the module is initialized. Flowsheet screens
 * are built by HysysPfdControl.CreateScreen under the flowsheet factory key, the same key the
 * overlay manager filters screens by. The overlay manager is registered so that every resolve of
 * its interface returns one shared instance per container.
 */
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    [Module(ModuleName = "BelneLia.RensaVex.Modules.HysysFlowsheet")]
    public class HysysFlowsheetModule : IModule
    {
        private IUnityContainer _container;
        private IScreenFactoryCatalog _screenFactoryCatalog;

        public HysysFlowsheetModule(IUnityContainer container, IScreenFactoryCatalog screenFactoryCatalog)
        {
            _container = container;
            _screenFactoryCatalog = screenFactoryCatalog;
        }

        public void Initialize()
        {
            _screenFactoryCatalog.RegisterScreenFactory(
            new DelegateScreenFactory(HysysShell.Infrastructure.ScreenFactoryKeys.FlowsheetScreenFactory, HysysPfdControl.CreateScreen));
            // Register flowsheet overlay manager
            _container.RegisterType<BelneLia.Engineering.FlowsheetOverlay.IFlowsheetOverlayManager, FlowsheetOverlayManagerProvider>(
                new ContainerControlledLifetimeManager());
        }
    }
}
