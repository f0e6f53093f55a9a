/*
 * Builds the shell's module catalog from several sources in a fixed order. The sequence is the
 * shell-extensions module, this assembly, named modules, assay assemblies, plugins found through a
 * registry path, the Modules folder, the analysis modules and finally modules listed in the
 * configuration file. Most load failures are swallowed or logged so one bad assembly does not stop
 * startup. The AddModule override injects a dependency on the HysysBrowser module for two module
 * names, which puts that module ahead of them in load order. Along the way InnerLoad also
 * registers PSV services and ribbon add-ins into the container passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Modularity;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using Microsoft.Practices.Composite.Logging;
using BelneLia.Visualisation.CommonShell;

using System.Security.Permissions;
using ME = BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex
{
    /// <summary>
    /// The InheritanceDemand and LinkDemand attributes make derived classes and direct callers
    /// satisfy the SecurityPermission check under code access security.
    /// </summary>
    [SecurityPermission(SecurityAction.InheritanceDemand), SecurityPermission(SecurityAction.LinkDemand)]
    public class HysysShellModuleCatalog : ConfigurationModuleCatalog
    {
        public HysysShellModuleCatalog(IUnityContainer container)
        {
            _container = container;
        }

        public override IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            // The "EACModule" match is ordinal and case-sensitive, while the check below ignores
            // case. Each name gains the HysysBrowser dependency every time it passes through this
            // override.
            if (string.Equals(moduleInfo.ModuleName, "EACModule"))
            {
                moduleInfo.DependsOn.Add("RensaVex.Modules.HysysBrowser");
            }

            if (String.Compare(moduleInfo.ModuleName, "Belnelia.EquipmentAnalysis", true) == 0)
            {
                moduleInfo.DependsOn.Add("RensaVex.Modules.HysysBrowser");
            }
            return base.AddModule(moduleInfo);
        }

        protected override void InnerLoad()
        {
            // Add the Common Shell Extensions module first so that it can set the module 
            // loader before the other modules are loaded by the module manager
            AddModule("BelneLia.Engineering.CommonShellExtensions.Module", typeof(BelneLia.Engineering.CommonShellExtensions.Module).AssemblyQualifiedName);

            // Add Modules defined in same asembly
            this.AddModulesFromAssembly(this.GetType().Assembly);

            // Adding other modules
            AddModule("BelneLia.LanroVex.MMControls.MMControlsModule", typeof(BelneLia.LanroVex.MMControls.MMControlsModule).AssemblyQualifiedName);
            // Each of these entries is added by its assembly-qualified type name, so the
            // referenced assembly must resolve at compile time, not from a folder scan.
            AddModule("BelneLia.AspenCxs.CxsViewModel.CxsViewModelModule", typeof(BelneLia.AspenCxs.CxsViewModel.CxsViewModelModule).AssemblyQualifiedName);

            AddModule("HysysODFViewsModule", typeof(BelneLia.RensaVex.WpfForms.HysysODFViews.HysysODFViewsModule).AssemblyQualifiedName);

            // Add help integration module
            AddModule("BelneLia.HtmlHelp.HelpIntegration.HtmlHelpIntegrationModule", typeof(BelneLia.HtmlHelp.HelpIntegration.HtmlHelpIntegrationModule).AssemblyQualifiedName);
            // Add Assay management modules first
            List<string> assayAssemblies = new List<string>();
            // These are bare file names, resolved against the AspenAssayManagement folder next to
            // the entry executable. Entries that are missing or fail to load are dropped without
            // logging.
            assayAssemblies.Add("AFAM.UI.Infrastructure.dll");
            assayAssemblies.Add("AfamData.dll");
            assayAssemblies.Add("AfamEngineModule.dll");
            assayAssemblies.Add("AFAM.Utility.dll");
            assayAssemblies.Add("AFAM.PlotScreen.dll");
            assayAssemblies.Add("PropCalculatorWrapper.dll");
            assayAssemblies.Add("AFAM.ExternalAssaySupport.dll"); 
            assayAssemblies.Add("AFAM.HysysHostWrapper.dll");
            assayAssemblies.Add("AFAM.BasicScreens.dll"); 
            assayAssemblies.Add("AFAM.ShellComponent.dll");

            string assayPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "AspenAssayManagement");
            foreach (string assembly in assayAssemblies)
            {
                try
                {
                    Assembly assem = Assembly.LoadFrom(assayPath + @"\" + assembly);
                    if (assem != null)
                    {
                        this.AddModulesFromAssembly(assem);
                    }
                }
                catch (Exception)
                {
                    // Ignore modules that cannot be loaded.
                }
            }

            RegistryKey localMachineRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\BelneLia\\Setup");
            string aspenCommonPath;

            // IntPtr.Size is 8 only in a 64-bit process. So a 64-bit shell reads ASPENCOMMON64,
            // and a 32-bit shell reads ASPENCOMMONDir.
            if (IntPtr.Size == 8)
            {
                aspenCommonPath = (string)localMachineRegKey.GetValue("ASPENCOMMON64");
            }
            else
            {
                aspenCommonPath = (string)localMachineRegKey.GetValue("ASPENCOMMONDir");
            }

            var enableR343Now = false;
            // Because enableR343Now is false, includeAOLPlugin is always false and the three AOL
            // assemblies below are always added to the list.
            bool includeAOLPlugin = enableR343Now && Environment.GetEnvironmentVariable("INCLUDEAOLPLUGIN") != "1";
            List<string> pluginsToLoad = new List<string>();
            // ABE
            pluginsToLoad.Add(String.Format(@"ABE{0}BelneLia.ABE.SimulationHost.dll", Path.DirectorySeparatorChar));
            pluginsToLoad.Add(String.Format(@"ABE{0}BelneLia.ABE.SafetyPlugin.dll", Path.DirectorySeparatorChar));
            if (!includeAOLPlugin)
            {
                // AOL
                pluginsToLoad.Add(String.Format(@"AOL{0}BelneLia.AspenOnLine.Modules.Configuration.dll", Path.DirectorySeparatorChar));
                pluginsToLoad.Add(String.Format(@"AOL{0}BelneLia.AspenOnLine.AOLControls.dll", Path.DirectorySeparatorChar));
                pluginsToLoad.Add(String.Format(@"AOL{0}AOLLocalization.dll", Path.DirectorySeparatorChar));
            }

            foreach (string plugin in pluginsToLoad)
            {
                // For the ABE host the result is
                // <aspenCommonPath>\Plugins\<MajorMinorVersionString>\ABE\BelneLia.ABE.SimulationHost.dll.
                string pluginPath = aspenCommonPath + Path.DirectorySeparatorChar + "Plugins"
                    + Path.DirectorySeparatorChar + ME.SystemEnvironment.MajorMinorVersionString
                    + Path.DirectorySeparatorChar + plugin;
                // A missing plugin is logged at Info level and skipped. A plugin that exists but
                // fails to load is instead logged as an Exception with High priority.
                if (!File.Exists(pluginPath))
                {
                    string errMsg = "Plugin '" + plugin + "' does not exist in Plugin path.";
                    ME.SystemEnvironment.Logger.Log(errMsg, Category.Info, Priority.Medium);
                    continue;
                }
                try
                {
                    Assembly assem = Assembly.LoadFrom(pluginPath);
                    if (assem != null)
                    {
                        this.AddModulesFromAssembly(assem);
                    }
                }
                catch (Exception loadException)
                {
                    ME.SystemEnvironment.Logger.Log(loadException.Message, Category.Exception, Priority.High);
                }

            }

            // prepare to load modules from the Modules directory and the configuration file
            string currentDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // load modules from current dir
            string xeqDirectory = Path.Combine(currentDirectory, "Modules");
            try
            {
                // Assemblies named in _excludedAssemblies are skipped during the folder scan. Any
                // exception from the whole scan is logged once, and the remaining steps still run.
                this.AddModulesFromDirectory(xeqDirectory, _excludedAssemblies);
            }
            catch (Exception loadException)
            {
                ME.SystemEnvironment.Logger.Log(loadException.Message, Category.Exception, Priority.High);
            }

            this.AddModule("Belnelia.EquipmentAnalysis", typeof(BelneLia.EquipmentAnalysis.UserInterface.PSVModule).AssemblyQualifiedName);
            // ContainerControlledLifetimeManager makes each of these a single shared instance for
            // the lifetime of the container.
            _container.RegisterType<BelneLia.EquipmentAnalysis.Infrastructure.ISimMsgDictionary, BelneLia.RensaVex.Modules.PSV.HYSYSPSVSimulationCommands>(new ContainerControlledLifetimeManager());
            _container.RegisterType<BelneLia.EquipmentAnalysis.Infrastructure.IPSVMessager, BelneLia.RensaVex.Modules.PSV.PSVMessager>(new ContainerControlledLifetimeManager());

            // Add EAC module
            var eacModuleInfo = new ModuleInfo()
            {
                ModuleName = "EACModule",
                ModuleType = typeof(Belnelia.EnergyAnalysis.Integration.StartEnergyAnalysis).AssemblyQualifiedName
            };
            // This object overload passes through the override above, which adds the HysysBrowser
            // dependency to EACModule.
            AddModule(eacModuleInfo);

            AddModule("BelneLia.RensaVex.SummaryGrid.Screens", typeof(BelneLia.RensaVex.SummaryGrid.Screens.SummaryGridScreensModule).AssemblyQualifiedName);

            // add modules in config file
            this.LoadModulesInConfiguration(currentDirectory, string.Empty);

            // Named registrations let several IShellRibbonAddIn implementations coexist in the
            // container under distinct names.
            _container.RegisterType<IShellRibbonAddIn, BelneLia.RensaVex.Modules.HysysApplication.PlotRibbonAddIn>("PlotRibbonAddIn");
            _container.RegisterType<IShellRibbonAddIn, BelneLia.RensaVex.Modules.HysysFlowsheet.FlowsheetRibbonAddIn>("FlowsheetRibbonAddIn");
        }

        /// <summary>
        /// Each configured AssemblyFile is tried first as given, with a relative path resolved
        /// against the process working directory. Next it is tried under xeqDirectory, then under
        /// currentDirectory. An element whose file is found in none of these places is skipped
        /// silently.
        /// </summary>
        private void LoadModulesInConfiguration(string currentDirectory, string xeqDirectory)
        {
            // Load the modules from the configuration file
            ConfigurationStore configurationStore = new ConfigurationStore();
            ModuleConfigurationSection moduleConfiguration = configurationStore.RetrieveModuleConfigurationSection();

            foreach (ModuleConfigurationElement element in moduleConfiguration.Modules)
            {
                if (File.Exists(element.AssemblyFile))
                {
                    LoadModule(Path.GetFullPath(element.AssemblyFile), element.ModuleType, element.ModuleName);
                }
                else
                {
                    // next, try to load from the Xeq folder
                    string xeqPath = Path.Combine(xeqDirectory, element.AssemblyFile);
                    if (File.Exists(xeqPath))
                    {
                        LoadModule(xeqPath, element.ModuleType, element.ModuleName);
                    }
                    else
                    {
                        // then finally from the current directory
                        string currentDirPath = Path.Combine(currentDirectory, element.AssemblyFile);
                        if (File.Exists(currentDirPath))
                        {
                            LoadModule(currentDirPath, element.ModuleType, element.ModuleName);
                        }
                    }
                }
            }
        }

        private void LoadModule(string assemblyFile, string moduleType, string moduleName)
        {
            // Assembly.LoadFile loads exactly the file at this path rather than probing the
            // application's load context.
            Assembly assembly = Assembly.LoadFile(assemblyFile);
            if (assembly != null)
            {
                // GetType with a single argument returns null for an unknown type name, so a bad
                // ModuleType skips the module instead of throwing.
                Type typeToLoad = assembly.GetType(moduleType);
                if (typeToLoad != null)
                {
                    this.AddModule(moduleName, typeToLoad.AssemblyQualifiedName);
                }
            }
        }
        private IUnityContainer _container;

        /// <summary>
        /// These file names are passed to AddModulesFromDirectory as exclusions. CxsViewModelModule
        /// is still added by type earlier in InnerLoad.
        /// </summary>
        private List<string> _excludedAssemblies = new List<string> { "Microsoft.Practices.Composite.dll",
                                                                      "Microsoft.Practices.Composite.Presentation.dll",
                                                                      "Microsoft.Practices.Composite.UnityExtensions.dll",
                // CxsViewModel is skipped because it loads ApdbLoader module (everything compiled into the hysys sln)
                                                                      "BelneLia.AspenCxs.CxsViewModel.dll",
																	  "BelneLia.WpfControls.Engineering.dll",
                                                                       };
    }
}
