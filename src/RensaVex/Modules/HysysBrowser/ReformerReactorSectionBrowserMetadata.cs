/*
 * Registers the CATREFREACTORSECTIONOBJECT type key with the catalog through the shared ODF-form
 * unit-op helper, one call.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class ReformerReactorSectionBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CATREFREACTORSECTIONOBJECT");
        }
    }
}
