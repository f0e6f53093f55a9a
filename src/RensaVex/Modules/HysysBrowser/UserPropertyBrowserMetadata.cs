namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the UserPropertyObjects
    /// </summary>
    public static class UserPropertyBrowserMetadata
    {
        /// <summary>
        /// Registers the UserPropertyBrowser with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The user property type places this node under "PropertiesRootNode.UserProperties".
            BrowserUserPropertyNodeMetadata meta = new BrowserUserPropertyNodeMetadata("USERPROPERTYOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set; the results form id stays null.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // The entry is stored under "USERPROPERTYOBJECT"; registering that id again replaces
            // it.
            catalog.RegisterMetadata(meta);
        }
    }
}
