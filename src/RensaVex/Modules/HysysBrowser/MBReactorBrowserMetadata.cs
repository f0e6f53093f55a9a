
/*
 * Registers browser metadata for the MBREACTORBEDOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class MBReactorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "MBREACTORBEDOBJECT");
        }
    }
}
