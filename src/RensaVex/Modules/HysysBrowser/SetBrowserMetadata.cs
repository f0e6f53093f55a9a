/*
 * Registers the SETOPOBJECT type key with the catalog through the shared ODF-form unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SetBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SETOPOBJECT");
        }
    }
}
