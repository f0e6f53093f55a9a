/*
 * A Prism module that, on Initialize, registers BrowserScreen.CreateScreen in the screen factory
 * catalog under the browser screen key, so screens requested with that key are built by
 * BrowserScreen. The container and view registry are injected and kept alongside the catalog.
 */
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using HysysShell.Infrastructure;

namespace BelneLia.RensaVex.Modules.StartPage
{
    [Module(ModuleName = "BelneLia.RensaVex.Modules.StartPage")]
    public class StartPageModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly ICommonShellViewRegistry _viewRegistry;
        private readonly IScreenFactoryCatalog _screenFactoryCatalog;
        
        public StartPageModule(IUnityContainer container,
            ICommonShellViewRegistry viewRegistry,
            IScreenFactoryCatalog screenFactory)
        {
            _container = container;           
            _viewRegistry = viewRegistry;
            _screenFactoryCatalog = screenFactory;     
        }

        public void Initialize()
        {
            _screenFactoryCatalog.RegisterScreenFactory(
                new DelegateScreenFactory(
                    ScreenFactoryKeys.BrowserScreenFactory, BrowserScreen.CreateScreen));
        }
    }
}
