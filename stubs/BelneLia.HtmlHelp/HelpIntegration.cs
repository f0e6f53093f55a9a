// Stand-in for the HTML help integration (BelneLia.HtmlHelp.HelpIntegration): keeps the help site it is set up with and opens F1 links in the default browser.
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

        /// <summary>Hands the F1 link ("site#cshid=id") to the default browser, as the shell opens its web links.</summary>
        public void HtmlHelpDisplayF1Link(string helpUrl)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(helpUrl) { UseShellExecute = true });
        }

        public void SetVisible(bool visible) { }

        public void HtmlHelpDispose()
        {
            _isInitialized = false;
        }
    }
}
