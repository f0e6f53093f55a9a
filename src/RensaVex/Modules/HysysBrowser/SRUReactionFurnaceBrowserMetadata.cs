

/*
 * Registers browser metadata for the SRURFSINGLECHAMBEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUReactionFurnaceBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRURFSINGLECHAMBEROBJECT");
        }
    }
}
