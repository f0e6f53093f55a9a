// Stand-in for Infragistics' XamOutlookBar: the navigation bar control a navigator's template holds.
using System.Windows.Controls;

namespace Infragistics.Windows.OutlookBar
{
    /// <summary>An Outlook-style navigation bar.</summary>
    public partial class XamOutlookBar : Control
    {
    }
}
