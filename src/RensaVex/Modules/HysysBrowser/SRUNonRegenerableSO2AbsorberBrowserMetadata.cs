
/*
 * Registers browser metadata for the SRUNONREGENSO2ABSORBEROBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUNonRegenerableSO2AbsorberBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUNONREGENSO2ABSORBEROBJECT");
        }
    }
}
