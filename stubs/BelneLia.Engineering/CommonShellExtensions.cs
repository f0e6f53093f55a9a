// Stand-in for the engineering common-shell extensions module (BelneLia.Engineering.CommonShellExtensions): the module and the screen converter catalog the bootstrapper registers; no screen of an older version is converted here.
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.Engineering.CommonShellExtensions
{
    /// <summary>The extensions module; loaded first by the shell's module catalog. It has nothing of its own to set up here.</summary>
    public partial class Module : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace BelneLia.Engineering.CommonShellExtensions.Compability
{
    /// <summary>Converts screens saved by older versions.</summary>
    public partial interface IScreenConverterCatalog
    {
    }

    public partial class ScreenConverterCatalog : IScreenConverterCatalog
    {
    }
}
