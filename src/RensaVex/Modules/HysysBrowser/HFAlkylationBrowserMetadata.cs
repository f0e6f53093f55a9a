
/*
 * Registers browser metadata for the HFALKYOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    class HFAlkylationBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HFALKYOBJECT");
        }
    }
}
