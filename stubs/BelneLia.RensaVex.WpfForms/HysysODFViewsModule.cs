// Stand-in for the module of BelneLia.RensaVex.WpfForms.HysysODFViews: the module loader creates it and calls Initialize.
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.RensaVex.WpfForms.HysysODFViews
{
    /// <summary>The ODF views module. It registers nothing of its own.</summary>
    public partial class HysysODFViewsModule : IModule
    {
        public HysysODFViewsModule(IUnityContainer container)
        {
        }

        public void Initialize()
        {
        }
    }
}
