namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for Embedded AI Calc unit-operation metadata in the HYSYS browser pipeline.
    /// </summary>
    public static class EmbeddedAICalcBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // The type key is passed as is, so it must match the object type name exactly.
            ODFFormUnitOpBrowserMetadata.Register(catalog, "EMBEDDEDAICALCOBJECT");
        }
    }
}
