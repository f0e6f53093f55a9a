
/*
 * Registers two type keys, FIREDHEATEROPOBJECT and DYNAMICFIREDHEATEROPOBJECT, through the shared
 * unit-op helper, one call for each key.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class FiredHeaterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "FIREDHEATEROPOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "DYNAMICFIREDHEATEROPOBJECT");
        }
    }
}
