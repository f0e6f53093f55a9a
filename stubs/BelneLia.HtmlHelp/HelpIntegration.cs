// Stand-in for the HTML help integration (BelneLia.HtmlHelp.HelpIntegration): keeps the help site it is set up with and opens F1 links in the default browser, a help folder's page of the link's id.
namespace BelneLia.HtmlHelp.HelpIntegration
{
    public partial interface IHtmlHelpHelper
    {
        void InitHtmlHelpSystem(string applicationName, string externalVersion, string internalVersion, string helpSiteUri, string helpLanguage, string helpExtractor, bool showProgress);
        bool IsHelpExtractDone(ref bool helpLoaded);
        void HtmlHelpDisplayF1Link(string helpUrl);
        void SetVisible(bool visible);
        void HtmlHelpDispose();
    }

    public partial class HtmlHelpHelper : IHtmlHelpHelper
    {
        private const string ContextId = "#cshid=";

        private string _helpSiteUri;
        private bool _isInitialized;

        public void InitHtmlHelpSystem(string applicationName, string externalVersion, string internalVersion, string helpSiteUri, string helpLanguage, string helpExtractor, bool showProgress)
        {
            _helpSiteUri = helpSiteUri;
            _isInitialized = true;
        }

        /// <summary>Nothing is extracted here: done at once, and loaded when a help site was given.</summary>
        public bool IsHelpExtractDone(ref bool helpLoaded)
        {
            helpLoaded = _isInitialized && !string.IsNullOrEmpty(_helpSiteUri);
            return _isInitialized;
        }

        /// <summary>
        /// Hands the F1 link ("site#cshid=id") to the default browser, as the shell opens its web links; where the site is
        /// a folder, its page named after the id (folder\id.htm).
        /// </summary>
        public void HtmlHelpDisplayF1Link(string helpUrl)
        {
            int at = helpUrl.LastIndexOf(ContextId, System.StringComparison.Ordinal);
            string site = at < 0 ? null : helpUrl.Substring(0, at);
            if (System.IO.Directory.Exists(site))
            {
                helpUrl = System.IO.Path.Combine(site, helpUrl.Substring(at + ContextId.Length) + ".htm");
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(helpUrl) { UseShellExecute = true });
        }

        public void SetVisible(bool visible) { }

        public void HtmlHelpDispose()
        {
            _isInitialized = false;
        }
    }
}
