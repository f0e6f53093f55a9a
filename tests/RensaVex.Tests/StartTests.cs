/*
 * Adds three modules to the bootstrapper's HysysShellModuleCatalog and checks which of them gain a
 * dependency on the navigator module.
 */
using BelneLia.RensaVex;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The module catalog that the bootstrapper builds makes the energy-analysis and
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
            // This name differs from EACModule only by case and has its own ModuleType, so it
            // shows that neither one alone adds the dependency.
            var other = new ModuleInfo { ModuleName = "eacmodule", ModuleType = "Other" };

            catalog.AddModule(eac);
            catalog.AddModule(psv);
            catalog.AddModule(other);

            // AddModule changes the ModuleInfo passed in, so the dependency is read straight from
            // eac.
            Assert.Contains(Browser, eac.DependsOn);
            Assert.Contains(Browser, psv.DependsOn);
            Assert.DoesNotContain(Browser, other.DependsOn);
        }
    }
}
