
/*
 * Registers browser metadata for the SACOMPROBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionCompressorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SACOMPROBJECT");
        }
    }
}
