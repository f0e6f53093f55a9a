
/*
 * Registers browser metadata for the HYDROTREATERHDSOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydroTreaterHDSBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HYDROTREATERHDSOBJECT");
        }
    }
}
