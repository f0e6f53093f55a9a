
/*
 * Registers browser metadata for the SRUHYDROGENATIONBEDOBJECT type key through the shared unit-op
 * registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUHydrogenationBedBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUHYDROGENATIONBEDOBJECT");
        }
    }
}
