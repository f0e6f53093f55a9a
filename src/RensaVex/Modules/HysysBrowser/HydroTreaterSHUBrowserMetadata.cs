
/*
 * Registers browser metadata for the HYDROTREATERSHUOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydroTreaterSHUBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HYDROTREATERSHUOBJECT");
        }
    }
}
