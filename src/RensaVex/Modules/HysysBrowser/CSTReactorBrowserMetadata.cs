
/*
 * Registers browser metadata for the KINETICREACTOROPOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class CSTReactorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "KINETICREACTOROPOBJECT");
        }
    }
}
