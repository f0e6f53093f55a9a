/*
 * Registers the VISBREAKERWITHNOSOAKEROBJECT type key with the catalog through the shared ODF-form
 * unit-op helper, one call.
 */
namespace RensaVex.Modules.HysysBrowser
{
    internal class VisbreakerWithNoSoakerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "VISBREAKERWITHNOSOAKEROBJECT");
        }
    }
}
