
/*
 * Registers browser metadata for the ALKYLATIONOPOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    class AlkylationBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "ALKYLATIONOPOBJECT");
        }
    }
}
