namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for Common Model Utility (REGDATAUTILOBJECT) browser metadata.
    /// </summary>
    public static class CommonModelUtilityMetaData
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // Uses the utility registration, not the unit-operation one, since this object is a
            // utility.
            ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "REGDATAUTILOBJECT");
        }
    }
}
