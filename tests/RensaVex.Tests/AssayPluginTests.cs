using System.IO;
using System.Reflection;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The assay manager's services come from its plug-in, loaded as the shell's module catalog loads it
    /// (AspenAssayManagement\AFAM.UI.Infrastructure.dll beside the program): without them every new/open case throws.
    /// </summary>
    public class AssayPluginTests
    {
        [Fact]
        public void DeployedPluginRegistersTheAssayDocument()
        {
            string dir = Path.GetDirectoryName(typeof(AssayPluginTests).Assembly.Location);
            Assembly plugin = Assembly.LoadFrom(Path.Combine(dir, "AspenAssayManagement", "AFAM.UI.Infrastructure.dll"));
            var catalog = new ModuleCatalog();
            catalog.AddModulesFromAssembly(plugin);
            var container = new UnityContainer();
            new ModuleManager(container, catalog, null).Run();

            Assert.NotNull(container.Resolve<IAfamDocument>());
        }
    }
}
