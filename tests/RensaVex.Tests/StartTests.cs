using System.Collections.Generic;
using BelneLia.RensaVex;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J1: the module catalog that the bootstrapper builds makes the energy-analysis and
    /// equipment-analysis modules wait for the navigator module.
    /// </summary>
    public class StartTests
    {
        private const string Browser = "RensaVex.Modules.HysysBrowser";

        [Fact]
        public void CatalogMakesAnalysisModulesDependOnTheNavigator()
        {
            var catalog = new HysysShellModuleCatalog(new UnityContainer());
            var eac = new ModuleInfo { ModuleName = "EACModule", ModuleType = "EAC" };
            var psv = new ModuleInfo { ModuleName = "belnelia.equipmentanalysis", ModuleType = "PSV" };
            var other = new ModuleInfo { ModuleName = "eacmodule", ModuleType = "Other" };

            catalog.AddModule(eac);
            catalog.AddModule(psv);
            catalog.AddModule(other);

            Assert.Contains(Browser, eac.DependsOn);
            Assert.Contains(Browser, psv.DependsOn);
            Assert.DoesNotContain(Browser, other.DependsOn);
        }

        [Fact]
        public void ModulesStartAfterTheNavigatorTheyWaitFor()
        {
            var catalog = new CatalogWithoutInstalledModules();
            catalog.AddModule(new ModuleInfo("EACModule", typeof(EnergyModule).AssemblyQualifiedName));
            catalog.AddModule(new ModuleInfo(Browser, typeof(NavigatorModule).AssemblyQualifiedName));
            Started.Clear();

            new ModuleManager(new UnityContainer(), catalog, null).Run();

            Assert.Equal(new[] { "navigator", "energy" }, Started);
        }

        /// <summary>The shell's catalog, without the modules of an installed product.</summary>
        private class CatalogWithoutInstalledModules : HysysShellModuleCatalog
        {
            public CatalogWithoutInstalledModules() : base(new UnityContainer()) { }

            protected override void InnerLoad() { }
        }

        private static readonly List<string> Started = new List<string>();

        public class EnergyModule : IModule
        {
            public void Initialize() { Started.Add("energy"); }
        }

        public class NavigatorModule : IModule
        {
            public void Initialize() { Started.Add("navigator"); }
        }
    }
}
