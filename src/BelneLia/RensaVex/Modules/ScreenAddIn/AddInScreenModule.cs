using System;
using Microsoft.Practices.Composite.Modularity;
using BelneLia.Visualisation.CommonShell;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.RensaVex.EmbeddedAI;
using BelneLia.RensaVex.Modules.AddInContracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;

namespace BelneLia.RensaVex.Modules.ScreenAddIn
{
    public static class AceAddInScreenManager
    {
        /// <summary>
        /// The container argument is not used; the contract opens its own search window with a null
        /// argument.
        /// </summary>
        public static void Open(IAceScreenContract asc, IUnityContainer container)
        {
            asc.OpenSearchWindow(null);
        }
        public static void Configure(IAceScreenContract asc, IUnityContainer container)
        {
            asc.Configure(null);
        }

    }
    static class AddInScreenInitializer
    {
        /// <summary>
        /// Only add-ins that implement IAceScreenContract get extra setup; any other screen
        /// contract passes through unchanged.
        /// </summary>
        public static void InitializeScreenContract(IScreenContract contract, IUnityContainer unityContainer)
        {
            IAceScreenContract aceScreenContract = contract as IAceScreenContract;
            if (aceScreenContract != null)
            {
                InitializeAceScreenContract(aceScreenContract, unityContainer);
                return;
            }
        }
        private static void InitializeAceScreenContract(IAceScreenContract aceScreenContract, IUnityContainer unityContainer)
        {
           
        }
    }
    /// <summary>
    /// Module class for HYSYS Add-in screen module, which implements the Composite.Modularity.IModule interface.
    /// This class is intended to be the template for other HYSYS Screen Add-in and could be inherited.
    /// </summary>
    [Module(ModuleName = "BelneLia.RensaVex.Modules.ScreenAddIn")]
    public class AddInScreenModule : IModule
    {
        #region define a key for create screen view form IScreenFactoryCatalog

        /// <summary>
        /// The shell uses this key to look up the HysysAddInScreen type when creating an add-in
        /// screen, so it must match on both sides.
        /// </summary>
        public const string HYSYSAddInScreenFactoryKey = "HYSYSAddInScreenFactoryKey";
        #endregion //define a key for create screen view form IScreenFactoryCatalog
        #region IModule Members

        /// <summary>
        /// container to access all the services register in the HYSYS Application shell, e.g. Composite Event Aggregator, HYSYS spreadsheet etc.
        /// </summary>
        public IUnityContainer Container
        {
            get;
            private set;
        }

        /// <summary>
        /// all screen factory catalog provided by the shell, 
        /// It allows this add-in module to register a screen factory, 
        /// so that the shell could use it to create this add-in screen.
        /// </summary>
        public IScreenFactoryCatalog ScreenFactoryCatalog
        {
            get;
            private set;
        }

        #endregion // IModule Members
        #region Constructor

        /// <summary>
        /// Default constructor, requires container and screen factory catalog
        /// </summary>
        /// <param name="container">dependence injection container</param>
        /// <param name="screenFactoryCatalog">screen factory catalog</param>
        public AddInScreenModule(IUnityContainer container,
            IScreenFactoryCatalog screenFactoryCatalog)
        {
            // Both dependencies are checked before any property is assigned, so a module is never
            // left half-built.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (screenFactoryCatalog == null)
            {
                throw new ArgumentNullException("screenFactoryCatalog");
            }

            Container = container;
            ScreenFactoryCatalog = screenFactoryCatalog;
        }

        #endregion //Constructor

        /// <summary>
        /// method implemented from IModule interface,
        /// which is the first method called by the shell after load this module.
        /// </summary>
        /// <remarks>
        /// Registers the add-in screen creator into the screen catalog,
        /// so that the shell can create the add-in screen, and registers
        /// the add-in services into the container.
        /// </remarks>
        public void Initialize()
        {
            //register screen factory
            ScreenFactoryCatalog.RegisterScreenFactory(HYSYSAddInScreenFactoryKey, typeof(HysysAddInScreen));

            // The AOL integration is registered as a single container-owned instance, so every
            // resolve of IAOLContract returns this object.
            HysysAOLIntegration aolIntegration = new HysysAOLIntegration(Container);
            Container.RegisterInstance(typeof(IAOLContract), aolIntegration, new ContainerControlledLifetimeManager());
            // The AI models are registered without a lifetime manager, so each resolve creates a
            // new instance. A train model is built for the active case, with no model name yet.
            Container.RegisterType<IAIModel, HysysAIModel>();
            Container.RegisterFactory<ITrainModel>(c => new HysysAITrainModel(c.Resolve<IHysysApplication>().ActiveDocument as HysysDocument, string.Empty));
        }
    }
}
