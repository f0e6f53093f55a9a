
/*
 * Registers browser metadata for the SAPETROFRACOBJECT type key through the shared unit-op
 * registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionPetrofracColumnBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAPETROFRACOBJECT");
        }
    }
}
