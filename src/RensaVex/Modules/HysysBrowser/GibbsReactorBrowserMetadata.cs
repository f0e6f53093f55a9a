
/*
 * Registers two type keys, GIBBSREACTOROPOBJECT and GIBBSTHREEREACTOROPOBJECT, through the shared
 * unit-op helper, one call for each key.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class GibbsReactorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "GIBBSREACTOROPOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "GIBBSTHREEREACTOROPOBJECT");
        }
    }
}
