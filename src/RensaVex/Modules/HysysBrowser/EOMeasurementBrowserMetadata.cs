
/*
 * Registers browser metadata for the EOMEASUREMENTOPOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class EOMeasurementBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "EOMEASUREMENTOPOBJECT");
        }
    }
}
