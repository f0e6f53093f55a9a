namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the HypoGroupObjects
    /// </summary>
    public static class HypoGroupBrowserMetadata
    {
        /// <summary>
        /// Registers the GetHypoGroup with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The hypo group type places this node under "PropertiesRootNode.Hypotheticals".
            BrowserHypoGroupNodeMetadata meta = new BrowserHypoGroupNodeMetadata("HYPOGROUPOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set; the results form id stays null.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // The catalog is keyed by "HYPOGROUPOBJECT"; registering that id again replaces this
            // entry.
            catalog.RegisterMetadata(meta);
        }
    }
}
