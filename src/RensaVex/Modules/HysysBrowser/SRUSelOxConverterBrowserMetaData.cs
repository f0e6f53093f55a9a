
/*
 * Registers browser metadata for the SRUSELOXCONVERTEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUSelOxConverterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUSELOXCONVERTEROBJECT");
        }
    }
}
