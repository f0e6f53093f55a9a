namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the Apropcomplistobject
    /// </summary>
    public static class ApropCompListBrowserMetadata
    {
        /// <summary>
        /// Registers the ComponentList with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // This shares the component list metadata type with "HYSYSCOMPLISTOBJECT"; only the id
            // tells the two apart.
            BrowserCompListNodeMetadata meta = new BrowserCompListNodeMetadata("APROPCOMPLISTOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set, so the results form id stays null.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // The key is "APROPCOMPLISTOBJECT"; any other registration with that id would
            // overwrite this one.
            catalog.RegisterMetadata(meta);
        }
    }
}
