
/*
 * Registers browser metadata for the HYDROTREATERNHTOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydroTreaterNHTBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HYDROTREATERNHTOBJECT");
        }
    }
}
