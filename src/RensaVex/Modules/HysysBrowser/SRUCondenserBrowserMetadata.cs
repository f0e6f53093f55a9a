
/*
 * Registers browser metadata for the SRUCONDENSEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUCondenserBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUCONDENSEROBJECT");
        }
    }
}
