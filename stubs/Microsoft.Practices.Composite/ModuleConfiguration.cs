// Stand-in for Prism's module configuration (Microsoft.Practices.Composite.Modularity): reads the 'modules' section of the application configuration file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>
    /// Reads the 'modules' section of the application configuration file (the entry assembly's file name plus
    /// ".config", or the given file). With no file or no section the section is empty.
    /// </summary>
    public partial class ConfigurationStore
    {
        private readonly string _configurationFile;

        public ConfigurationStore()
            : this(null)
        {
        }

        public ConfigurationStore(string configurationFile)
        {
            _configurationFile = configurationFile;
        }

        public ModuleConfigurationSection RetrieveModuleConfigurationSection()
        {
            ModuleConfigurationSection section = new ModuleConfigurationSection();
            string file = _configurationFile ?? DefaultConfigurationFile();
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return section;

            // This stub reads the 'modules' element straight from the file's XML root with no
            // configSections declaration, unlike the System.Configuration section that Prism
            // reads, which must be declared there.
            XElement modules = XDocument.Load(file).Root?.Element("modules");
            if (modules == null) return section;
            foreach (XElement module in modules.Elements("module"))
            {
                ModuleConfigurationElement element = new ModuleConfigurationElement(
                    (string)module.Attribute("assemblyFile"), (string)module.Attribute("moduleType"), (string)module.Attribute("moduleName"));
                string startupLoaded = (string)module.Attribute("startupLoaded");
                // Any value other than "false" counts as true in this stub, whereas a
                // System.Configuration boolean attribute with a value it cannot parse throws.
                element.StartupLoaded = startupLoaded == null || !string.Equals(startupLoaded.Trim(), "false", StringComparison.OrdinalIgnoreCase);
                XElement dependencies = module.Element("dependencies");
                if (dependencies != null)
                {
                    foreach (XElement dependency in dependencies.Elements("dependency"))
                    {
                        string name = (string)dependency.Attribute("moduleName");
                        if (!string.IsNullOrEmpty(name)) element.Dependencies.Add(name);
                    }
                }
                section.Modules.Add(element);
            }
            return section;
        }

        private static string DefaultConfigurationFile()
        {
            string file = AppContext.GetData("APP_CONFIG_FILE") as string;
            if (!string.IsNullOrEmpty(file)) return file;
            Assembly entry = Assembly.GetEntryAssembly();
            return entry == null || string.IsNullOrEmpty(entry.Location) ? null : entry.Location + ".config";
        }
    }

    /// <summary>The modules listed in the configuration file.</summary>
    public partial class ModuleConfigurationSection
    {
        private readonly ModuleConfigurationElementCollection _modules = new ModuleConfigurationElementCollection();

        public ModuleConfigurationElementCollection Modules
        {
            get { return _modules; }
        }
    }

    /// <summary>The module entries of the configuration file, in file order.</summary>
    public partial class ModuleConfigurationElementCollection : System.Collections.ObjectModel.Collection<ModuleConfigurationElement>
    {
    }

    /// <summary>One module entry of the configuration file.</summary>
    public partial class ModuleConfigurationElement
    {
        public ModuleConfigurationElement()
        {
            Dependencies = new List<string>();
            StartupLoaded = true;
        }

        public ModuleConfigurationElement(string assemblyFile, string moduleType, string moduleName)
            : this()
        {
            AssemblyFile = assemblyFile;
            ModuleType = moduleType;
            ModuleName = moduleName;
        }

        public string AssemblyFile { get; set; }

        public string ModuleType { get; set; }

        public string ModuleName { get; set; }

        public bool StartupLoaded { get; set; }

        public List<string> Dependencies { get; set; }
    }
}
