
/*
 * Registers browser metadata for the SRUDOUBLEPASSWHEOBJECT type key through the shared unit-op
 * registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUWasteHeatExchangerDoublePassBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUDOUBLEPASSWHEOBJECT");
        }
    }
}
