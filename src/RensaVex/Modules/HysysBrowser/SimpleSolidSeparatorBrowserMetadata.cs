/*
 * Registers the SIMPLESOLIDSEPOPOBJECT type key with the catalog through the shared ODF-form
 * unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SimpleSolidSeparatorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SIMPLESOLIDSEPOPOBJECT");
        }
    }
}
