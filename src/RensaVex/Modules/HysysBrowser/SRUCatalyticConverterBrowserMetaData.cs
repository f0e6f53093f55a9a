
/*
 * Registers browser metadata for the SRUCATALYTICCONVERTEROBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUCatalyticConverterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUCATALYTICCONVERTEROBJECT");
        }
    }
}
