
/*
 * Registers browser metadata for the SRUDEGASSEROBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUDegasserBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUDEGASSEROBJECT");
        }
    }
}
