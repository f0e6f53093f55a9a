
/*
 * Registers browser metadata for the HYDROCYCLONEOPOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydrocycloneBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HYDROCYCLONEOPOBJECT");
        }
    }
}
