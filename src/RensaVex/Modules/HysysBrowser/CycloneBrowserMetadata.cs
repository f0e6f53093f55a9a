
/*
 * Registers two type keys, CYCLONEOPOBJECT and GASCYCLONEOPOBJECT, through the shared unit-op
 * helper, one call for each.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class CycloneBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CYCLONEOPOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "GASCYCLONEOPOBJECT");
        }
    }
}
