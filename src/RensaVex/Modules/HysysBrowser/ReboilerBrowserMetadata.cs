/*
 * Registers two reboiler type keys, REBOILEROPOBJECT and BPREBOILEROBJECT, through the shared
 * ODF-form unit-op helper, one call each.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class ReboilerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "REBOILEROPOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BPREBOILEROBJECT");
        }
    }
}
