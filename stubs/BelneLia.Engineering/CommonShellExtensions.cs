// Stand-in for the engineering common-shell extensions module (BelneLia.Engineering.CommonShellExtensions): a module and a screen converter catalog that keeps its converters.
using System;
using System.Collections.Generic;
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
    /// <summary>Converts screens saved by older versions: maps an old screen key to the key that replaces it.</summary>
    public partial interface IScreenConverterCatalog
    {
        void RegisterConverter(string oldScreenKey, string newScreenKey);
        string ConvertScreenKey(string screenKey);
    }

    public partial class ScreenConverterCatalog : IScreenConverterCatalog
    {
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void RegisterConverter(string oldScreenKey, string newScreenKey)
        {
            if (oldScreenKey == null) throw new ArgumentNullException("oldScreenKey");
            _map[oldScreenKey] = newScreenKey;
        }

        /// <summary>The replacing key, or the key itself when none is registered.</summary>
        public string ConvertScreenKey(string screenKey)
        {
            string mapped;
            return screenKey != null && _map.TryGetValue(screenKey, out mapped) ? mapped : screenKey;
        }
    }
}
