// Stand-in for the HTML help integration (BelneLia.HtmlHelp.HelpIntegration): keeps the help site it is set up with and the links it is asked to show; the help viewer is host work.
using System.Collections.Generic;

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
        public string ApplicationName { get; private set; }
        public string HelpSiteUri { get; private set; }
        public bool IsInitialized { get; private set; }
        public bool IsVisible { get; private set; }

        public void InitHtmlHelpSystem(string applicationName, string externalVersion, string internalVersion, string helpSiteUri, string helpLanguage, string helpExtractor, bool showProgress)
        {
            ApplicationName = applicationName;
            HelpSiteUri = helpSiteUri;
            IsInitialized = true;
        }

        /// <summary>Nothing is extracted here: done at once, and loaded when a help site was given.</summary>
        public bool IsHelpExtractDone(ref bool helpLoaded)
        {
            helpLoaded = IsInitialized && !string.IsNullOrEmpty(HelpSiteUri);
            return IsInitialized;
        }

        public void HtmlHelpDisplayF1Link(string helpUrl)
        {
            IsVisible = true;
        }

        public void SetVisible(bool visible)
        {
            IsVisible = visible;
        }

        public void HtmlHelpDispose()
        {
            IsInitialized = false;
            IsVisible = false;
        }
    }
}
