namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the AssayObject
    /// </summary>
    public static class AssayManagerBrowserMetadata
    {
        /// <summary>
        /// Registers the AssayManager with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The assay type places this node under "PropertiesRootNode.OilManager.AssayManager".
            BrowserAssayManagerNodeMetadata meta = new BrowserAssayManagerNodeMetadata("ASSAYOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // IsOil defaults to false, so oil nodes must set it here before registering.
            meta.IsOil = true;
            // The entry is stored under "ASSAYOBJECT"; registering again with that id replaces it.
            catalog.RegisterMetadata(meta);
        }
    }
}
