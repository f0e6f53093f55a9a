
/*
 * Registers HEATEXOPOBJECT through the shared unit-op helper, then registers a separate
 * heat-exchanger node metadata keyed "Console" directly in the catalog.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HeatExchangerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HEATEXOPOBJECT");
            BrowserHeatExchangerNodeMetadata metaData = new BrowserHeatExchangerNodeMetadata("Console");
            catalog.RegisterMetadata(metaData);
        }
    }
}
