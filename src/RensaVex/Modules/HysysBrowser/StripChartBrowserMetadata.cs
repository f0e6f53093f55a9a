namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the Strip Chart
    /// </summary>
    public static class StripChartBrowserMetadata
    {
        /// <summary>
        /// Registers the StripChartNode with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">Catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The strip chart metadata type places this node under "RootNode.Strip Charts", not
            // under the data tables folder.
            BrowserDBStripChartNodeMetadata meta = new BrowserDBStripChartNodeMetadata("STRIP CHART");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Both the default and the results form use the same id.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            meta.DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";

            // Registering an id that is already in the catalog overwrites the earlier entry for
            // that id.
            catalog.RegisterMetadata(meta);
        }
    }
}
