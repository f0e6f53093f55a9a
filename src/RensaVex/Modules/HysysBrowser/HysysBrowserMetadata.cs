

/*
 * Two small registrars, each building one node metadata object from an upper-case key string,
 * giving it the mixed form filter and a default form ProgID, and adding it to the catalog in one
 * call.
 */
namespace RensaVex.Modules.HysysBrowser {
    public static class CaseStudiesBrowserMetadata {
        public static void Register(IHysysBrowserMetadataCatalog catalog) {
            var caseStudiesMetadata = new BrowserDBCaseStudyAutoNodeMetadata("CASE STUDY") {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS"
            };
            catalog.RegisterMetadata(caseStudiesMetadata);
        }
    }
    public static class DataRecorderBrowserMetadata {
        public static void Register(IHysysBrowserMetadataCatalog catalog) {
            // Only this one also sets a results-form ProgID, which is the same string as its
            // default ProgID.
            var dataRecorderMetadata = new BrowserDBScenarioNodeMetadata("SCENARIO") {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(dataRecorderMetadata);
        }
    }
}
