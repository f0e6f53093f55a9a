
/*
 * Registers browser metadata for the SRUREDOXABSORBEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRURedoxAbsorberBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUREDOXABSORBEROBJECT");
        }
    }
}
