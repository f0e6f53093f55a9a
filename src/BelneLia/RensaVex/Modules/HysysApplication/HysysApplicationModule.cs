/*
 * Plugs the application layer into a modular shell. The module host builds the module with a
 * dependency container, a view registry and a screen factory catalog, and the constructor only
 * stores them. Initialize then puts the engine session and helper services into the container,
 * along with one shared application object. It also gives the static engine-to-UI queue its
 * container and event aggregator, and registers screen factories under their keys.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.SummaryGrid.Screens;
using HysysShell.Infrastructure;
using HysysShell.Modules.HysysApplication;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    [Module(ModuleName = "BelneLia.RensaVex.Modules.HysysApplication")]
    public partial class HysysApplicationModule : IModule
    {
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
            _container = container;
            _viewRegistry = viewRegistry;
            _screenFactoryCatalog = screenFactoryCatalog;
        }      

        /// <summary>
        /// Registers the engine session and its help and exchanger-design services, the
        /// application (built once, when the bootstrapper first asks for it to show the main
        /// window), the engine-to-UI task queue's container and aggregator, and the screens the
        /// shell opens by key. The main window registers itself as IShellMainWindow when the
        /// application creates it.
        /// </summary>
        public void Initialize()
        {
            // The session is built here rather than by the container, so the field and every later
            // resolve of IHysysAppSession see the same object.
            myHysys = new HysysAppSession();
            _container.RegisterInstance<IHysysAppSession>(myHysys);
            _container.RegisterInstance<IHysysViewableCreator>(new HysysViewableCreator());
            _container.RegisterType<IHysysHelpManager, HysysHelpManager>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEDRActivationParams, EDRActivationParams>(new ContainerControlledLifetimeManager());
            // One HysysApplication per container: both factories below resolve this concrete
            // registration, so IHysysApplication and IShellApplication return that single
            // instance.
            _container.RegisterType<HysysApplication>(new ContainerControlledLifetimeManager());
            _container.RegisterFactory<IHysysApplication>(c => c.Resolve<HysysApplication>());
            _container.RegisterFactory<IShellApplication>(c => c.Resolve<HysysApplication>());

            // The queue is static, so its container and aggregator must be set here before any
            // engine signal is posted through it.
            HysHelperSignalWPFQueue.Container = _container;
            HysHelperSignalWPFQueue.SetEventAggregator(_container.Resolve<IEventAggregator>());

            // Each entry pairs a key with a creation delegate, so the shell can open a screen by
            // key without knowing its type.
            _screenFactoryCatalog.RegisterScreenFactory(new DelegateScreenFactory(HysysFormContentHost.FactoryKey, HysysFormContentHost.CreateScreen));
            _screenFactoryCatalog.RegisterScreenFactory(new DelegateScreenFactory(HysysNativeForm.FactoryKey, HysysNativeForm.CreateScreen));
            _screenFactoryCatalog.RegisterScreenFactory(new DelegateScreenFactory(ScreenFactoryKeys.MessageViewFactory, MessagesView.CreateScreen));
            _screenFactoryCatalog.RegisterScreenFactory(new DelegateScreenFactory(ScreenFactoryKeys.PaletteScreenFactory, HysysPalette.HysysPaletteScreen.CreateScreen));
            _screenFactoryCatalog.RegisterScreenFactory(new DelegateScreenFactory(ScreenFactoryKeys.NewPaletteScreenFactory, NewHysysPalette.HysysPaletteScreen.CreateScreen));
            // This grid screen is registered by type rather than by delegate, leaving its
            // construction to the catalog.
            _screenFactoryCatalog.RegisterScreenFactory(ScreenFactoryKeys.ICSGFactory, typeof(EquipmentDataSummaryGridScreen));
        }

        #endregion
    }
}
