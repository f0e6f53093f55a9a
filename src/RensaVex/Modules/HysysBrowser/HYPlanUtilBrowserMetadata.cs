

/*
 * Registers HYPLANUTILOBJECT through the model-analysis utility helper rather than the unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HYPlanUtilBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "HYPLANUTILOBJECT");
        }
    }
}
