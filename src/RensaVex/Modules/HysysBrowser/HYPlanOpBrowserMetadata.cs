
/*
 * Registers browser metadata for the HYPLANOPOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HYPlanOpBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HYPLANOPOBJECT");
        }
    }
}
