// Stand-in for the module of BelneLia.RensaVex.WpfForms.HysysODFViews: the module loader creates it and calls Initialize, which registers the ODF form view in the forms catalog.
using BelneLia.LanroVex.MMControls;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.RensaVex.WpfForms.HysysODFViews
{
    /// <summary>The ODF views module: the forms of program id "HYSYSODFVIEWS.HYSYSODFFORMS" open in the ODF form view.</summary>
    public partial class HysysODFViewsModule : IModule
    {
        private readonly IUnityContainer _container;

        public HysysODFViewsModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.Resolve<MMFormsCatalog>().RegisterControlType("HYSYSODFVIEWS.HYSYSODFFORMS", typeof(HysysODFFormViews));
        }
    }
}
