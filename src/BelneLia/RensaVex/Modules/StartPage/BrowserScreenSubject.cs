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
    }
}
