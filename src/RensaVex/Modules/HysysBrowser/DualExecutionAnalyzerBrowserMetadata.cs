
/*
 * Registers browser metadata for the SAANALYZEROBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionAnalyzerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAANALYZEROBJECT");
        }
    }
}
