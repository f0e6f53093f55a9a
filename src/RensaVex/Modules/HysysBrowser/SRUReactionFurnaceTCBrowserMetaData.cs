
/*
 * Registers browser metadata for the SRURFTWOCHAMBEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUReactionFurnaceTCBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRURFTWOCHAMBEROBJECT");
        }
    }
}
