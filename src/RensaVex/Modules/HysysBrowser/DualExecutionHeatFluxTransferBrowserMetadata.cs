
/*
 * Registers browser metadata for the SAHXFLUXOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionHeatFluxTransferBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAHXFLUXOBJECT");
        }
    }
}
