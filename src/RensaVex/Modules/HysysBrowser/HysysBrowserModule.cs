/*
 * This module, when initialized, registers the browser metadata catalog in the container and adds
 * the properties and flowsheet navigator views to the navigator region.
 */
using Microsoft.Practices.Composite.Modularity;
using BelneLia.Visualisation.CommonShell;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// The module catalog uses this ModuleName as the key to find and load the class.
    /// </summary>
    [Module(ModuleName = "RensaVex.Modules.HysysBrowser")]
    public class HysysBrowserModule : IModule
    {
        readonly IUnityContainer _container;
        readonly ICommonShellViewRegistry _viewRegistry;
        readonly IScreenFactoryCatalog _screenFactoryCatalog;

        public HysysBrowserModule(IUnityContainer container, ICommonShellViewRegistry viewRegistry, IScreenFactoryCatalog screenFactoryCatalog)
        {
            _container = container;
            _viewRegistry = viewRegistry;
            _screenFactoryCatalog = screenFactoryCatalog;
        }

        public void Initialize()
        {
            // A container-controlled lifetime makes the catalog one shared instance per container,
            // so its constructor, which registers the built-in metadata, runs once, on first
            // resolve.
            _container.RegisterType<IHysysBrowserMetadataCatalog, HysysBrowserMetadataCatalog>(
                new ContainerControlledLifetimeManager());

            // register 2 browser views to the navigator control's different nodelevels
            _viewRegistry.RegisterViewWithRegion(CommonShellRegions.NavigatorRegion, typeof (HysysPropertiesNavigatorView));
            _viewRegistry.RegisterViewWithRegion(CommonShellRegions.NavigatorRegion, typeof (HysysFlowsheetNavigatorView));
        }
    }
}
