
/*
 * Registers browser metadata for the EQUILIBRIUMREACTOROPOBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class EquilibriumReactorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "EQUILIBRIUMREACTOROPOBJECT");
        }
    }
}
