
namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides configuration of the browser for the DataFit.
    /// </summary>
    public static class DataFitBrowserMetadata
    {
        /// <summary>
        /// Registers the DataFitNode with the browser metadata catalog
        /// </summary>
        /// <param name="catalog">the browser metadata catalog</param>
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The data fit metadata type puts this node under "RootNode.Case Studies", next to the
            // case study nodes.
            BrowserDataFitNodeMetadata meta = new BrowserDataFitNodeMetadata("DATA FIT");

            //
            // Inherited Properties
            //
            meta.FormFilter = BrowserFormType.Mixed;
            // No results form id is set here, so DefaultResultsFormProgId stays null for data fit
            // nodes.
            meta.DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS";

            // This is keyed by "DATA FIT", so any later registration with that id replaces it.
            catalog.RegisterMetadata(meta);
        }
    }
}
