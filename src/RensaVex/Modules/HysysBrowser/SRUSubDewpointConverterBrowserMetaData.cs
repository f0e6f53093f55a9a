
/*
 * Registers browser metadata for the SRUSUBDEWPOINTCONVERTEROBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUSubDewpointConverterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUSUBDEWPOINTCONVERTEROBJECT");
        }
    }
}
