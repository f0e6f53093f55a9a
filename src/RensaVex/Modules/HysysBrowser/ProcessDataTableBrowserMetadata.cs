namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the ProcessDataTable
    /// </summary>
    public static class ProcessDataTableBrowserMetadata
    {
        /// <summary>
        /// Registers the ProcessDataTableNode with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The node id is the catalog key, so any other registration with this same id replaces
            // this one.
            BrowserDatabookNodeMetadata meta = new BrowserDatabookNodeMetadata("PROCESS DATA TABLE");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // The same form id is used for the input form and the results form, so both open the
            // same form set.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            meta.DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // The catalog keeps a reference to this object, so later changes to meta still show
            // through the catalog.
            catalog.RegisterMetadata(meta);
        }
    }
}
