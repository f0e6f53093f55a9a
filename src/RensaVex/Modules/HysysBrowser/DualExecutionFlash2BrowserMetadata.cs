
/*
 * Registers browser metadata for the SAFLASH2OBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionFlash2BrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAFLASH2OBJECT");
        }
    }
}
