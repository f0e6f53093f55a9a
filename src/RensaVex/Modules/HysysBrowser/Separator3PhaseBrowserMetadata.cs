/*
 * Registers the SEP3OPOBJECT type key with the catalog through the shared ODF-form unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class Separator3PhaseBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SEP3OPOBJECT");
        }
    }
}
