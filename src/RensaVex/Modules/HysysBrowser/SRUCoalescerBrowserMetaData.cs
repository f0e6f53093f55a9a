
/*
 * Registers browser metadata for the SRUCOALESCEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUCoalescerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUCOALESCEROBJECT");
        }
    }
}
