namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the HysysComplistobject
    /// </summary>
    public static class HysysCompListBrowserMetadata
    {
        /// <summary>
        /// Registers the HysysCompList with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // This uses the same metadata type as the APROP list, so both sit under
            // "PropertiesRootNode.Components".
            BrowserCompListNodeMetadata meta = new BrowserCompListNodeMetadata("HYSYSCOMPLISTOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set; the results form id stays null.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // Each list type needs its own id so that neither entry overwrites the other.
            catalog.RegisterMetadata(meta);
        }
    }
}
