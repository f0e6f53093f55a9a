using System;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.StartPage
{
    /// <summary>
    /// Subject of a browser screen: the page it shows (Uri) and the title for its tab (Title).
    /// </summary>
    public class BrowserScreenSubject : ScreenSubject
    {
        public Uri Uri { get; set; }

        /// <summary>The same page: the base's title check and the same Uri.</summary>
        public override bool SatisfiesScreenRequirements(ScreenSubject screenSubject)
        {
            return base.SatisfiesScreenRequirements(screenSubject) && Equals(((BrowserScreenSubject)screenSubject).Uri, Uri);
        }
    }
}
