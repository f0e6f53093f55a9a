
/*
 * Registers browser metadata for the SRUAIRDEMANDANALYZEROBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUAirDemandAnalyzerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUAIRDEMANDANALYZEROBJECT");
        }
    }
}
