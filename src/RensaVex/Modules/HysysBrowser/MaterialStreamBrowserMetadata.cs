
/*
 * Registers stream-node metadata for MATERIALSTREAMOBJECT directly in the catalog. It uses a mixed
 * form filter and the same default form ProgId as the block registrations.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class MaterialStreamBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserStreamNodeMetadata streamMetaData = new BrowserStreamNodeMetadata("MATERIALSTREAMOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS"
            };
            catalog.RegisterMetadata(streamMetaData);
        }
    }
}
