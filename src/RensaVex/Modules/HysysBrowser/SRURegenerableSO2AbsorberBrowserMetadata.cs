
/*
 * Registers browser metadata for the SRUREGENSO2ABSORBEROBJECT type key through the shared unit-op
 * registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRURegenerableSO2AbsorberBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUREGENSO2ABSORBEROBJECT");
        }
    }
}
