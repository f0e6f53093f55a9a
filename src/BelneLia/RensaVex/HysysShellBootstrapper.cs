/*
 * Shell bootstrapper that supplies the injected logger and maps the screen factory and screen
 * converter catalogs to their concrete types. It also returns a HysysShellModuleCatalog built on
 * the bootstrapper's own container, so modules can register types into the same container.
 */
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Logging;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex
{
    public class HysysShellBootstrapper : CommonShellBootstrapper
    {
        public HysysShellBootstrapper(ILoggerFacade logger)
        {
            _logger = logger;
        }

        protected override ILoggerFacade LoggerFacade
        {
            get { return _logger; }
        }

        protected override void ConfigureContainer()
        {
            // Both mappings are registered before base.ConfigureContainer runs, so they are
            // already in the container while the base configuration continues.
            base.RegisterTypeIfMissing(typeof(IScreenFactoryCatalog), typeof(HysysScreenFactoryCatalog), true);
            base.RegisterTypeIfMissing(typeof(Engineering.CommonShellExtensions.Compability.IScreenConverterCatalog), typeof(Engineering.CommonShellExtensions.Compability.ScreenConverterCatalog), true);

            base.ConfigureContainer();
        }

        protected override IModuleCatalog GetModuleCatalog()
        {
            // The catalog keeps this container and registers PSV and ribbon types into it during
            // its load. For that reason the container must exist by the time this method is
            // called.
            return new HysysShellModuleCatalog(this.Container);
        }

        private ILoggerFacade _logger;
    }
}
