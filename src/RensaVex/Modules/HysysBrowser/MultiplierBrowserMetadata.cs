namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for Multiplier unit-operation metadata in the HYSYS browser pipeline.
    /// </summary>
    public static class MultiplierBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // Uses the shared form registration, so this node gets the same form behaviour as
            // other such units.
            ODFFormUnitOpBrowserMetadata.Register(catalog, "MULTIPLIEROPOBJECT");
        }
    }
}
