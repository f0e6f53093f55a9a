
/*
 * Registers browser metadata for the BALANCEOPOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class BalanceBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BALANCEOPOBJECT");
        }
    }
}
