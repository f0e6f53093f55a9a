
/*
 * Registers browser metadata for the DIGITALOPOBJECT type key through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DigitalBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "DIGITALOPOBJECT");
        }
    }
}
