/*
 * Registers two separator type keys, FLASHTANKOBJECT and SEPOPOBJECT, through the shared ODF-form
 * unit-op helper, one call each.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SeparatorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "FLASHTANKOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SEPOPOBJECT");
        }
    }
}
