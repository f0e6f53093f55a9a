/*
 * Builds a stream node for AHMATERIALSTREAMOBJECT directly rather than through the unit-op helper,
 * giving it the mixed form filter and the ODF forms ProgID, then hands it to the catalog.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DaltaTorMaterialStreamBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            var stream = new BrowserStreamNodeMetadata("AHMATERIALSTREAMOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream);
        }
    }
}
