
/*
 * Registers browser metadata for the SRUCATINCINERATOROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUCatIncineratorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUCATINCINERATOROBJECT");
        }
    }
}
