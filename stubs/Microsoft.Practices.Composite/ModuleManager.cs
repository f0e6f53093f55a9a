// Stand-in for Prism's module manager (Microsoft.Practices.Composite.Modularity): creates the catalog's modules through the container and initializes them in dependency order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Composite.Logging;
using Unity;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>Loads and initializes the modules of the catalog.</summary>
    public partial interface IModuleManager
    {
        /// <summary>Initializes every module that loads at start-up, dependencies first.</summary>
        void Run();
    }

    /// <summary>
    /// Initializes the catalog's modules: each module's type is found from its assembly-qualified name (or its Ref
    /// file), created through the container (so its constructor gets its dependencies injected), and Initialize is
    /// called, after the modules it depends on. A missing dependency, a cycle, a type that cannot be found or an
    /// Initialize that throws stops the run with a ModularityException naming the module.
    /// </summary>
    public partial class ModuleManager : IModuleManager
    {
        private readonly IUnityContainer _container;
        private readonly IModuleCatalog _moduleCatalog;
        private readonly ILoggerFacade _logger;

        public ModuleManager(IUnityContainer container, IModuleCatalog moduleCatalog, ILoggerFacade logger)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (moduleCatalog == null) throw new ArgumentNullException("moduleCatalog");
            _container = container;
            _moduleCatalog = moduleCatalog;
            _logger = logger;
        }

        public void Run()
        {
            _moduleCatalog.Initialize();
            LoadModules(_moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable));
        }

        private void LoadModules(IEnumerable<ModuleInfo> modules)
        {
            foreach (ModuleInfo moduleInfo in _moduleCatalog.CompleteListWithDependencies(modules))
            {
                if (moduleInfo.State != ModuleState.Initialized) InitializeModule(moduleInfo);
            }
        }

        private void InitializeModule(ModuleInfo moduleInfo)
        {
            moduleInfo.State = ModuleState.LoadingTypes;
            Type moduleType = FindModuleType(moduleInfo);
            if (moduleType == null || !typeof(IModule).IsAssignableFrom(moduleType))
                throw new ModuleTypeLoadingException(moduleInfo.ModuleName,
                    string.Format("The type '{0}' of module '{1}' cannot be found or is not an IModule.", moduleInfo.ModuleType, moduleInfo.ModuleName));
            moduleInfo.State = ModuleState.ReadyForInitialization;

            moduleInfo.State = ModuleState.Initializing;
            try
            {
                IModule module = (IModule)_container.Resolve(moduleType);
                module.Initialize();
            }
            catch (Exception e)
            {
                Log(string.Format("Module '{0}' failed to initialize: {1}", moduleInfo.ModuleName, e.Message), Category.Exception, Priority.High);
                throw new ModuleInitializeException(moduleInfo.ModuleName,
                    string.Format("Module '{0}' failed to initialize: {1}", moduleInfo.ModuleName, e.Message), e);
            }
            moduleInfo.State = ModuleState.Initialized;
            Log(string.Format("Module '{0}' initialized", moduleInfo.ModuleName), Category.Debug, Priority.Low);
        }

        private static Type FindModuleType(ModuleInfo moduleInfo)
        {
            if (string.IsNullOrEmpty(moduleInfo.ModuleType)) return null;
            Type type = Type.GetType(moduleInfo.ModuleType, false);
            if (type != null) return type;

            // Assemblies loaded from a file (LoadFrom) are not found by name; look through the loaded ones.
            string fullName = moduleInfo.ModuleType.Split(',')[0].Trim();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null) return type;
            }
            if (!string.IsNullOrEmpty(moduleInfo.Ref))
            {
                string path = moduleInfo.Ref.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(moduleInfo.Ref).LocalPath : moduleInfo.Ref;
                if (System.IO.File.Exists(path)) return Assembly.LoadFrom(path).GetType(fullName, false);
            }
            return null;
        }

        private void Log(string message, Category category, Priority priority)
        {
            if (_logger != null) _logger.Log(message, category, priority);
        }
    }

    /// <summary>A module whose type cannot be found.</summary>
    public partial class ModuleTypeLoadingException : ModularityException
    {
        public ModuleTypeLoadingException(string moduleName, string message) : base(moduleName, message)
        {
        }
    }

    /// <summary>A module that could not be created or whose Initialize threw.</summary>
    public partial class ModuleInitializeException : ModularityException
    {
        public ModuleInitializeException(string moduleName, string message, Exception innerException) : base(moduleName, message, innerException)
        {
        }
    }
}
