/*
 * Registers the FBCONTROLOPOBJECT type key with the catalog through the shared ODF-form unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class ControllerPIDBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "FBCONTROLOPOBJECT");
        }
    }
}
