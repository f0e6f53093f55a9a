
/*
 * Registers browser metadata for the EOCALCOPOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class EOCalculatorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "EOCALCOPOBJECT");
        }
    }
}
