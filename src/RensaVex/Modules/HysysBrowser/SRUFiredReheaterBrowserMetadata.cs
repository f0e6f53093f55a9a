
/*
 * Registers browser metadata for the SRUFIREDREHEATEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUFiredReheaterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUFIREDREHEATEROBJECT");
        }
    }
}
