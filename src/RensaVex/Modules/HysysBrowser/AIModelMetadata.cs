namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for AI model unit-operation metadata in the HYSYS browser pipeline.
    /// </summary>
    public static class AIModelMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // Registers one node keyed by the object type string, which must match the type name
            // exactly.
            ODFFormUnitOpBrowserMetadata.Register(catalog, "AIMODELOPOBJECT");
        }
    }
}
