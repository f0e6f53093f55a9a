
/*
 * Registers browser metadata for the PETROLFEEDEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class FeederBlockBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "PETROLFEEDEROBJECT");
        }
    }
}
