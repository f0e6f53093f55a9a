namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the ComponentMapper
    /// </summary>
    public static class ComponentMapBrowserMetadata
    {
        /// <summary>
        /// Registers the CompMap with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The component map type places this node under "PropertiesRootNode.ComponentMaps".
            BrowserComponentMapNodeMetadata meta = new BrowserComponentMapNodeMetadata("COMPONENTMAPPEROBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set, so no results form id is given for this node.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // Each id keeps a single entry in the catalog, and the last registration for it wins.
            catalog.RegisterMetadata(meta);
        }
    }
}
