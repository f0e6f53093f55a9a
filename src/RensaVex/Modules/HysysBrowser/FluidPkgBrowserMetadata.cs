namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the ComplistObject
    /// </summary>
    public static class FluidPkgBrowserMetadata
    {
        /// <summary>
        /// Registers the FluidPkg with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The id "COMPLISTOBJECT" is given to the fluid package type, so it appears under
            // "PropertiesRootNode.Fluid Packages".
            BrowserFluidPkgNodeMetadata meta = new BrowserFluidPkgNodeMetadata("COMPLISTOBJECT");
            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // Only the input form id is set; the results form id stays null.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";
            // Any other registration that uses "COMPLISTOBJECT" would replace this fluid package
            // entry.
            catalog.RegisterMetadata(meta);
        }
    }
}
