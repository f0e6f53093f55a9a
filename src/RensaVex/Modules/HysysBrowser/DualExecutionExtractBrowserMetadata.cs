
/*
 * Registers browser metadata for the SAEXTRACTOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionExtractBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAEXTRACTOBJECT");
        }
    }
}
