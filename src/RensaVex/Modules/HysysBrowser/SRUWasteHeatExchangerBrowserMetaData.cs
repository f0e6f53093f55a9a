
/*
 * Registers browser metadata for the SRUSINGLEPASSWHEOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUWasteHeatExchangerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUSINGLEPASSWHEOBJECT");
        }
    }
}
