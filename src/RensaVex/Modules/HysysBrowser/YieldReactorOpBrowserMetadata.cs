namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for Yield Reactor unit-operation metadata in the HYSYS browser pipeline.
    /// </summary>
    public static class YieldReactorOpBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The type key must match the yield reactor object type exactly for its form to open.
            ODFFormUnitOpBrowserMetadata.Register(catalog, "YIELDREACTOROPOBJECT");
        }
    }
}
