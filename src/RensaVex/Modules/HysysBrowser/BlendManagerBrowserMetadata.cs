namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the BlendObject
    /// </summary>
    public static class BlendManagerBrowserMetadata
    {
        /// <summary>
        /// Registers the BlendManager with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The blend type places this node under "PropertiesRootNode.OilManager.BlendManager".
            BrowserBlendManagerNodeMetadata meta = new BrowserBlendManagerNodeMetadata("BLENDOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // IsOil is set to true, as for assays, because the default is false.
            meta.IsOil = true;
            // The entry is stored under "BLENDOBJECT"; registering again with that id replaces it.
            catalog.RegisterMetadata(meta);
        }
    }
}
