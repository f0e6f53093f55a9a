
/*
 * Registers browser metadata for the SRUQUENCHSECTIONOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUQuenchSectionBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUQUENCHSECTIONOBJECT");
        }
    }
}
