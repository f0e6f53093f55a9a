
/*
 * Registers browser metadata for the SRUAMINEABSORBEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUAmineAbsorberBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUAMINEABSORBEROBJECT");
        }
    }
}
