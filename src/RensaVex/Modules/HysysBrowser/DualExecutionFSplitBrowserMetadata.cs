
/*
 * Registers browser metadata for the SAFSPLITOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DualExecutionFSplitBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SAFSPLITOBJECT");
        }
    }
}
