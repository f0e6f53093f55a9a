
/*
 * Registers browser metadata for the ACMOPOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class ACMOperBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "ACMOPOBJECT");
        }
    }
}
