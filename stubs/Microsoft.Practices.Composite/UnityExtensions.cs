// Stand-in for Prism's Unity extensions (Microsoft.Practices.Composite.UnityExtensions and the old Microsoft.Practices.Unity helpers): the Unity bootstrapper, TryResolve and a service-locator adapter.
using System;
using System.Collections.Generic;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Unity
{
    /// <summary>Resolve that answers null (the type's default) instead of throwing when the container cannot build the type.</summary>
    public static partial class UnityContainerHelper
    {
        public static T TryResolve<T>(this IUnityContainer container)
        {
            object result = TryResolve(container, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object TryResolve(this IUnityContainer container, Type typeToResolve)
        {
            if (container == null) throw new ArgumentNullException("container");
            try
            {
                return container.Resolve(typeToResolve);
            }
            catch (ResolutionFailedException)
            {
                return null;
            }
        }
    }
}

namespace Microsoft.Practices.Composite.UnityExtensions
{
    /// <summary>
    /// Starts a Unity-based application. Run: logger, container (CreateContainer), ConfigureContainer (the logger, the
    /// module catalog from GetModuleCatalog, and, with the default configuration, the event aggregator, the module
    /// manager and the service locator, each only if not registered already), the shell (CreateShell), then the
    /// modules (InitializeModules).
    /// </summary>
    public abstract partial class UnityBootstrapper
    {
        private ILoggerFacade _defaultLogger;
        private bool _useDefaultConfiguration = true;

        /// <summary>The container built by Run.</summary>
        public IUnityContainer Container { get; protected set; }

        /// <summary>The logger the bootstrapper and the container hand out; a text logger unless overridden.</summary>
        protected virtual ILoggerFacade LoggerFacade
        {
            get { return _defaultLogger ?? (_defaultLogger = new TextLogger()); }
        }

        public void Run()
        {
            Run(true);
        }

        public void Run(bool runWithDefaultConfiguration)
        {
            _useDefaultConfiguration = runWithDefaultConfiguration;
            ILoggerFacade logger = LoggerFacade;
            if (logger == null) throw new InvalidOperationException("The bootstrapper's LoggerFacade is null.");

            logger.Log("Creating Unity container", Category.Debug, Priority.Low);
            Container = CreateContainer();
            if (Container == null) throw new InvalidOperationException("CreateContainer returned no container.");

            logger.Log("Configuring container", Category.Debug, Priority.Low);
            ConfigureContainer();

            logger.Log("Creating shell", Category.Debug, Priority.Low);
            CreateShell();

            logger.Log("Initializing modules", Category.Debug, Priority.Low);
            InitializeModules();

            logger.Log("Bootstrapper sequence completed", Category.Debug, Priority.Low);
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(LoggerFacade);

            IModuleCatalog catalog = GetModuleCatalog();
            if (catalog == null) throw new InvalidOperationException("GetModuleCatalog returned no module catalog.");
            Container.RegisterInstance<IModuleCatalog>(catalog);

            if (_useDefaultConfiguration)
            {
                RegisterTypeIfMissing(typeof(IServiceLocator), typeof(UnityServiceLocatorAdapter), true);
                RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator), true);
                RegisterTypeIfMissing(typeof(IModuleManager), typeof(ModuleManager), true);
            }

            IUnityContainer container = Container;
            if (container.IsRegistered(typeof(IServiceLocator)))
            {
                ServiceLocator.SetLocatorProvider(() => container.Resolve<IServiceLocator>());
            }
        }

        /// <summary>The module catalog; an empty ModuleCatalog unless overridden.</summary>
        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return new ModuleCatalog();
        }

        /// <summary>Creates (and usually shows) the application's main window.</summary>
        protected abstract DependencyObject CreateShell();

        /// <summary>Runs the module manager, which initializes the catalog's modules.</summary>
        protected virtual void InitializeModules()
        {
            IModuleManager manager = Container.TryResolve<IModuleManager>();
            if (manager == null) throw new InvalidOperationException("No IModuleManager is registered in the container.");
            manager.Run();
        }

        /// <summary>Registers toType for fromType unless fromType is registered already; as a singleton when asked.</summary>
        protected void RegisterTypeIfMissing(Type fromType, Type toType, bool registerAsSingleton)
        {
            if (fromType == null) throw new ArgumentNullException("fromType");
            if (toType == null) throw new ArgumentNullException("toType");
            if (Container.IsRegistered(fromType))
            {
                LoggerFacade.Log(string.Format("Type '{0}' was already registered", fromType.Name), Category.Debug, Priority.Low);
            }
            else if (registerAsSingleton)
            {
                Container.RegisterType(fromType, toType, new ContainerControlledLifetimeManager());
            }
            else
            {
                Container.RegisterType(fromType, toType);
            }
        }
    }

    /// <summary>An IServiceLocator that answers from a Unity container.</summary>
    public partial class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }
    }
}
