// Stand-in for Prism's modularity (Microsoft.Practices.Composite.Modularity): modules, their descriptions and the catalogs that hold them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>A module: the module manager creates it through the container and calls Initialize once.</summary>
    public partial interface IModule
    {
        void Initialize();
    }

    /// <summary>Names a module class and says whether it loads only on demand.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed partial class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }

    /// <summary>When a module is initialized.</summary>
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    /// <summary>How far a module has got.</summary>
    public enum ModuleState
    {
        NotStarted,
        LoadingTypes,
        ReadyForInitialization,
        Initializing,
        Initialized
    }

    /// <summary>Describes one module: its name, its type (assembly-qualified name) and the modules it depends on.</summary>
    public partial class ModuleInfo
    {
        public ModuleInfo()
            : this(null, null, new string[0])
        {
        }

        public ModuleInfo(string name, string type)
            : this(name, type, new string[0])
        {
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>(new List<string>(dependsOn ?? new string[0]));
            InitializationMode = InitializationMode.WhenAvailable;
            State = ModuleState.NotStarted;
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public Collection<string> DependsOn { get; set; }

        public InitializationMode InitializationMode { get; set; }

        /// <summary>Where the module's assembly is, when it is not loaded yet (a file path or file: URI).</summary>
        public string Ref { get; set; }

        public ModuleState State { get; set; }

        public override string ToString()
        {
            return ModuleName ?? base.ToString();
        }
    }

    /// <summary>The list of modules the application knows.</summary>
    public partial interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void Initialize();

        IModuleCatalog AddModule(ModuleInfo moduleInfo);

        IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo);

        IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules);
    }

    /// <summary>
    /// Keeps the modules added to it. Initialize runs InnerLoad once (the place where derived catalogs add their
    /// modules) and then checks the list: unique names, known dependencies, no cycles.
    /// </summary>
    public partial class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();
        private bool _isLoaded;

        public ModuleCatalog()
        {
        }

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _modules.ToArray(); }
        }

        public virtual void Initialize()
        {
            Load();
            Validate();
        }

        /// <summary>Runs InnerLoad the first time only.</summary>
        public virtual void Load()
        {
            if (_isLoaded) return;
            _isLoaded = true;
            InnerLoad();
        }

        /// <summary>Adds the catalog's own modules; the base catalog has none besides those added to it.</summary>
        protected virtual void InnerLoad()
        {
        }

        public virtual IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null) throw new ArgumentNullException("moduleInfo");
            _modules.Add(moduleInfo);
            return this;
        }

        /// <summary>Adds a module loaded at start-up, by name and assembly-qualified type name.</summary>
        public IModuleCatalog AddModule(string moduleName, string moduleType, params string[] dependsOn)
        {
            return AddModule(new ModuleInfo(moduleName, moduleType, dependsOn));
        }

        /// <summary>
        /// Adds every public, concrete IModule class of the assembly, named by its [Module] attribute, else by its class
        /// name.
        /// </summary>
        public virtual void AddModulesFromAssembly(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException("assembly");
            Type[] types;
            try
            {
                types = assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null && t.IsPublic).ToArray();
            }
            foreach (Type type in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t)).OrderBy(t => t.FullName, StringComparer.Ordinal))
            {
                ModuleAttribute attribute = (ModuleAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleAttribute), false);
                ModuleInfo moduleInfo = new ModuleInfo(attribute != null && !string.IsNullOrEmpty(attribute.ModuleName) ? attribute.ModuleName : type.Name, type.AssemblyQualifiedName);
                moduleInfo.InitializationMode = attribute != null && attribute.OnDemand ? InitializationMode.OnDemand : InitializationMode.WhenAvailable;
                moduleInfo.Ref = type.Assembly.Location;
                AddModule(moduleInfo);
            }
        }

        /// <summary>
        /// Loads each .dll of the directory (but the excluded file names and Prism's own assemblies) and adds its modules.
        /// A file that is not a loadable assembly is skipped; a missing directory adds nothing.
        /// </summary>
        public virtual void AddModulesFromDirectory(string directory, IEnumerable<string> excludedAssemblies)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return;
            HashSet<string> excluded = new HashSet<string>(excludedAssemblies ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            foreach (string file in Directory.GetFiles(directory, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                string fileName = Path.GetFileName(file);
                if (excluded.Contains(fileName) || fileName.StartsWith("Microsoft.Practices.", StringComparison.OrdinalIgnoreCase)) continue;
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                AddModulesFromAssembly(assembly);
            }
        }

        public IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null) throw new ArgumentNullException("moduleInfo");
            List<ModuleInfo> result = new List<ModuleInfo>();
            foreach (string name in moduleInfo.DependsOn)
            {
                ModuleInfo dependency = _modules.FirstOrDefault(m => m.ModuleName == name);
                if (dependency == null)
                    throw new ModularityException(moduleInfo.ModuleName, string.Format("Module '{0}' depends on module '{1}', which is not in the catalog.", moduleInfo.ModuleName, name));
                result.Add(dependency);
            }
            return result;
        }

        /// <summary>The given modules with everything they depend on, dependencies first.</summary>
        public IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules)
        {
            if (modules == null) throw new ArgumentNullException("modules");
            List<ModuleInfo> ordered = new List<ModuleInfo>();
            HashSet<ModuleInfo> visiting = new HashSet<ModuleInfo>();
            foreach (ModuleInfo moduleInfo in modules) Visit(moduleInfo, ordered, visiting, new List<string>());
            return ordered;
        }

        private void Visit(ModuleInfo moduleInfo, List<ModuleInfo> ordered, HashSet<ModuleInfo> visiting, List<string> path)
        {
            if (ordered.Contains(moduleInfo)) return;
            path.Add(moduleInfo.ModuleName);
            if (!visiting.Add(moduleInfo))
                throw new CyclicDependencyFoundException(string.Format("The modules depend on each other in a cycle: {0}.", string.Join(" -> ", path)));
            foreach (ModuleInfo dependency in GetDependentModules(moduleInfo))
            {
                Visit(dependency, ordered, visiting, path);
            }
            visiting.Remove(moduleInfo);
            path.RemoveAt(path.Count - 1);
            ordered.Add(moduleInfo);
        }

        /// <summary>Checks names are unique, dependencies exist, there is no cycle, and no module loaded at start-up needs an on-demand one.</summary>
        public virtual void Validate()
        {
            string duplicate = _modules.GroupBy(m => m.ModuleName).Where(g => g.Count() > 1).Select(g => g.Key).FirstOrDefault();
            if (duplicate != null)
                throw new DuplicateModuleException(duplicate, string.Format("A module named '{0}' was added to the catalog more than once.", duplicate));
            List<ModuleInfo> ordered = CompleteListWithDependencies(_modules).ToList();
            foreach (ModuleInfo moduleInfo in ordered.Where(m => m.InitializationMode == InitializationMode.WhenAvailable))
            {
                ModuleInfo onDemand = GetDependentModules(moduleInfo).FirstOrDefault(d => d.InitializationMode == InitializationMode.OnDemand);
                if (onDemand != null)
                    throw new ModularityException(moduleInfo.ModuleName, string.Format("Module '{0}' is loaded at start-up but depends on the on-demand module '{1}'.", moduleInfo.ModuleName, onDemand.ModuleName));
            }
        }

    }

    /// <summary>A catalog that adds the modules listed in the application configuration file's 'modules' section.</summary>
    public partial class ConfigurationModuleCatalog : ModuleCatalog
    {
        protected override void InnerLoad()
        {
            ModuleConfigurationSection section = new ConfigurationStore().RetrieveModuleConfigurationSection();
            foreach (ModuleConfigurationElement element in section.Modules)
            {
                ModuleInfo moduleInfo = new ModuleInfo(element.ModuleName, element.ModuleType, element.Dependencies.ToArray());
                moduleInfo.InitializationMode = element.StartupLoaded ? InitializationMode.WhenAvailable : InitializationMode.OnDemand;
                if (!string.IsNullOrEmpty(element.AssemblyFile)) moduleInfo.Ref = Path.GetFullPath(element.AssemblyFile);
                AddModule(moduleInfo);
            }
        }
    }

    /// <summary>A module name that is used by more than one module of the catalog.</summary>
    public partial class DuplicateModuleException : ModularityException
    {
        public DuplicateModuleException(string moduleName, string message) : base(moduleName, message)
        {
        }
    }

    /// <summary>Modules that depend on each other in a cycle.</summary>
    public partial class CyclicDependencyFoundException : ModularityException
    {
        public CyclicDependencyFoundException(string message) : base(null, message)
        {
        }
    }

    /// <summary>A module that cannot be found, loaded or initialized, or whose dependencies are wrong.</summary>
    public partial class ModularityException : Exception
    {
        public ModularityException(string moduleName, string message) : this(moduleName, message, null)
        {
        }

        public ModularityException(string moduleName, string message, Exception innerException) : base(message, innerException)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; set; }
    }
}
